/*
 * Starts loading the scene named by sceneName asynchronously on Start.
 */
using UnityEngine;
using System.Collections;

public class GotoScene : MonoBehaviour {

	public string sceneName;
	
	// Use this for initialization
	IEnumerator Start () {
		yield return Application.LoadLevelAsync (sceneName);
	}
}
