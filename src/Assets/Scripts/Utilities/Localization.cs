using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, read from the English text file (one Key=Value a line, \n for a new line).
/// A key not in the file gives the key itself.
/// </summary>
public static class Localization
{
    private const string languageFilePath = "Localization/English";

    private static Dictionary<string, string> texts = null;

    public static string Get(string key)
    {
        if (key == null)
        {
            return null;
        }

        string text;
        if (loadTexts().TryGetValue(key, out text))
        {
            return text;
        }

        return key;
    }

    private static Dictionary<string, string> loadTexts()
    {
        if (texts != null)
        {
            return texts;
        }

        Dictionary<string, string> loadedTexts = new Dictionary<string, string>();
        TextAsset languageFile = Resources.Load<TextAsset>(languageFilePath);
        if (languageFile == null)
        {
            Debug.LogError("Localization file not found: " + languageFilePath);
            return loadedTexts;
        }

        string[] lines = languageFile.text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            int separatorIndex = line.IndexOf('=');
            if (separatorIndex <= 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }

            string key = line.Substring(0, separatorIndex).Trim();
            string value = line.Substring(separatorIndex + 1).Replace("\\n", "\n");
            if (key.Length > 0)
            {
                loadedTexts[key] = value;
            }
        }

        texts = loadedTexts;

        return texts;
    }
}
