using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes behind the loading view; kept across scene loads like GameInfo.
/// </summary>
[DisallowMultipleComponent]
public class SceneLoaders : MonoBehaviour
{
    public static SceneLoaders instance;
    [SerializeField] LoadingView loadingView;

    void Awake()
    {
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

    void Start()
    {
        // Subscribed in Start, so no load is seen before LoadingView.Start has built the tween
        // that SetShow and SetHide need.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        loadingView.SetHide();
    }

    public IEnumerator LoadScene(string sceneName)
    {
        loadingView.SetShow();
        yield return SceneManager.LoadSceneAsync(sceneName);
    }
}
