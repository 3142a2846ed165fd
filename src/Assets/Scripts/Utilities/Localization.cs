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
        string text;
        if (loadTexts().TryGetValue(key, out text))
        {
            return text;
        }

        return key;
    }

    private static Dictionary<string, string> loadTexts()
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>(languageFilePath).text.Split('\n'))
            {
                int separatorIndex = line.IndexOf('=');
                if (separatorIndex > 0 && !line.StartsWith("#"))
                {
                    texts[line.Substring(0, separatorIndex).Trim()] = line.Substring(separatorIndex + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }

        return texts;
    }
}
