// Stand-in for the Unity engine: UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, InputField, Dropdown, ScrollRect). Values are held and change events really call their listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        /// <summary>
        /// Only the flag counts here, while Unity's also gives false when a parent CanvasGroup
        /// blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
        /// <summary>
        /// Unity's Select returns when there is no current EventSystem or one is already selecting,
        /// but this calls it with no check.
        /// </summary>
        public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup m_Group;
        bool m_IsOn;

        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMember) m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (isOn) newGroup.NotifyToggleOn(this);
            }
        }

        protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); }
        protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        /// <summary>
        /// Any toggle is accepted here, while Unity's throws ArgumentException when the toggle is
        /// null or not registered in this group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.Where(t => t.isOn);

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in m_Toggles.ToArray())
            {
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
            allowSwitchOff = old;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float m_Min, m_Max = 1, m_Value;
        bool m_Whole;

        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value, true); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_Whole; set { m_Whole = value; Set(m_Value, true); } }
        public virtual float value { get => m_Whole ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Math.Min(m_Min, m_Max), Math.Max(m_Min, m_Max));
            if (m_Whole) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }
        string m_Text = "";

        public string text
        {
            get => m_Text;
            set
            {
                // Only null and the character limit are handled here, while Unity's setter also
                // drops characters that its line type or validation rejects.
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        int m_Value;

        public int value
        {
            get => m_Value;
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; }
        public void AddOptions(List<OptionData> data) => options.AddRange(data);
        public void AddOptions(List<string> data) => options.AddRange(data.Select(s => new OptionData(s)));
        public void AddOptions(List<Sprite> data) => options.AddRange(data.Select(s => new OptionData(s)));
        /// <summary>
        /// Empty here, while Unity copies the selected option's text and image into the caption
        /// graphics.
        /// </summary>
        public void RefreshShownValue() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity { get; set; }
        Vector2 m_Pos = new Vector2(0, 1);

        // No layout runs here: the normalised position is what was last set (clamped to 0..1).
        public Vector2 normalizedPosition
        {
            get => m_Pos;
            set
            {
                var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v.Equals(m_Pos)) return;
                m_Pos = v;
                // Invoked at once here, while Unity invokes it from LateUpdate once the content
                // has moved.
                onValueChanged.Invoke(v);
            }
        }
        public float horizontalNormalizedPosition { get => m_Pos.x; set => normalizedPosition = new Vector2(value, m_Pos.y); }
        public float verticalNormalizedPosition { get => m_Pos.y; set => normalizedPosition = new Vector2(m_Pos.x, value); }
        public void StopMovement() => velocity = Vector2.zero;

        /// <summary>
        /// Dragging moves nothing here, while Unity's drag handlers pan the content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        /// <summary>
        /// Velocity is zeroed here, while Unity's end-drag handler leaves it so that inertia can
        /// carry the content on.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData) => StopMovement();
    }
}
