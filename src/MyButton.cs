/*
 * Extends the UI Button so pointer events on an interactable button are also reported to
 * UserInputManager as hover, hover-exit, down and up events with the button's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyButton : Button {

    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnPointerEnter(eventData);

        // Hover is forwarded only while the screen is being touched, so mouse hovers are not
        // reported.
        if (interactable && Input.touchCount > 0) {
            try {
                // The pointer id is used as an index into the current touches. If it is out of
                // range GetTouch throws, and the empty catch drops this hover event.
                Touch t = Input.GetTouch(eventData.pointerId);
                Debug.Log(eventData.pointerId + " " + t.fingerId);
                UserInputManager.TriggerButtonHoverEvent(gameObject, t.fingerId);
            } catch { }
        }
    }

    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerExit(eventData);

        if (interactable) {
            UserInputManager.TriggerButtonHoverExitEvent(gameObject);
        }
    }

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerClick(eventData);
        if (interactable) {
            // A click fires on release over the same button, so it is reported as the button-up
            // event.
            UserInputManager.TriggerButtonUpEvent(gameObject);
        }
    }

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerDown(eventData);

        if (interactable) {
            UserInputManager.TriggerButtonDownEvent(gameObject);
        }
    }
}
