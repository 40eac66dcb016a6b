// Stand-in for Unity's UI (UnityEngine.UI, Canvas, CanvasGroup; the engine does not run here):
// components hold their values (texts, sprites, fill amounts, slider values...) and raise their
// events (Button.onClick on a click, Slider.onValueChanged on a change, InputField.onEndEdit);
// nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public float planeDistance = 100;
        public float scaleFactor = 1;

        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        public void SetAlpha(float alpha) => this.alpha = alpha;
        public float GetAlpha() => alpha;
        public void SetColor(Color color) => this.color = color;
        public Color GetColor() => color;

        float alpha = 1;
        Color color = Color.white;
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public enum FontStyle
    {
        Normal, Bold, Italic, BoldAndItalic
    }

    public struct RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
        public virtual Texture mainTexture => null;

        // Fades end at once: nothing is drawn over time here.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => color = targetColor;

        public virtual void SetAllDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public float lineSpacing = 1;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;

        public float preferredWidth => text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * lineSpacing;
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public int fillOrigin;
        public bool fillClockwise = true;
        public bool preserveAspect;
        float m_FillAmount = 1;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture => sprite != null ? sprite.texture : null;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);

        public override Texture mainTexture => texture;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1,
            fadeDuration = 0.1f
        };
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode;

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        bool m_Interactable = true;

        public Transition transition = Transition.ColorTint;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public SpriteState spriteState;
        public Navigation navigation = Navigation.defaultNavigation;
        public Graphic targetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public Animator animator => GetComponent<Animator>();

        // Interactable and not under a CanvasGroup that turns interaction off.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable)
                        return false;
                    if (g.ignoreParentGroups)
                        break;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                Select();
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

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Slider : Selectable, IDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_MinValue;
        float m_MaxValue = 1;
        bool m_WholeNumbers;
        float m_Value;

        public Direction direction;
        public RectTransform fillRect;
        public RectTransform handleRect;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value, true); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value, true); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value, true); }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
                v = Mathf.Round(v);
            if (m_Value == v)
                return;
            m_Value = v;
            if (notify)
                onValueChanged.Invoke(v);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float m_Value;

        public float size = 0.2f;
        public int numberOfSteps;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v)
                    return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 m_Position;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }

        public float horizontalNormalizedPosition
        {
            get { return horizontalScrollbar != null ? horizontalScrollbar.value : m_Position.x; }
            set { m_Position.x = value; if (horizontalScrollbar != null) horizontalScrollbar.value = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return verticalScrollbar != null ? verticalScrollbar.value : m_Position.y; }
            set { m_Position.y = value; if (verticalScrollbar != null) verticalScrollbar.value = value; }
        }

        public void StopMovement() => velocity = Vector2.zero;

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

    public class InputField : Selectable, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string m_Text = "";

        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public ContentType contentType;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public bool readOnly;

        public bool isFocused { get; private set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit)
                    v = v.Substring(0, characterLimit);
                if (m_Text == v)
                    return;
                m_Text = v;
                if (textComponent != null)
                    textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ActivateInputField() => isFocused = true;

        // Leaving the field ends the edit, as a device's keyboard closing does.
        public void DeactivateInputField()
        {
            if (!isFocused)
                return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            onEndEdit.Invoke(m_Text);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding;
        public TextAnchor childAlignment;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth;
        public bool childControlHeight;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1;
        public float minHeight = -1;
        public float preferredWidth = -1;
        public float preferredHeight = -1;
        public float flexibleWidth = -1;
        public float flexibleHeight = -1;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }

    public class RectMask2D : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public class Outline : Shadow
    {
    }
}
