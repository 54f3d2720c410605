/*
 * Loads one language's strings once, on first access of GetInstance. The constructor maps
 * Application.systemLanguage to a file name and reads the Resources text asset Lang/<name> as
 * key=value lines into a dictionary. GetValue looks a key up and returns null when it is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class LangManager
{

    private static LangManager _instance;

    public static LangManager GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LangManager();
            }
            return _instance;
        }
    }

    private const string chinese = "Hans";

    private const string english = "English";

    private const string chineseft = "Hant";

    private const string Japanese = "Japanese";

    private const string Korean = "Korean";

    public string language = english;

    Dictionary<string, string> dic = new Dictionary<string, string>();
    public LangManager()
    {
        string systemLang = Application.systemLanguage.ToString();
        // Simplified or plain Chinese maps to Hans and traditional Chinese to Hant. Japanese and
        // Korean map to their own names, and anything else, such as French, maps to English.
        if (systemLang.CompareTo("ChineseSimplified") == 0 || systemLang.CompareTo("Chinese") == 0)
        {
            language = chinese;
        }
        else if (systemLang.CompareTo("ChineseTraditional") == 0)
        {
            language = chineseft;
        }
        else if (systemLang.CompareTo(Japanese) == 0)
        {
            language = Japanese;
        }
        else if (systemLang.CompareTo(Korean) == 0)
        {
            language = Korean;
        }
        else
        {
            language = english;
        }

        string path = Path.Combine("Lang", language);

        // Split at the first '=' only, so a value may hold '='. A '\r' before the '\n' is dropped.
        // A repeated key keeps its last value.
        foreach (var pairs in Resources.Load<TextAsset>(path).text.Split('\n'))
        {
            if (pairs is null) continue;

            var split = pairs.TrimEnd('\r').Split(new[] { '=' }, 2);
            // Lines without '=' are skipped, and keys are not trimmed, so "title = Hi" stores key
            // "title " with value " Hi".
            if (split.Length < 2) continue;
            dic[split[0]] = split[1];

        }
    }

    public string GetValue(string key)
    {
        if (!dic.ContainsKey(key)) return null;

        string value = null;
        dic.TryGetValue(key, out value);

        return value;
    }
}
