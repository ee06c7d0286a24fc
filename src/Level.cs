/*
 * Header widget showing the civilization name, king name, level and progress toward the next
 * level, refreshed through the onnameupdated and onprogressupdated topics and once at start.
 * Progress reads per-level click thresholds from the exp table. Reaching the next threshold raises
 * the level, grants that level's gold through DataStore and logs a message. Clicking the widget
 * opens the rename panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level : MonoBehaviour, IPointerClickHandler
{
	const string expTable = "exp";

	private Text nameText;
	private Text kingText;
	private Text levelText;
	private Slider progress;


	void Start()
	{
		nameText = transform.Find("Name").GetComponent<Text>();
		kingText = transform.Find("KingName").GetComponent<Text>();
		levelText = transform.Find("Progress/Star/Text").GetComponent<Text>();
		progress = transform.Find("Progress/Slider").GetComponent<Slider>();


		YJTopicManager.Instance.Subscribe("onnameupdated", NameUpdated);
		YJTopicManager.Instance.Subscribe("onprogressupdated", ProgressUpdated);

		NameUpdated(null);
		ProgressUpdated(null);
	}

	void ProgressUpdated(object obj)
	{
		levelText.text = DataStore.Instance.Level.ToString();
		int levelClicks = YJDataManager.Instance.GetInt(expTable, DataStore.Instance.Level.ToString(), "clicks");
		int nextLevelClicks = YJDataManager.Instance.GetInt(expTable, (DataStore.Instance.Level + 1).ToString(), "clicks");
		// A zero threshold for the next level is treated as no further level, so the method
		// returns before the slider is updated.
		if (nextLevelClicks == 0)
			return;
		var click = (int)DataStore.Instance.Clicks;
		// At most one level is gained per call, even if the clicks pass several thresholds.
		if (click >= nextLevelClicks)
		{
			DataStore.Instance.Level++;

			levelClicks = YJDataManager.Instance.GetInt(expTable, DataStore.Instance.Level.ToString(), "clicks");
			nextLevelClicks = YJDataManager.Instance.GetInt(expTable, (DataStore.Instance.Level + 1).ToString(), "clicks");
			int gold = YJDataManager.Instance.GetInt(expTable, DataStore.Instance.Level.ToString(), "gold");
			DataStore.Instance.ResourceManualChanged(new System.Collections.Generic.List<string> { "gold" }, new System.Collections.Generic.List<float> { gold });
			GameMaster.GameLog(string.Format(LocalizedText.Texts["levelup"], gold));
		}

		levelText.text = DataStore.Instance.Level.ToString();
		// The slider shows the share of the current level's span already covered. For example,
		// thresholds 100 and 300 with 200 clicks give (200-100)/(300-100) = 0.5. After a level-up
		// with no further entry, the slider shows full.
		progress.value = nextLevelClicks == 0 ? 1 : (click - levelClicks) * 1f / (nextLevelClicks - levelClicks);
	}

	void NameUpdated(object obj)
	{
		string cname = string.IsNullOrEmpty(DataStore.Instance.CivName) ? LocalizedText.Texts["defaultname"] : DataStore.Instance.CivName;
		nameText.text = string.Format("{0}({1})", cname, LocalizedText.Texts[string.Format("civtype{0}", DataStore.Instance.CivType)]);

		string kname = string.IsNullOrEmpty(DataStore.Instance.KingName) ? LocalizedText.Texts["defaultkingname"] : DataStore.Instance.KingName;
		kingText.text = string.Format("{0}{1}", LocalizedText.Texts["kinglabel2"], kname);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (SoundManager.Instance)
			SoundManager.Instance.PlayClickSound();
		RenamePanel.Show();
	}
}
