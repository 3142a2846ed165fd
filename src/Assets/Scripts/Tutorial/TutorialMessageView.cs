/*
 * Fills a pop-up from paragraph descriptions and runs a callback once when the pop-up is hidden.
 * Show stores the callback and sets the title. It then fills one label per paragraph with
 * localized text and an optional icon, hides the unused labels, and activates the window. Hide
 * deactivates the window and runs the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pop-up that shows a tutorial message: a title and paragraphs with optional icons.
/// </summary>
public class TutorialMessageView : MonoBehaviour
{
    [SerializeField]
    private Text titleLabel = null;

    [SerializeField]
    private List<Text> paragraphLabels = new List<Text>();

    [SerializeField]
    private List<Image> paragraphIcons = new List<Image>();

    private System.Action onDismissed;

    public void Show(List<SpriteLocalizationDefinitionsPair> paragraphs, string title, System.Action onDismissed)
    {
        this.onDismissed = onDismissed;
        titleLabel.text = title;
        for (int i = 0; i < paragraphLabels.Count; i++)
        {
            // Labels beyond the paragraph count are hidden. Paragraphs beyond the label count are
            // not shown.
            paragraphLabels[i].gameObject.SetActive(i < paragraphs.Count);
            if (i < paragraphs.Count)
            {
                // Each key is localized on its own and the results are joined with single spaces.
                paragraphLabels[i].text = string.Join(" ", paragraphs[i].LocalizationKeys.ConvertAll(Localization.Get));
                // Icons are indexed like labels, so the list needs an icon at every label's index.
                paragraphIcons[i].sprite = paragraphs[i].Sprite;
                paragraphIcons[i].gameObject.SetActive(paragraphs[i].Sprite != null);
            }
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the message: it is dismissed.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        System.Action dismissed = onDismissed;
        // The field is cleared before the call, so a second Hide, or one made from inside the
        // callback, runs nothing more. A Show made from inside the callback keeps its new
        // callback.
        onDismissed = null;
        if (dismissed != null)
        {
            dismissed();
        }
    }
}
