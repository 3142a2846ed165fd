/*
 * Input field that sorts each end of editing into submit, cancel or a touch keyboard closed by
 * tapping outside, and raises a separate event for each. OnSelect clears three flags, and Update
 * sets them from the touch keyboard while the field is focused. The onEndEdit listener added in
 * Start reads these flags together with the keys pressed in that frame. Tab moves focus to the
 * right or lower neighbour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuanovoInputField : InputField {
    public event OnInputFieldEndEditHandler OnInputFieldSubmit;
    public event OnInputFieldEndEditHandler OnInputFieldCanceled;
    public event OnInputFieldEndEditHandler OnTouchScreenKeyboardClosedByTouchOutiside;

    public delegate void OnInputFieldEndEditHandler(QuanovoInputField sender);
    protected bool touchScreenKeyboardWasPresent;
    protected bool touchScreenKeyboardCanceled;
    protected bool touchScreenKeyboardDone;

    private EventSystem system;

    protected void Start() {
        base.Start();
        system = EventSystem.current;
        onEndEdit.AddListener((string val) => {
            // Checked in order, so submit wins over cancel. Enter, Submit, or a keyboard that was
            // seen and done without cancelling is a submit. Escape, Cancel or a cancelled keyboard
            // is a cancel. A keyboard that was seen but neither done nor cancelled counts as
            // closed by an outside tap.
            if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Submit") || 
                (touchScreenKeyboardWasPresent && !touchScreenKeyboardCanceled && touchScreenKeyboardDone)) {
                //Submit
                if (OnInputFieldSubmit != null) {
                    OnInputFieldSubmit(this);
                }
            } else if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Cancel") || (touchScreenKeyboardWasPresent && touchScreenKeyboardCanceled)) {
                //Cancel
                if (OnInputFieldCanceled != null) {
                    OnInputFieldCanceled(this);
                }
            } else if(touchScreenKeyboardWasPresent && !touchScreenKeyboardCanceled && !touchScreenKeyboardDone) {
                if(OnTouchScreenKeyboardClosedByTouchOutiside != null) {
                    OnTouchScreenKeyboardClosedByTouchOutiside(this);
                }
            }
        });
    }

    public override void OnSubmit(BaseEventData eventData) {
        base.OnSubmit(eventData);
    }

    public override void OnSelect(BaseEventData eventData) {
        // Reset before the base call, so each editing session starts with no keyboard state.
        touchScreenKeyboardWasPresent = false;
        touchScreenKeyboardCanceled = false;
        touchScreenKeyboardDone = false;
        base.OnSelect(eventData);
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Tab) && isFocused) {
            Selectable newSelectable = null;
            // The right neighbour takes priority over the one below.
            if (navigation.selectOnRight != null) {
                newSelectable = navigation.selectOnRight;
            } else if (navigation.selectOnDown != null) {
                newSelectable = navigation.selectOnDown;
            }
            if(newSelectable != null) {
                newSelectable.Select();
            }
        }

        if (isFocused && m_Keyboard != null) {
            // The flags only turn true here; OnSelect is the one place that clears them.
            if (m_Keyboard.active && !touchScreenKeyboardWasPresent) {
                touchScreenKeyboardWasPresent = true;
            }
            if (m_Keyboard.wasCanceled) {
                touchScreenKeyboardCanceled = true;
            }
            if (m_Keyboard.done) {
                touchScreenKeyboardDone = true;
            }
        }
    }
}
