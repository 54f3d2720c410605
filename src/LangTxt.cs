using UnityEngine;
using UnityEngine.UI;

public class LangTxt : MonoBehaviour {

    public string key = "";
	// Use this for initialization
	void Start () {
        // An unknown key sets the text to null and the label shows empty.
        this.GetComponent<Text>().text = LangManager.GetInstance.GetValue(key);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
