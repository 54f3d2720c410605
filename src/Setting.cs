/*
 * Binds the settings UI controls to values stored in PlayerPrefs. Start fills the sliders, labels
 * and toggles from GameInfo getters. Each handler then writes the changed control back under its
 * own key and saves at once. Background music is picked through a toggle group whose toggle names
 * are numeric music types.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class Setting : MonoBehaviour
{
    [SerializeField]
    Slider ElementSilder;
    [SerializeField]
    Text ElementText;
    [SerializeField]
    Slider ElementSpeedSilder;
    [SerializeField]
    Text ElementSpeedText;
    [SerializeField]
    public ToggleGroup musicToggleGroup;

    [SerializeField]
    Toggle musicToggle;
    [SerializeField]
    Toggle audioToggle;
    [SerializeField]
    Toggle shockToggle;
    
    /// <summary>
    /// First active toggle in the music group, or null when no toggle in the group is on.
    /// </summary>
    public Toggle GetSelectedToggle
    {
        get
        {
            return musicToggleGroup.ActiveToggles().FirstOrDefault();
        }
    }
    public void CloseSetting()
    {
        Destroy(this.gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        ElementSilder.value = GameInfo.instance.GetElementCount();
        ElementText.text = GameInfo.instance.GetElementCount().ToString();
        ElementSpeedSilder.value = GameInfo.instance.GetElementSpeed();
        ElementSpeedText.text = GameInfo.instance.GetElementSpeed().ToString();

        musicToggle.isOn = GameInfo.instance.GetIsMusic();
        audioToggle.isOn = GameInfo.instance.GetIsAudio();
        shockToggle.isOn = GameInfo.instance.GetIsShock();
        SetBGMusicType();
    }

    public void OnBGMusicSelect()
    {
        Toggle toggle = GetSelectedToggle;
        if (toggle != null)
        {
            // Toggle names must be integer strings, and int.Parse throws on any other name; a
            // toggle named "2" stores BGMusicType 2 and switches GameInfo to that track.
            int type = int.Parse(toggle.name);
            PlayerPrefs.SetInt("BGMusicType", type);
            PlayerPrefs.Save();
            GameInfo.instance.ChangeBGMusicAudio(type);
        }
    }

    public void SetBGMusicType()
    {
        var toggleList = musicToggleGroup.GetComponentsInChildren<Toggle>();
        foreach (var toggle in toggleList)
        {
            // Compares each name with the stored type as text, so type 1 selects the toggle named
            // "1". It stops at the first match and changes nothing when no name matches.
            if (toggle.name.Equals(GameInfo.instance.GetBGMusicType().ToString()))
            {
                toggle.isOn = true;
                return;
            }
        }
    }

    public void SetElementCount()
    {
        PlayerPrefs.SetFloat("ElementCount", ElementSilder.value);
        ElementText.text = ElementSilder.value.ToString();
        PlayerPrefs.Save();
    }
    public void SetElementSpeed()
    {
        PlayerPrefs.SetFloat("ElementSpeed", ElementSpeedSilder.value);
        ElementSpeedText.text = ElementSpeedSilder.value.ToString();
        // Live elements get the new speed only when a GameManager instance exists; otherwise the
        // value is only stored.
        if (GameManager.instance != null)
        {
            GameManager.instance.checkElementSpeed();
        }
        PlayerPrefs.Save();
    }
    public void SetIsShock()
    {
        PlayerPrefs.SetInt("isShock", shockToggle.isOn ? 1 : 0);
        PlayerPrefs.Save();
    }
    public void SetIsMusic()
    {
        PlayerPrefs.SetInt("isMusic", musicToggle.isOn ? 1 : 0);
        PlayerPrefs.Save();
    }
    public void SetIsAudio()
    {
        PlayerPrefs.SetInt("isAudio", audioToggle.isOn ? 1 : 0);
        PlayerPrefs.Save();
    }
    public void GoWeb(int types)
    {
        // The article id is appended as decimal text, so 7 gives aid=7.
        var url = new WWW("https://www.studio.example/dist/#/artcile?aid=" + types.ToString());
        Application.OpenURL(url.url);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
