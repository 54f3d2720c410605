/*
 * Start-screen actions open an article page by id, quit, or start. Quitting stores isFirst as 0
 * and starting stores 1, each saved before leaving, and starting then loads the Home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TALNOBEX : MonoBehaviour
{

    public void GoWeb(int types)
    {
        var url = new WWW("https://www.studio.example/dist/#/artcile?aid=" + types.ToString());
        Application.OpenURL(url.url);
    }
    /// <summary>
    /// app退出
    /// </summary>
    public void QuitGame()
    {
        //unity方法，退出app
        PlayerPrefs.SetInt("isFirst", 0);
        PlayerPrefs.Save();
        Application.Quit();
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        PlayerPrefs.SetInt("isFirst", 1);
        PlayerPrefs.Save();
        SceneManager.LoadScene("Home");
    }
}
