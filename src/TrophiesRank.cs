/*
 * Pages the world trophy ranking through the fixed rows that RankPanel creates. Apply stores a new
 * dataset, fills the player's own row and jumps to page 1. Prev and Next move one page at a time
 * and grey out at the ends, and Refresh reloads the data through RankPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrophiesRank : MonoBehaviour {

    /// <summary>
    /// Each Apply replaces this list. OnRight and SwitchPage read it, so neither should run before
    /// the first Apply.
    /// </summary>
    private List<WorldTrophyRankItemData> datas;
    private WorldTrophyRankItemData myData;

    private int currentPage;

    private Button left;
    private Button right;
    private Button refresh;

    public void Init() {
        left = transform.Find("Prev").GetComponent<Button>();
        right = transform.Find("Next").GetComponent<Button>();
        refresh = transform.Find("Refresh").GetComponent<Button>();
        left.onClick.AddListener(OnLeft);
        right.onClick.AddListener(OnRight);
        refresh.onClick.AddListener(OnRefresh);
    }

    private void OnRefresh() {
        RankPanel.Instance.Refresh();

        // The button stays disabled with grey labels until the RunAfterTime(5) callback restores
        // it, which limits how often reloads can start.
        refresh.interactable = false;
        foreach (var text in refresh.GetComponentsInChildren<Text>()) {
            text.color = Color.grey;
        }

        YJScheduleManager.Instance.RunAfterTime(5, o => {
            refresh.interactable = true;
            foreach (var text in refresh.GetComponentsInChildren<Text>()) {
                text.color = Color.white;
            }
        }, null);
    }

    /// <summary>
    /// Every new dataset resets to page 1, from where Next is usable again.
    /// </summary>
    public void Apply(WorldRankData data) {
        datas = data.WorldTrophyRankItemDatas;
        myData = data.MyWorldTrophyRankItemData;

        RankPanel.Instance.myWorldTrophyRankItem.Apply(myData);
        right.interactable = true;
        foreach (var text in right.GetComponentsInChildren<Text>()) {
            text.color = Color.white;
        }
        SwitchPage(1);
    }

    public void OnLeft() {
        // Going back from page 2 lands on 1 and disables Prev. Next is always re-enabled, because
        // moving back leaves a later page.
        currentPage--;
        if (currentPage <= 1) {
            currentPage = 1;
            left.interactable = false;
            foreach (var text in left.GetComponentsInChildren<Text>()) {
                text.color = Color.grey;
            }
        }
        right.interactable = true;
        foreach (var text in right.GetComponentsInChildren<Text>()) {
            text.color = Color.white;
        }
        SwitchPage(currentPage);
    }

    public void OnRight() {
        // Ceiling division with a hardcoded page size of 10. For example, 25 entries gives 2 + 1 =
        // 3 pages. An empty list still has its one blank page.
        var maxPage = datas.Count / 10;
        if (datas.Count % 10 != 0) {
            maxPage += 1;
        }
        currentPage++;
        // Reaching or passing the last page pins currentPage there and disables Next. With 25
        // entries, pressing Next on page 2 lands on 3 and greys out Next. Mathf.Max keeps the page
        // at 1 when maxPage is 0.
        if (currentPage >= maxPage) {
            currentPage = Mathf.Max(maxPage, 1);
            right.interactable = false;
            foreach (var text in right.GetComponentsInChildren<Text>()) {
                text.color = Color.grey;
            }
        }
        left.interactable = true;
        foreach (var text in left.GetComponentsInChildren<Text>()) {
            text.color = Color.white;
        }
        SwitchPage(currentPage);
    }

    private void SwitchPage(int page) {
        currentPage = page;
        for (var i = 0; i < RankPanel.Instance.worldTrophyRankItems.Count; i++) {
            // Rows map to entries by the row count: on page 2 with 10 rows, row 3 shows entry 13.
            // Rows past the end of datas get null, which blanks them.
            var dataIndex = (currentPage - 1) * RankPanel.Instance.worldTrophyRankItems.Count + i;
            if (dataIndex > datas.Count - 1) {
                RankPanel.Instance.worldTrophyRankItems[i].Apply(null);
            } else {
                RankPanel.Instance.worldTrophyRankItems[i].Apply(
                    datas[(currentPage - 1) * RankPanel.Instance.worldTrophyRankItems.Count + i]);
            }
        }
    }
}
