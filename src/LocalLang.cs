using UnityEngine;

public class LocalLang : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
    /// <summary>
    /// Maps Unity's SystemLanguage name to a short key; any language not listed, including Unknown,
    /// falls back to English.
    /// </summary>
    public static string langStr()
    {
        var str = GetLanguage();
        switch (str)
        {
            case "ChineseSimplified":
                return "Hans";
            case "ChineseTraditional":
                return "Hant";
            case "Japanese":
                return "Japanese";
            case "Korean":
                return "Korean";
            default:
                return "English";
        }
    }
    /// <summary>
    /// 获取本地语言 
    /// </summary>
    private static string GetLanguage()
    {
            Debug.Log(Application.systemLanguage.ToString());
            return Application.systemLanguage.ToString();
        
    }
    // Update is called once per frame
    void Update()
    {

    }
}
