using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pop-up that shows a tutorial message: a title and paragraphs with optional icons.
/// </summary>
public class TutorialMessageView : MonoBehaviour
{
    public void Show(List<SpriteLocalizationDefinitionsPair> paragraphs, string title, System.Action onDismissed)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public void Hide()
    {
        throw new System.NotImplementedException("issue 4");
    }
}
