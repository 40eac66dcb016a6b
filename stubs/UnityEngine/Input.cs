// Stand-in for Unity's Input (the engine does not run here): the host's Engine.Touch() and
// Engine.PressKey() queue a screen tap or a key press, seen by the game during the next frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        // 0: no touch, 1: pressed this frame, 2: released this frame.
        static int touchStage;
        static int queuedTouches;
        static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly List<KeyCode> keysDown = new List<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// At most one touch is ever reported here, while Unity counts every finger on the screen.
        /// </summary>
        public static int touchCount => touchStage == 0 ? 0 : 1;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0 };
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && touchStage == 1;

        /// <summary>
        /// Only Fire1 is known here, and any other name gives false, while Unity throws for a
        /// button that is not set up in its input manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && touchStage == 1;
        public static bool GetButtonUp(string buttonName) => buttonName == "Fire1" && touchStage == 2;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void QueueTouch()
        {
            queuedTouches++;
        }

        internal static void QueueKey(KeyCode key)
        {
            queuedKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            if (touchStage == 1)
                touchStage = 2;
            else if (touchStage == 2)
                touchStage = 0;
            if (touchStage == 0 && queuedTouches > 0)
            {
                queuedTouches--;
                touchStage = 1;
                mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            }
            keysDown.Clear();
            keysDown.AddRange(queuedKeys);
            queuedKeys.Clear();
        }

        internal static void Clear()
        {
            touchStage = 0;
            queuedTouches = 0;
            queuedKeys.Clear();
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
