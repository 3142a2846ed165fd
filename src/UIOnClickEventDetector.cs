/*
 * Raises OnClick with this GameObject when it is clicked. It uses the Button's onClick if there is
 * a Button; otherwise it adds a PointerClick entry to an existing or new EventTrigger. On the
 * EventTrigger path, the click is passed on only if every CanvasGroup above it is interactable,
 * and OnDestroy removes whichever hook was added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIOnClickEventDetector : MonoBehaviour {
    #region Delegates and events
    public delegate void OnClickHandler(GameObject clickedGameObject);

    public event OnClickHandler OnClick;
    #endregion

    UnityAction onClickAction;
    Button button;
    EventTrigger eventTriger;
    EventTrigger.Entry eventTrigerEntry;

    void Awake() {
        button = GetComponent<Button>();
        if (button != null) {
            // The delegate is kept in a field so the same instance can be removed in OnDestroy.
            onClickAction = () => fireOnClickEvent();
            button.onClick.AddListener(onClickAction);
        }
        else {
            eventTriger = GetComponent<EventTrigger>();
            if (eventTriger == null) {
                eventTriger = gameObject.AddComponent<EventTrigger>();
            }

            eventTrigerEntry = new EventTrigger.Entry();
            eventTrigerEntry.eventID = EventTriggerType.PointerClick;
            eventTrigerEntry.callback.AddListener((eventData) => fireOnClickEvent());
            eventTriger.triggers.Add(eventTrigerEntry);
        }
    }

    void fireOnClickEvent() {

        if (OnClick != null) {
            var interactable = true;
            // Only the EventTrigger path checks CanvasGroups; the Button path passes every click
            // through.
            if (eventTriger != null) {
                CanvasGroup canvasGroup = GetComponentInParent<CanvasGroup>();

                // Walks up through the CanvasGroups from this object and stops at the first
                // non-interactable group, at a group that ignores its parents, or at the root. For
                // example, if the nearest group is interactable but the one above it is not,
                // OnClick is not raised.
                while (interactable && canvasGroup != null) {
                    interactable = canvasGroup.interactable;

                    if (canvasGroup.ignoreParentGroups || object.ReferenceEquals(canvasGroup.transform.parent, null)) {
                        canvasGroup = null;
                    }
                    else {
                        // The search starts from the parent, because GetComponentInParent also
                        // checks the object it is called on.
                        canvasGroup = canvasGroup.transform.parent.GetComponentInParent<CanvasGroup>();
                    }
                }
            }

            if (interactable) {
                OnClick(gameObject);
            }
        }
    }

    void OnDestroy() {
        if (button != null) {
            button.onClick.RemoveListener(onClickAction);
        }
        if (eventTriger != null && eventTrigerEntry != null) {
            eventTriger.triggers.Remove(eventTrigerEntry);
        }
    }
}
