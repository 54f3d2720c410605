using UnityEngine;

public class ShareForIOS : MonoBehaviour
{
    public Sprite appImage;
    public string appId;
    public string site;
    public string ShareUrl
    {
        get
        {
            // site and appId are joined with no separator, so site must carry any trailing slash.
            return "https://" + site + appId;
        }
    }
    public void ShareApp()
    {
        Application.OpenURL(ShareUrl);
    }
}
