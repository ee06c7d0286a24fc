/*
 * Each frame, shows SdkManager.GetJavaTime when IsJava is set, and otherwise Environment.TickCount
 * in milliseconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowTime : MonoBehaviour {
    public bool IsJava;
    Text text;
	void Start(){
        text = GetComponent<Text>();
	}

	void Update() {
        text.text = IsJava ? SdkManager.GetJavaTime().ToString() : System.Environment.TickCount.ToString();
	}
}
