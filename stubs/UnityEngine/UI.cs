// Stand-in for Unity's UI module (UnityEngine.UI), written for this project: the state of each
// control and its events; host/ presses them for the typed commands.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic { }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal List<Toggle> toggles = new List<Toggle>();
    }

    /// <summary>
    /// In a group, turning one toggle on turns the others off, each raising its event first.
    /// </summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                value.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                // Nothing keeps a group's last toggle on; Unity won't switch it off unless the
                // group allows switch-off.
                if (value == on)
                    return;
                on = value;
                if (value && group != null)
                    foreach (Toggle other in group.toggles.ToArray())
                        if (other != this)
                            other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        int current;

        public List<string> options { get; } = new List<string>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public void ClearOptions() { options.Clear(); }

        public void AddOptions(List<string> newOptions) { options.AddRange(newOptions); }

        public int value
        {
            get { return current; }
            set
            {
                // Not clamped to the options; Unity's Dropdown clamps value to the option indexes.
                if (value == current)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
