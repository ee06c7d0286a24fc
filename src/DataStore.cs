/*
 * Holds the whole state of one civilisation in a single MonoBehaviour singleton: resources,
 * population by job, buildings, soldiers, upgrades, timers, the trade offer and wonder progress,
 * mostly in string-keyed dictionaries of obscured numeric types. Awake sets the static Instance
 * and calls InitData, which seeds upgrade, building and achievement keys from data tables,
 * overlays any JSON saved under the "data" pref, then starts the LoadGame coroutine that loads the
 * game scene. Gameplay code changes state through the public methods here, which recompute derived
 * values (caps, healthy and sick totals, civ type, net resource rates) and publish named topics so
 * listeners can refresh. SaveData flattens everything back into plain dictionaries, serializes it
 * with MiniJSON, writes the pref and, when asked and a uid exists, pushes the same JSON to the
 * clan service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataStore : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake just before InitData runs; if a second DataStore wakes later, its Awake
    /// replaces this reference.
    /// </summary>
    public static DataStore Instance;
    /// <summary>
    /// Loading overlay root. LoadGame sets the "Hide" bool on the first Animator found under it a
    /// second after the game scene loads, then destroys the whole object one second later, so the
    /// hierarchy must contain an Animator.
    /// </summary>
    public Transform LoadingTr;
    
    [HideInInspector]
    public ObscuredFloat TimePerUnit = 1.0f;
    [HideInInspector]
    public ObscuredFloat GoldPerSecond = 0.1f;
    [HideInInspector]
    public ObscuredFloat FightStartDelayTime = 2.1f;
    [HideInInspector]
    public ObscuredFloat FightEndDelayTime = 2.1f;
    [HideInInspector]
    public ObscuredFloat FightStartDelay;
    [HideInInspector]
    public ObscuredFloat FightEndDelay;
    [HideInInspector]
    public ObscuredFloat HornFactor;
    [HideInInspector]
    public ObscuredFloat HornMaxFactor = 0.25f;
    [HideInInspector]
    public ObscuredFloat RestrainFactor = 1.2f;
    [HideInInspector]
    public ObscuredFloat AngleRestrainFactor = 1.1f;
    [HideInInspector]
    public ObscuredInt ExchangeAmount = 10;
    
    [HideInInspector]
    public ObscuredInt DeityDevotion;
    
    /// <summary>
    /// Per-tick net rates filled by UpdateNetResource; food has the whole current population
    /// subtracted, so it can be negative. Not saved.
    /// </summary>
    public Dictionary<string, ObscuredFloat> NetResources = new Dictionary<string, ObscuredFloat>()
    {
        {"food", 0.0f},
        {"wood", 0.0f},
        {"stone", 0.0f}
    };

    /// <summary>
    /// Click amount limits set by the three ...ClickCapChanged methods, each of which also
    /// publishes a topic. SaveData doesn't write this dictionary, so the values start at 1 after a
    /// load.
    /// </summary>
    public Dictionary<string, int> ClickCaps = new Dictionary<string, int>()
    {
        {"populationcaps", 1},
        {"buildingcaps", 1},
        {"conquestcaps", 1}
    };

    /// <summary>
    /// Storage limits rebuilt by UpdateResourceCaps from ResourcesInitialCap plus storage
    /// buildings. ResourceAutoChanged clamps only keys present here, so resources other than food,
    /// wood and stone have no upper bound. Not saved.
    /// </summary>
    public Dictionary<string, ObscuredFloat> ResourcesCap = new Dictionary<string, ObscuredFloat>()
    {
        {"food", 200.0f},
        {"wood", 200.0f},
        {"stone", 200.0f}
    };

    /// <summary>
    /// Limits written by UpdatePopulation: "cap" is total housing, the job and army keys bound how
    /// many people OccupyUnemploy and OccupyUnemployToSoldier may assign. Everything starts at 0,
    /// so a capped assignment of a positive amount is refused until UpdatePopulation has run; jobs
    /// without a key here, such as farmers, have no limit.
    /// </summary>
    public Dictionary<string, ObscuredFloat> Caps = new Dictionary<string, ObscuredFloat>()
    {
        {"cap", 0.0f},
        {"tanners", 0.0f},
        {"blacksmiths", 0.0f},
        {"apothecaries", 0.0f},
        {"clerics", 0.0f},
        {"melee", 0.0f},
        {"range", 0.0f},
        {"fly", 0.0f},
        {"angle", 0.0f}
    };

    [HideInInspector]
    public string Uid = string.Empty;
    [HideInInspector]
    public string CivName = string.Empty;
    [HideInInspector]
    public string KingName = string.Empty;
    [HideInInspector]
    public ObscuredInt OnLine = 0;
    [HideInInspector]
    public ObscuredInt Offline = 0;
    [HideInInspector]
    public ObscuredInt Clicks = 0;
    [HideInInspector]
    public ObscuredInt Level = 1;
    [HideInInspector]
    public ObscuredInt CivType = 1;
    [HideInInspector]
    public ObscuredInt ReachTime = 0;
    [HideInInspector]
    public DateTime LastTickTime;
    [HideInInspector]
    public ObscuredFloat HumanCounter;
    [HideInInspector]
    public Dictionary<string, float> BuildingCounter = new Dictionary<string, float>();
    [HideInInspector]
    public ObscuredFloat CureCounter;
    [HideInInspector]
    public ObscuredFloat ThroneCounter;
    [HideInInspector]
    public ObscuredFloat AttackCounter;
    [HideInInspector]
    public bool Raiding;
    [HideInInspector]
    public ObscuredInt LastConquested = 1;
    [HideInInspector]
    public ObscuredInt Conquesting = 1;
    [HideInInspector]
    public ObscuredFloat EnemyCas;
    [HideInInspector]
    public ObscuredFloat AlliesCas;
    [HideInInspector]
    public ObscuredInt ClanMembers = 0;
    [HideInInspector]
    public ObscuredString ClanName = string.Empty;
    [HideInInspector]
    public ObscuredInt TradeTimes;
    [HideInInspector]
    public ObscuredFloat TradeCounter;
    [HideInInspector]
    public ObscuredFloat OfflineEfficiency = 0.1f;
    [HideInInspector]
    public ObscuredInt TutorialStep = 0;
    
    /// <summary>
    /// PayingStats counts purchases started per item (Purchasing) and PayStats counts completed
    /// ones (Purchased); both are saved and merged back with any key.
    /// </summary>
    public Dictionary<string, int> PayingStats = new Dictionary<string, int>();
    
    public Dictionary<string, int> PayStats = new Dictionary<string, int>();
    /// <summary>
    /// Base storage before buildings; UpdateResourceCaps adds building capacity on top and
    /// BuyPackage raises each entry by 1000.
    /// </summary>
    public Dictionary<string, ObscuredFloat> ResourcesInitialCap = new Dictionary<string, ObscuredFloat>()
    {
        {"food", 200.0f},
        {"wood", 200.0f},
        {"stone", 200.0f}
    };

    /// <summary>
    /// BuyPackage adds 10 to each entry; the values are saved and reloaded for known keys only.
    /// </summary>
    public Dictionary<string, ObscuredInt> ResourceIncrement = new Dictionary<string, ObscuredInt>()
    {
        {"food", 1},
        {"wood", 1},
        {"stone", 1}
    };

    /// <summary>
    /// One-time flags that flip to true on the first matching event and are never reset here.
    /// InterpereSwitches restores only keys declared here, so a new flag starts false for any save.
    /// </summary>
    public Dictionary<string, bool> Switches = new Dictionary<string, bool>()
    {
        {"firstunemployed", false},
        {"firsttannery", false},
        {"firstsmithy", false},
        {"firstapothecary", false},
        {"firsttemple", false},
        {"firstpopgreaterthan10", false},
        {"firstpopgreaterthan100", false},
        {"firstpopgreaterthan1000", false},
        {"firstpopgreaterthan10000", false}
    };

    
    /// <summary>
    /// Keyed by PanelType member names. InterperePanelButtons ignores unknown keys, so a saved
    /// entry whose name no longer matches an enum member is dropped.
    /// </summary>
    public Dictionary<string, bool> PanelButtons = new Dictionary<string, bool>()
    {
        {PanelType.Production.ToString(), true},
        {PanelType.Population.ToString(), true},
        {PanelType.Building.ToString(), true},
        {PanelType.Upgrade.ToString(), true},
        {PanelType.Deity.ToString(), true},
        {PanelType.Conquest.ToString(), true},
        {PanelType.Trade.ToString(), true},
        {PanelType.Help.ToString(), true},
        {PanelType.Clans.ToString(), true},
        {PanelType.Achievements.ToString(), true},
        {PanelType.Rank.ToString(), true}
    };
    
    /// <summary>
    /// Empty while no batch of humans is pending; otherwise holds "timercurrentcount" (still to
    /// arrive) and "timertotalcount" (batch size).
    /// </summary>
    public Dictionary<string, int> HumanTimer = new Dictionary<string, int>();
    /// <summary>
    /// Per building key, the same two counters as HumanTimer. NewBuildingTimer uses Add, so
    /// starting a second timer for a key that already has one throws.
    /// </summary>
    public Dictionary<string, Dictionary<string, int>> BuildingTimer = new Dictionary<string, Dictionary<string, int>>();
    /// <summary>
    /// Remaining seconds per upgrade key, counted down by UpgradeTimerUpdate.
    /// </summary>
    public Dictionary<string, int> UpgradeTimer = new Dictionary<string, int>();

    /// <summary>
    /// Starting stock. "land", "freeland" and "building" live here too: "building" counts all built
    /// structures and UpdateLand derives "freeland" as land minus that count.
    /// </summary>
    public Dictionary<string, ObscuredFloat> Resources = new Dictionary<string, ObscuredFloat>()
    {
        {"food", 60.0f},
        {"wood", 20.0f},
        {"stone", 20.0f},
        {"skins", 10.0f},
        {"herbs", 10.0f},
        {"ore", 10.0f},
        {"leather", 10.0f},
        {"metal", 10.0f},
        {"piety", 10.0f},
        {"gold", 10.0f},
        {"diamond", 0.0f},
        {"land", 1000.0f},
        {"freeland", 1000.0f},
        {"building", 0.0f},
        {"trophies", 0.0f},
        {"skulls", 0.0f}
    };

    public Dictionary<string, ObscuredFloat> ResourceSpecialChance = new Dictionary<string, ObscuredFloat>()
    {
        {"food", 0.15f},
        {"wood", 0.15f},
        {"stone", 0.15f}
    };

    /// <summary>
    /// Rebuilt by InitBuildings with one zero entry per row of the building table. Many methods
    /// index fixed names such as "barn", "tent" or "heaven" directly, so those rows must exist or
    /// the lookup throws.
    /// </summary>
    public Dictionary<string, ObscuredLong> Buildings = new Dictionary<string, ObscuredLong>();

    /// <summary>
    /// Per-resource counts of wonders chosen, plus "total" (the largest count, used as the cost
    /// exponent), state flags and "progress" toward 100. Values are objects because the dictionary
    /// is saved and reloaded as raw JSON, so every read goes through Convert to cope with whichever
    /// numeric type is stored.
    /// </summary>
    public Dictionary<string, object> Wonder = new Dictionary<string, object>()
    {
        {"total", 0},
        {"food", 0},
        {"wood", 0},
        {"stone", 0},
        {"skins", 0},
        {"herbs", 0},
        {"ore", 0},
        {"leather", 0},
        {"metal", 0},
        {"piety", 0},
        {"name", string.Empty},
        {"notstart", true},
        {"building", false},
        {"completed", false},
        {"progress", 0}
    };

    /// <summary>
    /// Job counts with a parallel "...ill" count for each job; GetIllKey relies on that naming.
    /// After UpdateHealthy, "current" equals "healthy" plus "totalsick".
    /// </summary>
    public Dictionary<string, ObscuredFloat> Population = new Dictionary<string, ObscuredFloat>()
    {
        {"current", 0.0f},
        {"cats", 0.0f},
        {"corpses", 0.0f},
        {"graves", 0.0f},
        {"unemployed", 0.0f},
        {"farmers", 0.0f},
        {"woodcutters", 0.0f},
        {"miners", 0.0f},
        {"tanners", 0.0f},
        {"blacksmiths", 0.0f},
        {"apothecaries", 0.0f},
        {"clerics", 0.0f},
        {"laboureres", 0.0f},
        {"wolves", 0.0f},
        {"bandits", 0.0f},
        {"barbarians", 0.0f},
        {"enemiesslain", 0.0f},
        {"healthy", 0.0f},
        {"totalsick", 0.0f},
        {"unemployedill", 0.0f},
        {"farmersill", 0.0f},
        {"woodcuttersill", 0.0f},
        {"minersill", 0.0f},
        {"tannersill", 0.0f},
        {"blacksmithsill", 0.0f},
        {"apothecariesill", 0.0f},
        {"clericsill", 0.0f},
        {"laboureresill", 0.0f}
    };

    public Dictionary<string, ObscuredFloat> Soldiers = new Dictionary<string, ObscuredFloat>()
    {
        {"melee", 0.0f},
        {"range", 0.0f},
        {"fly", 0.0f},
        {"angle", 0.0f}
    };

    /// <summary>
    /// Enemy army for the current fight, filled by AssignSoldier.
    /// </summary>
    public Dictionary<string, ObscuredFloat> ESoldiers = new Dictionary<string, ObscuredFloat>()
    {
        {"melee", 0.0f},
        {"range", 0.0f},
        {"fly", 0.0f},
        {"angle", 0.0f}
    };

    /// <summary>
    /// Sick soldiers by type. UpdateHealthy sums only melee, range and fly here and in Soldiers, so
    /// angle soldiers are outside both totals.
    /// </summary>
    public Dictionary<string, ObscuredFloat> SoldierIll = new Dictionary<string, ObscuredFloat>()
    {
        {"melee", 0.0f},
        {"range", 0.0f},
        {"fly", 0.0f},
        {"angle", 0.0f}
    };

    public Dictionary<string, ObscuredInt> SoldierLevel = new Dictionary<string, ObscuredInt>()
    {
        {"melee", 1},
        {"range", 1},
        {"fly", 1},
        {"angle", 1}
    };

    /// <summary>
    /// AssignSoldier zeroes all four before filling, so 0 marks a type absent from the current
    /// enemy army; Plunder averages only nonzero levels.
    /// </summary>
    public Dictionary<string, ObscuredInt> ESoldierLevel = new Dictionary<string, ObscuredInt>()
    {
        {"melee", 1},
        {"range", 1},
        {"fly", 1},
        {"angle", 1}
    };

    /// <summary>
    /// "happiness" is a multiplier that Mood keeps between 0.5 and 1.5; the job keys are per-worker
    /// rates that UpdateNetResource multiplies by happiness.
    /// </summary>
    public Dictionary<string, ObscuredFloat> Efficiency = new Dictionary<string, ObscuredFloat>()
    {
        {"happiness", 1.0f},
        {"farmers", 0.2f},
        {"woodcutters", 0.5f},
        {"miners", 0.2f},
        {"tanners", 0.5f},
        {"blacksmiths", 0.5f},
        {"apothecaries", 0.1f},
        {"clerics", 0.05f}
    };

    /// <summary>
    /// Rebuilt by InitUpgrades with one zero entry per upgrade row. Most code tests a key for == 1,
    /// while UpdateResourceCaps, AppendCap and others multiply by the stored value.
    /// </summary>
    public Dictionary<string, ObscuredInt> Upgrades = new Dictionary<string, ObscuredInt>();

    /// <summary>
    /// 0 means not earned, 1 earned; AchievementGet only acts on a 0.
    /// </summary>
    public Dictionary<string, ObscuredInt> Achievements = new Dictionary<string, ObscuredInt>();

    /// <summary>
    /// Current trade offer: the player gives "request" units of "requestkey" and gets "exchanges"
    /// units of "exchangekey" while "timer" stays above zero.
    /// </summary>
    public Dictionary<string, object> Trade = new Dictionary<string, object>()
    {
        {"timer", 0},
        {"requestkey", "food"},
        {"request", 0},
        {"exchangekey", "food"},
        {"exchanges", 0}
    };

    /// <summary>
    /// The keyed collections of obscured values are copied into plain float, int or long
    /// dictionaries before serializing, while scalar fields and the dictionaries that already hold
    /// plain types go in as they are. The JSON lands in ObscuredPrefs under "data"; with push set
    /// and a non-empty Uid the same text goes to ClansNetwork.PushStat.
    /// </summary>
    public void SaveData(bool push = false)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        data["uid"] = Uid;
        data["civname"] = CivName;
        data["kingname"] = KingName;
        data["online"] = OnLine;
        data["offline"] = Offline;
        data["clicks"] = Clicks;
        data["level"] = Level;
        data["civtype"] = CivType;
        data["reachtime"] = ReachTime;

        // ToBinary keeps the DateTimeKind; InitData reverses it with Convert.ToInt64 and
        // DateTime.FromBinary.
        data["lastticktime"] = LastTickTime.ToBinary().ToString();
        data["humancounter"] = HumanCounter;
        data["buildingcounter"] = BuildingCounter;
        data["curecounter"] = CureCounter;
        data["thronecounter"] = ThroneCounter;
        data["attackcounter"] = AttackCounter;
        data["raiding"] = Raiding;
        data["lastconquested"] = LastConquested;
        data["conquesting"] = Conquesting;
        data["enemycas"] = EnemyCas;
        data["alliescas"] = AlliesCas;
        data["clanmembers"] = ClanMembers;
        data["clanname"] = ClanName;
        data["tradetimes"] = TradeTimes;
        data["tradecounter"] = TradeCounter;
        data["switches"] = Switches;
        data["humantimer"] = HumanTimer;
        data["buildingtimer"] = BuildingTimer;
        data["upgradetimer"] = UpgradeTimer;
        data["wonder"] = Wonder;
        data["trade"] = Trade;
        data["offlineeff"] = OfflineEfficiency;
        data["tutorialstep"] = TutorialStep;

        //Resources
        Dictionary<string, float> data_resincap = new Dictionary<string, float>();
        // Each copy adds into a fresh dictionary keyed like its source, so Add can't meet a
        // duplicate; the same pattern repeats for every obscured collection below.
        foreach (KeyValuePair<string, ObscuredFloat> kv in ResourcesInitialCap)
        {
            data_resincap.Add(kv.Key, (float)kv.Value);
        }
        data["resourcesinitialcap"] = data_resincap;

        Dictionary<string, int> data_resinc = new Dictionary<string, int>();
        foreach (KeyValuePair<string, ObscuredInt> kv in ResourceIncrement)
        {
            data_resinc.Add(kv.Key, (int)kv.Value);
        }
        data["resourceincrement"] = data_resinc;

        Dictionary<string, float> data_resources = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredFloat> kv in Resources)
        {
            data_resources.Add(kv.Key, (float)kv.Value);
        }
        data["resources"] = data_resources;

        Dictionary<string, float> data_ressc = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredFloat> kv in ResourceSpecialChance)
        {
            data_ressc.Add(kv.Key, (float)kv.Value);
        }
        data["resourcespecialchance"] = data_ressc;

        //Buildings
        Dictionary<string, long> data_buildings = new Dictionary<string, long>();
        foreach (KeyValuePair<string, ObscuredLong> kv in Buildings)
        {
            data_buildings.Add(kv.Key, (long)kv.Value);
        }
        data["buildings"] = data_buildings;

        //Population
        Dictionary<string, float> data_pops = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredFloat> kv in Population)
        {
            data_pops.Add(kv.Key, (float)kv.Value);
        }
        data["population"] = data_pops;

        //Soldiers
        Dictionary<string, float> data_soldiers = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredFloat> kv in Soldiers)
        {
            data_soldiers.Add(kv.Key, (float)kv.Value);
        }
        data["soldiers"] = data_soldiers;

        //ESoldiers
        Dictionary<string, float> data_esoldiers = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredFloat> kv in ESoldiers)
        {
            data_esoldiers.Add(kv.Key, (float)kv.Value);
        }
        data["esoldiers"] = data_esoldiers;

        //SoldiersIll
        Dictionary<string, float> data_soldierill = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredFloat> kv in SoldierIll)
        {
            data_soldierill.Add(kv.Key, (float)kv.Value);
        }
        data["soldierill"] = data_soldierill;

        //SoldierLevel
        Dictionary<string, float> data_soldierlevel = new Dictionary<string, float>();
        // Levels are ints but stored in float dictionaries; InitData reads them back with
        // Convert.ToInt32, so whole numbers survive the round trip.
        foreach (KeyValuePair<string, ObscuredInt> kv in SoldierLevel)
        {
            data_soldierlevel.Add(kv.Key, (int)kv.Value);
        }
        data["soldierlevel"] = data_soldierlevel;

        //ESoldierLevel
        Dictionary<string, float> data_esoldierlevel = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredInt> kv in ESoldierLevel)
        {
            data_esoldierlevel.Add(kv.Key, (int)kv.Value);
        }
        data["esoldierlevel"] = data_esoldierlevel;

        //Efficiency
        Dictionary<string, float> data_efficiency = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredFloat> kv in Efficiency)
        {
            data_efficiency.Add(kv.Key, (float)kv.Value);
        }
        data["efficiency"] = data_efficiency;

        //Upgrades
        Dictionary<string, float> data_upgrades = new Dictionary<string, float>();
        foreach (KeyValuePair<string, ObscuredInt> kv in Upgrades)
        {
            data_upgrades.Add(kv.Key, (int)kv.Value);
        }
        data["upgrades"] = data_upgrades;

        //achievement
        Dictionary<string, int> data_achievements = new Dictionary<string, int>();
        foreach (KeyValuePair<string, ObscuredInt> kv in Achievements)
        {
            data_achievements.Add(kv.Key, (int)kv.Value);
        }
        data["achievements"] = data_achievements;
        
        data["panelbuttons"] = PanelButtons;
        data["purchasing"] = PayingStats;
        data["purchased"] = PayStats;
        
        // One JSON string serves both the local pref and the optional server push below.
        string jsonData = MiniJSON.Json.Serialize(data);
        ObscuredPrefs.SetString("data", jsonData);
        // Save flushes the pref to storage now rather than waiting for the application to do it.
        ObscuredPrefs.Save();

        if (push && !string.IsNullOrEmpty(Uid))
        {
            ClansNetwork.PushStat(Uid, jsonData);
        }
    }

    /// <summary>
    /// Order matters: the three Init calls rebuild Upgrades, Buildings and Achievements with every
    /// table key at zero first, so the Interpere merges below overwrite only keys the tables know,
    /// saved keys missing from the tables are ignored, and table keys missing from the save stay at
    /// zero.
    /// </summary>
    public void InitData()
    {
        //fill upgrades
        InitUpgrades();
        InitBuildings();
        //fill achievements
        InitAchievements();

        // Default for a game with no save; replaced below when the save has "lastticktime".
        LastTickTime = UnbiasedTime.Instance.Now();

        // An empty pref means a new game: nothing is parsed and the scene load starts with the
        // defaults declared above.
        string jsonData = ObscuredPrefs.GetString("data", string.Empty);
        if (string.IsNullOrEmpty(jsonData))
        {
            StartCoroutine(LoadGame());
            return;
        }

        // MiniJSON returns a JSON object as Dictionary<string, object>, nested objects included,
        // which is why every Interpere method takes that type.
        Dictionary<string, object> jsonObject = (Dictionary<string, object>) MiniJSON.Json.Deserialize(jsonData);

        // Every field is guarded by ContainsKey, so a save lacking a key keeps the field's current
        // value.
        if (jsonObject.ContainsKey("uid"))
        {
            Uid = jsonObject["uid"].ToString();
        }
        if (jsonObject.ContainsKey("civname"))
        {
            CivName = jsonObject["civname"].ToString();
        }
        if(jsonObject.ContainsKey("kingname"))
        {
            KingName = jsonObject["kingname"].ToString();
        }
        if (jsonObject.ContainsKey("online"))
        {
            // Convert.ToInt32 accepts whichever numeric type the parser produced for the number,
            // which a direct cast from object would not.
            OnLine = (ObscuredInt)Convert.ToInt32(jsonObject["online"]);
        }
        if (jsonObject.ContainsKey("offline"))
        {
            Offline = (ObscuredInt)Convert.ToInt32(jsonObject["offline"]);
        }
        if (jsonObject.ContainsKey("clicks"))
        {
            Clicks = (ObscuredInt)Convert.ToInt32(jsonObject["clicks"]);
        }
        if (jsonObject.ContainsKey("level"))
        {
            Level = (ObscuredInt)Convert.ToInt32(jsonObject["level"]);
        }
        if (jsonObject.ContainsKey("civtype"))
        {
            CivType = (ObscuredInt)Convert.ToInt32(jsonObject["civtype"]);
        }
        if (jsonObject.ContainsKey("reachtime"))
        {
            ReachTime = (ObscuredInt) Convert.ToInt32(jsonObject["reachtime"]);
        }
        if (jsonObject.ContainsKey("lastticktime"))
        {
            LastTickTime = DateTime.FromBinary(Convert.ToInt64(jsonObject["lastticktime"]));
        }
        if (jsonObject.ContainsKey("humancounter"))
        {
            HumanCounter = (ObscuredFloat) Convert.ToSingle(jsonObject["humancounter"]);
        }
        if (jsonObject.ContainsKey("curecounter"))
        {
            CureCounter = (ObscuredFloat)Convert.ToSingle(jsonObject["curecounter"]);
        }
        if (jsonObject.ContainsKey("thronecounter"))
        {
            ThroneCounter = (ObscuredFloat)Convert.ToSingle(jsonObject["thronecounter"]);
        }
        if (jsonObject.ContainsKey("attackcounter"))
        {
            AttackCounter = (ObscuredFloat)Convert.ToSingle(jsonObject["attackcounter"]);
        }
        if (jsonObject.ContainsKey("raiding"))
        {
            Raiding = Convert.ToBoolean(jsonObject["raiding"]);
        }
        if (jsonObject.ContainsKey("lastconquested"))
        {
            LastConquested = (ObscuredInt) Convert.ToInt32(jsonObject["lastconquested"]);
        }
        if (jsonObject.ContainsKey("conquesting"))
        {
            Conquesting = (ObscuredInt)Convert.ToInt32(jsonObject["conquesting"]);
        }
        if (jsonObject.ContainsKey("enemycas"))
        {
            EnemyCas = (ObscuredFloat) Convert.ToSingle(jsonObject["enemycas"]);
        }
        if (jsonObject.ContainsKey("alliescas"))
        {
            AlliesCas = (ObscuredFloat) Convert.ToSingle(jsonObject["alliescas"]);
        }
        if (jsonObject.ContainsKey("clanmembers"))
        {
            ClanMembers = (ObscuredInt) Convert.ToInt32(jsonObject["clanmembers"]);
        }
        if (jsonObject.ContainsKey("clanname"))
        {
            ClanName = jsonObject["clanname"].ToString();
        }
        if (jsonObject.ContainsKey("tradetimes"))
        {
            TradeTimes = (ObscuredInt) Convert.ToInt32(jsonObject["tradetimes"]);
        }
        if (jsonObject.ContainsKey("tradecounter"))
        {
            TradeCounter = (ObscuredFloat) Convert.ToSingle(jsonObject["tradecounter"]);
        }
        if (jsonObject.ContainsKey("wonder"))
        {
            // Unlike the key-by-key merges below, Wonder and Trade are replaced wholesale by the
            // parsed dictionaries, so afterwards they hold exactly the saved keys with
            // parser-produced numeric types.
            Wonder = (Dictionary<string, object>) jsonObject["wonder"];
        }
        if (jsonObject.ContainsKey("trade"))
        {
            Trade = (Dictionary<string, object>) jsonObject["trade"];
        }
        if (jsonObject.ContainsKey("offlineeff"))
        {
            OfflineEfficiency = (ObscuredFloat)Convert.ToSingle(jsonObject["offlineeff"]);
        }
        if (jsonObject.ContainsKey("tutorialstep"))
        {
            TutorialStep = (ObscuredInt) Convert.ToInt32(jsonObject["tutorialstep"]);
        }

        // Counters and timers are merged for any key, since their keys depend on what was pending
        // at save time; the fixed-shape collections further down accept only keys they already
        // contain.
        if (jsonObject.ContainsKey("buildingcounter"))
        {
            InterpereBuildingCounter((Dictionary<string, object>)jsonObject["buildingcounter"]);
        }
        if (jsonObject.ContainsKey("switches"))
        {
            InterpereSwitches((Dictionary<string, object>)jsonObject["switches"]);
        }
        if (jsonObject.ContainsKey("humantimer"))
        {
            InterpereHumanTimer((Dictionary<string, object>)jsonObject["humantimer"]);
        }
        if (jsonObject.ContainsKey("buildingtimer"))
        {
            InterpereBuildingTimer((Dictionary<string, object>)jsonObject["buildingtimer"]);
        }
        if (jsonObject.ContainsKey("upgradetimer"))
        {
            InterpereUpgradeTimer((Dictionary<string, object>)jsonObject["upgradetimer"]);
        }
        //Resources
        if (jsonObject.ContainsKey("resourcesinitialcap"))
        {
            InterpereResourcesInitialCap((Dictionary<string, object>)jsonObject["resourcesinitialcap"]);
        }
        if (jsonObject.ContainsKey("resourceincrement"))
        {
            InterpereResourcesIncrement((Dictionary<string, object>)jsonObject["resourceincrement"]);
        }
        if (jsonObject.ContainsKey("resources"))
        {
            InterpereResources((Dictionary<string, object>)jsonObject["resources"]);
        }
        if (jsonObject.ContainsKey("resourcespecialchance"))
        {
            InterpereResourceSpecialChance((Dictionary<string, object>)jsonObject["resourcespecialchance"]);
        }
        //Buildings
        if (jsonObject.ContainsKey("buildings"))
        {
            InterpereBuildings((Dictionary<string, object>)jsonObject["buildings"]);
        }
        //Population
        if (jsonObject.ContainsKey("population"))
        {
            InterperePopulation((Dictionary<string, object>)jsonObject["population"]);
        }
        //Soldiers
        if (jsonObject.ContainsKey("soldiers"))
        {
            InterpereSoldiers((Dictionary<string, object>)jsonObject["soldiers"]);
        }
        //ESoldiers
        if (jsonObject.ContainsKey("esoldiers"))
        {
            InterpereESoldiers((Dictionary<string, object>)jsonObject["esoldiers"]);
        }
        //Soldiers ill
        if (jsonObject.ContainsKey("soldierill"))
        {
            InterpereSoldierIll((Dictionary<string, object>)jsonObject["soldierill"]);
        }
        //SoldierLevel
        if (jsonObject.ContainsKey("soldierlevel"))
        {
            InterpereSoldierLevel((Dictionary<string, object>)jsonObject["soldierlevel"]);
        }
        //ESoldierLevel
        if (jsonObject.ContainsKey("esoldierlevel"))
        {
            InterpereESoldierLevel((Dictionary<string, object>)jsonObject["esoldierlevel"]);
        }
        //Efficiency
        if (jsonObject.ContainsKey("efficiency"))
        {
            InterpereEfficiency((Dictionary<string, object>)jsonObject["efficiency"]);
        }
        //Upgrades
        if (jsonObject.ContainsKey("upgrades"))
        {
            InterpereUpgrades((Dictionary<string, object>)jsonObject["upgrades"]);
        }
        //achievements
        if (jsonObject.ContainsKey("achievements"))
        {
            InterpereAchievements((Dictionary<string, object>)jsonObject["achievements"]);
        }
        //panelbuttons
        if (jsonObject.ContainsKey("panelbuttons"))
        {
            InterperePanelButtons((Dictionary<string,object>)jsonObject["panelbuttons"]);
        }
        
        if (jsonObject.ContainsKey("purchasing"))
        {
            InterperePurchasing((Dictionary<string, object>) jsonObject["purchasing"]);
        }
        if (jsonObject.ContainsKey("purchased"))
        {
            InterperePurchased((Dictionary<string, object>) jsonObject["purchased"]);
        }
        // Runs on both paths, so the scene load always begins after InitData.
        StartCoroutine(LoadGame());
    }

    /// <summary>
    /// Merges saved completed-purchase counts, adding keys as needed.
    /// </summary>
    private void InterperePurchased(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            PayStats[kv.Key] = Convert.ToInt32(kv.Value);
        }
    }

    private void InterperePurchasing(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            PayingStats[kv.Key] = Convert.ToInt32(kv.Value);
        }
    }

    /// <summary>
    /// Restores pending upgrade timers for any key, so upgrades in progress at save time keep
    /// counting.
    /// </summary>
    private void InterpereUpgradeTimer(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            UpgradeTimer[kv.Key] = Convert.ToInt32(kv.Value);
        }
    }

    /// <summary>
    /// Each building's inner counters come back as Dictionary&lt;string, object&gt;; they are
    /// copied into new int dictionaries before replacing the entry.
    /// </summary>
    private void InterpereBuildingTimer(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            foreach (KeyValuePair<string, object> subKv in (Dictionary<string, object>)kv.Value)
            {
                dict.Add(subKv.Key, Convert.ToInt32(subKv.Value));
            }
            BuildingTimer[kv.Key] = dict;
        }
    }

    private void InterpereHumanTimer(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            HumanTimer[kv.Key] = Convert.ToInt32(kv.Value);
        }
    }

    /// <summary>
    /// Only flags declared in Switches are restored; unknown saved keys are skipped.
    /// </summary>
    private void InterpereSwitches(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            if (Switches.ContainsKey(kv.Key))
            {
                Switches[kv.Key] = Convert.ToBoolean(kv.Value);
            }
        }
    }

    /// <summary>
    /// Restores the per-building counters for any key that was saved.
    /// </summary>
    private void InterpereBuildingCounter(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            BuildingCounter[kv.Key] = Convert.ToSingle(kv.Value);
        }
    }

    /// <summary>
    /// Reads the keys of the "building" table from YJDataManager and creates a fresh dictionary
    /// with each at 0, dropping whatever Buildings held before.
    /// </summary>
    private void InitBuildings()
    {
        Dictionary<string, Dictionary<string, object>> buildings = YJDataManager.Instance.GetWholeTable("building");
        Buildings = new Dictionary<string, ObscuredLong>();
        foreach (string key in buildings.Keys)
        {
            Buildings.Add(key, 0);
        }
    }

    /// <summary>
    /// Same as InitBuildings, for the "upgrade" table.
    /// </summary>
    private void InitUpgrades()
    {
        Dictionary<string, Dictionary<string, object>> upgrades = YJDataManager.Instance.GetWholeTable("upgrade");
        Upgrades = new Dictionary<string, ObscuredInt>();
        foreach (string key in upgrades.Keys)
        {
            Upgrades.Add(key, 0);
        }
    }

    /// <summary>
    /// Same as InitBuildings, for the "achievements" table.
    /// </summary>
    private void InitAchievements()
    {
        Dictionary<string, Dictionary<string, object>> achievements = YJDataManager.Instance.GetWholeTable("achievements");
        Achievements = new Dictionary<string, ObscuredInt>();
        foreach (string key in achievements.Keys)
        {
            Achievements.Add(key, 0);
        }
    }

    /// <summary>
    /// This and the following Interpere methods copy values only for keys the target already has,
    /// converting each to the target's numeric type.
    /// </summary>
    private void InterpereResources(Dictionary<string, object> resources)
    {
        foreach (KeyValuePair<string, object> kv in resources)
        {
            if (Resources.ContainsKey(kv.Key))
            {
                Resources[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }

    private void InterpereResourcesInitialCap(Dictionary<string, object> resources)
    {
        foreach (KeyValuePair<string, object> kv in resources)
        {
            if (ResourcesInitialCap.ContainsKey(kv.Key))
            {
                ResourcesInitialCap[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }

    private void InterpereResourcesIncrement(Dictionary<string, object> resources)
    {
        foreach (KeyValuePair<string, object> kv in resources)
        {
            if (ResourceIncrement.ContainsKey(kv.Key))
            {
                ResourceIncrement[kv.Key] = Convert.ToInt32(kv.Value);
            }
        }
    }

    private void InterpereResourceSpecialChance(Dictionary<string, object> resourceSc)
    {
        foreach (KeyValuePair<string, object> kv in resourceSc)
        {
            if (ResourceSpecialChance.ContainsKey(kv.Key))
            {
                ResourceSpecialChance[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }
    private void InterpereBuildings(Dictionary<string, object> buildings)
    {
        foreach (KeyValuePair<string, object> kv in buildings)
        {
            if (Buildings.ContainsKey(kv.Key))
            {
                // Building counts are stored as long, so they are read with Convert.ToInt64.
                Buildings[kv.Key] = Convert.ToInt64(kv.Value);
            }
        }
    }

    private void InterperePopulation(Dictionary<string, object> pops)
    {
        foreach (KeyValuePair<string, object> kv in pops)
        {
            if (Population.ContainsKey(kv.Key))
            {
                Population[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }
    private void InterpereSoldiers(Dictionary<string, object> soldiers)
    {
        foreach (KeyValuePair<string, object> kv in soldiers)
        {
            if (Soldiers.ContainsKey(kv.Key))
            {
                Soldiers[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }
    private void InterpereESoldiers(Dictionary<string, object> soldiers)
    {
        foreach (KeyValuePair<string, object> kv in soldiers)
        {
            if (ESoldiers.ContainsKey(kv.Key))
            {
                ESoldiers[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }
    private void InterpereSoldierIll(Dictionary<string, object> soldiers)
    {
        foreach (KeyValuePair<string, object> kv in soldiers)
        {
            if (SoldierIll.ContainsKey(kv.Key))
            {
                SoldierIll[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }
    private void InterpereSoldierLevel(Dictionary<string, object> soldiers)
    {
        foreach (KeyValuePair<string, object> kv in soldiers)
        {
            if (SoldierLevel.ContainsKey(kv.Key))
            {
                SoldierLevel[kv.Key] = Convert.ToInt32(kv.Value);
            }
        }
    }

    private void InterpereESoldierLevel(Dictionary<string, object> soldiers)
    {
        foreach (KeyValuePair<string, object> kv in soldiers)
        {
            if (ESoldierLevel.ContainsKey(kv.Key))
            {
                ESoldierLevel[kv.Key] = Convert.ToInt32(kv.Value);
            }
        }
    }

    private void InterpereEfficiency(Dictionary<string, object> efficiency)
    {
        foreach (KeyValuePair<string, object> kv in efficiency)
        {
            if (Efficiency.ContainsKey(kv.Key))
            {
                Efficiency[kv.Key] = Convert.ToSingle(kv.Value);
            }
        }
    }

    private void InterpereUpgrades(Dictionary<string, object> upgrades)
    {
        foreach (KeyValuePair<string, object> kv in upgrades)
        {
            if (Upgrades.ContainsKey(kv.Key))
            {
                Upgrades[kv.Key] = Convert.ToInt32(kv.Value);
            }
        }
    }

    private void InterpereAchievements(Dictionary<string, object> achievements)
    {
        foreach (KeyValuePair<string, object> kv in achievements)
        {
            if(Achievements.ContainsKey(kv.Key))
            {
                Achievements[kv.Key] = Convert.ToInt32(kv.Value);
            }
        }
    }

    private void InterperePanelButtons(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> kv in dictionary)
        {
            if (PanelButtons.ContainsKey(kv.Key))
            {
                PanelButtons[kv.Key] = Convert.ToBoolean(kv.Value);
            }
        }
    }

    /// <summary>
    /// Instance is set before InitData so anything it triggers can reach the singleton;
    /// YJDataManager.Instance must already exist here because InitData reads its tables
    /// synchronously.
    /// </summary>
    void Awake()
    {
        Instance = this;
        InitData();
    }
    
    /// <summary>
    /// Stores the new name, tells the clan service only when a Uid exists, and publishes
    /// "onnameupdated" either way.
    /// </summary>
    public void UpdateName(string n)
    {
        CivName = n;
        if(!string.IsNullOrEmpty(Uid))
        {
            ClansNetwork.OnNameUpdated();
        }
        YJTopicManager.Instance.Publish("onnameupdated", null);
    }

    /// <summary>
    /// Adds amount people to both unemployed and current, then runs the cat roll, net rates and
    /// population totals in that order; UpdateNetResource therefore sees current already raised by
    /// amount, and UpdatePopulation then recomputes current from the job counts.
    /// </summary>
    public void NewUnemployed(int amount)
    {
        Population["unemployed"] = Population["unemployed"] + amount;
        Population["current"] = Population["current"] + amount;
        UpdateCats();
        //refresh net resources
        UpdateNetResource();
        //refresh population and caps
        UpdatePopulation();
        if (Switches["firstunemployed"] == false)
        {
            Switches["firstunemployed"] = true;
        }
        YJTopicManager.Instance.Publish("newunemployed", null);
        HumanExpression.SpawnHuman(amount);
    }

    /// <summary>
    /// val is uniform over 0–100, so the chance of a new cat is (1 + lure level) percent per call:
    /// 1% with no lure, 2% at level 1. Each call adds at most one cat.
    /// </summary>
    private void UpdateCats()
    {
        float val = UnityEngine.Random.Range(0.0f, 1.0f) * 100.0f;
        if (val < 1.0f + (int)Upgrades["lure"])
        {
            Population["cats"] = Population["cats"] + 1.0f;
            GameMaster.GameLog(LocalizedText.Texts["foundcat"]);
            // AchievementGet ignores achievements already earned, so testing these thresholds on
            // every new cat is harmless.
            if (Population["cats"] >= 1.0f)
            {
                AchievementGet("cat");
            }
            if (Population["cats"] >= 10.0f)
            {
                AchievementGet("glaring");
            }
            if (Population["cats"] >= 100.0f)
            {
                AchievementGet("clowder");
            }   
        }
    }

    /// <summary>
    /// Replaces any pending batch: both counters start at amount and HumanCounter restarts at 0.
    /// </summary>
    public void NewHumanTimer(int amount)
    {
        HumanTimer = new Dictionary<string, int>() {
            {"timercurrentcount", amount},
            {"timertotalcount", amount}
        };
        HumanCounter = 0.0f;
        YJTopicManager.Instance.Publish("newunemployed", null);
    }

    /// <summary>
    /// amount is how many people arrive in this step, and -1 means finish the batch now. Example
    /// with a batch of 5 and steps of 2: current goes to 3 and 2 arrive, then 1 and 2 arrive, then
    /// -1, which is &lt;= 0, so the remaining 1 arrives and the batch is cleared, 5 in all. Nothing
    /// happens while no batch is pending.
    /// </summary>
    public void HumanTimerUpdate(int amount)
    {
        if(HumanTimer.Count == 0)
        {
            return;
        }
        if (amount == -1)
        {
            // The -1 path delivers everything still outstanding at once and logs the batch size.
            HumanTimerDone(HumanTimer["timertotalcount"]);
            int count = HumanTimer["timercurrentcount"];
            HumanTimer = new Dictionary<string, int>();
            NewUnemployed(count);
            return;
        }
        int oldCount = HumanTimer["timercurrentcount"];
        HumanTimer["timercurrentcount"] = HumanTimer["timercurrentcount"] - amount;
        if (HumanTimer["timercurrentcount"] <= 0)
        {
            HumanTimerDone(HumanTimer["timertotalcount"]);
            // oldCount, the count before subtracting, is delivered so an oversized last step
            // doesn't add more people than the batch had.
            NewUnemployed(oldCount);
            HumanTimer = new Dictionary<string, int>();
            HumanCounter = 0.0f;
        }
        else
        {
            NewUnemployed(amount);
        }
    }

    private void HumanTimerDone(int amount)
    {
        GameMaster.GameLog(string.Format(LocalizedText.Texts["humandone"], amount));
    }

    /// <summary>
    /// Refused only when the job has a cap and the new total would exceed it: cap 10, 8 tanners,
    /// amount 3 gives 10 &lt; 11, so nothing changes. The unemployed count isn't tested, so the
    /// caller must ensure enough unemployed exist.
    /// </summary>
    public void OccupyUnemploy(string key, int amount)
    {
        if (Caps.ContainsKey(key) && (float) Caps[key] < (float)Population[key] + amount)
        {
            return;
        }
        Population["unemployed"] = Population["unemployed"] - amount;
        Population[key] = Population[key] + amount;
        UpdateNetResource();
        
        YJTopicManager.Instance.Publish("unemployoccupied", null);
    }
    
     /// <summary>
     /// Reverse move with no cap or range test; amount must not exceed the people in that job.
     /// </summary>
     public void UnemployRelease(string key, int amount)
    {
        Population["unemployed"] = Population["unemployed"] + amount;
        Population[key] = Population[key] - amount;
        UpdateNetResource();
        
        YJTopicManager.Instance.Publish("unemployreleased", null);
    }

    /// <summary>
    /// Same cap rule as OccupyUnemploy but against Soldiers, returning false on refusal so the
    /// caller knows nothing moved. Net rates aren't recomputed here.
    /// </summary>
    public bool OccupyUnemployToSoldier(string key, int amount)
    {
        if (Caps.ContainsKey(key) && (float)Caps[key] < (float)Soldiers[key] + amount)
        {
            return false;
        }
        Population["unemployed"] = Population["unemployed"] - amount;
        Soldiers[key] = Soldiers[key] + amount;
        
        YJTopicManager.Instance.Publish("unemployoccupied", null);
        
        return true;
    }
    
    /// <summary>
    /// Adds soldiers of the given type without drawing from the unemployed and without a cap test.
    /// </summary>
    public void OccupyUnemployToAngle(string key, int amount)
    {
        Soldiers[key] = Soldiers[key] + amount;
        YJTopicManager.Instance.Publish("unemployoccupied", null);
    }

    /// <summary>
    /// Returns soldiers to the unemployed pool; like UnemployRelease it doesn't test amount against
    /// the soldier count.
    /// </summary>
    public void UnemployReleaseFromSolider(string key, int amount)
    {
        Population["unemployed"] = Population["unemployed"] + amount;
        Soldiers[key] = Soldiers[key] - amount;
        
        YJTopicManager.Instance.Publish("unemployreleased", null);
    }

    public void PopulationClickCapChanged(int amount)
    {
        ClickCaps["populationcaps"] = amount;
        YJTopicManager.Instance.Publish("populationclickcapschanged", null);
    }

    public void BuildingClickCapChanged(int amount)
    {
        ClickCaps["buildingcaps"] = amount;
        YJTopicManager.Instance.Publish("buildingclickcapschanged", null);
    }
    
    public void ConquestClickCapChanged(int amount)
    {
        ClickCaps["conquestcaps"] = amount;
        YJTopicManager.Instance.Publish("conquestclickcapschanged", null);
    }

    /// <summary>
    /// Shares the update with automatic and click changes and differs only in the topic it
    /// publishes, so listeners can tell the sources apart.
    /// </summary>
    public void ResourceManualChanged(List<string> keys, List<float> amounts)
    {
        ResourceAutoChanged(keys, amounts);
        YJTopicManager.Instance.Publish("resourcemanualchanged", null);
    }

    public void ResourceClickChanged(List<string> keys, List<float> amounts)
    {
        ResourceAutoChanged(keys, amounts);
        YJTopicManager.Instance.Publish("resourceclickchanged", null);
    }

    /// <summary>
    /// keys and amounts pair by index, so amounts needs at least as many entries as keys, and each
    /// key must already exist in Resources or the lookup throws. Every key except food is floored
    /// at 0, so food can go negative as a deficit; food, wood and stone are also clamped to
    /// ResourcesCap, e.g. wood 190 with cap 200 plus 25 ends at 200.
    /// </summary>
    public void ResourceAutoChanged(List<string> keys, List<float> amounts)
    {
        for (int i = 0; i < keys.Count; i++)
        {
            Resources[keys[i]] = Resources[keys[i]] + amounts[i];
            if (keys[i] != "food" && (float) Resources[keys[i]] < 0.0f)
            {
                Resources[keys[i]] = 0.0f;
            }
            if (ResourcesCap.ContainsKey(keys[i]) && (float) Resources[keys[i]] > (float)ResourcesCap[keys[i]])
            {
                Resources[keys[i]] = ResourcesCap[keys[i]];
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing when gold is short; otherwise deducts the price directly.
    /// </summary>
    public bool CostGold(int price)
    {
        if ((float) Resources["gold"] < price)
        {
            return false;
        }
        Resources["gold"] = (float) Resources["gold"] - price;
        return true;
    }

    /// <summary>
    /// Counts the new buildings both under their own key and in the "building" total before the
    /// derived updates, so the caps, free land and overcrowding penalty all see the new count.
    /// Graveyards and temples get their extra effects only here.
    /// </summary>
    public void NewBuilding(string key, int amount)
    {
        Buildings[key] = Buildings[key] + amount;
        Resources["building"] = Resources["building"] + amount;
        
        UpdatePopulation();
        
        UpdateResourceCaps();

        if (key == "graveyard")
        {
            UpdateGrave(amount);
        }
        if (key == "temple")
        {
            UpdateTemple(amount);
        }
        UpdateLand(amount);
        UpdateDevotion();

        CheckFirstPopulationCapChanged();
        CheckFirstSpecialist(key);
        
        YJTopicManager.Instance.Publish("buildingcompleted", null);
        BuildingExpression.SpawnBuilding(key, amount);
    }

    /// <summary>
    /// UpdateLand(0) recomputes free land without any mood penalty; graves and temple mood from
    /// NewBuilding aren't reversed here.
    /// </summary>
    public void DestoryBuilding(string key, int amount)
    {
        Buildings[key] = Buildings[key] - amount;
        Resources["building"] = Resources["building"] - amount;
        
        UpdatePopulation();
        
        UpdateResourceCaps();

        UpdateLand(0);
        UpdateDevotion();
        
        YJTopicManager.Instance.Publish("buildingcompleted", null);
    }

    /// <summary>
    /// Starts from 0 and each set deity flag overwrites the result, so with several flags set the
    /// last one tested wins, with cats last.
    /// </summary>
    public void UpdateDevotion()
    {
        DeityDevotion = 0;
        if ((int)Upgrades["deityBattle"] == 1)
        {
            DeityDevotion = (int)Buildings["battlealtar"];
        }
        if ((int)Upgrades["deityFields"] == 1)
        {
            DeityDevotion = (int)Buildings["fieldaltar"];
        }
        if ((int)Upgrades["deityUnderworld"] == 1)
        {
            DeityDevotion = (int)Buildings["underworldaltar"];
        }
        if ((int)Upgrades["deityCats"] == 1)
        {
            DeityDevotion = (int)Buildings["cataltar"];
        }
    }

    /// <summary>
    /// With aesthetics the mood rises by amount × 25 / current: 2 temples in a town of 100 give
    /// +0.5. With no population the division gives infinity, but Mood returns before using it.
    /// </summary>
    private void UpdateTemple(int amount)
    {
        if ((int)Upgrades["aesthetics"] == 1)
        {
            Mood(amount * 25.0f/(float)Population["current"]);
        }
    }
    
    /// <summary>
    /// freeland = land − buildings, floored at 0. The penalty applies only when buildings exceed
    /// land and amount is nonzero, and it scales with the batch size, not the overflow: 3 new
    /// buildings cost 0.015 happiness, or 0.0075 with codeoflaws.
    /// </summary>
    public void UpdateLand(int amount = 0)
    {
        Resources["freeland"] = (float) Resources["land"] - (float) Resources["building"];
        if ((float) Resources["freeland"] < 0.0f)
        {
            Resources["freeland"] = 0.0f;
            if(amount == 0)
            {
                return;
            }
            if ((int)Upgrades["codeoflaws"] == 1)
            {
                Mood(amount * -0.0025f);
            }
            else
            {
                Mood(amount * -0.005f);
            }
            
            GameMaster.GameLog(LocalizedText.Texts["overcrowding"]);
        }
    }

    /// <summary>
    /// Each graveyard adds the table's "cap" value in graves.
    /// </summary>
    private void UpdateGrave(int amount)
    {
        Population["graves"] = (float) Population["graves"] + YJDataManager.Instance.GetInt("building", "graveyard", "cap" ) * amount;
    }

    /// <summary>
    /// Both Add calls throw if the key already has a timer, so only one timer per building type can
    /// run at a time.
    /// </summary>
    public void NewBuildingTimer(string key, int amount)
    {
        Dictionary<string, int> dict = new Dictionary<string, int>()
        {
            {"timercurrentcount", amount},
            {"timertotalcount", amount}
        };
        BuildingTimer.Add(key, dict);
        BuildingCounter.Add(key, 0.0f);
    }

    /// <summary>
    /// Same stepping as HumanTimerUpdate: amount buildings finish this step, -1 finishes the rest,
    /// and the step that reaches zero delivers only what was left. The timer entries are removed
    /// before NewBuilding runs, so its listeners already see no pending timer for the key.
    /// </summary>
    public void BuildingTimerUpdate(string key, int amount)
    {
        if (!BuildingTimer.ContainsKey(key))
        {
            return;
        }
        if (amount == -1)
        {
            BuildingTimerDone(key, BuildingTimer[key]["timertotalcount"]);
            int count = BuildingTimer[key]["timercurrentcount"];
            BuildingTimer.Remove(key);
            BuildingCounter.Remove(key);
            NewBuilding(key, count);
            return;
        }
        int oldCount = BuildingTimer[key]["timercurrentcount"];
        BuildingTimer[key]["timercurrentcount"] = BuildingTimer[key]["timercurrentcount"] - amount;
        if (BuildingTimer[key]["timercurrentcount"] <= 0)
        {
            BuildingTimerDone(key, BuildingTimer[key]["timertotalcount"]);
            BuildingTimer.Remove(key);
            BuildingCounter.Remove(key);
            NewBuilding(key, oldCount);
        }
        else
        {
            NewBuilding(key, amount);
        }
    }
    
    /// <summary>
    /// Logs the batch total with the localized building name from the table.
    /// </summary>
    private void BuildingTimerDone(string key, int count)
    {
        string buildingName = YJDataManager.Instance.GetString("building", key, "name");
        GameMaster.GameLog(string.Format(LocalizedText.Texts["buildingcompleted"], count, buildingName));
    }

    /// <summary>
    /// Independent ifs, so one jump in housing, say from 5 to 150, sets both the 10 and the 100
    /// flags in a single call.
    /// </summary>
    private void CheckFirstPopulationCapChanged()
    {
        if ((float) Caps["cap"] >= 10.0f && Switches["firstpopgreaterthan10"] == false)
        {
            Switches["firstpopgreaterthan10"] = true;
        }
        if ((float) Caps["cap"] >= 100.0f && Switches["firstpopgreaterthan100"] == false)
        {
            Switches["firstpopgreaterthan100"] = true;
        }
        if ((float) Caps["cap"] >= 1000.0f && Switches["firstpopgreaterthan1000"] == false)
        {
            Switches["firstpopgreaterthan1000"] = true;
        }
        if ((float) Caps["cap"] >= 10000.0f && Switches["firstpopgreaterthan10000"] == false)
        {
            Switches["firstpopgreaterthan10000"] = true;
        }
    }

    /// <summary>
    /// Flags the first tannery, smithy, apothecary or temple; other keys change nothing.
    /// </summary>
    private void CheckFirstSpecialist(string key)
    {
        if (key == "tannery" && Switches["firsttannery"] == false)
        {
            Switches["firsttannery"] = true;
        }
        if (key == "smithy" && Switches["firstsmithy"] == false)
        {
            Switches["firstsmithy"] = true;
        }
        if (key == "apothecary" && Switches["firstapothecary"] == false)
        {
            Switches["firstapothecary"] = true;
        }
        if (key == "temple" && Switches["firsttemple"] == false)
        {
            Switches["firsttemple"] = true;
        }
    }

    /// <summary>
    /// Add throws if the upgrade already has a pending timer.
    /// </summary>
    public void NewUpgradeTimer(string key, int upgradeTime)
    {
        UpgradeTimer.Add(key, upgradeTime);
    }

    /// <summary>
    /// sec is elapsed seconds, and -1 completes at once. UpgradeComplete runs before the key is
    /// removed, so the handler still finds it in UpgradeTimer.
    /// </summary>
    public void UpgradeTimerUpdate(string key, int sec)
    {
        if(!UpgradeTimer.ContainsKey(key))
        {
            return;
        }
        if (sec == -1)
        {
            UpgradeComplete(key);
            UpgradeTimer.Remove(key);
            return;            
        }
        UpgradeTimer[key] = UpgradeTimer[key] - sec;
        if (UpgradeTimer[key] <= 0)
        {
            UpgradeComplete(key);
            UpgradeTimer.Remove(key);
        }
    }

    /// <summary>
    /// Logs the localized upgrade name, then leaves the upgrade's actual effect to
    /// UpgradeCompleteHandler.Complete.
    /// </summary>
    private void UpgradeComplete(string key)
    {
        string upgradeName = YJDataManager.Instance.GetString("upgrade", key, "name");
        GameMaster.GameLog(string.Format(LocalizedText.Texts["upgradecompleted"], upgradeName));
        UpgradeCompleteHandler.Complete(key);
    }

    /// <summary>
    /// Recomputes every cap from building counts, then the health totals, which also reset
    /// "current", and the civ tier, so later steps work on the fresh totals. Ghosttown is awarded
    /// when nobody lives in a town with housing for at least 1000.
    /// </summary>
    public void UpdatePopulation()
    {
        //Calculate caps
        //Population Caps
        long totalPop = 0;
        totalPop += AppendCap("tent");
        totalPop += AppendCap("whut");
        totalPop += AppendCap("cottage");
        totalPop += AppendCap("house");
        totalPop += AppendCap("mansion");
        // Housing from the five dwelling types is summed as long and stored as float.
        Caps["cap"] = (float) totalPop;

        //Specialist Caps
        Caps["tanners"] = CalculateSpecialistCap("tannery");
        Caps["blacksmiths"] = CalculateSpecialistCap("smithy");
        Caps["apothecaries"] = CalculateSpecialistCap("apothecary");
        Caps["clerics"] = CalculateSpecialistCap("temple");

        //Army Caps
        Caps["melee"] = CalculateSpecialistCap("barrack");
        Caps["range"] = CalculateSpecialistCap("range");
        Caps["fly"] = CalculateSpecialistCap("dragonfield");
        Caps["angle"] = CalculateSpecialistCap("heaven");

        //update healthy and health
        UpdateHealthy();
        //update civ type
        UpdateCivType();
        
        if ((float) Population["current"] == 0.0f && (float) Caps["cap"] >= 1000.0f)
        {
            AchievementGet("ghosttown");
        }
        
        YJTopicManager.Instance.Publish("populationchanged", null);
    }

    /// <summary>
    /// Sums the sick and healthy counts of the nine job groups and three soldier types, then sets
    /// current to their sum, replacing any running total kept elsewhere. Plague is awarded when the
    /// sick outnumber the healthy.
    /// </summary>
    private void UpdateHealthy()
    {
        Population["totalsick"] =
            (float) Population["farmersill"] +
            (float) Population["woodcuttersill"] +
            (float) Population["minersill"] +
            (float) Population["tannersill"] +
            (float) Population["blacksmithsill"] +
            (float) Population["apothecariesill"] +
            (float) Population["clericsill"] +
            (float) Population["laboureresill"] +
            (float) Population["unemployedill"] +
            (float) SoldierIll["melee"] +
            (float) SoldierIll["range"] +
            (float) SoldierIll["fly"];
        Population["healthy"] =
            (float) Population["farmers"] +
            (float) Population["woodcutters"] +
            (float) Population["miners"] +
            (float) Population["tanners"] +
            (float) Population["blacksmiths"] +
            (float) Population["apothecaries"] +
            (float) Population["clerics"] +
            (float) Population["laboureres"] +
            (float) Population["unemployed"] +
            (float) Soldiers["melee"] + 
            (float) Soldiers["range"] +
            (float) Soldiers["fly"];
        Population["current"] = (float)Population["healthy"] + (float)Population["totalsick"];

        if (Population["totalsick"] > Population["healthy"])
        {
            AchievementGet("plague");
        }
    }

    /// <summary>
    /// The checks are separate ifs, so a jump from 10 to 250 people passes tiers 2, 3 and 4 in one
    /// call, each setting ReachTime and awarding its achievement. The &lt; tests keep the tier from
    /// dropping. "onnameupdated" is published on every call, changed or not.
    /// </summary>
    private void UpdateCivType()
    {
        if ((float) Population["current"] < 20 && (int) CivType <= 1)
        {
            CivType = 1;
        }
        if ((float) Population["current"] >= 20 && (int) CivType < 2)
        {
            CivType = 2;
            ReachTime = OnLine;
            AchievementGet("hamlet");
        }
        if ((float) Population["current"] >= 60 && (int) CivType < 3)
        {
            CivType = 3;
            ReachTime = OnLine;
            AchievementGet("village");
        }
        if ((float) Population["current"] >= 200 && (int) CivType < 4)
        {
            CivType = 4;
            ReachTime = OnLine;
            AchievementGet("smalltown");
        }
        if ((float)Population["current"] >= 2000 && (int)CivType < 5)
        {
            CivType = 5;
            ReachTime = OnLine;
            AchievementGet("largetown");
        }
        if ((float) Population["current"] >= 5000 && (int) CivType < 6)
        {
            CivType = 6;
            ReachTime = OnLine;
            AchievementGet("smallcity");
        }
        if ((float) Population["current"] >= 10000 && (int) CivType < 7)
        {
            CivType = 7;
            ReachTime = OnLine;
            AchievementGet("largecity");
        }
        if ((float) Population["current"] >= 20000 && (int) CivType < 8)
        {
            CivType = 8;
            ReachTime = OnLine;
            AchievementGet("metropolis");
        }
        if ((float) Population["current"] >= 50000 && (int) CivType < 9)
        {
            CivType = 9;
            ReachTime = OnLine;
            AchievementGet("smallnation");
        }
        if ((float) Population["current"] >= 100000 && (int) CivType < 10)
        {
            CivType = 10;
            ReachTime = OnLine;
            AchievementGet("nation");
        }
        if ((float) Population["current"] >= 200000 && (int) CivType < 11)
        {
            CivType = 11;
            ReachTime = OnLine;
            AchievementGet("largenation");
        }
        if ((float) Population["current"] >= 500000 && (int) CivType < 12)
        {
            CivType = 12;
            ReachTime = OnLine;
            AchievementGet("empire");
        }
        YJTopicManager.Instance.Publish("onnameupdated", null);
    }

    /// <summary>
    /// Per barn the food cap is the table value plus ceil(30%) of it for each of the three barn
    /// upgrades. If the table gives 100 and only granaries is 1, a barn holds 100 + 30 = 130, and 4
    /// barns over the 200 base give 720. Wood and stone use their stock buildings' table value with
    /// no bonus.
    /// </summary>
    public void UpdateResourceCaps()
    {
        int singleCap = YJDataManager.Instance.GetInt("building", "barn", "cap");
        int cap = singleCap + Mathf.CeilToInt(singleCap * ((int)Upgrades["granaries"] * 0.3f));
        cap += Mathf.CeilToInt(singleCap * ((int)Upgrades["barnfull"] * 0.3f));
        cap += Mathf.CeilToInt(singleCap * ((int)Upgrades["barnoverflow"] * 0.3f));
        ResourcesCap["food"] = (float)ResourcesInitialCap["food"] + cap * (long)Buildings["barn"];

        ResourcesCap["wood"] = (float) ResourcesInitialCap["wood"] + YJDataManager.Instance.GetInt("building", "woodstock", "cap") * (long)Buildings["woodstock"];
        
        ResourcesCap["stone"] = (float) ResourcesInitialCap["stone"] + YJDataManager.Instance.GetInt("building", "stonestock", "cap") * (long)Buildings["stonestock"];
        
        YJTopicManager.Instance.Publish("resourcemanualchanged", null);
    }

    /// <summary>
    /// Building count × (table cap + tenements + entertainment + slums): 3 tents with cap 2 and
    /// tenements 1 house 3 × 3 = 9.
    /// </summary>
    private long AppendCap(string key)
    {
        return (long) Buildings[key] * (YJDataManager.Instance.GetInt("building", key, "cap") + (int)Upgrades["tenements"] + (int)Upgrades["entertainment"] + (int)Upgrades["slums"]);
    }

    /// <summary>
    /// Table cap per building times the count, used for both job and army caps.
    /// </summary>
    private float CalculateSpecialistCap(string key)
    {
        return YJDataManager.Instance.GetInt("building", key, "cap") * (long) Buildings[key];
    }

    /// <summary>
    /// Food is farmers × (1 + efficiency × happiness) × wonder bonus × mill bonus, minus the whole
    /// current population; wood and stone omit the leading 1 and the mills. Example: 10 farmers,
    /// efficiency 0.2, happiness 1, no wonder or mill, 20 people: 12 − 20 = −8.
    /// </summary>
    public void UpdateNetResource()
    {
        var food = ((float)Population["farmers"] * (1 + (float)Efficiency["farmers"] * (float)Efficiency["happiness"]) * (1 + Convert.ToInt32(Wonder["food"]) / 10.0f) * (1 + (long)Buildings["mill"]/500.0f)) - (float)Population["current"];
        var wood = (float)Population["woodcutters"] * (float)Efficiency["woodcutters"] * (float)Efficiency["happiness"] * (1 + Convert.ToInt32(Wonder["wood"]) / 10.0f);
        var stone = (float)Population["miners"] * (float)Efficiency["miners"] * (float)Efficiency["happiness"] * (1 + Convert.ToInt32(Wonder["stone"]) / 10.0f);

        // The clan bonus multiplies the net figure, so a food deficit grows too: −8 with 5 members
        // becomes −8.4.
        NetResources["food"] = food * (1 + (int)ClanMembers/100.0f);
        NetResources["wood"] = wood * (1 + (int)ClanMembers / 100.0f);
        NetResources["stone"] = stone * (1 + (int)ClanMembers / 100.0f);
        
        YJTopicManager.Instance.Publish("netresourceupdated", null);
    }

    /// <summary>
    /// Adds corpses, which may be negative for removal, and floors the total at 0.
    /// </summary>
    public void CorpsesUpdated(float amount)
    {
        Population["corpses"] = (float) Population["corpses"] + amount;
        if ((float) Population["corpses"] < 0.0f)
        {
            Population["corpses"] = 0.0f;
        }
    }

    /// <summary>
    /// Removes one person in a fixed order: every sick group before any healthy one, and within
    /// each, unemployed and blacksmiths first, apothecaries and farmers last. The corpse and the
    /// drop in current are applied even when no group had anyone, and the book upgrade adds 10
    /// piety per death.
    /// </summary>
    public void Starve()
    {
        if ((float) Population["unemployedill"] > 0.0f)
        {
            Population["unemployedill"] = (float) Population["unemployedill"] - 1.0f;
        } 
        else if ((float) Population["blacksmithsill"] > 0.0f)
        {
            Population["blacksmithsill"] = (float) Population["blacksmithsill"] - 1.0f;
        } 
        else if ((float) Population["tannersill"] > 0.0f)
        {
            Population["tannersill"] = (float) Population["tannersill"] - 1.0f;
        }
        else if ((float) Population["minersill"] > 0.0f)
        {
            Population["minersill"] = (float) Population["minersill"] - 1.0f;
        }
        else if ((float) Population["woodcuttersill"] > 0.0f)
        {
            Population["woodcuttersill"] = (float) Population["woodcuttersill"] - 1.0f;
        }
        else if ((float) Population["clericsill"] > 0.0f)
        {
            Population["clericsill"] = (float) Population["clericsill"] - 1.0f;
        }
        else if ((float) SoldierIll["fly"] > 0.0f)
        {
            SoldierIll["fly"] = (float) SoldierIll["fly"] - 1.0f;
        }
        else if ((float) SoldierIll["range"] > 0.0f)
        {
            SoldierIll["range"] = (float) SoldierIll["range"] - 1.0f;
        }
        else if ((float) SoldierIll["melee"] > 0.0f)
        {
            SoldierIll["melee"] = (float) SoldierIll["melee"] - 1.0f;
        }
        else if ((float) Population["apothecariesill"] > 0.0f)
        {
            Population["apothecariesill"] = (float) Population["apothecariesill"] - 1.0f;
        }
        else if ((float) Population["laboureresill"] > 0.0f)
        {
            Population["laboureresill"] = (float) Population["laboureresill"] - 1.0f;
        }
        else if ((float) Population["farmersill"] > 0.0f)
        {
            Population["farmersill"] = (float) Population["farmersill"] - 1.0f;
        }
        else if ((float) Population["unemployed"] > 0.0f)
        {
            Population["unemployed"] = (float) Population["unemployed"] - 1.0f;
        }
        else if ((float) Population["blacksmiths"] > 0.0f)
        {
            Population["blacksmiths"] = (float) Population["blacksmiths"] - 1.0f;
        }
        else if ((float) Population["tanners"] > 0.0f)
        {
            Population["tanners"] = (float) Population["tanners"] - 1.0f;
        }
        else if ((float) Population["miners"] > 0.0f)
        {
            Population["miners"] = (float) Population["miners"] - 1.0f;
        }
        else if ((float) Population["woodcutters"] > 0.0f)
        {
            Population["woodcutters"] = (float) Population["woodcutters"] - 1.0f;
        }
        else if ((float) Population["laboureres"] > 0.0f)
        {
            Population["laboureres"] = (float) Population["laboureres"] - 1.0f;
        }
        else if ((float) Population["clerics"] > 0.0f)
        {
            Population["clerics"] = (float) Population["clerics"] - 1.0f;
        }
        else if ((float) Soldiers["fly"] > 0.0f)
        {
            Soldiers["fly"] = (float) Soldiers["fly"] - 1.0f;
        }
        else if ((float) Soldiers["range"] > 0.0f)
        {
            Soldiers["range"] = (float) Soldiers["range"] - 1.0f;
        }
        else if ((float) Soldiers["melee"] > 0.0f)
        {
            Soldiers["melee"] = (float) Soldiers["melee"] - 1.0f;
        }
        else if ((float) Population["apothecaries"] > 0.0f)
        {
            Population["apothecaries"] = (float) Population["apothecaries"] - 1.0f;
        }
        else if ((float) Population["farmers"] > 0.0f)
        {
            Population["farmers"] = (float) Population["farmers"] - 1.0f;
        }
        
        Population["corpses"] = (float) Population["corpses"] + 1.0f;
        Population["current"] = (float)Population["current"] - 1.0f;
        if ((int)Upgrades["book"] == 1)
        {
            List<string> keys = new List<string>();
            keys.Add("piety");
            List<float> amounts = new List<float>();
            amounts.Add(10.0f);
            ResourceAutoChanged(keys, amounts);
        }
    }

    /// <summary>
    /// Ignored while nobody lives. The achievements test within 0.01 of the clamp limits, so
    /// reaching either bound earns them.
    /// </summary>
    public void Mood(float delta)
    {
        if ((float) Population["current"] <= 0.0f)
        {
            return;
        }
        Efficiency["happiness"] = (float) Efficiency["happiness"] + delta;
        Efficiency["happiness"] = Mathf.Clamp((float) Efficiency["happiness"], 0.5f, 1.5f);
        
        if ((float) Efficiency["happiness"] >= 1.49f )
        {
            AchievementGet("loved");
        }
        if ((float) Efficiency["happiness"] <= 0.51)
        {
            AchievementGet("hated");
        }
    }

    /// <summary>
    /// Heals one sick person, choosing by a fixed order that differs from Starve's, and spends one
    /// herb; with nobody sick nothing changes. Herbs are subtracted directly, so no zero floor or
    /// cap applies.
    /// </summary>
    public void Cure()
    {
        if ((float) Population["apothecariesill"] > 0.0f)
        {
            Population["apothecariesill"] = (float) Population["apothecariesill"] - 1.0f;
            Population["apothecaries"] = (float) Population["apothecaries"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        } 
        else if ((float) Population["farmersill"] > 0.0f)
        {
            Population["farmersill"] = (float) Population["farmersill"] - 1.0f;
            Population["farmers"] = (float) Population["farmers"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) SoldierIll["melee"] > 0.0f)
        {
            SoldierIll["melee"] = (float) SoldierIll["melee"] - 1.0f;
            Soldiers["melee"] = (float) Soldiers["melee"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) SoldierIll["range"] > 0.0f)
        {
            SoldierIll["range"] = (float) SoldierIll["range"] - 1.0f;
            Soldiers["range"] = (float) Soldiers["range"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) SoldierIll["fly"] > 0.0f)
        {
            SoldierIll["fly"] = (float) SoldierIll["fly"] - 1.0f;
            Soldiers["fly"] = (float) Soldiers["fly"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) Population["clericsill"] > 0.0f)
        {
            Population["clericsill"] = (float) Population["clericsill"] - 1.0f;
            Population["clerics"] = (float) Population["clerics"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) Population["laboureresill"] > 0.0f)
        {
            Population["laboureresill"] = (float) Population["laboureresill"] - 1.0f;
            Population["laboureres"] = (float) Population["laboureres"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) Population["woodcuttersill"] > 0.0f)
        {
            Population["woodcuttersill"] = (float) Population["woodcuttersill"] - 1.0f;
            Population["woodcutters"] = (float) Population["woodcutters"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) Population["minersill"] > 0.0f)
        {
            Population["minersill"] = (float) Population["minersill"] - 1.0f;
            Population["miners"] = (float) Population["miners"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) Population["tannersill"] > 0.0f)
        {
            Population["tannersill"] = (float) Population["tannersill"] - 1.0f;
            Population["tanners"] = (float) Population["tanners"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) Population["blacksmithsill"] > 0.0f)
        {
            Population["blacksmithsill"] = (float) Population["blacksmithsill"] - 1.0f;
            Population["blacksmiths"] = (float) Population["blacksmiths"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
        else if ((float) Population["unemployedill"] > 0.0f)
        {
            Population["unemployedill"] = (float) Population["unemployedill"] - 1.0f;
            Population["unemployed"] = (float) Population["unemployed"] + 1.0f;
            Resources["herbs"] = (float) Resources["herbs"] - 1.0f;
        }
    }

    /// <summary>
    /// Tries sickNum infections, each only while someone healthy remains. A random nonempty group
    /// loses one member to its ill count; soldier keys aren't in Population, so they fall to the
    /// Soldiers branch. UpdateHealthy runs after each move so the next test sees the new totals,
    /// and the return value counts the attempts that passed the test.
    /// </summary>
    public int Plague(int sickNum)
    {
        int count = 0;
        for (int i = 0; i < sickNum; i++)
        {
            if ((float) Population["healthy"] > 0 && (float) Population["current"] > 0)
            {
                count += 1;
                string key = RandomWorker();
                if (Population.ContainsKey(key) && (float) Population[key] > 0.0f)
                {
                    Population[key] = (float) Population[key] - 1.0f;
                    Population[GetIllKey(key)] = (float) Population[GetIllKey(key)] + 1.0f;
                }
                else if (Soldiers.ContainsKey(key) && (float) Soldiers[key] > 0.0f)
                {
                    Soldiers[key] = (float)Soldiers[key] - 1.0f;
                    SoldierIll[key] = (float) SoldierIll[key] + 1.0f;
                }
                UpdateHealthy();
            }
        }
        return count;
    }

    //Not include soldiers
    public string RandomWorkerExceptSoldiers()
    {
        // Picks uniformly among groups with at least one member, not in proportion to their sizes,
        // so a lone miner is as likely as 500 farmers; returns an empty string when every group is
        // empty.
        List<string> validKeys = new List<string>();
        
        if ((float) Population["unemployed"] > 0.0f)
        {
            validKeys.Add("unemployed");
        }
        if ((float) Population["farmers"] > 0.0f)
        {
            validKeys.Add("farmers");
        }
        if ((float) Population["woodcutters"] > 0.0f)
        {
            validKeys.Add("woodcutters");
        }
        if ((float) Population["miners"] > 0.0f)
        {
            validKeys.Add("miners");
        }
        if ((float) Population["tanners"] > 0.0f)
        {
            validKeys.Add("tanners");
        }
        if ((float) Population["blacksmiths"] > 0.0f)
        {
            validKeys.Add("blacksmiths");
        }
        if ((float) Population["apothecaries"] > 0.0f)
        {
            validKeys.Add("apothecaries");
        }
        if ((float) Population["clerics"] > 0.0f)
        {
            validKeys.Add("clerics");
        }
        if ((float) Population["laboureres"] > 0.0f)
        {
            validKeys.Add("laboureres");
        }
        if (validKeys.Count == 0)
        {
            return string.Empty;
        }
        return validKeys[UnityEngine.Random.Range(0, validKeys.Count)];
    }

    /// <summary>
    /// Same as RandomWorkerExceptSoldiers plus melee, range and fly soldiers; angle soldiers are
    /// never picked.
    /// </summary>
    private string RandomWorker()
    {
        List<string> validKeys = new List<string>();
        if ((float) Population["unemployed"] > 0.0f)
        {
            validKeys.Add("unemployed");
        }
        if ((float) Population["farmers"] > 0.0f)
        {
            validKeys.Add("farmers");
        }
        if ((float) Population["woodcutters"] > 0.0f)
        {
            validKeys.Add("woodcutters");
        }
        if ((float) Population["miners"] > 0.0f)
        {
            validKeys.Add("miners");
        }
        if ((float) Population["tanners"] > 0.0f)
        {
            validKeys.Add("tanners");
        }
        if ((float) Population["blacksmiths"] > 0.0f)
        {
            validKeys.Add("blacksmiths");
        }
        if ((float) Population["apothecaries"] > 0.0f)
        {
            validKeys.Add("apothecaries");
        }
        if ((float) Population["clerics"] > 0.0f)
        {
            validKeys.Add("clerics");
        }
        if ((float) Population["laboureres"] > 0.0f)
        {
            validKeys.Add("laboureres");
        }
        if ((float) Soldiers["melee"] > 0.0f)
        {
            validKeys.Add("melee");
        }
        if ((float) Soldiers["range"] > 0.0f)
        {
            validKeys.Add("range");
        }
        if ((float) Soldiers["fly"] > 0.0f)
        {
            validKeys.Add("fly");
        }
        if (validKeys.Count == 0)
        {
            return string.Empty;
        }
        return validKeys[UnityEngine.Random.Range(0, validKeys.Count)];
    }

    /// <summary>
    /// Uniform among the eight tradeable goods with positive stock; piety, gold, diamond and land
    /// are never chosen.
    /// </summary>
    public string RandomResources()
    {
        List<string> validKeys = new List<string>();
        //1
        if ((float) Resources["food"] > 0.0f)
        {
            validKeys.Add("food");
        }
        if ((float) Resources["wood"] > 0.0f)
        {
            validKeys.Add("wood");
        }
        if ((float) Resources["stone"] > 0.0f)
        {
            validKeys.Add("stone");
        }
        //2
        if ((float) Resources["skins"] > 0.0f)
        {
            validKeys.Add("skins");
        }
        if ((float) Resources["herbs"] > 0.0f)
        {
            validKeys.Add("herbs");
        }
        if ((float) Resources["ore"] > 0.0f)
        {
            validKeys.Add("ore");
        }
        //3
        if ((float) Resources["leather"] > 0.0f)
        {
            validKeys.Add("leather");
        }
        if ((float) Resources["metal"] > 0.0f)
        {
            validKeys.Add("metal");
        }
        if (validKeys.Count == 0)
        {
            return string.Empty;
        }
        return validKeys[UnityEngine.Random.Range(0, validKeys.Count)];
    }

    public string RandomBuilding()
    {
        // Uniform among the listed building types the player owns at least one of; each key is
        // indexed directly, so all must exist in Buildings.
        List<string> validKeys = new List<string>();
        if ((long)Buildings["tent"] > 0)
        {
            validKeys.Add("tent");
        }
        if ((long)Buildings["whut"] > 0)
        {
            validKeys.Add("whut");
        }
        if ((long)Buildings["cottage"] > 0)
        {
            validKeys.Add("cottage");
        }
        if ((long)Buildings["house"] > 0)
        {
            validKeys.Add("house");
        }
        if ((long)Buildings["mansion"] > 0)
        {
            validKeys.Add("mansion");
        }
        //Common buildings
        if ((long)Buildings["barn"] > 0)
        {
            validKeys.Add("barn");
        }
        if ((long)Buildings["woodstock"] > 0)
        {
            validKeys.Add("woodstock");
        }
        if ((long)Buildings["stonestock"] > 0)
        {
            validKeys.Add("stonestock");
        }
        //Specialist buildibgs
        if ((long)Buildings["tannery"] > 0)
        {
            validKeys.Add("tannery");
        }
        if ((long)Buildings["smithy"] > 0)
        {
            validKeys.Add("smithy");
        }
        if ((long)Buildings["apothecary"] > 0)
        {
            validKeys.Add("apothecary");
        }
        if ((long)Buildings["temple"] > 0)
        {
            validKeys.Add("temple");
        }
        //Special buildings
        if ((long)Buildings["fortification"] > 0)
        {
            validKeys.Add("fortification");
        }
        if ((long)Buildings["mill"] > 0)
        {
            validKeys.Add("mill");
        }
        //Army
        if ((long)Buildings["barrack"] > 0)
        {
            validKeys.Add("barrack");
        }
        if ((long)Buildings["range"] > 0)
        {
            validKeys.Add("range");
        }
        if ((long)Buildings["dragonfield"] > 0)
        {
            validKeys.Add("dragonfield");
        }
        //angle
        if ((long)Buildings["heaven"] > 0)
        {
            validKeys.Add("heaven");
        }
        if (validKeys.Count == 0)
        {
            return string.Empty;
        }
        return validKeys[UnityEngine.Random.Range(0, validKeys.Count)];

    }
    /// <summary>
    /// Maps a job key to its sick counterpart, e.g. "farmers" to "farmersill".
    /// </summary>
    private string GetIllKey(string key)
    {
        return string.Format("{0}ill", key);
    }

    /// <summary>
    /// Marks the selected wonder as under construction; BuildWonder does nothing until this has
    /// run.
    /// </summary>
    public void StartBuildWonder()
    {
        Wonder["notstart"] = false;
        Wonder["building"] = true;
        Wonder["completed"] = false;

        YJTopicManager.Instance.Publish("onwonderbegin", null);
    }

    /// <summary>
    /// Returns labourers, sick ones included, to the unemployed pools and marks the wonder done.
    /// Progress isn't reset here; WonderSelect does that.
    /// </summary>
    public void CompleteWonder()
    {
        Population["unemployed"] = (float) Population["unemployed"] + (float)Population["laboureres"];
        Population["unemployedill"] = (float) Population["unemployedill"] + (float) Population["laboureresill"];
        Population["laboureres"] = 0.0f;
        Population["laboureresill"] = 0.0f;
        
        Wonder["building"] = false;
        Wonder["completed"] = true;
        
        YJTopicManager.Instance.Publish("onwondercompleted", null);
    }

    /// <summary>
    /// Needs 10 diamonds, then adds 1 / 1.5^total progress: +1 when total is 0, about +0.444 when
    /// total is 2. The diamonds are taken through ResourceManualChanged, and the check against 100
    /// follows.
    /// </summary>
    public void SpeedUpWonder()
    {
        if ((float) Resources["diamond"] < 10)
        {
            return;
        }
        Wonder["progress"] = Convert.ToSingle(Wonder["progress"]) + 1.0f / (1.0f * Mathf.Pow(1.5f, Convert.ToInt32(Wonder["total"])));
        List<string> keys = new List<string>();
        keys.Add("diamond");
        List<float> amounts = new List<float>();
        amounts.Add(-10);
        ResourceManualChanged(keys, amounts);

        if (Convert.ToSingle(Wonder["progress"]) >= 100.0f)
        {
            CompleteWonder();
        }

        AchievementGet("rushed");
        
        YJTopicManager.Instance.Publish("onwonderupdated", null);
    }

    /// <summary>
    /// Resets progress and flags, adds one to the chosen resource's count and sets total to the
    /// largest count: food 2, wood 1, then choosing wood gives wood 2 and total 2. Seven is awarded
    /// once the nine counts sum to at least 7; key must be one of those nine counters.
    /// </summary>
    public void WonderSelect(string key)
    {
        Wonder["notstart"] = true;
        Wonder["building"] = false;
        Wonder["completed"] = false;
        Wonder["progress"] = 0;
        Wonder[key] = Convert.ToInt32(Wonder[key]) + 1;
        Wonder["total"] = Mathf.Max(
            Convert.ToInt32(Wonder["food"]),
            Convert.ToInt32(Wonder["wood"]),
            Convert.ToInt32(Wonder["stone"]),
            Convert.ToInt32(Wonder["skins"]),
            Convert.ToInt32(Wonder["herbs"]),
            Convert.ToInt32(Wonder["ore"]),
            Convert.ToInt32(Wonder["leather"]),
            Convert.ToInt32(Wonder["metal"]),
            Convert.ToInt32(Wonder["piety"])
            );
        AchievementGet("wonder");
        if ((Convert.ToInt32(Wonder["food"]) + 
             Convert.ToInt32(Wonder["wood"]) + 
             Convert.ToInt32(Wonder["stone"]) +
             Convert.ToInt32(Wonder["skins"]) +
             Convert.ToInt32(Wonder["herbs"]) + 
             Convert.ToInt32(Wonder["ore"]) + 
             Convert.ToInt32(Wonder["leather"]) +
             Convert.ToInt32(Wonder["metal"]) + 
             Convert.ToInt32(Wonder["piety"])) >= 7)
        {
            AchievementGet("seven");
        }

        YJTopicManager.Instance.Publish("onwonderupdated", null);
    }

    /// <summary>
    /// Acts only while the wonder is building. With L labourers, if every one of the nine goods is
    /// at least L, it spends L of each and adds L / (1,000,000 × 1.5^total) progress: 500 labourers
    /// at total 0 add 0.0005. Otherwise, if every good is at least 1, it spends the smallest stock
    /// of each and progresses by that amount; else it only reports limited resources.
    /// </summary>
    public void BuildWonder()
    {
        if(!Convert.ToBoolean(Wonder["building"]))
        {
            return;
        }
        if (Convert.ToSingle(Wonder["progress"]) >= 100.0f)
        {
            CompleteWonder();
            return;
        }
        
        //build steady
        if ((float) Population["laboureres"] > 0)
        {
            //enough
            if ((float) Resources["food"] >= (float) Population["laboureres"] && (float) Resources["stone"] >= (float) Population["laboureres"] &&
                (float) Resources["wood"] >= (float) Population["laboureres"] && (float) Resources["skins"] >= (float) Population["laboureres"] &&
                (float) Resources["herbs"] >= (float) Population["laboureres"] && (float) Resources["ore"] >= (float) Population["laboureres"] &&
                (float) Resources["metal"] >= (float) Population["laboureres"] && (float) Resources["leather"] >= (float) Population["laboureres"] &&
                (float) Resources["piety"] >= (float) Population["laboureres"])
            {
                Resources["food"] = (float) Resources["food"] - (float) Population["laboureres"];
                Resources["stone"] = (float) Resources["stone"] - (float) Population["laboureres"];
                Resources["wood"] = (float) Resources["wood"] - (float) Population["laboureres"];
                Resources["skins"] = (float) Resources["skins"] - (float) Population["laboureres"];
                Resources["herbs"] = (float) Resources["herbs"] - (float) Population["laboureres"];
                Resources["ore"] = (float) Resources["ore"] - (float) Population["laboureres"];
                Resources["metal"] = (float) Resources["metal"] - (float) Population["laboureres"];
                Resources["leather"] = (float) Resources["leather"] - (float) Population["laboureres"];
                Resources["piety"] = (float) Resources["piety"] - (float) Population["laboureres"];

                Wonder["progress"] = Convert.ToSingle(Wonder["progress"]) + (float)Population["laboureres"] / (1000000.0f * Mathf.Pow(1.5f, Convert.ToInt32(Wonder["total"])));
                
                YJTopicManager.Instance.Publish("onwonderupdated", null);
                YJTopicManager.Instance.Publish("onwondersufficientresources", null);
            }
            else if ((float) Resources["food"] >= 1.0f && (float) Resources["stone"] >= 1.0f &&
                (float) Resources["wood"] >= 1.0f && (float) Resources["skins"] >= 1.0f &&
                (float) Resources["herbs"] >= 1.0f && (float) Resources["ore"] >= 1.0f &&
                (float) Resources["metal"] >= 1.0f && (float) Resources["leather"] >= 1.0f &&
                (float) Resources["piety"] >= 1.0f)
            {
                //insufficient one time all
                float minNum = Mathf.Min(
                    (float) Resources["food"],
                    (float) Resources["stone"],
                    (float) Resources["wood"],
                    (float) Resources["skins"],
                    (float) Resources["herbs"],
                    (float) Resources["ore"],
                    (float) Resources["metal"],
                    (float) Resources["leather"],
                    (float) Resources["piety"]
                );
                Resources["food"] = (float) Resources["food"] - minNum;
                Resources["stone"] = (float) Resources["stone"] - minNum;
                Resources["wood"] = (float) Resources["wood"] - minNum;
                Resources["skins"] = (float) Resources["skins"] - minNum;
                Resources["herbs"] = (float) Resources["herbs"] - minNum;
                Resources["ore"] = (float) Resources["ore"] - minNum;
                Resources["metal"] = (float) Resources["metal"] - minNum;
                Resources["leather"] = (float) Resources["leather"] - minNum;
                Resources["piety"] = (float) Resources["piety"] - minNum;

                Wonder["progress"] = Convert.ToSingle(Wonder["progress"]) + minNum / (1000000.0f * Mathf.Pow(1.5f, Convert.ToInt32(Wonder["total"])));
                YJTopicManager.Instance.Publish("onwonderupdated", null);
                YJTopicManager.Instance.Publish("onwonderlimitedresources", null);
            } 
            else
            {
                YJTopicManager.Instance.Publish("onwonderlimitedresources", null);
            }
            
        }
        else
        {
            YJTopicManager.Instance.Publish("onwonderlimitedlabourers", null);
        }
    }

    /// <summary>
    /// Clears all four deity flags and lets UpdateDevotion drop devotion to 0.
    /// </summary>
    public void Iconoclasm()
    {
        Upgrades["deityBattle"] = 0;
        Upgrades["deityFields"] = 0;
        Upgrades["deityUnderworld"] = 0;
        Upgrades["deityCats"] = 0;
        UpdateDevotion();
        
        YJTopicManager.Instance.Publish("upgradecompleted", null);
    }

    /// <summary>
    /// Enemy count is an integer Random.Range, whose upper bound is excluded: conquest 1 gives 1 to
    /// 4 soldiers, conquest 3 gives 10 to 49. The army is assigned before StartFight publishes the
    /// conquest start.
    /// </summary>
    public void SpawnEnemies(int index)
    {
        Raiding = true;
        Conquesting = index;
        var iterations = GetRaidingIterations();
        var soldierTotal = UnityEngine.Random.Range(iterations, iterations * 5);
        var combination = GetCombination();
        var hasAngle = HasAngle();
        AssignSoldier(soldierTotal, combination, hasAngle);
        
        StartFight();
    }

    /// <summary>
    /// A fresh fight clears both casualty carries and restarts the start delay; music switches only
    /// when a SoundManager exists.
    /// </summary>
    public void StartFight()
    {
        EnemyCas = 0;
        AlliesCas = 0;
        FightStartDelay = 0;
        Raiding = true;
        YJTopicManager.Instance.Publish("onstartconquest", null);
        if(SoundManager.Instance)
        {
            SoundManager.Instance.PlayFight();
        }
        
    }

    /// <summary>
    /// Restarts the start delay but keeps the casualty carries, so fractions from before still
    /// count.
    /// </summary>
    public void ContinueFight()
    {
        FightStartDelay = 0;
        YJTopicManager.Instance.Publish("onstartconquest", null);
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayFight();
        }
    }

    /// <summary>
    /// Arms the end delay for the tick countdown and switches back to main music 2.1 seconds later.
    /// </summary>
    public void EndFight()
    {
        FightEndDelay = FightEndDelayTime;
        Raiding = false;
        YJTopicManager.Instance.Publish("onendconquest", null);
        YJScheduleManager.Instance.RunAfterTime(2.1f, delegate
        {
            if(SoundManager.Instance)
            {
                SoundManager.Instance.PlayMain();
            }
        }, null);
        
    }

    /// <summary>
    /// Each false return advances the delay by 1, so the caller must call this once per tick until
    /// it returns true.
    /// </summary>
    public bool IsFightStartDelayDone()
    {
        if (FightStartDelay >= FightStartDelayTime)
        {
            return true;
        }
        FightStartDelay = FightStartDelay + 1.0f;
        return false;
    }

    public bool IsFightEndDelayDone()
    {
        return FightEndDelay <= 0.0f;
    }

    /// <summary>
    /// Lowers the end delay by 1 and floors it at 0.
    /// </summary>
    public void EndFightTimeTick()
    {
        FightEndDelay = FightEndDelay - 1.0f;
        if (FightEndDelay < 0.0f)
        {
            FightEndDelay = 0.0f;
        }
    }

    /// <summary>
    /// Whole casualties become corpses and the fraction carries: 0.6 plus 0.7 gives 1 enemy killed
    /// and 0.3 kept. Enemy kills also raise the throne counter with throne, and both sides' deaths
    /// give 10 piety each with book. Soldier counts themselves aren't changed here.
    /// </summary>
    public void FightCasualties(float enemy, float allies)
    {
        //enemy
        EnemyCas = (float) EnemyCas + enemy;
        AlliesCas = (float) AlliesCas + allies;

        if ((float) EnemyCas >= 1.0f)
        {
            int kills = Mathf.FloorToInt((float) EnemyCas);
            Population["corpses"] = (float) Population["corpses"] + kills;
            Population["enemiesslain"] = (float) Population["enemiesslain"] + kills;
            if ((int) Upgrades["throne"] == 1)
            {
                ThroneCounter = (float) ThroneCounter + kills;
            }

            if ((int) Upgrades["book"] == 1)
            {
                List<string> keys = new List<string>();
                keys.Add("piety");
                List<float> amounts = new List<float>();
                amounts.Add(kills * 10.0f);
                ResourceAutoChanged(keys, amounts);
            }
            EnemyCas = (float) EnemyCas - kills;
        }

        if ((float) AlliesCas >= 1.0f)
        {
            int lost = Mathf.FloorToInt((float) AlliesCas);
            Population["corpses"] = (float) Population["corpses"] + lost;
            if ((int) Upgrades["book"] == 1)
            {
                List<string> keys = new List<string>();
                keys.Add("piety");
                List<float> amounts = new List<float>();
                amounts.Add(lost * 10.0f);
                ResourceAutoChanged(keys, amounts);
            }
            AlliesCas = (float) AlliesCas - lost;
        }
    }

    /// <summary>
    /// Adds 20% of the maximum per call and caps at the maximum.
    /// </summary>
    public void Horn()
    {
        HornFactor = (float)HornFactor + (float)HornMaxFactor * 0.2f;
        if((float)HornFactor > (float)HornMaxFactor)
        {
            HornFactor = HornMaxFactor;
        }
        YJTopicManager.Instance.Publish("updatehornprogress", null);
    }

    /// <summary>
    /// Removes 60% of the maximum per call and floors at 0.
    /// </summary>
    public void HornDecrease()
    {
        HornFactor = (float)HornFactor - (float)HornMaxFactor * 0.6f;
        if((float)HornFactor < 0.0f)
        {
            HornFactor = 0.0f;
        }
        YJTopicManager.Instance.Publish("updatehornprogress", null);
    }
    
    /// <summary>
    /// Needs the lament upgrade; lowers AttackCounter by ceil(iterations / 100), which is 1 for
    /// conquests 1 to 4 and 500 for conquest 12.
    /// </summary>
    public void Lament()
    {
        if ((int) Upgrades["lament"] == 0)
        {
            return;
        }
        AttackCounter = (float) AttackCounter - Mathf.CeilToInt(GetRaidingIterations() / 100.0f);
    }

    /// <summary>
    /// Each good starts at 3 × iterations and is scaled by a random 0.7–1.3, a weight (20 for food,
    /// wood and stone, 15 for skins, herbs and ore, 10 for leather and metal) and 1 + (average
    /// enemy level − 1) × 0.12. Conquest 3 with average level 2 and factor 1.0 gives 30 × 20 × 1.12
    /// = 672 food.
    /// </summary>
    public void Plunder()
    {
        int iterations = GetRaidingIterations();
        float food = 3 * iterations;
        float wood = 3 * iterations;
        float stone = 3 * iterations;
        float skins = 3 * iterations;
        float herbs = 3 * iterations;
        float ore = 3 * iterations;
        float leather = 3 * iterations;
        float metal = 3 * iterations;
        int c = 0;
        int total = 0;
        foreach (KeyValuePair<string, ObscuredInt> kv in ESoldierLevel)
        {
            if ((int)kv.Value != 0)
            {
                c++;
                total += (int)kv.Value;
            }
        }
        // Averages only the soldier types present in the enemy army (nonzero level), with a floor
        // of 1 so the bonus never drops below 1.
        float avg = total * 1.0f / c;
        if (avg < 1.0f)
        {
            avg = 1.0f;
        }
        food = Mathf.RoundToInt(food * UnityEngine.Random.Range(0.7f, 1.3f) * 20.0f * (1.0f + (avg - 1) * 0.12f));
        wood = Mathf.RoundToInt(wood * UnityEngine.Random.Range(0.7f, 1.3f) * 20.0f * (1.0f + (avg - 1) * 0.12f));
        stone = Mathf.RoundToInt(stone * UnityEngine.Random.Range(0.7f, 1.3f) * 20.0f * (1.0f + (avg - 1) * 0.12f));
        skins = Mathf.RoundToInt(skins * UnityEngine.Random.Range(0.7f, 1.3f) * 15.0f * (1.0f + (avg - 1) * 0.12f));
        herbs = Mathf.RoundToInt(herbs * UnityEngine.Random.Range(0.7f, 1.3f) * 15.0f * (1.0f + (avg - 1) * 0.12f));
        ore = Mathf.RoundToInt(ore * UnityEngine.Random.Range(0.7f, 1.3f) * 15.0f * (1.0f + (avg - 1) * 0.12f));
        leather = Mathf.RoundToInt(leather * UnityEngine.Random.Range(0.7f, 1.3f) * 10.0f * (1.0f + (avg - 1) * 0.12f));
        metal = Mathf.RoundToInt(metal * UnityEngine.Random.Range(0.7f, 1.3f) * 10.0f * (1.0f + (avg - 1) * 0.12f));

        // Each of administration and assaulter adds 5 land per iteration to the base 10, and the
        // result is scaled by a random 0.9–1.1.
        float landBonus = 10.0f + 10 * (int) Upgrades["administration"] * 0.5f + 10 * (int) Upgrades["assaulter"] * 0.5f;
        float land = iterations * landBonus * UnityEngine.Random.Range(0.9f, 1.1f);

        // Trophies are the conquest index plus an integer roll up to floor(index / 4) exclusive;
        // below conquest 4 that range is empty and the roll gives 0. Skulls are granted the same
        // way only inside a clan.
        Dictionary<string, float> obtained = new Dictionary<string, float>()
        {
            {"food", food},
            {"wood", wood},
            {"stone", stone},
            {"skins", skins},
            {"herbs", herbs},
            {"ore", ore},
            {"leather", leather},
            {"metal", metal},
            {"land", Mathf.RoundToInt(land)},
            {"trophies", Conquesting + UnityEngine.Random.Range(0, Mathf.FloorToInt((int)Conquesting/4.0f))},
            {"skulls", (int)ClanMembers > 0 ? Conquesting + UnityEngine.Random.Range(0, Mathf.FloorToInt((int)Conquesting / 4.0f)) : 0}
        };

        List<string> keys = new List<string>(obtained.Keys);
        List<float> amounts = new List<float>(obtained.Values);
        // Through ResourceAutoChanged, so food, wood and stone are still capped by storage.
        ResourceAutoChanged(keys, amounts);

        PlunderResult.Show(obtained);
        // Winning the newest unlocked conquest unlocks the next, up to 12.
        if ((int) Conquesting == (int) LastConquested)
        {
            LastConquested = Mathf.Min((int) LastConquested + 1, 12);
        }

        if((int)ClanMembers > 0)
        {
            ClansNetwork.UpdateCup();
            ClansNetwork.UpdateSkulls();
        }
        if(SoundManager.Instance)
        {
            SoundManager.Instance.PlayVitorySound();
        }
        
    }

    /// <summary>
    /// Raid size per conquest index from 1 to 12; any other index counts as 1.
    /// </summary>
    private int GetRaidingIterations()
    {
        if ((int) Conquesting == 1)
        {
            return 1;
        }
        if ((int) Conquesting == 2)
        {
            return 3;
        }
        if ((int) Conquesting == 3)
        {
            return 10;
        }
        if ((int) Conquesting == 4)
        {
            return 100;
        }
        if ((int) Conquesting == 5)
        {
            return 250;
        }
        if ((int) Conquesting == 6)
        {
            return 500;
        }
        if ((int) Conquesting == 7)
        {
            return 1000;
        }
        if ((int) Conquesting == 8)
        {
            return 2500;
        }
        if ((int) Conquesting == 9)
        {
            return 5000;
        }
        if ((int) Conquesting == 10)
        {
            return 10000;
        }
        if ((int) Conquesting == 11)
        {
            return 25000;
        }
        if ((int) Conquesting == 12)
        {
            return 50000;
        }
        return 1;
    }

    /// <summary>
    /// The roll is drawn first even where it isn't used. Conquests 2 and 3 choose among melee,
    /// range and mixed only, so flying enemies first appear at conquest 4; the later thresholds are
    /// cumulative, so each branch covers the gap above the previous one.
    /// </summary>
    private EnemyCombination GetCombination()
    {
        float val = UnityEngine.Random.Range(0.0f, 1.0f);
        if ((int) Conquesting == 1)
        {
            return EnemyCombination.Melee;
        }
        if ((int) Conquesting == 2 || (int) Conquesting == 3)
        {
            //0.3 0.3 0.4
            if (val <= 0.3f)
            {
                return EnemyCombination.Melee;
            }
            if (val <= 0.6f)
            {
                return EnemyCombination.Range;
            }
            return EnemyCombination.MeleeAndRange;
        }
        //0.1 0.1 0.1 0.15 0.15 0.15 0.25
        if (val <= 0.1f)
        {
            return EnemyCombination.Melee;
        }
        if (val <= 0.2f)
        {
            return EnemyCombination.Range;
        }
        if (val <= 0.3f)
        {
            return EnemyCombination.Fly;
        }
        if (val <= 0.45f)
        {
            return EnemyCombination.MeleeAndRange;
        }
        if (val <= 0.6f)
        {
            return EnemyCombination.MeleeAndFly;
        }
        if (val <= 0.75f)
        {
            return EnemyCombination.RangeAndFly;
        }
        return EnemyCombination.All;
    }
    /// <summary>
    /// Chance of angle enemies from conquest 7 to 12: 5%, 10%, 20%, 30%, 40% and 50%; below 7 there
    /// are none.
    /// </summary>
    private bool HasAngle()
    {
        if ((int) Conquesting == 7)
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) <= 0.05f;
        }
        if ((int) Conquesting == 8)
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) <= 0.1f;
        }
        if ((int) Conquesting == 9)
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) <= 0.2f;
        }
        if ((int) Conquesting == 10)
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) <= 0.3f;
        }
        if ((int) Conquesting == 11)
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) <= 0.4f;
        }
        if ((int)Conquesting == 12)
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) <= 0.5f;
        }
        return false;
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so conquest 3 yields 1–3, conquest 10 yields
    /// 5–9, and conquests 11 and 12 both yield 6–9. Each enemy type calls this separately, so types
    /// in one army can differ in level.
    /// </summary>
    private int GetESoldierLevel()
    {
        if ((int) Conquesting == 1)
        {
            return 1;
        }
        if ((int) Conquesting == 2)
        {
            return 1;
        }
        if ((int) Conquesting == 3)
        {
            return UnityEngine.Random.Range(1, 4);
        }
        if ((int) Conquesting == 4)
        {
            return UnityEngine.Random.Range(2, 4);
        }
        if ((int) Conquesting == 5)
        {
            return UnityEngine.Random.Range(2, 5);
        }
        if ((int) Conquesting == 6)
        {
            return UnityEngine.Random.Range(3, 6);
        }
        if ((int) Conquesting == 7)
        {
            return UnityEngine.Random.Range(3, 7);
        }
        if ((int) Conquesting == 8)
        {
            return UnityEngine.Random.Range(4, 8);
        }
        if ((int) Conquesting == 9)
        {
            return UnityEngine.Random.Range(5, 9);
        }
        if ((int) Conquesting == 10)
        {
            return UnityEngine.Random.Range(5, 10);
        }
        if ((int) Conquesting == 11)
        {
            return UnityEngine.Random.Range(6, 10);
        }
        if((int)Conquesting == 12)
        {
            return UnityEngine.Random.Range(6, 10);
        }
        return 1;
    }

    /// <summary>
    /// Levels are zeroed first so types left out of the combination read as absent. With angles the
    /// main share drops to 80% of the total, while the angle count is ceil(2% of the total): 100
    /// soldiers give 80 to share and 2 angles. ESoldiers counts for types outside the combination
    /// aren't reset here.
    /// </summary>
    private void AssignSoldier(int soldierTotal, EnemyCombination combination, bool hasAngle)
    {
        ESoldierLevel["melee"] = 0;
        ESoldierLevel["range"] = 0;
        ESoldierLevel["fly"] = 0;
        ESoldierLevel["angle"] = 0;
        float sold = soldierTotal;
        float most = soldierTotal;
        if (hasAngle)
        {
            most = most * 0.8f;
            ESoldiers["angle"] = (float)Mathf.CeilToInt(sold * 0.2f * 0.1f);
            ESoldierLevel["angle"] = GetESoldierLevel();
        }
        if (combination == EnemyCombination.Melee)
        {
            ESoldiers["melee"] = Mathf.CeilToInt(most);
            ESoldierLevel["melee"] = GetESoldierLevel();
        } 
        else if (combination == EnemyCombination.Range)
        {
            ESoldiers["range"] = Mathf.CeilToInt(most);
            ESoldierLevel["range"] = GetESoldierLevel();
        }
        else if (combination == EnemyCombination.Fly)
        {
            ESoldiers["fly"] = Mathf.CeilToInt(most);
            ESoldierLevel["fly"] = GetESoldierLevel();
        }
        else if (combination == EnemyCombination.MeleeAndRange)
        {
            // One type takes 10–80% of the share and the other the rest; rounding each part up can
            // make their sum one above the share.
            float melee = most * UnityEngine.Random.Range(0.1f, 0.8f);
            float range = most - melee;
            ESoldiers["melee"] = Mathf.CeilToInt(melee);
            ESoldierLevel["melee"] = GetESoldierLevel();
            ESoldiers["range"] = Mathf.CeilToInt(range);
            ESoldierLevel["range"] = GetESoldierLevel();
        }
        else if (combination == EnemyCombination.MeleeAndFly)
        {
            float melee = most * UnityEngine.Random.Range(0.1f, 0.8f);
            float fly = most - melee;
            ESoldiers["melee"] = Mathf.CeilToInt(melee);
            ESoldierLevel["melee"] = GetESoldierLevel();
            ESoldiers["fly"] = Mathf.CeilToInt(fly);
            ESoldierLevel["fly"] = GetESoldierLevel();
        }
        else if (combination == EnemyCombination.RangeAndFly)
        {
            float range = most * UnityEngine.Random.Range(0.1f, 0.8f);
            float fly = most - range;
            ESoldiers["range"] = Mathf.CeilToInt(range);
            ESoldierLevel["range"] = GetESoldierLevel();
            ESoldiers["fly"] = Mathf.CeilToInt(fly);
            ESoldierLevel["fly"] = GetESoldierLevel();
        }
        else if (combination == EnemyCombination.All)
        {
            // Melee and range each take 10–35%, so the flying part ends between 30% and 80%.
            float melee = most * UnityEngine.Random.Range(0.1f, 0.35f);
            float range = most * UnityEngine.Random.Range(0.1f, 0.35f);
            float fly = most - melee - range;
            ESoldiers["melee"] = Mathf.CeilToInt(melee);
            ESoldierLevel["melee"] = GetESoldierLevel();
            ESoldiers["range"] = Mathf.CeilToInt(range);
            ESoldierLevel["range"] = GetESoldierLevel();
            ESoldiers["fly"] = Mathf.CeilToInt(fly);
            ESoldierLevel["fly"] = GetESoldierLevel();
        }
    }

    /// <summary>
    /// Grants ExchangeAmount of the resource for one gold. Gold isn't checked here;
    /// ResourceAutoChanged floors it at zero.
    /// </summary>
    public void Exchange(string key)
    {
        List<string> keys = new List<string>();
        List<float> amounts = new List<float>();
        keys.Add(key);
        amounts.Add((int)ExchangeAmount);
        keys.Add("gold");
        amounts.Add(-1);
        ResourceManualChanged(keys, amounts);
    }

    public void Traded()
    {
        TradeTimes = TradeTimes + 1;
        UpdateTrade();
        AchievementGet("trade");
    }

    /// <summary>
    /// Tiers by completed trades: 5 → 50, 10 → 100, 20 → 500, 30 → 1000, 50 → 1500, 100 → 2000,
    /// else 10; e.g. 12 trades give 100.
    /// </summary>
    public void UpdateTrade()
    {
        if ((int) TradeTimes >= 100)
        {
            ExchangeAmount = 2000;
        }
        else if ((int) TradeTimes >= 50)
        {
            ExchangeAmount = 1500;
        }
        else if ((int) TradeTimes >= 30)
        {
            ExchangeAmount = 1000;
        }
        else if ((int) TradeTimes >= 20)
        {
            ExchangeAmount = 500;
        }
        else if ((int) TradeTimes >= 10)
        {
            ExchangeAmount = 100;
        }
        else if ((int) TradeTimes >= 5)
        {
            ExchangeAmount = 50;
        }
        else
        {
            ExchangeAmount = 10;
        }
        YJTopicManager.Instance.Publish("ontradeupdated", null);
    }

    /// <summary>
    /// Counts the offer down by 1 per call and hides the trade hint once it reaches 0; the value
    /// keeps falling below 0 on later calls. Convert.ToSingle copes with the timer being int, float
    /// or a parsed number.
    /// </summary>
    public void TradeTimerTick()
    {
        float timer = Convert.ToSingle(Trade["timer"]);
        Trade["timer"] = timer - 1.0f;
        if (timer - 1.0f <= 0.0f)
        {
            PanelSwitcher.HideHint(PanelType.Trade);
        }
        YJTopicManager.Instance.Publish("ontradeupdated", null);
    }

    /// <summary>
    /// Only towns above 100 people count. Once past 180 each call has a (1 + 0.2 × comfort) / 180
    /// chance to open an offer, about 0.56% with no comfort; a failed roll leaves the counter
    /// running, so it rolls again next call.
    /// </summary>
    public void UpdateTradeCounter()
    {
        if ((float) Population["current"] <= 100.0f)
        {
            return;
        }
        TradeCounter = (float) TradeCounter + 1.0f;
        if ((float) TradeCounter > 180.0f)
        {
            float val = UnityEngine.Random.Range(0.0f, 1.0f) * 180.0f;
            if (val < 1 + 0.2 * (int) Upgrades["comfort"])
            {
                TradeCounter = 0.0f;
                TradeTimer();
                PanelSwitcher.ShowHint(PanelType.Trade);
            }
        }
    }

    /// <summary>
    /// Offers last 50 + 25 × stay ticks. Towns above 1000 people get a 30% chance of a gold offer
    /// paying 1–9 gold for a matching resource amount; otherwise both sides are random goods,
    /// distinct from each other, with population-scaled amounts. The player pays the request side
    /// and receives the exchange side.
    /// </summary>
    private void TradeTimer()
    {
        float time = 50 + 25*(int) Upgrades["stay"];
        string resKey;
        int exResValue;
        string exKey;
        int exValue;
        if ((float) Population["current"] > 1000 && UnityEngine.Random.Range(0.0f, 1.0f) < 0.3f)
        {
            exKey = "gold";
            exValue = UnityEngine.Random.Range(1, 10);
            resKey = RandomResourcesNotLimit(string.Empty);
            exResValue = GetRequestResourceAmountByGold(resKey, exValue);
        }
        else
        {
            resKey = RandomResourcesNotLimit(string.Empty);
            exResValue = GetRequestResourceAmount(resKey);
            exKey = RandomResourcesNotLimit(resKey);
            exValue = GetRequestResourceAmount(exKey);
        }
        

        Trade["timer"] = time;
        Trade["requestkey"] = resKey;
        Trade["request"] = exResValue;
        Trade["exchangekey"] = exKey;
        Trade["exchanges"] = exValue;
        GameMaster.GameLog(LocalizedText.Texts["tradebegin"]);
        YJTopicManager.Instance.Publish("ontradebegin", null);
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so each gold buys 8000–11999 basic goods,
    /// 800–1199 raw goods or 80–119 refined goods; any other key yields 100.
    /// </summary>
    private int GetRequestResourceAmountByGold(string key, int gold)
    {
        if (key == "food" || key == "wood" || key == "stone")
        {
            return Mathf.CeilToInt(UnityEngine.Random.Range(8000, 12000)*gold);
        }
        if (key == "skins" || key == "herbs" || key == "ore")
        {
            return Mathf.CeilToInt(UnityEngine.Random.Range(800, 1200) * gold);
        }
        if (key == "leather" || key == "metal")
        {
            return Mathf.CeilToInt(UnityEngine.Random.Range(80, 120) * gold);
        }
        return 100;
    }

    /// <summary>
    /// Chooses among all eight goods regardless of stock, minus the excluded one; with eight
    /// candidates the empty-string branch can't be reached.
    /// </summary>
    public string RandomResourcesNotLimit(string exclude)
    {
        List<string> validKeys = new List<string>();
        if (exclude != "food")
        {
            validKeys.Add("food");
        }
        if (exclude != "wood")
        {
            validKeys.Add("wood");
        }
        if (exclude != "stone")
        {
            validKeys.Add("stone");
        }
        if (exclude != "skins")
        {
            validKeys.Add("skins");
        }
        if (exclude != "herbs")
        {
            validKeys.Add("herbs");
        }
        if (exclude != "ore")
        {
            validKeys.Add("ore");
        }
        if (exclude != "leather")
        {
            validKeys.Add("leather");
        }
        if (exclude != "metal")
        {
            validKeys.Add("metal");
        }
        if (validKeys.Count == 0)
        {
            return string.Empty;
        }
        return validKeys[UnityEngine.Random.Range(0, validKeys.Count)];
    }

    /// <summary>
    /// Basic goods scale at 2.5–5 per person, raw at 1–2 and refined at 0.2–0.4, rounded up: 1000
    /// people ask 2500–5000 food. Unknown keys give 0.
    /// </summary>
    public int GetRequestResourceAmount(string key)
    {
        if (key == "food" || key == "wood" || key == "stone")
        {
            return Mathf.CeilToInt(UnityEngine.Random.Range((float) Population["current"] * 0.2f * 25 * 0.5f, (float) Population["current"] * 0.2f * 25));
        }
        if (key == "skins" || key == "herbs" || key == "ore")
        {
            return Mathf.CeilToInt(UnityEngine.Random.Range((float)Population["current"] * 0.2f * 10 * 0.5f, (float)Population["current"] * 0.2f * 10));
        }
        if (key == "leather" || key == "metal")
        {
            return Mathf.CeilToInt(UnityEngine.Random.Range((float)Population["current"] * 0.2f * 2 * 0.5f, (float)Population["current"] * 0.2f * 2));
        }
        return 0;
    }

    /// <summary>
    /// Receives the exchange and pays the request in one ResourceManualChanged call. The request
    /// isn't checked against stock here; every key except food is floored at zero. Zeroing the
    /// timer ends the offer.
    /// </summary>
    public void CommitTrade()
    {

        List<string> keys = new List<string>();
        List<float> amounts = new List<float>();
        keys.Add(Trade["exchangekey"].ToString());
        amounts.Add(Convert.ToSingle(Trade["exchanges"]));
        keys.Add(Trade["requestkey"].ToString());
        amounts.Add(-Convert.ToSingle(Trade["request"]));
        ResourceManualChanged(keys, amounts);
        Trade["timer"] = 0;
        Traded();
    }

    /// <summary>
    /// Unknown or already earned achievements are ignored. The flag is set before the diamond
    /// reward from the table is granted, so each achievement pays out once.
    /// </summary>
    public void AchievementGet(string key)
    {
        if (!Achievements.ContainsKey(key))
        {
            return;
        }
        if ((int) Achievements[key] != 0)
        {
            return;
        }
        Achievements[key] = 1;
        YJTopicManager.Instance.Publish("onachievementupdated", null);
        AchievementGetPanel.Show(key);
        int gift = YJDataManager.Instance.GetInt("achievements", key, "diamond");
        List<string> keys = new List<string>();
        keys.Add("diamond");
        List<float> amounts = new List<float>();
        amounts.Add(gift);
        ResourceManualChanged(keys, amounts);
        
        if(SoundManager.Instance) {
            SoundManager.Instance.PlayVitorySound();
        }
    }

    /// <summary>
    /// Saves locally at once, without a push to the clan service.
    /// </summary>
    public void SetClan(int count, string clanName)
    {
        ClanName = clanName;
        ClanMembers = count;
        SaveData();
    }

    /// <summary>
    /// Skulls are cleared whatever the rank; gold goes straight to Resources, bypassing
    /// ResourceAutoChanged, and only a positive reward is logged.
    /// </summary>
    public void ResetSkulls(int rank)
    {
        Resources["skulls"] = 0.0f;
        int reward = GetReward(rank);
        if (reward > 0)
        {
            Resources["gold"] = (float) Resources["gold"] + reward;
            GameMaster.GameLog(string.Format(LocalizedText.Texts["skullrank"], rank, reward));
        }
        SaveData();
    }

    /// <summary>
    /// Rank 1 → 10000, 2 → 5000, 3 → 3000, 10 or worse → 500; ranks 4 to 9, and zero or negative
    /// values, get nothing.
    /// </summary>
    private int GetReward(int rank)
    {
        if (rank == 1)
        {
            return 10000;
        }
        if (rank == 2)
        {
            return 5000;
        }
        if (rank == 3)
        {
            return 3000;
        }
        if (rank >= 10)
        {
            return 500;
        }
        return 0;
    }

    /// <summary>
    /// Clears the membership and name through SetClan, then the skull stock.
    /// </summary>
    public void LeaveClan()
    {
        SetClan(0, string.Empty);
        Resources["skulls"] = 0.0f;
    }

    /// <summary>
    /// Caps are recomputed from the raised initial caps before the 1000-unit grant, so that grant
    /// isn't clamped to the old 200 limits. Every call stacks: efficiency doubles again and
    /// increments and caps grow again.
    /// </summary>
    public void BuyPackage()
    {
        OfflineEfficiency = (float)OfflineEfficiency * 2.0f;
        //Add ResourceIncrement
        ResourceIncrement["food"] = ResourceIncrement["food"] + 10;
        ResourceIncrement["wood"] = ResourceIncrement["wood"] + 10;
        ResourceIncrement["stone"] = ResourceIncrement["stone"] + 10;

        ResourcesInitialCap["food"] = ResourcesInitialCap["food"] + 1000.0f;
        ResourcesInitialCap["wood"] = ResourcesInitialCap["wood"] + 1000.0f;
        ResourcesInitialCap["stone"] = ResourcesInitialCap["stone"] + 1000.0f;
        
        UpdateResourceCaps();

        List<string> keys = new List<string>();
        List<float> amounts = new List<float>();
        keys.Add("food");
        amounts.Add(1000.0f);
        keys.Add("wood");
        amounts.Add(1000.0f);
        keys.Add("stone");
        amounts.Add(1000.0f);
        keys.Add("skins");
        amounts.Add(1000.0f);
        keys.Add("herbs");
        amounts.Add(1000.0f);
        keys.Add("ore");
        amounts.Add(1000.0f);
        keys.Add("leather");
        amounts.Add(1000.0f);
        keys.Add("metal");
        amounts.Add(1000.0f);
        keys.Add("piety");
        amounts.Add(1000.0f);
        keys.Add("gold");
        amounts.Add(1500.0f);
        keys.Add("diamond");
        amounts.Add(100.0f);
        
        ResourceManualChanged(keys, amounts);
        
        SaveData();
    }

    /// <summary>
    /// Counts purchase attempts per item, starting at 1 for a new item.
    /// </summary>
    public void Purchasing(string item)
    {
        if (PayingStats.ContainsKey(item))
        {
            PayingStats[item]++;
        }
        else
        {
            PayingStats[item] = 1;
        }
    }

    public void Purchased(string item)
    {
        if (PayStats.ContainsKey(item))
        {
            PayStats[item]++;
        }
        else
        {
            PayStats[item] = 1;
        }
    }

    /// <summary>
    /// Polls once per frame until a HackCheck instance exists and allows play, then loads the
    /// "game" scene asynchronously and waits for it to finish. The overlay's hide animation gets
    /// one second after the load and another second before the overlay is destroyed.
    /// </summary>
    private IEnumerator LoadGame()
    {
        while (HackCheck.Instance == null || !HackCheck.Instance.CanPlay())
        {
            yield return null;
        }
        
        yield return Application.LoadLevelAsync("game");

        yield return new WaitForSeconds(1f);
        LoadingTr.GetComponentInChildren<Animator>().SetBool("Hide", true);
        yield return new WaitForSeconds(1f);
        Destroy(LoadingTr.gameObject);
    }

    /// <summary>
    /// Saves locally without a push, then passes null to ClansNetwork.SetLastTickTime.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveData();
        ClansNetwork.SetLastTickTime(null);
    }
}
