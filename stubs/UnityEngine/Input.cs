// Stand-in for Unity's Input (the engine does not run here): the host's Engine.Touch() and
// Engine.PressKey() queue a screen tap or a key press, seen by the game during the next frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        LeftControl = 306,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        // 0: no touch, 1: pressed this frame, 2: released this frame.
        static int touchStage;
        static int queuedTouches;
        static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly List<KeyCode> keysDown = new List<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => true;
        public static Vector3 mousePosition { get; private set; }

        public static int touchCount => touchStage == 0 ? 0 : 1;

        public static Touch[] touches => touchStage == 0 ? new Touch[0] : new[] { GetTouch(0) };

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            return new Touch
            {
                fingerId = 0,
                position = mousePosition,
                rawPosition = mousePosition,
                tapCount = 1,
                phase = touchStage == 1 ? TouchPhase.Began : TouchPhase.Ended
            };
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && touchStage == 1;
        public static bool GetMouseButtonUp(int button) => button == 0 && touchStage == 2;
        public static bool GetMouseButton(int button) => button == 0 && touchStage == 1;

        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" ? touchStage == 1 : buttonName == "Cancel" && keysDown.Contains(KeyCode.Escape);
        public static bool GetButtonUp(string buttonName) => buttonName == "Fire1" && touchStage == 2;
        public static bool GetButton(string buttonName) => buttonName == "Fire1" && touchStage == 1;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);

        public static float GetAxis(string axisName) => 0;
        public static float GetAxisRaw(string axisName) => 0;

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
