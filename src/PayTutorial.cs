/*
 * Static confirm prompts for running out of gold and for losing a fight. InsufficientGold and
 * FightFailed both go to the Egame variants, which open the Trade panel on confirm. The Other
 * variants offer the gift product6 until LocalSave records it as bought. After that they offer
 * product4, with its price and gold taken from YJDataManager's trade table. Accepting an offer
 * calls SdkManager.Pay.
 */
using UnityEngine;

public class PayTutorial {

	public static void InsufficientGold () {
		ShowEgame ();
	}

	public static void ShowEgame () {
		Dialog.Instance.OpenConfirm (LocalizedText.Texts ["insufficientgoldegame"],
			(bool b, object o) => {
				if(b) {
					PanelSwitcher.Instance.ShowPanel(PanelType.Trade, null);
				}
			}
		);
	}

	public static void ShowOther () {
		if (!LocalSave.HasBoughtGift ()) {
			Dialog.Instance.OpenConfirm (LocalizedText.Texts ["insufficientgoldgift"],
				(bool b, object o) => {
					if(b) {
						SdkManager.Instance.Pay("product6", LocalizedText.Texts ["giftname"]);
					}
				}
			);
			// Returning here keeps the gold offer from being stacked on top of the gift dialog.
			return;
		}
		int gold = YJDataManager.Instance.GetInt ("trade", "product4", "mmgold");
		string price = YJDataManager.Instance.GetString ("trade", "product4", "mmprice");
		// The localized text takes the price as {0} and the gold amount as {1}.
		Dialog.Instance.OpenConfirm (string.Format (LocalizedText.Texts ["insufficientgold"], price, gold),
			(bool b, object o) => {
				if(b) {
					SdkManager.Instance.Pay("product4", YJDataManager.Instance.GetString ("trade", "product4", "name"));
				}
			}
		);
	}


	public static void FightFailed() {
		FightFailedEgame ();
	}

	public static void FightFailedEgame () {
		Dialog.Instance.OpenConfirm (LocalizedText.Texts ["fightfailedegame"],
			(bool b, object o) => {
				if(b) {
					PanelSwitcher.Instance.ShowPanel(PanelType.Trade, null);
				}
			}
		);
	}

	public static void FightFailedOther() {
		if (!LocalSave.HasBoughtGift ()) {
			Dialog.Instance.OpenConfirm (LocalizedText.Texts ["fightfailedgift"],
				(bool b, object o) => {
					if(b) {
						SdkManager.Instance.Pay("product6", LocalizedText.Texts ["giftname"]);
					}
				}
			);
			return;
		}
		int gold = YJDataManager.Instance.GetInt ("trade", "product4", "mmgold");
		string price = YJDataManager.Instance.GetString ("trade", "product4", "mmprice");
		// This uses the same price and gold arguments as ShowOther, formatted into the
		// fight-failed text.
		Dialog.Instance.OpenConfirm (string.Format (LocalizedText.Texts ["fightfailedgold"], price, gold),
			(bool b, object o) => {
				if(b) {
					SdkManager.Instance.Pay("product4", YJDataManager.Instance.GetString ("trade", "product4", "name"));
				}
			}
		);
	}
}
