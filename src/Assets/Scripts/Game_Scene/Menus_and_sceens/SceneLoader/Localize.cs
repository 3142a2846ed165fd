using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the localized text of its key into the Text on the same object.
/// </summary>
public class Localize : MonoBehaviour
{
    [SerializeField]
    private string key;

    private void Awake()
    {
        refreshLabel();
    }

    private void Start()
    {
        refreshLabel();
    }

    public void SetKey(string key)
    {
        this.key = key;
        refreshLabel();
    }

    private void refreshLabel()
    {
        if (!string.IsNullOrEmpty(key))
        {
            Text label = GetComponent<Text>();
            if (label != null)
            {
                label.text = Localization.Get(key);
            }
        }
    }
}
