/*
 * Shows one clan member row. Init looks up four text children and clears them, and Apply fills in
 * the name, trophies and skulls, putting a localized owner marker before the owner's name.
 * ApplyRank writes the position separately, so 3 becomes "3.", and Reset leaves the rank
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanMemberItem : MonoBehaviour {

	Text rank;
	Text memberName;
	Text skull;
	Text trophy;

	public ClanMemberItem ()
	{
	}

	public void Init() {
		rank = transform.Find ("Rank").GetComponent<Text>();
		memberName = transform.Find ("Name").GetComponent<Text>();
		trophy = transform.Find ("Trophy").GetComponent<Text>();
		skull = transform.Find ("Skull").GetComponent<Text>();
		Reset ();
	}

	public void ApplyRank(int r) {
		rank.text = string.Format ("{0}.", r);
	}

	public void Apply(ClanMemberItemData data) {
	
		memberName.text = data.IsOwner ? string.Format("{0}{1}", LocalizedText.Texts["clanowner"], data.Name) : data.Name;
		trophy.text = data.Trophy.ToString ();
		skull.text = data.Skulls.ToString ();
	}

	public void Reset() {
		memberName.text = string.Empty;
		trophy.text = string.Empty;
		skull.text = string.Empty;
	}
}
