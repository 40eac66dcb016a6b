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
        public static float deltaTime => inFixedStep ? fixedDeltaTime : m_deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void Reset()
        {
            clock = Stopwatch.StartNew();
            lastReal = 0;
            time = fixedTime = 0;
            m_deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
            frameCount = 0;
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

        // The time a scene took to build is not a frame's time: the next frame starts from here.
        internal static void LevelLoaded()
        {
            lastReal = clock.Elapsed.TotalSeconds;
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    // Operations here finish at once (scene loads, unloading assets).
    public class AsyncOperation : YieldInstruction
    {
    }
}
