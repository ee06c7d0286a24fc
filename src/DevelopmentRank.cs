/*
 * Shows a paged development leaderboard. Init wires the Prev, Next and Refresh buttons and must
 * run before anything else. Apply then stores the full list and the player's own entry and jumps
 * to page 1. OnLeft and OnRight move currentPage, clamp it at either end and grey out the button
 * at that end. SwitchPage fills each of RankPanel's row items from the current page's slice of the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DevelopmentRank : MonoBehaviour
{
	List<DevelopmentRankItemData> datas;

	DevelopmentRankItemData myData;

	int currentPage;

	Button left;
	Button right;
	Button refresh;

	public void Init()
	{
		left = transform.Find ("Prev").GetComponent<Button> ();
		right = transform.Find ("Next").GetComponent<Button> ();
		refresh = transform.Find ("Refresh").GetComponent<Button> ();

		left.onClick.AddListener (OnLeft);
		right.onClick.AddListener (OnRight);
		refresh.onClick.AddListener (OnRefresh);
	}

	void OnRefresh()
	{
		// Refresh is disabled and greyed right after requesting new data, and the scheduler
		// re-enables it after a delay of 5, so repeated clicks cannot fire back-to-back refreshes.
		RankPanel.Instance.Refresh ();

		refresh.interactable = false;

		var texts = refresh.GetComponentsInChildren<Text> ();

		foreach(var text in texts)
		{
			text.color = Color.grey;
		}

		YJScheduleManager.Instance.RunAfterTime (5, o =>
			{
				refresh.interactable = true;

				var texts1 = refresh.GetComponentsInChildren<Text> ();

				foreach(var text in texts1)
				{
					text.color = Color.white;
				}
			});
	}

	public void Apply(WorldRankData data)
	{
		datas = data.DevelopmentRankItemDatas;

		myData = data.MyDevelopmentRankItemData;

		RankPanel.Instance.myDevelopmentRankItem.Apply (myData);

		// New data always resets the view to page 1, from where Next is usable again.
		right.interactable = true;

		var texts = right.GetComponentsInChildren<Text>();

		foreach(var text in texts)
		{
			text.color = Color.white;
		}

		SwitchPage (1);
	}

	public void OnLeft()
	{
		currentPage -= 1;

		// Clamps at page 1, so pressing Prev on page 1 stays on page 1 and only greys the button
		// again.
		if(currentPage <= 1)
		{
			currentPage = 1;

			left.interactable = false;

			var texts = left.GetComponentsInChildren<Text>();

			foreach(var text in texts)
			{
				text.color = Color.grey;
			}
		}

		right.interactable = true;

		var texts1 = right.GetComponentsInChildren<Text>();

		foreach(var text in texts1)
		{
			text.color = Color.white;
		}

		SwitchPage (currentPage);
	}

	public void OnRight()
	{
		// Page count rounds up at 10 per page: 25 entries make 3 pages, and an empty list has its
		// one blank page. This matches the paging in SwitchPage only while there are 10 rows.
		var maxPage = datas.Count / 10;

		if(datas.Count % 10 > 0)
		{
			maxPage += 1;
		}
		
		currentPage += 1;

		if(currentPage >= maxPage)
		{
			// With an empty list maxPage is 0, so Mathf.Max keeps the page at 1 instead of 0.
			currentPage = Mathf.Max (maxPage, 1);

			right.interactable = false;

			var texts = right.GetComponentsInChildren<Text>();

			foreach(var text in texts)
			{
				text.color = Color.grey;
			}
		}

		left.interactable = true;

		var texts1 = left.GetComponentsInChildren<Text>();

		foreach(var text in texts1)
		{
			text.color = Color.white;
		}

		SwitchPage (currentPage);
	}

	void SwitchPage(int page)
	{
		currentPage = page;

		// The Prev button's state is recomputed from the page here, so Apply only has to reset
		// Next.
		left.interactable = currentPage != 1;

		var texts = left.GetComponentsInChildren<Text>();

		foreach(var text in texts)
		{
			text.color = left.interactable ? Color.white : Color.grey;
		}

		for(int i =0; i < RankPanel.Instance.developmentRankItems.Count; i++)
		{
			// Rows map to list indices by page; with 10 rows, page 3 covers indices 20 to 29, and
			// with 25 entries rows 5 to 9 get null and show blank.
			var dataIndex = (currentPage - 1) * RankPanel.Instance.developmentRankItems.Count + i;

			if(dataIndex > datas.Count - 1)
			{
				RankPanel.Instance.developmentRankItems [i].Apply (null);
			}else
			{
				RankPanel.Instance.developmentRankItems [i].Apply (datas [(currentPage - 1) * RankPanel.Instance.developmentRankItems.Count + i]);
			}
		}
	}
}
