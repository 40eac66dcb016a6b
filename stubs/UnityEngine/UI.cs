// Stand-in for Unity's UI (UnityEngine.UI, Canvas, CanvasGroup; the engine does not run here):
// components hold their values (texts, sprites, fill amounts, slider values...) and raise their
// events (Slider.onValueChanged on a change, InputField.onEndEdit); nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        // Whether a group on t or above it turns raycasts off.
        internal static bool Blocks(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled)
                    continue;
                if (!g.blocksRaycasts)
                    return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        string m_Text = "";

        public Font font;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1;

        public Sprite sprite;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable = true;

        // Interactable, and under no CanvasGroup that turns interaction off.
        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                    return false;
            }
            return interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>
        /// Empty in this stub, which has no onClick, unlike Unity's Button, which raises onClick
        /// when an active, interactable button is clicked with the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_Value;

        /// <summary>
        /// These are plain fields here, so changing a bound leaves value as it was, unlike Unity,
        /// where setting minValue or maxValue clamps value again.
        /// </summary>
        public float minValue;
        public float maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        // Kept within min..max; a change raises onValueChanged.
        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
                if (m_Value == v)
                    return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float m_Value;

        public float value
        {
            get { return m_Value; }
            // This only clamps and stores, unlike Unity's Scrollbar, which also raises
            // onValueChanged on a change, an event this stub lacks.
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Scrollbar horizontalScrollbar;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        string m_Text = "";

        public SubmitEvent onEndEdit = new SubmitEvent();

        // Set by the player's typing; the end of an edit is raised through onEndEdit.
        public string text
        {
            get { return m_Text; }
            // Setting it raises nothing here, unlike Unity's InputField, which raises
            // onValueChanged, an event this stub lacks.
            set { m_Text = value ?? ""; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }
}
