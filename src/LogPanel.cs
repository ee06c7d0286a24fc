/*
 * Copies the game's full log string into its Text and scrolls to the top; Init must run first to
 * cache the ScrollRect and Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogPanel : MonoBehaviour
{
	public static LogPanel Instance;
	private ScrollRect sr;
	private Text text;

	void Awake()
	{
		Instance = this;
	}


	public void Init()
	{
		sr = GetComponent<ScrollRect>();
		text = transform.Find("Text").GetComponent<Text>();

		Log();
	}

	public static void Log()
	{
		if (Instance == null)
			return;
		Instance.text.text = GameMaster.Instance.LogString;
		Instance.sr.verticalNormalizedPosition = 1f;
	}
}
