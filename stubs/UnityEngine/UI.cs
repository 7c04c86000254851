// A plain stand-in of the Unity engine: its UI (images, buttons and toggles). It draws nothing.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }

        public void SetIsOnWithoutNotify(bool theValue)
        {
            isOn = theValue;
        }
    }
}
