/*
 * Fills four enemy slots, enemy1 to enemy4, and hides the unused ones. It re-evaluates at start,
 * on conquest start and end, and on every game tick. Slot 0 shows a single wild group, while enemy
 * soldier kinds fill the slots from the last one backwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyArea : MonoBehaviour
{
    private List<EnemyItem> items;

	private void Start ()
	{
	    items = new List<EnemyItem>();
	    for (var i = 1; i <= 4; i++)
	    {
            items.Add(transform.Find(string.Format("enemy{0}", i)).GetComponent<EnemyItem>());
	    }

	    YJTopicManager.Instance.Subscribe("onstartconquest", DetermineState);
        YJTopicManager.Instance.Subscribe("onendconquest", DetermineState);
	    YJTopicManager.Instance.Subscribe("gametick", DetermineState);

	    DetermineState(null);
	}

    private void DetermineState(object o)
    {
        var shouldShow = new List<bool> {false, false, false, false};

        var i = 0;
        var j = 3;

        // Priority is wolves, then bandits, then barbarians, and only the first with a positive
        // count is shown. Enemy soldiers are listed only when none of the three is present.
        if (DataStore.Instance.Population["wolves"] > 0)
        {
            shouldShow[i] = true;
            items[i].Apply("wolves");
        }
        else if (DataStore.Instance.Population["bandits"] > 0)
        {
            shouldShow[i] = true;
            items[i].Apply("bandits");
        }
        else if (DataStore.Instance.Population["barbarians"] > 0)
        {
            shouldShow[i] = true;
            items[i].Apply("barbarians");
        }
        else
        {
            foreach (var pair in DataStore.Instance.ESoldiers)
            {
                if (pair.Value <= 0)
                {
                    continue;
                }
                // Fills from slot 3 down. With two positive entries, slots 3 and 2 show and slots
                // 0 and 1 stay hidden.
                shouldShow[j] = true;
                items[j].Apply(pair.Key);

                j--;
            }
        }

        for (var k = 0; k < shouldShow.Count; k++)
        {
            items[k].gameObject.SetActive(shouldShow[k]);
        }
    }
}
