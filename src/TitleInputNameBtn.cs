/*
 * One keyboard key. It shows its key string as the label and, when pushed, sends that string to
 * the TitleController object's serial or name handler, picked by isSerialMode.
 */
using UnityEngine;

public class TitleInputNameBtn : MonoBehaviour
{
    // Inspector
    public string key;
    public UILabel label;
    public bool isSerialMode;

	void Start ()
    {
        label.text = key;
	}
	
	void Update ()
    {
	}
    
    public void push ()
    {
        if (isSerialMode) {
            GameObject.Find("TitleController").SendMessage("pushInputSerialBtn", key);
        } else {
            GameObject.Find("TitleController").SendMessage("pushInputNameBtn", key);
        }
    }
}
