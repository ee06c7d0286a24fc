/*
 * Drives the population panel item that adds humans. DetermineState runs on subscribed topics and
 * on Start, and it refreshes clickCap, foodCost and speedupPrice. OnClick then spends those
 * values. While a human timer is running, the button buys a speed-up with gold and the panel shows
 * a progress bar. Otherwise the button spawns humans: one at once, or several through a timer that
 * starts only after OfflineManager syncs with the server. Because clicks use the values from the
 * last DetermineState, that method must have run before a click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateHumanItem : MonoBehaviour {
    private Text caps, current, food;
    private Button increaseButton;
    private Text increaseButtonText, increasePrise;
    private Transform increaseCoin, cost, progress;
    private Slider progressSlider;
    private Text progressText;
    
    /// <summary>
    /// This is the number of humans one click adds. It is bounded by ClickCaps["populationcaps"],
    /// by the room left under the population cap and by the food on hand. A value of 0 disables the
    /// button.
    /// </summary>
    int clickCap;
    /// <summary>
    /// Gold needed to speed up the running timer. It is recomputed only while HumanTimer is
    /// non-empty.
    /// </summary>
    int speedupPrice;
    /// <summary>
    /// Total food for clickCap humans, written as a side effect of CalculateMaxAmountBasedOnFood.
    /// </summary>
    long foodCost;
    void Start () {
        // Each path must match the child hierarchy. Otherwise Find returns null and the
        // GetComponent call throws.
        caps = transform.Find("Texts/Desc").GetComponent<Text>();
        current = transform.Find("Texts/Amount").GetComponent<Text>();
        food = transform.Find("Costs/Cost").GetComponent<Text>();
        increaseButton = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();
        increaseButtonText = transform.Find("IncreaseButton Group/IncreaseButton/Background/Text").GetComponent<Text>();
        increasePrise  = transform.Find("IncreaseButton Group/IncreaseButton/Background/Price").GetComponent<Text>();
        increaseCoin  = transform.Find("IncreaseButton Group/IncreaseButton/Background/Coin");
        cost = transform.Find("Costs");
        progress = transform.Find("Progress");
        progressSlider = transform.Find("Progress/Slider").GetComponent<Slider>();
        progressText = transform.Find("Progress/Slider/ProgressTime").GetComponent<Text>();

        YJTopicManager.Instance.Subscribe("populationchanged", DetermineState);
        YJTopicManager.Instance.Subscribe("gametick", DetermineState);
        YJTopicManager.Instance.Subscribe("newunemployed", DetermineState);
        YJTopicManager.Instance.Subscribe("resourcemanualchanged", DetermineState);
        YJTopicManager.Instance.Subscribe("populationclickcapschanged", DetermineState);
        // Fills every label once, so the item is correct before the first topic event arrives.
        DetermineState(null);
    }
    public void OnClick()
    {
        if(SoundManager.Instance){SoundManager.Instance.PlayClickSound();}
        // A non-empty HumanTimer means a batch is already in progress, so the button buys a
        // speed-up instead of spawning.
        if(DataStore.Instance.HumanTimer.Count != 0)
        {
            SpeedupHumanTimer();
        }
        else
        {
            SpawnNewUnemployed();
        }
	}
    void SpeedupHumanTimer()
    {
        if(!DataStore.Instance.CostGold(speedupPrice))
        {
            // When gold can't be taken, the pay prompt is shown and the timer is left untouched.
            PayTutorial.InsufficientGold();
            Debug.LogWarning("Insufficient gold.");
            return;
        }
        // The timer is updated only after CostGold succeeded.
        DataStore.Instance.HumanTimerUpdate(-1);
    }
    void SpawnNewUnemployed()
    {
        //Spawn one once, no need to check;
        if(clickCap == 1)
        {
            // With a cap of 1 the human is added and the food is charged at once, with no server
            // round trip.
            DataStore.Instance.NewUnemployed(1);
            DataStore.Instance.ResourceManualChanged(new List<string>(){"food"}, new List<float>(){-foodCost});
        }
        else //Need to exceed 1
        {
            TryNewHumanTimer();
        }
    }
    void TryNewHumanTimer()
    {
        // The timer starts and food is charged only if the server call reports success. A failure
        // or a press of Cancel on the overlay charges nothing.
        OfflineManager.SetLastTickTime((b)=>{ if(b){NewHumanTimer();} });
    }
    void NewHumanTimer()
    {
        DataStore.Instance.NewHumanTimer(clickCap);
        DataStore.Instance.ResourceManualChanged(new List<string>(){"food"}, new List<float>(){-foodCost});
    }
    void DetermineState(object obj)
    {
        if(DataStore.Instance.HumanTimer.Count != 0)
        {
            // Gold equals the remaining count times TimePerUnit times GoldPerSecond, rounded up.
            // For example, 3 remaining, 10 and 0.5 give 15.
            speedupPrice = Mathf.CeilToInt(DataStore.Instance.HumanTimer["timercurrentcount"] * DataStore.Instance.TimePerUnit * DataStore.Instance.GoldPerSecond);
            // The price turns red when the player's gold is below it. CostGold still guards the
            // actual spend.
            increasePrise.text = speedupPrice <= DataStore.Instance.Resources["gold"] ? FormatNumber.FormatAmount(speedupPrice) : string.Format("<color=red>{0}</color>", FormatNumber.FormatAmount(speedupPrice));
            // This is the fraction already done. For example, total 5 and current 3 give (5-3)/5 =
            // 0.4. The float cast makes the division fractional.
            progressSlider.value = (DataStore.Instance.HumanTimer["timertotalcount"] - DataStore.Instance.HumanTimer["timercurrentcount"]) / (float) DataStore.Instance.HumanTimer["timertotalcount"];
            progressText.text = TimeWrapper.FormatTimeString(Mathf.CeilToInt(DataStore.Instance.HumanTimer["timercurrentcount"] * DataStore.Instance.TimePerUnit));
            increaseButton.interactable = true;
            // Every text on the button is reset to white, since the spawn branch may have greyed
            // the label.
            foreach(Text text in increaseButton.GetComponentsInChildren<Text>())
            {
                text.color = Color.white;
            }
        }
        else
        {
            // The cap number turns red once the population is at or above it.
            if(DataStore.Instance.Population["current"] >= DataStore.Instance.Caps["cap"])
            {
				caps.text = string.Format(LocalizedText.Texts["populationcap"], string.Format("<color=red>{0}</color>", DataStore.Instance.Caps["cap"]));
            }
            else
            {
                caps.text = string.Format(LocalizedText.Texts["populationcap"], DataStore.Instance.Caps["cap"]);
            }
            current.text = Mathf.CeilToInt(DataStore.Instance.Population["current"]).ToString();
            CalculateMaxAmount();
            // A zero cap greys and disables the button, but the label still reads "+1".
            increaseButton.interactable = clickCap != 0;
            increaseButtonText.color = clickCap == 0 ? Color.grey : Color.white;
            increaseButtonText.text = clickCap == 0 ? "+1" : string.Format("+{0}", clickCap);
            // When nothing is affordable, foodCost comes back 0, so 20 is displayed instead.
            foodCost = clickCap == 0 ? 20 : foodCost;//default 20 foods
            food.text = foodCost > DataStore.Instance.Resources["food"] ? string.Format("<color=red>-{0}</color>", foodCost) : string.Format("-{0}", foodCost);
        }
        // The cost and label view and the progress, price and coin view are mutually exclusive,
        // chosen by whether a timer exists.
        cost.gameObject.SetActive(DataStore.Instance.HumanTimer.Count == 0);
        increaseButtonText.gameObject.SetActive(DataStore.Instance.HumanTimer.Count == 0);
        progress.gameObject.SetActive(DataStore.Instance.HumanTimer.Count != 0);
        increasePrise.gameObject.SetActive(DataStore.Instance.HumanTimer.Count != 0);
        increaseCoin.gameObject.SetActive(DataStore.Instance.HumanTimer.Count != 0);
    }
    /// <summary>
    /// Example: click cap 10, cap 50 and population 47.5 give room (int)2.5 = 2, so clickCap is 2.
    /// Food may then lower it further.
    /// </summary>
    void CalculateMaxAmount()
    {
        //Can afford reaches cap
        clickCap = DataStore.Instance.ClickCaps["populationcaps"];
        int room = (int)(DataStore.Instance.Caps["cap"] - DataStore.Instance.Population["current"]);
        // A population above the cap would give negative room, so room is clamped to 0.
        room = room < 0 ? 0 : room;
        clickCap = clickCap > room ? room : clickCap;
        //Can afford reaches caps;
        int affordable = CalculateMaxAmountBasedOnFood();
        clickCap = clickCap > affordable ? affordable : clickCap;
    }
    /// <summary>
    /// Each added human costs 20 + floor(pop/100) food, and pop rises by one per human. Example:
    /// pop 199 and food 45. The first human costs 21, then the second costs 22, for a total of 43,
    /// so 2 are affordable and foodCost is 43. The loop is bounded by the already-clamped clickCap,
    /// so foodCost always covers exactly the returned count.
    /// </summary>
    int CalculateMaxAmountBasedOnFood()
    {
        long totalCost = 0;
        float pop = DataStore.Instance.Population["current"];
        int affordable = 0;
        for(int i = 1; i <= clickCap; i++)
        {
            long c = 20 + Mathf.FloorToInt(pop/100);
            if(totalCost + c > DataStore.Instance.Resources["food"]) 
            {
                break;
            }
            else
            {
                totalCost += c;
                ++pop;
                affordable = i;
            }
        }
        foodCost = totalCost;
        return affordable;
    }
}
