// Stand-in for Unity's Time and the coroutine yield instructions (the engine does not run here):
// each frame advances the clocks by the real time elapsed; timeScale scales game time.
using System;
using System.Collections;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static Stopwatch clock = Stopwatch.StartNew();
        static double lastReal;
        static bool inFixedStep;
        static float m_deltaTime;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : m_deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => m_deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 1f / 3;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => time - levelLoadTime;

        static float levelLoadTime;

        internal static void Reset()
        {
            clock = Stopwatch.StartNew();
            lastReal = 0;
            time = unscaledTime = fixedTime = 0;
            m_deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
            frameCount = 0;
            levelLoadTime = 0;
            inFixedStep = false;
        }

        internal static void BeginFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            float dt = (float)(now - lastReal);
            lastReal = now;
            unscaledDeltaTime = dt;
            m_deltaTime = dt * timeScale;
            time += m_deltaTime;
            unscaledTime += dt;
            frameCount++;
        }

        internal static void BeginFixedStep()
        {
            inFixedStep = true;
            fixedTime += fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }

        internal static void SkipFixedSteps()
        {
            fixedTime = time;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                    until = Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < until;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    // Operations here finish at once (scene loads, unloading assets).
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
        public float progress => 1;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { value?.Invoke(this); }
            remove { }
        }
    }
}
