/*
 * Applies the effects of a finished upgrade to the shared DataStore singleton and then announces
 * it. Complete first marks the key as done in Upgrades, then tests it against a chain of
 * independent if statements. Each branch adjusts efficiency, special chances, soldier levels,
 * caps, population or achievements. None of the branches are linked with else, so a key listed in
 * several conditions would apply all of them, and an unmatched key only sets its Upgrades entry.
 * The method ends by recomputing devotion and publishing the upgradecompleted topic.
 */
using UnityEngine;

public class UpgradeCompleteHandler
{
    /// <summary>
    /// The key must match a Keys value exactly. Additive effects are reapplied on every call, so
    /// completing DOMESTICATION twice adds 0.2, not 0.1.
    /// </summary>
    public static void Complete(string key)
    {
        // Set first so that the later calls in this method, and subscribers notified at the end,
        // run with this upgrade already marked.
        DataStore.Instance.Upgrades[key] = 1;

        // The six farming upgrades and BLESSING each add 0.1 to FARMERS efficiency, +0.7 for all
        // seven. As float sums, the total may differ from 0.7 in the last digits.
        if (key == Keys.DOMESTICATION)
        {
            DataStore.Instance.Efficiency[Keys.FARMERS] += 0.1f;
        }

        if (key == Keys.PLOUGHSHARES)
        {
            DataStore.Instance.Efficiency[Keys.FARMERS] += 0.1f;
        }

        if (key == Keys.IRRIGATION)
        {
            DataStore.Instance.Efficiency[Keys.FARMERS] += 0.1f;
        }

        if (key == Keys.CROPROTATION)
        {
            DataStore.Instance.Efficiency[Keys.FARMERS] += 0.1f;
        }

        if (key == Keys.SELECTIVEBREEDING)
        {
            DataStore.Instance.Efficiency[Keys.FARMERS] += 0.1f;
        }

        if (key == Keys.FERTILISERS)
        {
            DataStore.Instance.Efficiency[Keys.FARMERS] += 0.1f;
        }

        // This recompute runs after Upgrades[key] was set above, so a recompute that reads
        // Upgrades will include this upgrade.
        if (key == Keys.TENEMENTS)
        {
            DataStore.Instance.UpdatePopulation();
        }

        if (key == Keys.SLUMS)
        {
            DataStore.Instance.UpdatePopulation();
        }

        if (key == Keys.GRANARIES || key == Keys.BARNFULL || key == Keys.BARNOVERFLOW)
        {
            DataStore.Instance.UpdateResourceCaps();
        }

        // Each resource has five upgrades that add 0.03, so finishing all five adds 0.15, for
        // example taking FOOD from 0.05 to 0.20.
        if (key == Keys.FLENSING  || key == Keys.SHELLING || key == Keys.KNIFE || key == Keys.SKILLFUL || key == Keys.KNIFEEXPERT)
        {
            DataStore.Instance.ResourceSpecialChance[Keys.FOOD] += 0.03f;
        }

        if (key == Keys.PHARMACY  || key == Keys.DISPENSARY || key == Keys.BAIT || key == Keys.MIRACULOUS || key == Keys.WOODEXPERT)
        {
            DataStore.Instance.ResourceSpecialChance[Keys.WOOD] += 0.03f;
        }

        if (key == Keys.MACERATING || key == Keys.BUCKING || key == Keys.DAZZLING || key == Keys.KINGMINER || key == Keys.MINEREXPERT)
        {
            DataStore.Instance.ResourceSpecialChance[Keys.STONE] += 0.03f;
        }

        if (key == Keys.BLESSING)
        {
            DataStore.Instance.Efficiency[Keys.FARMERS] += 0.1f;
        }


        // Levels come straight from the key's digit and overwrite the current value, so the order
        // of completion decides the result: MELEE4 after MELEE6 leaves the level at 4.
        if (key == Keys.MELEE2)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 2;
        }

        if (key == Keys.MELEE3)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 3;
        }

        if (key == Keys.MELEE4)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 4;
        }

        if (key == Keys.MELEE5)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 5;
        }

        if (key == Keys.MELEE6)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 6;
        }

        if (key == Keys.MELEE7)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 7;
        }

        if (key == Keys.MELEE8)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 8;
        }

        // Reaching level 9 also grants the achievement that shares the upgrade's key, and the same
        // holds for the other three soldier types below.
        if (key == Keys.MELEE9)
        {
            DataStore.Instance.SoldierLevel[Keys.MELEE] = 9;
            DataStore.Instance.AchievementGet(Keys.MELEE9);
        }

        if (key == Keys.RANGE2)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 2;
        }

        if (key == Keys.RANGE3)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 3;
        }

        if (key == Keys.RANGE4)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 4;
        }

        if (key == Keys.RANGE5)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 5;
        }

        if (key == Keys.RANGE6)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 6;
        }

        if (key == Keys.RANGE7)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 7;
        }

        if (key == Keys.RANGE8)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 8;
        }

        if (key == Keys.RANGE9)
        {
            DataStore.Instance.SoldierLevel[Keys.RANGE] = 9;
            DataStore.Instance.AchievementGet(Keys.RANGE9);
        }

        if (key == Keys.FLY2)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 2;
        }

        if (key == Keys.FLY3)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 3;
        }

        if (key == Keys.FLY4)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 4;
        }

        if (key == Keys.FLY5)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 5;
        }

        if (key == Keys.FLY6)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 6;
        }

        if (key == Keys.FLY7)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 7;
        }

        if (key == Keys.FLY8)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 8;
        }

        if (key == Keys.FLY9)
        {
            DataStore.Instance.SoldierLevel[Keys.FLY] = 9;
            DataStore.Instance.AchievementGet(Keys.FLY9);
        }

        if (key == Keys.ANGLE2)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 2;
        }

        if (key == Keys.ANGLE3)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 3;
        }

        if (key == Keys.ANGLE4)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 4;
        }

        if (key == Keys.ANGLE5)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 5;
        }

        if (key == Keys.ANGLE6)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 6;
        }

        if (key == Keys.ANGLE7)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 7;
        }

        if (key == Keys.ANGLE8)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 8;
        }

        if (key == Keys.ANGLE9)
        {
            DataStore.Instance.SoldierLevel[Keys.ANGLE] = 9;
            DataStore.Instance.AchievementGet(Keys.ANGLE9);
        }

        // Each deity branch records its own achievement first, then checks all four flags, so only
        // the upgrade completed last passes the check and awards FULLHOUSE. Completing any deity
        // key again after all four are set calls AchievementGet for FULLHOUSE again.
        if (key == Keys.DEITYCATS)
        {
            DataStore.Instance.AchievementGet(Keys.CATS);
            if (DataStore.Instance.Achievements[Keys.CATS] == 1 && DataStore.Instance.Achievements[Keys.BATTLE] == 1 && DataStore.Instance.Achievements[Keys.FIELDS] == 1 && DataStore.Instance.Achievements[Keys.UNDERWORLD] == 1)
            {
                DataStore.Instance.AchievementGet(Keys.FULLHOUSE);
            }
        }

        if (key == Keys.DEITYBATTLE)
        {
            DataStore.Instance.AchievementGet(Keys.BATTLE);
            if (DataStore.Instance.Achievements[Keys.CATS] == 1 && DataStore.Instance.Achievements[Keys.BATTLE] == 1 && DataStore.Instance.Achievements[Keys.FIELDS] == 1 && DataStore.Instance.Achievements[Keys.UNDERWORLD] == 1)
            {
                DataStore.Instance.AchievementGet(Keys.FULLHOUSE);
            }
        }

        if (key == Keys.DEITYFIELDS)
        {
            DataStore.Instance.AchievementGet(Keys.FIELDS);
            if (DataStore.Instance.Achievements[Keys.CATS] == 1 && DataStore.Instance.Achievements[Keys.BATTLE] == 1 && DataStore.Instance.Achievements[Keys.FIELDS] == 1 && DataStore.Instance.Achievements[Keys.UNDERWORLD] == 1)
            {
                DataStore.Instance.AchievementGet(Keys.FULLHOUSE);
            }
        }

        if (key == Keys.DEITYUNDERWORLD)
        {
            DataStore.Instance.AchievementGet(Keys.UNDERWORLD);
            if (DataStore.Instance.Achievements[Keys.CATS] == 1 && DataStore.Instance.Achievements[Keys.BATTLE] == 1 && DataStore.Instance.Achievements[Keys.FIELDS] == 1 && DataStore.Instance.Achievements[Keys.UNDERWORLD] == 1)
            {
                DataStore.Instance.AchievementGet(Keys.FULLHOUSE);
            }
        }

        // Runs for every key, including those that matched no branch, and then notifies
        // upgradecompleted subscribers with a null payload.
        DataStore.Instance.UpdateDevotion();
        YJTopicManager.Instance.Publish("upgradecompleted", null);
    }
}
