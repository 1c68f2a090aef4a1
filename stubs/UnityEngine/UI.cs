// Stand-in for the Unity engine (not the engine itself): the UI components (Canvas, Text, Image,
// RawImage, Button, Toggle, Slider, Scrollbar, Dropdown, InputField, ScrollRect, layout groups),
// holding their state and raising their events; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float scaleFactor = 1f;
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { Canvas c = this; foreach (Canvas p in GetComponentsInParent<Canvas>()) c = p; return c; } }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public static void ForceUpdateCanvases() { }
        // A root overlay canvas covers the screen.
        void Update() { if (isRootCanvas) FitScreen(); }
        void Awake() { if (isRootCanvas) FitScreen(); }
        internal void FitScreen()
        {
            if (!(transform is RectTransform rt)) return;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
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
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetLayoutDirty() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
        public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        [SerializeField] string textField = "";
        public virtual string text { get { return textField; } set { textField = value ?? ""; } }
        public Font font;
        public int fontSize = 14;
        public UnityEngine.FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10, resizeTextMaxSize = 40;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool alignByGeometry;
        public float preferredWidth => text.Length * fontSize * 0.5f;
        public float preferredHeight => (text.Split('\n').Length) * fontSize * lineSpacing;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1f;
        public bool preserveAspect;
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
        public Texture mainTexture => texture;
        public void SetNativeSize() { if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }
    public class Outline : UIBehaviour { public Color effectColor; }
    public class Shadow : UIBehaviour { public Color effectColor; }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool interactableField = true;
        public Graphic targetGraphic;
        public bool interactable { get { return interactableField; } set { interactableField = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable() => interactableField && isActiveAndEnabled;
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal void NotifyOn(Toggle on)
        {
            foreach (Toggle t in FindObjectsOfType<Toggle>()) if (t != on && t.group == this && t.isOn) t.isOn = false;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        [SerializeField] bool isOnField;
        public bool isOn
        {
            get { return isOnField; }
            set { Set(value, true); }
        }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (isOnField == value) return;
            isOnField = value;
            if (value && group != null) group.NotifyOn(this);
            if (notify) onValueChanged.Invoke(value);
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float valueField;
        public virtual float value { get { return valueField; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
        public void SetValueWithoutNotify(float v) => Set(v, false);
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
            if (wholeNumbers) v = Mathf.Round(v);
            if (valueField == v) return;
            valueField = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float size = 0.2f;
        public int numberOfSteps;
        [SerializeField] float valueField;
        public float value
        {
            get { return valueField; }
            set { float v = Mathf.Clamp01(value); if (valueField == v) return; valueField = v; onValueChanged.Invoke(v); }
        }
        public void SetValueWithoutNotify(float v) => valueField = Mathf.Clamp01(v);
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
        public Vector2 velocity;
        public float scrollSensitivity = 1f;
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        float h, v = 1f;
        public float horizontalNormalizedPosition
        {
            get { return h; }
            set { h = value; if (horizontalScrollbar != null) horizontalScrollbar.value = value; onValueChanged.Invoke(normalizedPosition); }
        }
        public float verticalNormalizedPosition
        {
            get { return v; }
            set { v = value; if (verticalScrollbar != null) verticalScrollbar.value = value; onValueChanged.Invoke(normalizedPosition); }
        }
        public void StopMovement() => velocity = Vector2.zero;
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        public Text itemText;
        public Image captionImage;
        public RectTransform template;
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int valueField;
        public int value { get { return valueField; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int v) => Set(v, false);
        void Set(int v, bool notify)
        {
            if (options.Count > 0) v = Mathf.Clamp(v, 0, options.Count - 1);
            if (valueField == v) return;
            valueField = v;
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(v);
        }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 && valueField < options.Count ? options[valueField].text ?? "" : "";
        }
        public void AddOptions(List<string> list) { foreach (string s in list) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); valueField = 0; RefreshShownValue(); }
        public void Show() { }
        public void Hide() { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public ContentType contentType;
        public LineType lineType;
        public TouchScreenKeyboardType keyboardType;
        public bool readOnly;
        public bool shouldHideMobileInput;
        [SerializeField] string textField = "";
        int caret;
        public bool isFocused { get; private set; }

        public string text { get { return textField; } set { Set(value, true); } }
        public void SetTextWithoutNotify(string value) => Set(value, false);
        void Set(string value, bool notify)
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (textField == value) return;
            textField = value;
            if (caret > value.Length) caret = value.Length;
            ForceLabelUpdate();
            if (notify) onValueChanged.Invoke(value);
        }
        public int caretPosition { get { return caret; } set { caret = Mathf.Clamp(value, 0, textField.Length); } }
        public int selectionAnchorPosition { get { return caret; } set { caretPosition = value; } }
        public int selectionFocusPosition { get { return caret; } set { caretPosition = value; } }
        public void ForceLabelUpdate() { if (textComponent != null) textComponent.text = textField; }
        public void MoveTextEnd(bool shift) => caret = textField.Length;
        public void MoveTextStart(bool shift) => caret = 0;
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
        public override void Select() { base.Select(); isFocused = true; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) Select(); }
        /// <summary>The end of an edit, as a tap elsewhere or the done key gives it.</summary>
        public void EndEdit() { isFocused = false; onEndEdit.Invoke(textField); }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Corner startCorner;
        public Axis startAxis;
        public Constraint constraint;
        public int constraintCount = 2;
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth, childControlHeight;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit, verticalFit;
    }
    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
        public bool ignoreLayout;
    }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode;
        public ScreenMatchMode screenMatchMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
        public float scaleFactor = 1f;
    }
    public class GraphicRaycaster : UIBehaviour { }
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, DecimalPad = 8 }
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}
