// Stand-in for the Unity engine (not the engine itself): the UI components (Canvas, Text, Image,
// RawImage, Button, Toggle, Slider, Scrollbar, Dropdown, InputField, ScrollRect, GridLayoutGroup),
// holding their state and raising their events; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        // A root overlay canvas covers the screen.
        void Update() { if (isRootCanvas) FitScreen(); }
        void Awake() { if (isRootCanvas) FitScreen(); }
        internal void FitScreen()
        {
            if (!(transform is RectTransform rt)) return;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            // The size is the screen's whatever scaleFactor holds. In Unity, a screen-space
            // overlay canvas measures the screen size divided by its scale factor.
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual void SetAllDirty() { }
    }
    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string textField = "";
        public virtual string text { get { return textField; } set { textField = value ?? ""; } }
        public int fontSize = 14;
        public bool supportRichText = true;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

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
        /// <summary>
        /// Any pointer button clicks here. Unity's Button reacts to the left button only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class ToggleGroup : UIBehaviour
    {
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
        /// <summary>
        /// Any pointer button counts here too. Within a group, a click can also switch off the
        /// group's only on toggle, which Unity prevents unless the group's allowSwitchOff is set.
        /// </summary>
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
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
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
        void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 && valueField < options.Count ? options[valueField].text ?? "" : "";
        }
        /// <summary>
        /// A click does nothing here, whereas Unity's Dropdown opens its option list. A choice can
        /// therefore only be made by setting value.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        [SerializeField] string textField = "";
        int caret;

        public string text { get { return textField; } set { Set(value, true); } }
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
        void ForceLabelUpdate() { if (textComponent != null) textComponent.text = textField; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) Select(); }
        /// <summary>The end of an edit, as a tap elsewhere or the done key gives it.</summary>
        public void EndEdit() => onEndEdit.Invoke(textField);
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
    public class GraphicRaycaster : UIBehaviour { }
}
