// Stands in for UnityEngine.UI: Graphic, Image, Text, Button, Toggle/ToggleGroup, ScrollRect, HorizontalLayoutGroup, LayoutRebuilder.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        protected bool Clickable => isActiveAndEnabled && interactable;
    }

    /// <summary>A pointer click invokes onClick when the button is active and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (Clickable) onClick.Invoke(); }
    }

    /// <summary>onValueChanged is raised whenever isOn changes; a toggle in a group turns the others off.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                bool grouped = group && group.isActiveAndEnabled && isActiveAndEnabled;
                if (grouped && !value && !group.allowSwitchOff && !group.AnyOtherOn(this)) value = true;
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (grouped && value)
                    foreach (var t in Object.FindObjectsOfType<Toggle>())
                        if (t != this && t.group == group && t.m_IsOn) { t.m_IsOn = false; t.onValueChanged.Invoke(false); }
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { if (Clickable) isOn = !isOn; }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
        internal bool AnyOtherOn(Toggle self)
        {
            foreach (var t in Object.FindObjectsOfType<Toggle>()) if (t != self && t.group == this && t.isOn) return true;
            return false;
        }
    }

    /// <summary>A scroll view: the host's drag moves the content and raises onValueChanged with the content's new position.</summary>
    public class ScrollRect : Behaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing;
    }

    public static class LayoutRebuilder
    {
        /// <summary>Layout is not computed by the stand-in; nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
