using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    public InputField inputField;
    public GameObject messageObj;
    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// Clears typed text before hiding, so the field opens empty next time.
    /// </summary>
    public void OnCancel()
    {
        inputField.text = "";
        messageObj.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
