// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button and InputField keep their state
// and call their events; the host presses a button by invoking its onClick. Nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        Graphic graphic;

        public bool interactable { get; set; } = true;
        // Unset, the graphic on the same object, as the editor assigns it.
        public Graphic targetGraphic { get => graphic ? graphic : GetComponent<Graphic>(); set => graphic = value; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => clicked; set => clicked = value; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string value = "";
        SubmitEvent endEdit = new SubmitEvent();
        OnChangeEvent changed = new OnChangeEvent();

        public bool readOnly { get; set; }
        public SubmitEvent onEndEdit { get => endEdit; set => endEdit = value; }
        public OnChangeEvent onValueChanged { get => changed; set => changed = value; }
        public string text
        {
            get => value;
            set
            {
                var text = value ?? "";
                if (text == this.value) return;
                this.value = text;
                onValueChanged.Invoke(text);
            }
        }

        public void DeactivateInputField() { }
    }
}
