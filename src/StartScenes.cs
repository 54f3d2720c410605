using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartScenes : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Loads Home on this scene's first frame, replacing this scene.
        SceneManager.LoadScene("Home");
    }
    void ChangeScene()
    {        
         
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
