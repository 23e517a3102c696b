// Stand-in for UnityEngine.UI (uGUI): widgets hold their state.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Graphic : Behaviour { }
    public partial class Text : Graphic { public string text { get; set; } = ""; public int fontSize { get; set; } }
    public partial class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
    public partial class Selectable : Behaviour { public bool interactable { get; set; } = true; }
    public partial class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
    public partial class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
