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

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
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

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used => m_Used;

        public virtual void Use() => m_Used = true;

        public virtual void Reset() => m_Used = false;
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            currentInputModule = null;
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; }
        public object currentInputModule { get; }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject lastPress { get; set; }
        public List<GameObject> hovered { get; set; } = new List<GameObject>();

        public override string ToString() => "<b>Position</b>: " + position + "\n<b>pointerId</b>: " + pointerId;
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;

        public bool IsDestroyed() => destroyed;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem m_current;

        public static EventSystem current
        {
            // A scene without an EventSystem object still answers through a detached one.
            get { return m_current ?? (m_current = new EventSystem()); }
            set { m_current = value; }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public bool alreadySelecting => false;

        // Taps come from the host, never "over" a UI object in the raycast sense.
        public bool IsPointerOverGameObject() => false;

        public bool IsPointerOverGameObject(int pointerId) => false;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;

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

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<ISubmitHandler> submitHandler => (h, d) => h.OnSubmit(d);

        // Sends to the handlers on the object itself; true when one got it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            bool sent = false;
            foreach (Component c in target.components.ToArray())
            {
                if (!(c is T handler) || c.destroyed || c is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                sent = true;
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                }
            }
            return sent;
        }

        // The first object from target up its parents that has a handler.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (c is T && !c.destroyed && !(c is Behaviour b && !b.isActiveAndEnabled))
                        return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
                Execute(handler, eventData, callbackFunction);
            return handler;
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
            if (!Reachable(go))
                return;
            PointerEventData data = Pointer(go);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        }

        // PointerUp, then PointerClick.
        public static void PointerUp(GameObject go)
        {
            if (!Reachable(go))
                return;
            PointerEventData data = Pointer(go);
            data.pointerPress = go;
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            if (Reachable(go))
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        }

        // A tap on the screen away from buttons, seen through Input during the next two frames.
        public static void Touch() => Input.QueueTouch();

        // Input.GetKeyDown(key) true during the next frame.
        public static void PressKey(KeyCode key) => Input.QueueKey(key);

        static PointerEventData Pointer(GameObject go)
        {
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            return new PointerEventData(EventSystem.current)
            {
                pointerId = 0,
                position = centre,
                pressPosition = centre,
                clickCount = 1,
                clickTime = Time.unscaledTime,
                eligibleForClick = true,
                button = PointerEventData.InputButton.Left,
                pointerEnter = go,
                rawPointerPress = go
            };
        }

        // Events reach only an active object not under a CanvasGroup that blocks raycasts.
        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.gameObject.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.blocksRaycasts)
                        return false;
                    if (g.ignoreParentGroups)
                        break;
                }
            }
            return true;
        }
    }
}
