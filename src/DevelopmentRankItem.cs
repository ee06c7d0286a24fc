/*
 * Displays one leaderboard row. Init finds four Text children by name. Apply fills them with rank,
 * king name, localized civilization type and formatted reach time, and clears all four when given
 * null, as DevelopmentRank does for rows past the end of the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevelopmentRankItem : MonoBehaviour
{
	Text rank;
	Text kingName;
	Text development;
	Text reachTime;

	public void Init()
	{
		rank = transform.Find ("Rank").GetComponent<Text> ();
		kingName = transform.Find ("Name").GetComponent<Text> ();
		development = transform.Find ("Development").GetComponent<Text> ();
		reachTime = transform.Find ("ReachTime").GetComponent<Text> ();
	}

	public void Apply(DevelopmentRankItemData data)
	{
		rank.text = data == null ? string.Empty : data.Rank.ToString();
		kingName.text = data == null ? string.Empty : data.King;
		// The localization key is built from the type number, so CivType 2 looks up "civtype2".
		development.text = data == null ? string.Empty : LocalizedText.Texts [string.Format ("civtype{0}", data.CivType)];
		reachTime.text = data == null ? string.Empty : TimeWrapper.FormatTimeString (data.ReachTime);
	}
}
