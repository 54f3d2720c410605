/*
 * Keeps one persistent audio and settings object across scene loads. The first instance registers
 * itself as the static instance and survives; later copies destroy themselves. Settings live in
 * PlayerPrefs, and each getter writes a default on first read, caches the value in a field and
 * returns it. Effects play on one shared sound source, chosen by the current playType and a touch
 * count, while music plays on a second source. Update polls the music and sound flags every frame
 * and mutes each source to match, so a change to those keys takes effect on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class GameInfo : MonoBehaviour
{
    /// <summary>
    /// Selects which clip pair PlaySFX uses, and for SETARIA makes GetElementCount return 1. Other
    /// scripts read it through instance.
    /// </summary>
    public PlayType playType;

    /// <summary>
    /// Cached copy of the stored count. GetElementCount can overwrite it with 1 for SETARIA while
    /// PlayerPrefs keeps the stored value.
    /// </summary>
    public float ElementCount;

    public float ElementSpeed;

    public int BGMusicType;
    public static GameInfo instance;

    public AudioSource soundAudioSource;
    public AudioSource musicAudioSource;
    /// <summary>
    /// Index 0 and 1 are used by PlayShe, PlayBao and the JIGUANG branch of PlaySFX, so the array
    /// needs at least two clips.
    /// </summary>
    public AudioClip[] sounds;
    /// <summary>
    /// Indexed directly by ChangeBGMusicAudio, and at 0, 2 and 3 by GameManager when it starts a
    /// scene.
    /// </summary>
    public AudioClip[] musics;
    public AudioClip fishBgm;
    public AudioClip fishSFX;
    public AudioClip fishSFX2;
    public AudioClip laoshuBgm;
    public AudioClip laoshuSFX;
    public AudioClip laoshuSFX2;
    public AudioClip ballSFX;
    public AudioClip ballSFX2;
    public AudioClip chongBgm;
    public AudioClip chongSFX;
    public AudioClip chongSFX2;
    public AudioClip niaoBgm;
    public AudioClip niaoSFX;
    public AudioClip niaoSFX2;
    public AudioClip hudieBgm;
    public AudioClip hudieSFX;
    public AudioClip hudieSFX2;
    public AudioClip qingtingBgm;
    public AudioClip qingtingSFX;
    public AudioClip qingtingSFX2;
    public AudioClip yumaoBgm;
    public AudioClip yumaoSFX;
    public AudioClip yumaoSFX2;
    public AudioClip bihuBgm;
    public AudioClip bihuSFX;
    public AudioClip bihuSFX2;
    public AudioClip tuziBgm;
    public AudioClip tuziSFX;
    public AudioClip tuziSFX2;
    public AudioClip gameBGM;

    /// <summary>
    /// Caches refreshed by the matching getters; Update reads the getters, not these fields.
    /// </summary>
    bool isMusic;
    bool isAudio;
    bool isShock;
    void Awake()
    {
        Debug.Log("gameInfoAwake");
        // Only the first instance keeps itself and is kept across scenes. A copy from a later
        // scene load is destroyed, along with the clips assigned to it in the inspector.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
	
	// Use this for initialization
	void Start () {

        // Both getters are called for their side effects: they fill the fields and write defaults
        // to PlayerPrefs on first run.
        GetElementCount();
        GetElementSpeed();
	}

    public void ShowSetting()
    {
        // Needs an object tagged UICanvas in the current scene. The dialog prefab is loaded from
        // Resources and parented under that canvas.
        GameObject canvas = GameObject.FindGameObjectWithTag("UICanvas");
        string prefabsPath = System.IO.Path.Combine("Prefab", "SettingDialog");
        Instantiate(Resources.Load<GameObject>(prefabsPath), canvas.transform);
    }
    #region 游戏音效
    public void PlayShe()
    {
        // Stopping before swapping the clip restarts playback, so a new effect cuts off whichever
        // effect was still playing on this single source.
        soundAudioSource.Stop();
        soundAudioSource.clip = sounds[0];
        soundAudioSource.Play();
    }
    public void PlayBao()
    {
        soundAudioSource.Stop();
        soundAudioSource.clip = sounds[1];
        soundAudioSource.Play();
    }


    /// <summary>
    /// A positive touchCount picks the second clip of the pair, and zero or less picks the first:
    /// with LAOSHU, 0 plays laoshuSFX and 2 plays laoshuSFX2. JIGUANG uses sounds[0] for a positive
    /// count and sounds[1] otherwise. A playType with no branch here leaves the clip unchanged, so
    /// the last clip set is played again.
    /// </summary>
    public void PlaySFX(int touchCount)
    {
        Debug.Log(touchCount);
        soundAudioSource.Stop();
        if (playType == PlayType.YU)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = fishSFX2;
            }
            else
            {
                soundAudioSource.clip = fishSFX;
            }
        }
        else if (playType == PlayType.JIGUANG)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = sounds[0];
            }
            else
            {
                soundAudioSource.clip = sounds[1];
            }
        }
        else if (playType == PlayType.LAOSHU)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = laoshuSFX2;
            }
            else
            {
                soundAudioSource.clip = laoshuSFX;
            }
        }
        else if (playType == PlayType.MAOXIANQIU)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = ballSFX2;
            }
            else
            {
                soundAudioSource.clip = ballSFX;
            }
        }
        else if (playType == PlayType.CHONG)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = chongSFX2;
            }
            else
            {
                soundAudioSource.clip = chongSFX;
            }
        }
        else if (playType == PlayType.NIAO)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = niaoSFX2;
            }
            else
            {
                soundAudioSource.clip = niaoSFX;
            }
        }
        else if (playType == PlayType.HUDIE)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = hudieSFX2;
            }
            else
            {
                soundAudioSource.clip = hudieSFX;
            }
        }
        else if (playType == PlayType.QINGTING)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = qingtingSFX2;
            }
            else
            {
                soundAudioSource.clip = qingtingSFX;
            }
        }
        else if (playType == PlayType.YUMAO)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = yumaoSFX2;
            }
            else
            {
                soundAudioSource.clip = yumaoSFX;
            }
        }
        else if (playType == PlayType.BIHU)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = bihuSFX2;
            }
            else
            {
                soundAudioSource.clip = bihuSFX;
            }
        }
        else if (playType == PlayType.TUZI)
        {
            if (touchCount > 0)
            {
                soundAudioSource.clip = tuziSFX2;
            }
            else
            {
                soundAudioSource.clip = tuziSFX;
            }
        }
        soundAudioSource.Play();
    }
    #endregion


    public bool GetIsShock()
    {

        // A missing key is created as 1 and saved, so the setting defaults to on. After that, a
        // stored 0 means off and any other integer means on.
        if (!PlayerPrefs.HasKey("isShock"))
        {
            //创建
            PlayerPrefs.SetInt("isShock", 1);
            isShock = true;

            PlayerPrefs.Save();
        }
        else
        {
            //读取
            isShock = PlayerPrefs.GetInt("isShock") == 0 ? false : true;
        }
        return isShock;
    }
    public bool GetIsMusic()
    {
        
        // Same pattern as GetIsShock, defaulting to on. Update calls it every frame to set the
        // music source's mute.
        if (!PlayerPrefs.HasKey("isMusic"))
        {
            //创建
            PlayerPrefs.SetInt("isMusic", 1);
            isMusic = true;

            PlayerPrefs.Save();
        }
        else
        {
            //读取
            isMusic = PlayerPrefs.GetInt("isMusic") == 0 ? false : true;
        }
        return isMusic;
    }

    public bool GetIsAudio()
    {

        // Same default-on pattern; it drives the mute state of the sound effects source in Update.
        if (!PlayerPrefs.HasKey("isAudio"))
        {
            //创建
            PlayerPrefs.SetInt("isAudio", 1);
            isAudio = true;

            PlayerPrefs.Save();
        }
        else
        {
            //读取
            isAudio = PlayerPrefs.GetInt("isAudio") == 0 ? false : true;
        }
        return isAudio;
    }

    public float GetElementCount()
    {
        // The stored count defaults to 3 on first read.
        if (!PlayerPrefs.HasKey("ElementCount"))
        {
            //创建
            PlayerPrefs.SetFloat("ElementCount", 3);
            ElementCount = 3;

            PlayerPrefs.Save();
        }
        else
        {
            //读取
            ElementCount = PlayerPrefs.GetFloat("ElementCount");
        }
        // SETARIA yields 1 after the read, so its stored value is kept for the other play types.
        if (playType == PlayType.SETARIA)
        {
            ElementCount = 1;
            return 1;
        }
        else
        {
            return ElementCount;
        }
    }
    public float GetElementSpeed()
    {

        // Defaults to 3 like the count, but has no per-play-type override.
        if (!PlayerPrefs.HasKey("ElementSpeed"))
        {
            //创建
            PlayerPrefs.SetFloat("ElementSpeed", 3);
            ElementSpeed = 3;

            PlayerPrefs.Save();
        }
        else
        {
            //读取
            ElementSpeed = PlayerPrefs.GetFloat("ElementSpeed");
        }
        return ElementSpeed;
    }

    public int GetBGMusicType()
    {
        // Defaults to 0. GameManager.playIndexBGM uses the result as an index into musics, so
        // stored values must stay in range.
        if (!PlayerPrefs.HasKey("BGMusicType"))
        {
            //创建
            PlayerPrefs.SetInt("BGMusicType", 0);
            BGMusicType = 0;

            PlayerPrefs.Save();
        }
        else
        {
            //读取
            BGMusicType = PlayerPrefs.GetInt("BGMusicType");
        }
        return BGMusicType;
    }

    public void ChangeBGMusicAudio(int type)
    {
        // type is used unchecked as an index into musics; an out-of-range value throws after the
        // music has already stopped.
        musicAudioSource.Stop();
        musicAudioSource.clip = musics[type];
        musicAudioSource.Play();
    }
    /// <summary>
    /// Polls PlayerPrefs through the getters each frame, rather than being notified when the
    /// settings change.
    /// </summary>
    void Update() {
        if (GetIsMusic())
        {
            musicAudioSource.mute = false;
        }
        else
        {
            musicAudioSource.mute = true;
        }
        if (GetIsAudio())
        {
            soundAudioSource.mute = false;
        }
        else
        {
            soundAudioSource.mute = true;
        }
    }
}
