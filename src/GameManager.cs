/*
 * Runs one play scene. Start picks the background and music from GameInfo's playType, and Update
 * keeps spawning element prefabs until the live list reaches the stored element count.
 * removeElement plays a destroy effect and then drops the element; WaitForHit animates the score
 * and holds spawning off for a short random pause before the gap is refilled. A lock button
 * toggles whether the home and settings buttons are shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    PlayType playType;

    private int playCount = 0;

    public Transform groundObjects;
    /// <summary>
    /// Elements currently on the ground. Its size is compared with the stored count to decide when
    /// to spawn.
    /// </summary>
    public List<GameObject> gameObjectPool = new List<GameObject>();
    public static GameManager instance;
    [SerializeField] DestroyParticle destroyParticle;
    [SerializeField] ParticleSystem scoreParticleSystem;
    [SerializeField] Text scoreText;
    [SerializeField] Image lockIcon;
    [SerializeField] Sprite lockOnSprite;
    [SerializeField] Sprite lockOffSprite;
    [SerializeField] GameObject gHome;
    [SerializeField] Transform homeAnchor;
    [SerializeField] GameObject gSetting;
    [SerializeField] Transform settingAnchor;
    [SerializeField] Transform lockAnchor;
    [SerializeField] Image background;
    [SerializeField] Sprite[] backgrounds;

    /// <summary>
    /// True shows the home and settings buttons; the inspector value is applied once in Start.
    /// </summary>
    public bool visible;
    public void OnLockClicked()
    {
        
           SetVisible(!visible);
        
    }
    public void OnSettingClicked()
    {
        GameInfo.instance.ShowSetting();
    }

    public void OnHomeClicked()
    {
        StartCoroutine(SceneLoaders.instance.LoadScene("Home"));
    }
    /// <summary>
    /// Showing moves each button to its own anchor. Hiding moves both to the lock anchor and then
    /// deactivates them, and the lock icon sprite switches to match.
    /// </summary>
    protected virtual void SetVisible(bool value = true)
    {
        visible = value;

        if (value)
        {
            LockOn();
            SetButtonVisible(gHome, homeAnchor, value);
            SetButtonVisible(gSetting, settingAnchor, value);
        }
        else
        {
            LockOff();
            SetButtonVisible(gHome, lockAnchor, value);
            SetButtonVisible(gSetting, lockAnchor, value);
        }
       
    }
    void SetButtonVisible(GameObject button, Transform anchor, bool visible)
    {
        // Killing running tweens first stops an earlier hide's OnComplete from deactivating a
        // button that is being shown again.
        button.transform.DOKill();

        //set ative
        if (visible) button.SetActive(visible);

        Tweener tweener = button.transform.DOMove(anchor.position, 0).SetEase(visible ? Ease.OutBack : Ease.InBack);

        if (!visible) tweener.OnComplete(() => button.SetActive(visible));
    }

    void Awake()
    {
        if (instance == null)
        {
            // The static instance is per scene; unlike GameInfo, this object is not kept across
            // scene loads.
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            OnLockClicked();
        }
    }
    // Use this for initialization
    void Start () {
        playType = GameInfo.instance.playType;
        setBg();

        SetVisible(visible);

        //播放bgm
        GameInfo.instance.musicAudioSource.Stop();
        // JIGUANG, MAOXIANQIU and SETARIA reuse entries 0, 2 and 3 of GameInfo.musics. The other
        // types have their own clips, and a type with no branch replays the clip already set.
        if (playType == PlayType.YU)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.fishBgm;
        }
        else if (playType == PlayType.JIGUANG)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.musics[0];
        }
        else if (playType == PlayType.MAOXIANQIU)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.musics[2];
        }
        else if (playType == PlayType.SETARIA)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.musics[3];
        }
        else if (playType == PlayType.LAOSHU)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.laoshuBgm;
        }
        else if (playType == PlayType.CHONG)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.chongBgm;
        }
        else if (playType == PlayType.NIAO)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.niaoBgm;
        }
        else if (playType == PlayType.HUDIE)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.hudieBgm;
        }
        else if (playType == PlayType.QINGTING)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.qingtingBgm;
        }
        else if (playType == PlayType.YUMAO)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.yumaoBgm;
        }
        else if (playType == PlayType.BIHU)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.bihuBgm;
        }
        else if (playType == PlayType.TUZI)
        {
            GameInfo.instance.musicAudioSource.clip = GameInfo.instance.tuziBgm;
        }
        GameInfo.instance.musicAudioSource.Play();
    }

    public void playIndexBGM()
    {
        GameInfo.instance.ChangeBGMusicAudio(GameInfo.instance.GetBGMusicType());
    }

    void setBg()
    {
        // The enum's integer value is the index, so backgrounds must follow the declaration order
        // of PlayType.
        background.sprite = backgrounds[(int)GameInfo.instance.playType];
    }

    public void checkElementSpeed()
    {
        if (gameObjectPool.Count > 0 || gameObjectPool == null)
        {
            foreach (GameObject gameObject in gameObjectPool)
            {
                // Pushes the current stored speed into every live element; each one needs a Toys
                // component.
                gameObject.GetComponent<Toys>().speed = GameInfo.instance.GetElementSpeed();
            }
        }
    }

    void checkElement()
    {
        // At most one element is added per call, so with a count of 3 and an empty list the ground
        // fills over three frames.
        if (gameObjectPool.Count < GameInfo.instance.GetElementCount() || gameObjectPool == null)
        {
            addElement();
        }
    }

    /// <summary>
    /// Set when a removal finishes and cleared at the end of WaitForHit, so no element spawns
    /// during the scoring pause.
    /// </summary>
    bool isCreteingElement = false;

    IEnumerator WaitForHit(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        UpdateScore();

        // After the score updates, a random 0.5 to 2 second wait passes before spawning resumes.
        yield return new WaitForSeconds(Random.Range(0.5f, 2.0f));

        isCreteingElement = false;
    }

    private void UpdateScore()
    {
        // The first sequence scales the text up to 1.2 over 0.18 s. The second starts after that
        // delay, scales back to 1, and only then adds one to the score, about 0.36 s after the
        // call.
        DOTween.Sequence()
           .Append(scoreText.gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 0f), 0.18f)
           .SetEase(Ease.OutBack));

        DOTween.Sequence()
           .SetDelay(0.18f)
           .Append(scoreText.gameObject.transform.DOScale(Vector3.one, 0.18f)
           .SetEase(Ease.OutBack))
           .OnComplete(() =>
           {
               // The text must hold a plain integer, or int.Parse throws.
               int score = int.Parse(scoreText.text) + 1;
               scoreText.text = score.ToString();
           });
    }

    public void removeElement(GameObject gameObject)
    {
        destroyParticle.PlayAnimation(gameObject.transform.position, gameObject, () =>
        {
            // Removing the element and raising the flag happen in the same callback, so Update
            // never sees the shorter list while spawning is allowed.
            gameObjectPool.Remove(gameObject);
            StartCoroutine(WaitForHit(0.18f));
            scoreParticleSystem.Play();
            isCreteingElement = true;
        });
    }

    void addElement()
    {
        // Loads the Element prefab named after the enum value, so each play type needs a prefab
        // with exactly its enum name.
        string path = Path.Combine("Prefab/Element", playType.ToString());
        GameObject gameObject = Instantiate(Resources.Load<GameObject>(path), groundObjects);
        gameObjectPool.Add(gameObject);
    }

    private void LockOn()
    {
        lockIcon.sprite = lockOnSprite;

    }

    public void LockOff()
    {
        lockIcon.sprite = lockOffSprite;

    }

    void Update()
    {
        if (!isCreteingElement)
        {
            checkElement();

        }
    }

}
