/*
 * Holds the rank, king name and trophy count texts of one trophy ranking row. Init must cache them
 * before Apply is called. Apply with null clears all three, so rows with no entry appear empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldTrophyRankItem : MonoBehaviour {
    private Text rank;
    private Text kingName;
    private Text trophies;

    public void Init() {
        rank = transform.Find("Rank").GetComponent<Text>();
        kingName = transform.Find("Name").GetComponent<Text>();
        trophies = transform.Find("Trophies").GetComponent<Text>();
    }

    public void Apply(WorldTrophyRankItemData data) {
        rank.text = data == null ? string.Empty : data.Rank.ToString();
        kingName.text = data == null ? string.Empty : data.King;
        trophies.text = data == null ? string.Empty : data.Cup.ToString();
    }

}
