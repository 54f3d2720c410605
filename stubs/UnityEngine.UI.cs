// Stand-in for Unity's UnityEngine.UI: the controls' values only. There are no events: the host
// calls the handler that a control is wired to, as the prefab's wiring would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Slider : Component
    {
        public float value { get; set; }
    }

    public class InputField : Component
    {
        public string text { get; set; }
    }

    public class Toggle : Component
    {
        bool on;

        public ToggleGroup group { get; set; }

        /// <summary>A toggle turned on turns the others of its group off.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (value && group != null) foreach (var other in group.Toggles()) other.on = false;
                on = value;
            }
        }
    }

    public class ToggleGroup : Component
    {
        public IEnumerable<Toggle> ActiveToggles() => Toggles().Where(t => t.isOn);

        internal IEnumerable<Toggle> Toggles() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this);
    }
}
