/*
 * Places registered RectTransforms in a row, elementsSpacing apart, with the current element at x
 * = 0. AddElement makes the first element added current and places each later one relative to it.
 * SwitchPickerToElement repositions every element, either instantly or through iTweenUI
 * coroutines, and then raises OnCurrentElementChanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A horizontal carousel of elements with one current element: the elements stand in a row, the current one centred.
/// </summary>
public class HorizontalPicker : MonoBehaviour
{
    public delegate void OnCurrentElementChangedHandler(int newCurrentElement);

    public event OnCurrentElementChangedHandler OnCurrentElementChanged;

    [SerializeField]
    private float elementsSpacing = 340f;

    private List<RectTransform> elements = new List<RectTransform>();

    public int CurrentElement { get; private set; }

    public void AddElement(RectTransform element)
    {
        elements.Add(element);
        if (elements.Count == 1)
        {
            SwitchPickerToElement(0, false);
        }
        else
        {
            placeElement(elements.Count - 1, false);
        }
    }

    public void SwitchPickerToElement(int index, bool animated)
    {
        CurrentElement = index;
        // Stops tweens still running from an earlier switch so they do not move elements against
        // the new ones.
        StopAllCoroutines();
        for (int i = 0; i < elements.Count; i++)
        {
            placeElement(i, animated);
        }

        if (OnCurrentElementChanged != null)
        {
            OnCurrentElementChanged(index);
        }
    }

    public void SwitchPickerToElement(RectTransform element, bool animated)
    {
        // An element that is not in the list gives index -1. That becomes CurrentElement and
        // shifts every element right by one spacing.
        SwitchPickerToElement(elements.IndexOf(element), animated);
    }

    private void placeElement(int index, bool animated)
    {
        // The position is the offset from the current element: with current element 2 and spacing
        // 340, element 0 goes to -680 and element 3 to 340.
        Vector2 position = new Vector2((index - CurrentElement) * elementsSpacing, 0f);
        if (animated)
        {
            StartCoroutine(iTweenUI.MoveRectTransformToAnchoredPosition(elements[index], position, 0.3f, this));
        }
        else
        {
            elements[index].anchoredPosition = position;
        }
    }
}
