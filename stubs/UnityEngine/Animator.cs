// Stand-in for Unity's Animator (the engine does not run here): the controller comes from the
// host's tables (trigger -> state entered); a state ends after its length in unscaled time and its
// StateMachineBehaviours get OnStateExit. Parameters are stored; IK calls are accepted.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public class AnimatorState
        {
            public string name;
            public float length;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        public Dictionary<string, string> triggers = new Dictionary<string, string>();
        public Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();

        public AnimationClip[] animationClips
        {
            get
            {
                var list = new List<AnimationClip>();
                foreach (AnimatorState s in states.Values)
                    list.Add(new AnimationClip { name = s.name, length = s.length });
                return list.ToArray();
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_name;

        public AnimatorStateInfo(string name)
        {
            m_name = name ?? "";
            length = 0;
            normalizedTime = 0;
        }

        public AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            m_name = name ?? "";
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }
        public float normalizedTime { get; }
        public float speed => 1;
        public bool loop => false;
        public int shortNameHash => Animator.StringToHash(m_name ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + (m_name ?? ""));
        public int nameHash => fullPathHash;

        public bool IsName(string name) => name == m_name || name == "Base Layer." + m_name;

        public bool IsTag(string tag) => false;
    }

    public enum AvatarIKGoal
    {
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        public bool applyRootMotion;
        public AnimatorUpdateMode updateMode;

        [NonSerialized] RuntimeAnimatorController.AnimatorState current;
        [NonSerialized] float elapsed;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;
        public int layerCount => 1;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = 17;
                foreach (char c in name)
                    h = h * 31 + c;
                return h;
            }
        }

        Dictionary<string, object> Parameters => parameters ?? (parameters = new Dictionary<string, object>());

        // Enters the state the trigger leads to, on an enabled animator of an active object.
        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled || runtimeAnimatorController == null)
                return;
            if (runtimeAnimatorController.triggers.TryGetValue(name, out string state))
                Play(state);
        }

        public void ResetTrigger(string name)
        {
        }

        public void Play(string stateName) => Play(stateName, -1, 0);

        public void Play(string stateName, int layer) => Play(stateName, layer, 0);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!isActiveAndEnabled || runtimeAnimatorController == null)
                return;
            if (!runtimeAnimatorController.states.TryGetValue(stateName, out var next))
                return;
            ExitCurrent();
            current = next;
            elapsed = 0;
            foreach (StateMachineBehaviour b in next.behaviours.ToArray())
                Run(() => b.OnStateEnter(this, new AnimatorStateInfo(next.name, next.length, 0), 0));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            current == null ? new AnimatorStateInfo("") : new AnimatorStateInfo(current.name, current.length, current.length > 0 ? elapsed / current.length : 1);

        public void SetBool(string name, bool value) => Parameters[name] = value;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => Parameters[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => Parameters[name] = value;
        public float GetFloat(string name) => Parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        public void SetInteger(string name, int value) => Parameters[name] = value;
        public int GetInteger(string name) => Parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        public void SetLayerWeight(int layerIndex, float weight) => (layerWeights ?? (layerWeights = new Dictionary<int, float>()))[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights != null && layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1 : 0;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
        }

        public void SetLookAtWeight(float weight)
        {
        }

        public void SetLookAtWeight(float weight, float bodyWeight)
        {
        }

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight)
        {
        }

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight)
        {
        }

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
        {
        }

        public Transform GetBoneTransform(int humanBoneId) => null;

        public void Rebind()
        {
            current = null;
            elapsed = 0;
        }

        public void Update(float deltaTime) => Advance(deltaTime);

        // A disabled or deactivated animator starts over from no state.
        internal override void OnEngineDisable()
        {
            current = null;
            elapsed = 0;
        }

        internal void Advance(float deltaTime)
        {
            if (current == null)
                return;
            elapsed += deltaTime * speed;
            if (elapsed >= current.length)
                ExitCurrent();
        }

        void ExitCurrent()
        {
            var state = current;
            current = null;
            elapsed = 0;
            if (state == null)
                return;
            var info = new AnimatorStateInfo(state.name, state.length, 1);
            foreach (StateMachineBehaviour b in state.behaviours.ToArray())
                Run(() => b.OnStateExit(this, info, 0));
        }

        static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                Engine.LogException(ex);
            }
        }
    }

    public static partial class Engine
    {
        internal static readonly List<Animator> animators = new List<Animator>();

        // After Update: running states advance by the unscaled frame time; OnAnimatorIK goes to
        // the MonoBehaviours beside an animator that has a controller.
        static void UpdateAnimators()
        {
            foreach (Animator a in animators.ToArray())
            {
                if (a.destroyed || !a.isActiveAndEnabled)
                    continue;
                a.Advance(Time.unscaledDeltaTime);
                if (a.runtimeAnimatorController == null || a.destroyed || !a.isActiveAndEnabled)
                    continue;
                foreach (Component c in a.gameObject.components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled)
                        CallMessage(mb, "OnAnimatorIK", 0, true);
            }
        }
    }
}
