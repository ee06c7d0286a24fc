/*
 * Controls one job row in the population panel, identified by Key. It shows the job's name,
 * description and sprite from the "jobs" table, its head count, and decrease and increase buttons
 * that move people between this job and the unemployed pool through DataStore. Init caches the
 * child elements and subscribes DetermineState to population and click-cap topics, then draws
 * once. Each DetermineState call recomputes visibility, button states, step sizes and labels from
 * DataStore, so the buttons always send the most recently computed amounts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HumanItem : MonoBehaviour
{
	const string jobsTable = "jobs";

	public string Key;

	Text nameText;
	Text descText;
	Text amount;
	Image itemImage;
	Button descrease;
	Text descreaseText;
	Button increase;
	Text increaseText;

	/// <summary>
	/// Step sizes sent by the buttons; only DetermineState updates them.
	/// </summary>
	int increaseAmount = 0;
	int decreaseAmount = 0;

	public void Init(string key)
	{
		Key = key;

		nameText = transform.Find("Texts/Name").GetComponent<Text>();
		descText = transform.Find("Texts/Desc").GetComponent<Text>();
		amount = transform.Find ("Texts/Amount2").GetComponent<Text>();
		itemImage = transform.Find("ItemImage").GetComponent<Image>();
		descrease = transform.Find("DecreaseButton Group/DecreaseButton").GetComponent<Button>();
		descreaseText = transform.Find("DecreaseButton Group/DecreaseButton/Background/Text").GetComponent<Text>();
		increase = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();
		increaseText = transform.Find("IncreaseButton Group/IncreaseButton/Background/Text").GetComponent<Text>();

		InitElements();

		YJTopicManager.Instance.Subscribe("populationchanged", DetermineState);

		YJTopicManager.Instance.Subscribe("populationclickcapschanged", DetermineState);

		// Only the laboureres row uses the building click cap, so only it listens for that cap
		// changing.
		if(Key == "laboureres")
		{
			YJTopicManager.Instance.Subscribe("buildingclickcapschanged", DetermineState);
		}

		YJTopicManager.Instance.Subscribe("unemployoccupied", DetermineState);
		YJTopicManager.Instance.Subscribe("unemployreleased", DetermineState);
		YJTopicManager.Instance.Subscribe("newunemployed", DetermineState);

		// Draws the initial state, since the subscribed topics only fire on later changes.
		DetermineState(null);
	}

	void InitElements()
	{
		nameText.text = YJDataManager.Instance.GetString (jobsTable, Key, "name");
		descText.text = YJDataManager.Instance.GetString (jobsTable, Key, "desc");
		itemImage.sprite = Sprites.GetHumanSprite (YJDataManager.Instance.GetString (jobsTable, Key, "sprite"));

		descrease.onClick.AddListener (Descrease);
		increase.onClick.AddListener (Increase);
	}

	void Descrease()
	{
		if(SoundManager.Instance)
		{
			SoundManager.Instance.PlayClickSound ();
		}
		DataStore.Instance.UnemployRelease (Key, decreaseAmount);
	}

	void Increase()
	{
		if(SoundManager.Instance)
		{
			SoundManager.Instance.PlayClickSound ();
		}
		DataStore.Instance.OccupyUnemploy (Key, increaseAmount);
	}

	void DetermineState(object obj)
	{
		DeterminVisible ();

		descrease.interactable = (float)DataStore.Instance.Population [Key] > 0;
		descreaseText.color = descrease.interactable ? Color.white : Color.grey;
		// Specialists also need free room under their cap, so spare unemployed alone does not
		// enable the button.
		increase.interactable = IsSpecialist() ? (float)DataStore.Instance.Population["unemployed"] > 0 && SpecialistCaps() > 0 : (float)DataStore.Instance.Population["unemployed"] > 0;
		increaseText.color = increase.interactable ? Color.white : Color.grey;
		
		CalculateDescreaseAmount ();
		CalculateIncreaseAmount ();

		// The label never shows a step of 0; with no unemployed the increase button reads "+1"
		// while being disabled.
		descreaseText.text = decreaseAmount == 0 ? FormatNumber.FormatAmount ("-", 1) : FormatNumber.FormatAmount ("-", decreaseAmount);
		increaseText.text = increaseAmount == 0 ? FormatNumber.FormatAmount ("+", 1) : FormatNumber.FormatAmount ("+", increaseAmount);

		amount.text = DataStore.Instance.Population [Key].ToString ();

		if(IsSpecialist())
		{
			// The cap is shown in red once the head count has reached it; for example, cap 5 with
			// 5 people gives "<color=red>5</color>".
			var capColored = DataStore.Instance.Caps.ContainsKey (Key) && (float)DataStore.Instance.Caps [Key] <= (float)DataStore.Instance.Population [Key] ? string.Format("<color=red>{0}</color>", Mathf.RoundToInt((float)DataStore.Instance.Caps [Key])) : Mathf.RoundToInt((float)DataStore.Instance.Caps [Key]).ToString();
			descText.text = string.Format ("{0} ({1}{2})", 
				YJDataManager.Instance.GetString (jobsTable, Key, "desc"), 
				LocalizedText.Texts ["soldiercap"],
				capColored);
		}
	}

	void DeterminVisible()
	{
		// Laboureres are always visible. Every other row stays hidden until the firstunemployed
		// switch is set. Each specialist row additionally waits for its own building switch.
		if(Key == "laboureres")
		{
			transform.gameObject.SetActive (true);
		}else
		{
			transform.gameObject.SetActive (DataStore.Instance.Switches["firstunemployed"]);

			if(!DataStore.Instance.Switches["firstunemployed"])
			{
				// Returning here keeps a building switch from showing a specialist row before
				// firstunemployed is set.
				return;
			}

			if(Key == "tanners")
			{
				transform.gameObject.SetActive (DataStore.Instance.Switches["firsttannery"]);
			}else if(Key == "blacksmiths")
			{
				transform.gameObject.SetActive (DataStore.Instance.Switches["firstsmithy"]);
			}else if(Key == "apothecaries")
			{
				transform.gameObject.SetActive (DataStore.Instance.Switches["firstapothecary"]);
			}else if(Key == "clerics")
			{
				transform.gameObject.SetActive (DataStore.Instance.Switches["firsttemple"]);
			}
		}
	}

	void CalculateDescreaseAmount()
	{
		if(Key == "laboureres")
		{
			// The decrease step is the smaller of the click cap and the current head count, so
			// with cap 10 and 3 farmers it is 3.
			decreaseAmount = DataStore.Instance.ClickCaps["buildingcaps"] > (float)DataStore.Instance.Population[Key] ? (int)(float)DataStore.Instance.Population[Key] : DataStore.Instance.ClickCaps["buildingcaps"];
		}else
		{
			decreaseAmount = DataStore.Instance.ClickCaps["populationcaps"] > (float)DataStore.Instance.Population[Key] ? (int)(float)DataStore.Instance.Population[Key] : DataStore.Instance.ClickCaps["populationcaps"];
		}
	}

	void CalculateIncreaseAmount()
	{
		if(Key == "laboureres")
		{
			// A click cap of 1 fixes the step at 1 and skips the other limits.
			if(DataStore.Instance.ClickCaps["buildingcaps"] == 1)
			{
				increaseAmount = 1;
				return;
			}
		}else
		{
			if(DataStore.Instance.ClickCaps["populationcaps"] == 1)
			{
				increaseAmount = 1;
				return;
			}
		}

		// Starts at int.MaxValue so each check below can only lower it. With click cap 10, 4
		// unemployed and specialist room 2, the result is 2.
		int amount = int.MaxValue;

		if(Key == "laboureres")
		{
			if(amount > DataStore.Instance.ClickCaps["buildingcaps"])
			{
				amount = DataStore.Instance.ClickCaps["buildingcaps"];
			}
		}else
		{
			if(amount > DataStore.Instance.ClickCaps["populationcaps"])
			{
				amount = DataStore.Instance.ClickCaps["populationcaps"];
			}
		}

		if(amount > (float)DataStore.Instance.Population["unemployed"])
		{
			amount = (int)(float)DataStore.Instance.Population["unemployed"];
		}

		if(IsSpecialist() && amount > SpecialistCaps())
		{
			amount = (int)SpecialistCaps ();
		}

		increaseAmount = amount;
	}

	float SpecialistCaps()
	{
		// Free specialist room is cap minus current head count, clamped at 0.
		var result = (float)DataStore.Instance.Caps[Key] - (float)DataStore.Instance.Population[Key];
		if(result < 0)
		{
			Debug.LogWarning ("Why cap less than 0");
			result = 0;
		}
		return result;
	}

	bool IsSpecialist()
	{
		return Key == "tanners" || Key == "blacksmiths" || Key == "apothecaries" || Key == "clerics";
	}
}
