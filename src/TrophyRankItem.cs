/*
 * Leaderboard row showing a clan's crest flag, rank, name and trophy count. Init must run first to
 * find the child widgets. Apply fills them from a TrophyRankItemData, and Reset blanks the three
 * texts but leaves the flag sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TrophyRankItem : MonoBehaviour {

	private Image flag;			
	private Text	rank;		
	private Text	clanName;	
	private Text	trophy;	
 	
	public TrophyRankItem() {

	}

	public void Init(){
		flag 		= transform.Find ("Crest").GetComponent<Image>();
		rank 		= transform.Find ("Rank").GetComponent<Text>();
		clanName 	= transform.Find ("Name").GetComponent<Text>();
		trophy 		= transform.Find ("Trophy").GetComponent<Text>();
 
		Reset ();
	}

	public void Apply( TrophyRankItemData data ){

		flag.sprite	    = Sprites.GetFlagSprite(data.Flag);
		rank.text	    = data.Rank.ToString();
		clanName.text	= data.Name;
		trophy.text  		= data.Trophy.ToString();
	}

	public void Reset(){
		rank.text 	 = string.Empty;
		clanName.text= string.Empty;
		trophy.text  = string.Empty;
	}
}
