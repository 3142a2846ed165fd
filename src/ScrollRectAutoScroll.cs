/*
 * Scrolls a ScrollRect from top to bottom over time until the bottom is reached or the user clicks
 * or uses the mouse wheel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectAutoScroll : MonoBehaviour {
    private ScrollRect scrollRect;
    public float scrollSpeed = 1f;
    private bool scrollActive = true;

	// Use this for initialization
	void Start () {
        scrollRect = GetComponent<ScrollRect>();
	}

    void OnEnable () {
        scrollActive = true;
        if (scrollRect != null) {
            // OnEnable runs before Start, so the first enable finds scrollRect null and doesn't
            // reset the position; later enables return to the top.
            scrollRect.verticalNormalizedPosition = 1;
        }
    }

	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButton(0) || Input.GetAxis("Mouse ScrollWheel") != 0f) {
            scrollActive = false;
        }

        if (scrollActive && scrollRect.verticalNormalizedPosition > 0) {
            // The speed is in normalized units per second, so a value of 0.1 takes ten seconds to
            // go from top to bottom.
            scrollRect.verticalNormalizedPosition -= scrollSpeed * Time.deltaTime;
        }
	}
}
