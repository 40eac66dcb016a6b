// Stand-in for Unity's player loop (the engine does not run here): one Frame() runs Start,
// FixedUpdate, Update, coroutines, Invoke, animators, LateUpdate and the end-of-frame destroys and
// scene load, advancing Time by the real time elapsed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame = -1;
        internal float waitUntil = -1;
        internal Coroutine waitFor;
    }

    public static partial class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();

        internal sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string name;
            public float time;
            public float rate;
        }

        // Runs one frame; Time advances by the real time since the last frame.
        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            if (pendingScene != null)
                DoLoadScene();
            RunStarts();

            // Fixed steps catch up with game time (at most 50 a frame).
            int steps = 0;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && steps < 50)
            {
                Time.BeginFixedStep();
                ForEachRunning("FixedUpdate");
                Time.EndFixedStep();
                steps++;
            }
            // Catch-up here stops at 50 fixed steps a frame, while Unity bounds it by
            // Time.maximumDeltaTime, the most Time.time may advance between two frames.
            if (steps == 50)
                Time.SkipFixedSteps();

            ForEachRunning("Update");
            StepCoroutines();
            RunInvokes();
            UpdateAnimators();
            ForEachRunning("LateUpdate");
            FlushDestroyQueue();
            if (pendingScene != null)
                DoLoadScene();
        }

        // Runs frames (~30 fps, sleeping between) for `seconds` of real time.
        public static void Wait(float seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            do
            {
                DateTime next = DateTime.UtcNow.AddSeconds(1.0 / 30);
                Frame();
                TimeSpan left = (next < end ? next : end) - DateTime.UtcNow;
                if (left > TimeSpan.Zero)
                    Thread.Sleep(left);
            }
            while (DateTime.UtcNow < end && !QuitRequested);
        }

        // OnApplicationFocus(focus) and OnApplicationPause(!focus) to every running MonoBehaviour.
        public static void Focus(bool focus)
        {
            if (focus)
            {
                ForEachRunning("OnApplicationPause", false);
                ForEachRunning("OnApplicationFocus", true);
            }
            else
            {
                ForEachRunning("OnApplicationFocus", false);
                ForEachRunning("OnApplicationPause", true);
            }
        }

        static void ForEachRunning(string message) => ForEachRunning(message, null, false);

        static void ForEachRunning(string message, object arg) => ForEachRunning(message, arg, true);

        static void ForEachRunning(string message, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled)
                    CallMessage(mb, message, arg, hasArg);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (owner.m_gameObject.isTemplate || !owner.m_gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner) && !co.done && match(co))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == Time.frameCount)
                    continue;
                if (co.waitFor != null && !co.waitFor.done)
                    continue;
                if (co.waitUntil >= 0 && Time.time < co.waitUntil)
                    continue;
                Step(co);
            }
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.waitFor = null;
            co.waitUntil = -1;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator e = co.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    Finish(co);
                    return;
                }
                if (co.done)
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = e.Current;
                switch (y)
                {
                    case WaitForSeconds w:
                        co.waitUntil = Time.time + w.seconds;
                        return;
                    case Coroutine c:
                        if (!c.done)
                        {
                            co.waitFor = c;
                            return;
                        }
                        continue;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            invokes.Add(new InvokeCall { owner = owner, name = name, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (!invokes.Contains(call) || call.time > Time.time)
                    continue;
                if (call.owner.destroyed)
                {
                    invokes.Remove(call);
                    continue;
                }
                if (call.rate > 0)
                    call.time += call.rate;
                else
                    invokes.Remove(call);
                var m = FindMethod(call.owner.GetType(), call.name, null, false);
                if (m == null || m.GetParameters().Length > 0)
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.name + " couldn't be called.");
                else
                    Call(call.owner, m, null);
            }
        }
    }
}
