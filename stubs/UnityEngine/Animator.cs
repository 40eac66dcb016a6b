// Stand-in for Unity's Animator (the engine does not run here): the controller comes from the
// host's tables (trigger -> state entered); a state ends after its length in unscaled time and its
// StateMachineBehaviours get OnStateExit. Parameters and IK calls are accepted.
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
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_name;

        public AnimatorStateInfo(string name)
        {
            m_name = name;
        }

        public bool IsName(string name) => name == m_name;
    }

    public enum AvatarIKGoal
    {
        LeftHand,
        RightHand
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        [NonSerialized] RuntimeAnimatorController.AnimatorState current;
        [NonSerialized] float elapsed;

        // Enters the state the trigger leads to, on an enabled animator of an active object; a
        // state left early ends as well.
        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled || runtimeAnimatorController == null)
                return;
            if (!runtimeAnimatorController.triggers.TryGetValue(name, out string stateName)
                || !runtimeAnimatorController.states.TryGetValue(stateName, out var next))
                return;
            ExitCurrent();
            current = next;
            elapsed = 0;
        }

        // Parameters, layers and IK are taken and not used: nothing is animated.
        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetInteger(string name, int value)
        {
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
        }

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

        public void SetLookAtWeight(float weight)
        {
        }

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
            elapsed += deltaTime;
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
            foreach (StateMachineBehaviour b in state.behaviours.ToArray())
            {
                try
                {
                    b.OnStateExit(this, new AnimatorStateInfo(state.name), 0);
                }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                }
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
