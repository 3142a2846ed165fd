using UnityEngine;

/// <summary>
/// A horizontal carousel of elements with one current element.
/// </summary>
public class HorizontalPicker : MonoBehaviour
{
    public delegate void OnCurrentElementChangedHandler(int newCurrentElement);

    public event OnCurrentElementChangedHandler OnCurrentElementChanged;

    public int CurrentElement { get; private set; }

    public void AddElement(RectTransform element)
    {
        throw new System.NotImplementedException("issue 3");
    }

    public void SwitchPickerToElement(int index, bool animated)
    {
        throw new System.NotImplementedException("issue 3");
    }

    public void SwitchPickerToElement(RectTransform element, bool animated)
    {
        throw new System.NotImplementedException("issue 3");
    }
}
