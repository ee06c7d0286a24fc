/*
 * Stacks short-lived text tips. Each Show clones the "Template" child, pushes the visible tips up
 * by their own height, then fades the new one over SHOW_TIME seconds and destroys it. The texts
 * list holds the tips still in it, oldest at index 0.
 */
using UnityEngine;
using System.Collections.Generic;
using zenvorix;
using UnityEngine.UI;
using System;

public class BubbleTips: YJPanel {
	public static BubbleTips Instance { get; private set; }

    public const int MAX_TIPS_COUNT = 5;    //최대 동시 노출 갯수
    public const float SHOW_TIME = 1.5f;     //표시 시간 (초)

    private List<RectTransform> texts = new List<RectTransform>();

    protected override void Awake() {
        base.Awake();

        Instance = this;
    }

    public void Show(string msg, Color col) {
        Transform baseText = this.transform.FindChild("Template");
        GameObject obj = Instantiate(baseText.gameObject);
        obj.transform.SetParent(this.transform, false);
        obj.SetActive(true);

        Text tx = obj.GetComponent<Text>();
        tx.text = msg;
        tx.color = col;

        // Past the limit the oldest tip leaves the list, so later tips stop pushing it up, but it
        // keeps fading until its own tween ends.
        if (texts.Count >= MAX_TIPS_COUNT) {
            texts.RemoveAt(0);
        }

        foreach (RectTransform rt in texts) {
            Vector3 pos = rt.localPosition;
            Vector3 newPos = new Vector3(pos.x, pos.y + rt.rect.height, pos.z);
            rt.localPosition = newPos;
        }

        texts.Add(tx.rectTransform);

        LeanTween.textAlpha(tx.rectTransform, 0, SHOW_TIME)
            .setOnComplete(() => {
                // After the fade ends, later tips no longer shift this one, and it is gone.
                texts.Remove(tx.rectTransform);
                Destroy(obj);
            });
    }

    public void Show(string msg) {
		Show(msg, Color.white);
    }

	/// <summary>
	/// Shows the first argument as the message. With no arguments, or before any instance has
	/// awoken, nothing is shown.
	/// </summary>
	public static void S2CBubbleTips(List<object> args) {
		if (args == null || args.Count < 1) return;
		string message = (string)args [0];

		if (Instance != null) {
			Instance.Show (message);
		}
	}
}
