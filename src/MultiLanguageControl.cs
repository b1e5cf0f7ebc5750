using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts in the device's language, from Resources/texts.txt: one key a line, then a tab and the text in
/// each language of the Languages enum, in its order.
/// </summary>
public class MultiLanguageControl : MonoBehaviour
{
    public static MultiLanguageControl Instance { get; private set; }

    public Languages CurrentLanguage { get; private set; }

    private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

    private void Awake()
    {
        Instance = this;
        var language = Application.systemLanguage;
        CurrentLanguage = language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified ||
                          language == SystemLanguage.ChineseTraditional ? Languages.CN : Languages.EN;
        foreach (var line in Resources.Load<TextAsset>("texts").text.Split('\n'))
        {
            var columns = line.TrimEnd('\r').Split('\t');
            if (columns.Length > (int) CurrentLanguage + 1)
                _texts[columns[0]] = columns[(int) CurrentLanguage + 1];
        }
    }

    public string GetText(string key) => _texts[key];
}
