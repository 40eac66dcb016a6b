// Stand-in for Unity's UnityEngine.EventSystems (the engine does not run here): the handler
// interfaces, PointerEventData and EventSystem; the host's Engine.Tap/PointerDown/PointerUp send
// pointer events to the tapped object's handlers as Unity's ExecuteEvents does.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; } = -1;
    }

    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem m_current;

        // A scene without an EventSystem object still answers through a detached one.
        public static EventSystem current
        {
            get { return m_current ?? (m_current = new EventSystem()); }
            set { m_current = value; }
        }

        // Taps come from the host, never "over" a UI object in the raycast sense.
        public bool IsPointerOverGameObject() => false;

        void Awake()
        {
            if (m_current == null || m_current.gameObject == null)
                m_current = this;
        }

        void OnDestroy()
        {
            if (m_current == this)
                m_current = null;
        }
    }
}

namespace UnityEngine
{
    public static partial class Engine
    {
        // PointerDown, PointerUp and PointerClick to the handlers of go.
        public static void Tap(GameObject go)
        {
            PointerDown(go);
            PointerUp(go);
        }

        // Press only.
        public static void PointerDown(GameObject go)
        {
            if (Reachable(go))
                SendPointer<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer()));
        }

        // PointerUp, then PointerClick.
        public static void PointerUp(GameObject go)
        {
            if (Reachable(go))
                SendPointer<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer()));
            if (Reachable(go))
                SendPointer<IPointerClickHandler>(go, h => h.OnPointerClick(Pointer()));
        }

        // A tap on the screen away from buttons, seen through Input during the next two frames.
        public static void Touch() => Input.QueueTouch();

        // Input.GetKeyDown(key) true during the next frame.
        public static void PressKey(KeyCode key) => Input.QueueKey(key);

        static PointerEventData Pointer() => new PointerEventData(EventSystem.current)
        {
            pointerId = 0
        };

        // Events reach only an active object not under a CanvasGroup that blocks raycasts.
        static bool Reachable(GameObject go) => go != null && go.activeInHierarchy && !CanvasGroup.Blocks(go.transform);

        // To the running handlers of the first object, from go up its parents, that has any.
        static void SendPointer<T>(GameObject go, Action<T> send)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (Component c in t.gameObject.components)
                    if (c is T h && !c.destroyed && !(c is Behaviour b && !b.isActiveAndEnabled))
                        handlers.Add(h);
                if (handlers.Count == 0)
                    continue;
                foreach (T h in handlers)
                {
                    try
                    {
                        send(h);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                    }
                }
                return;
            }
        }
    }
}
