/*
 * Scrolling message ticker that recycles a fixed pool of child Text elements. Log starts a
 * coroutine that takes a free Text, or the oldest shown one when none is free. It places that Text
 * at InitPos with the message and waits one frame. Then it tweens every shown message to the
 * right, newest first, packing them from ShowPos with Space between them. When each tween
 * completes, messages past HidePos go back to the free pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LogBar : MonoBehaviour
{
	public static LogBar Instance;

	public float Space = 40;
	public float MoveSpeed = 0.5f;

	public float InitPos;
	public float ShowPos;
	public float HidePos;

	private List<Text> availableTexts;
	private List<Text> showingTexts;

	void Awake()
	{
		Instance = this;
		availableTexts = new List<Text>(GetComponentsInChildren<Text>(true));
		showingTexts = new List<Text>();

		foreach (var availableText in availableTexts)
		{
			Reset(availableText);
		}
	}

	void Reset(Text availableText)
	{
		availableText.rectTransform.anchoredPosition = new Vector2(InitPos, availableText.rectTransform.anchoredPosition.y);
	}

	public static void Log(string str)
	{
		if (Instance == null)
			return;
		Instance.StartCoroutine(Instance.LogString(str));
	}

	IEnumerator LogString(string str)
	{
		//队列为空，已经显示的队列也为空
		if (availableTexts.Count == 0)
		{
			if (showingTexts.Count == 0)
			{
				//什么都不做
				yield break;
			}
			//加入队尾
			availableTexts.Add(showingTexts[0]);
			showingTexts.RemoveAt(0);
		}

		var t = availableTexts[0];

		availableTexts.RemoveAt(0);
		//Log（1）显示消息，插入显示队列末尾
		LeanTween.cancel(t.gameObject);
		t.rectTransform.anchoredPosition = new Vector2(InitPos, t.rectTransform.anchoredPosition.y);
		t.text = str;
		showingTexts.Add(t);
		yield return null;



		//（2）所有消息表现往右移动
		float startPos = ShowPos;
		for (int i = showingTexts.Count - 1; i >= 0; i--)
		{
			var t1 = showingTexts[i];
			LeanTween.move(t1.rectTransform, new Vector3(startPos, t1.rectTransform.anchoredPosition.y, 0), MoveSpeed).setEase(LeanTweenType.easeOutCubic).onComplete = CheckHide;
			// Each older message starts after the previous one's width plus Space. For example, a
			// 200-wide newest text at ShowPos 0 puts the next one at 240 with the default Space.
			startPos += t1.rectTransform.rect.width + Space;
		}

	}

	void CheckHide()
	{
		// （3）已经显示队列里移动到一定距离的消息，重回队列
		for (int i = showingTexts.Count - 1; i >= 0; i--)
		{
			var t1 = showingTexts[i];
			if (t1.rectTransform.anchoredPosition.x > HidePos)
			{
				availableTexts.Add(t1);
				showingTexts.Remove(t1);
			}
		}
	}


}
