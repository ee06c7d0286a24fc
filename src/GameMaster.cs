/*
 * Runs the simulation loop of a Unity village idle game, reading and changing the shared state in
 * DataStore.Instance. Once the greenlight flag is set, Update runs GameTick when at least one
 * second of unbiased time has passed. GameTick runs production, food, conversion, fights, trade,
 * disease, timers and recalculation in a fixed order, then publishes "gametick" and saves. On
 * Start, and again on resume from pause, the elapsed offline time is fetched first and then
 * replayed in batched steps before ticking resumes. Manual clicks go through the static Increse, a
 * speed-hack detection halts all ticking, and GameLog keeps a short message history.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;
using UnityEngine.UI;

public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static members GameLog and Increse dereference it, so they must not run
    /// before this object's Awake.
    /// </summary>
    public static GameMaster Instance;
    /// <summary>
    /// Oldest message first. GameLog trims from the front and LogString reads it in reverse.
    /// </summary>
    [HideInInspector]
    public List<string> LogStrings = new List<string>();
    
    /// <summary>
    /// Set only by the detector callback, and nothing in this class clears it, so once it is true
    /// Update never ticks again.
    /// </summary>
    [HideInInspector]
    public bool speedHackDetected;
    
    /// <summary>
    /// Invoked by Increse with the combined "+amount" text and the click position.
    /// </summary>
    public System.Action<string, Vector2> ResourceClickIncrease;
    
    /// <summary>
    /// Gate for Update: false until offline handling finishes, and cleared again when the app is
    /// paused.
    /// </summary>
    private bool greenlight = false;
    /// <summary>
    /// Counts ticks since the last timestamp sync sent over the network.
    /// </summary>
    private int syncCounter;

    public string LogString
    {
        get
        {
            // Builds newest-first text. Each entry already ends in a newline added by GameLog, so
            // nothing is inserted between them.
            var sb = new System.Text.StringBuilder();
            for (int i = LogStrings.Count - 1; i >= 0; i--)
            {
                sb.Append(LogStrings[i]);
            }
            return sb.ToString();
        }
    }
    
    private void Awake()
    {
        Instance = this;
        
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
        // An empty handler keeps ResourceClickIncrease non-null, so Increse can call Invoke even
        // when nothing has subscribed.
        ResourceClickIncrease += (i, vector2) => { };
        
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        // Offline handling may finish later through a callback. Until then greenlight stays false
        // and no tick runs.
        GetOfflineTime();
        // Ticks are measured from this moment, so the first online tick comes about a second after
        // start rather than from the saved timestamp.
        DataStore.Instance.LastTickTime = UnbiasedTime.Instance.Now();
    }
    
    /// <summary>
    /// Has three outcomes. Early tutorial steps skip catch-up entirely. isResume measures the gap
    /// locally from LastTickTime. The default asks OfflineManager asynchronously and continues in
    /// OnOfflineTimeGet.
    /// </summary>
    private void GetOfflineTime(bool isResume = false)
    {
        if ((int)DataStore.Instance.TutorialStep < 3)
        {
            greenlight = true;
            return;
        }
        
        if (isResume)
        {
            // If LastTickTime is 330 seconds before now, OfflineTime becomes 330, with the
            // fractional part cut off by the int cast.
            var offlineTime = UnbiasedTime.Instance.Now() - DataStore.Instance.LastTickTime;
            OfflineManager.Instance.OfflineTime = (int)offlineTime.TotalSeconds;
            HandleOfflineTasks();
            greenlight = true;
            return;
        }
        
        OfflineManager.GetOfflineTime(OnOfflineTimeGet);
    }
    
    /// <summary>
    /// On failure no offline catch-up is applied and play simply resumes.
    /// </summary>
    private void OnOfflineTimeGet(bool success)
    {
        if (!success)
        {
            greenlight = true;
            return;
        }
        HandleOfflineTasks();
    }
    
    private void HandleOfflineTasks()
    {
        // Derived values such as NetResources are recomputed first, because OfflineResources
        // multiplies them on every step.
        InitState();
        OfflineResources();
        OfflineTimer();
        greenlight = true;

        // Cleared after use so the same offline span is not applied a second time.
        OfflineManager.ResetOfflineTime();
    }

    // Update is called once per frame
    void Update()
    {
        if (!greenlight)
            return;
        
        if (speedHackDetected)
        {
            // The dialog is opened only once. Its confirm handler quits the application.
            if (!Dialog.Instance.Opening)
            {
                Dialog.Instance.OpenConfirm(LocalizedText.Texts["speedhack"], OnSpeedHackDetectedCallback,
                    null, LocalizedText.Texts["nouse"], LocalizedText.Texts["nouse1"]);
            }
            return;
        }
        
        // LastTickTime is reset to now after each tick, so at most one tick runs per frame: a
        // 3.5-second stall yields one tick, not three.
        if ((UnbiasedTime.Instance.Now() - DataStore.Instance.LastTickTime).TotalSeconds < 1) return;
        GameTick();
    }
    
    /// <summary>
    /// Recomputes rates, population, caps, land, devotion and trade so that the offline replay
    /// starts from consistent values.
    /// </summary>
    private void InitState()
    {
        DataStore.Instance.UpdateNetResource();
        DataStore.Instance.UpdatePopulation();
        DataStore.Instance.UpdateResourceCaps();
        DataStore.Instance.UpdateLand();
        DataStore.Instance.UpdateDevotion();
        DataStore.Instance.UpdateTrade();
    }

    /// <summary>
    /// The order matters. Net rates are refreshed first because gathering reads them. Population,
    /// land, devotion and trade are recomputed after all consumers so the next tick sees this
    /// tick's results. Timestamp, counters and save come last.
    /// </summary>
    private void GameTick()
    {
        // 获取可用资源增长速率
        DataStore.Instance.UpdateNetResource();

        // 手动工作&劳动力产出
        GatherNormalResources();
        // Runs after gathering so a negative food stock produced by this tick's net food change is
        // settled before the later steps.
        EatFood();
        SecondaryResources();

        // 商队
        Mobs();
        Trade();

        // 袭击
        Raiding();

        // 处理尸体
        BuryCorpses();

        // 治疗
        CureSick();
        
        // 瘟疫
        Plague();

        // 村落进化
        Throne();
        
        // 奇迹建造
        Wonder();
        
        // 计时器计时
        UpdateHumanTimer();
        UpdateBuildingTimer();
        UpdateUpgradeTimer();
        
        // 其他的一些计时
        DataStore.Instance.HornDecrease();
        DataStore.Instance.EndFightTimeTick();
        
        // 重新分配工作
        DataStore.Instance.UpdatePopulation();
        
        // 检查土地
        DataStore.Instance.UpdateLand();
        
        // 检查虔诚
        DataStore.Instance.UpdateDevotion();
        
        // 检查贸易
        DataStore.Instance.UpdateTrade();
        
        // 发送tick
        YJTopicManager.Instance.Publish("gametick", null);

        // Stamped after the whole tick, so Update's one-second check counts from the end of this
        // tick.
        DataStore.Instance.LastTickTime = UnbiasedTime.Instance.Now();
        // Counts completed online ticks.
        DataStore.Instance.OnLine++;
        UpdateSyncCounter();
        // 持久化数据
        DataStore.Instance.SaveData(false);
    }
    
    private void UpdateSyncCounter()
    {
        // Ticks 1 to 9 only count. Tick 10 sends the timestamp and restarts the count, so one sync
        // happens per ten ticks.
        syncCounter++;
        if (syncCounter >= 10)
        {
            // 同步时间戳
            ClansNetwork.SetLastTickTime();
            syncCounter = 0;
        }
    }

    /// <summary>
    /// 手动工作和闲置人员产出
    /// </summary>
    private void GatherNormalResources()
    {
        // 食物表
        var keys = new List<string>();
        var values = new List<float>();
        
        // Each base resource adds its NetResources rate unchanged. A by-product is rolled once per
        // tick, only when its unlock upgrade equals 1 and the matching workers exist.
        keys.Add("food");
        values.Add(DataStore.Instance.NetResources["food"]);
        if (DataStore.Instance.Upgrades["skinning"] == 1 && DataStore.Instance.Population["farmers"] > 0)
        {
            // Uniform roll in [0, 1]. The by-product is granted when it falls below the resource's
            // special chance.
            var n = UnityEngine.Random.Range(0.0f, 1.0f);
            if (n < DataStore.Instance.ResourceSpecialChance["food"])
            {
                var extra = 0f;
                if (DataStore.Instance.Upgrades["butchering"] == 1)
                {
                    extra = DataStore.Instance.Population["farmers"] / 15f;
                }
                // Example: an increment of 1.7 truncates to 1. With butchering and 30 farmers,
                // extra is 2, so skin is 3. A Wonder skins level of 2 multiplies by 1.2, giving
                // 3.6.
                var skin = (int)DataStore.Instance.ResourceIncrement["food"] + extra;
                skin *= 1f + Convert.ToInt32(DataStore.Instance.Wonder["skins"]) / 10f;
                
                keys.Add("skins");
                values.Add(skin);
            }
        }
        
        keys.Add("wood");
        values.Add(DataStore.Instance.NetResources["wood"]);
        if (DataStore.Instance.Upgrades["harvesting"] == 1 && DataStore.Instance.Population["woodcutters"] > 0)
        {
            var n = UnityEngine.Random.Range(0.0f, 1.0f);
            if (n < DataStore.Instance.ResourceSpecialChance["wood"])
            {
                var extra = 0f;
                if (DataStore.Instance.Upgrades["gardening"] == 1)
                {
                    // Woodcutters add one herb per 5 workers, against one skin per 15 farmers
                    // above.
                    extra = DataStore.Instance.Population["woodcutters"] / 5f;
                }
                var herb = (int)DataStore.Instance.ResourceIncrement["wood"] + extra;
                herb *= 1f + Convert.ToInt32(DataStore.Instance.Wonder["herbs"]) / 10f;
                
                keys.Add("herbs");
                values.Add(herb);
            }
        }
        
        keys.Add("stone");
        values.Add(DataStore.Instance.NetResources["stone"]);
        if (DataStore.Instance.Upgrades["prospecting"] == 1 && DataStore.Instance.Population["miners"] > 0)
        {
            var n = UnityEngine.Random.Range(0.0f, 1.0f);
            if (n < DataStore.Instance.ResourceSpecialChance["stone"])
            {
                var extra = 0f;
                if (DataStore.Instance.Upgrades["extraction"] == 1)
                {
                    extra = DataStore.Instance.Population["miners"] / 5f;
                }
                var ore = (int)DataStore.Instance.ResourceIncrement["stone"] + extra;
                ore *= 1f + Convert.ToInt32(DataStore.Instance.Wonder["ore"]) / 10f;
                
                keys.Add("ore");
                values.Add(ore);
            }
        }
        
        // All base amounts and any rolled by-products are applied in one call.
        DataStore.Instance.ResourceAutoChanged(keys, values);
    }

    /// <summary>
    /// 进食和饥饿
    /// </summary>
    private void EatFood()
    {
        var population = DataStore.Instance.Population["current"];
        // Small villages never starve. A negative stock is just clamped to zero.
        if (population <= 10)
        {
            if (DataStore.Instance.Resources["food"] < 0)
                DataStore.Instance.Resources["food"] = 0;
            return;
        }
                
        // A negative stock is this tick's unpaid food deficit.
        var leftFood = DataStore.Instance.Resources["food"];
        if (leftFood < 0)
        {
            // With the waste upgrade and enough corpses, the corpses absorb the deficit. CeilToInt
            // of a negative value is passed, so -3.4 food removes 3 corpses.
            if (DataStore.Instance.Upgrades["waste"] == 1 && DataStore.Instance.Population["corpses"] >= -leftFood)
            {
                // 无人饥饿，以食物代替尸体
                DataStore.Instance.CorpsesUpdated(Mathf.CeilToInt(leftFood));
            }else if (DataStore.Instance.Upgrades["waste"] == 1 && DataStore.Instance.Population["corpses"] > 0)
            {
                // 有人饥饿, 以尸体代替食物
                var n = (long)Mathf.CeilToInt(
                    ((float)DataStore.Instance.Population["current"] -
                     (float)DataStore.Instance.Population["corpses"]) / 1000f);
                // Some corpses exist but too few to cover the deficit. Starvation uses one Starve
                // call per 1000 of living population minus corpses, rounded up. For example, 2500
                // living and 300 corpses gives ceil(2.2) = 3.
                GameLog(string.Format("{0}{1}",n, LocalizedText.Texts["starve"]));
                PanelSwitcher.ShowHint(PanelType.Population);
						
                for (var i = 0; i < n; i++)
                {
                    DataStore.Instance.Starve();
                }
						
                // Every remaining corpse is used up in this branch.
                DataStore.Instance.CorpsesUpdated(-DataStore.Instance.Population["corpses"]);
            }
            else
            {
                // 全部饥饿
                var n = (long)Mathf.CeilToInt((float)DataStore.Instance.Population["current"] / 1000f);
                // With no corpses to use, the Starve count is the population per 1000, rounded up,
                // so any population from 11 to 1000 loses one. Mood also drops.
                GameLog(string.Format("{0}{1}", n, LocalizedText.Texts["starve"]));
                PanelSwitcher.ShowHint(PanelType.Population);
						
                for (var i = 0; i < n; i++)
                {
                    DataStore.Instance.Starve();
                }
                
                DataStore.Instance.Mood(-0.01f);
            }

            // Every deficit branch ends with the stock reset to zero, so the deficit never carries
            // into the next tick.
            DataStore.Instance.Resources["food"] = 0;
        }
    }

    /// <summary>
    /// 刷新副产品
    /// </summary>
    private void SecondaryResources()
    {
        // All conversions and piety are collected here and applied together at the end.
        var keys = new List<string>();
        var values = new List<float>();
        
        
        // 皮货变皮革，需要制皮工，皮货不足则无皮革产出
        var skins = DataStore.Instance.Resources["skins"];
        // The tanners' capacity is tanners × efficiency × happiness. For example, 10 tanners at
        // 0.5 and happiness 1 can convert 5 skins. With only 3 skins, all 3 are converted instead.
        var leather =
            (float)DataStore.Instance.Population["tanners"] *
            DataStore.Instance.Efficiency["tanners"] *
            DataStore.Instance.Efficiency["happiness"];
        if (skins >= leather)
        {
            keys.Add("leather");
            // The Wonder bonus raises only the leather produced. The skins consumed stay equal to
            // the base amount.
            values.Add(leather * (1f + Convert.ToInt32(DataStore.Instance.Wonder["leather"]) / 10f));
            
            keys.Add("skins");
            values.Add(-leather);
        }
        else
        {
            keys.Add("leather");
            values.Add(skins * (1f + Convert.ToInt32(DataStore.Instance.Wonder["leather"]) / 10f));
            
            keys.Add("skins");
            values.Add(-skins);
        }

        // 矿石变金属，需要冶金者，矿石不足则无金属产出
        var ore = DataStore.Instance.Resources["ore"];
        // Works like leather: blacksmith capacity is capped by the ore on hand, and the Wonder
        // bonus applies only to output.
        var metal =
            (float)DataStore.Instance.Population["blacksmiths"] *
            DataStore.Instance.Efficiency["blacksmiths"] *
            DataStore.Instance.Efficiency["happiness"];
        if (ore >= metal)
        {
            keys.Add("metal");
            values.Add(metal * (1f + Convert.ToInt32(DataStore.Instance.Wonder["metal"]) / 10f));
            
            keys.Add("ore");
            values.Add(-metal);
        }
        else
        {
            keys.Add("metal");
            values.Add(ore * (1f + Convert.ToInt32(DataStore.Instance.Wonder["metal"]) / 10f));
            
            keys.Add("ore");
            values.Add(-ore);
        }

        // 虔诚值
        keys.Add("piety");
        // Writing doubles cleric efficiency when it equals 1. The secrets term 1 - 100/(graveyards
        // + 100) is 0 with no graveyards and 0.5 at 100, so that factor stays below 2.
        var piety =
            (float)DataStore.Instance.Population["clerics"] *
            (DataStore.Instance.Efficiency["clerics"] * (1 + DataStore.Instance.Upgrades["writing"])) *
            (1 + DataStore.Instance.Upgrades["secrets"] * (1 - 100f / (DataStore.Instance.Buildings["graveyard"] + 100))) *
            DataStore.Instance.Efficiency["happiness"] *
            (1f + Convert.ToInt32(DataStore.Instance.Wonder["piety"]) / 10f);
        values.Add(piety);

        DataStore.Instance.ResourceAutoChanged(keys, values);
    }

    /// <summary>
    /// 野兽与敌人来袭
    /// </summary>
    private void Mobs()
    {
        // Mob checks run before the three attack routines in this fixed order.
        FightManager.CheckMobs();
        FightManager.WolvesAttack();
        FightManager.BanditsAttack();
        FightManager.BarbariansAttack();
    }

    private void Trade()
    {
        // The stored value is converted, so the Trade entry need not already be a float.
        var timer = Convert.ToSingle(DataStore.Instance.Trade["timer"]);
        if (timer > 0)
        {
            // While the timer is positive it counts down. At zero or below, the caravan counter is
            // refreshed instead.
            DataStore.Instance.TradeTimerTick();
        }
        else
        {
            // 刷新商队
            DataStore.Instance.UpdateTradeCounter();
        }
    }

    /// <summary>
    /// 袭击
    /// </summary>
    private void Raiding()
    {
        FightManager.Raiding();
    }

    /// <summary>
    /// 埋葬
    /// </summary>
    private void BuryCorpses()
    {
        // Nothing to do unless at least one corpse and one grave exist.
        if (DataStore.Instance.Population["corpses"] < 1 ||
            DataStore.Instance.Population["graves"] < 1) return;

        // Each cleric buries at most one corpse into one grave per tick. For example, 5 clerics
        // with 3 corpses and 10 graves bury 3.
        for (var i = 0; i < DataStore.Instance.Population["clerics"]; i++)
        {
            if (DataStore.Instance.Population["corpses"] >= 1 
                && DataStore.Instance.Population["graves"] >= 1)
            {
                DataStore.Instance.Population["corpses"] -= 1;
                DataStore.Instance.Population["graves"] -= 1;
            }
        }
    }

    /// <summary>
    /// 疾病治疗
    /// </summary>
    private void CureSick()
    {
        var totalSick = DataStore.Instance.Population["totalsick"];
        var apothecary = DataStore.Instance.Population["apothecaries"];
        var cats = DataStore.Instance.Population["cats"];
        // Cats count as curers only while the companion upgrade is nonzero, because they are
        // multiplied by it.
        var numOfCurer = apothecary + cats * DataStore.Instance.Upgrades["companion"];
        
        if (totalSick > 0 && numOfCurer > 0)
        {
            for (var i = 0; i < numOfCurer; i++)
            {
                var herbs = DataStore.Instance.Resources["herbs"];
                // Each curer adds efficiency × happiness to a counter that keeps fractional
                // progress across ticks. For example, 4 curers at 0.3 add 1.2, which allows one
                // cure and carries 0.2 forward.
                DataStore.Instance.CureCounter += DataStore.Instance.Efficiency["apothecaries"] * DataStore.Instance.Efficiency["happiness"];
                // A cure also needs at least one herb on hand.
                if (DataStore.Instance.CureCounter >= 1 && herbs >= 1)
                {
                    DataStore.Instance.CureCounter -= 1;
                    DataStore.Instance.Cure();
                }
            }
        }
    }

    /// <summary>
    /// 瘟疫
    /// </summary>
    private void Plague()
    {
        // Plague can only start while at least one whole corpse lies unburied.
        if (Mathf.FloorToInt(DataStore.Instance.Population["corpses"]) <= 0)
            return;
        
        // A roll scaled to 50, or to 100 with the feast upgrade at 1, gives an outbreak chance of
        // about 1 in 50 or 1 in 100 per tick.
        var number = UnityEngine.Random.Range(0f, 1f) * (50 + DataStore.Instance.Upgrades["feast"] * 50f);
        if (number < 1)
        {
            // Infects a random share of up to one percent of the population. For example, 1000
            // people with a roll of 0.45 gives 4.
            var total = Mathf.FloorToInt(DataStore.Instance.Population["current"] / 100f * UnityEngine.Random.Range(0f, 1f));
            if (total > 0)
            {
                // The logged figure is the count Plague returns, not the requested total.
                var amount = DataStore.Instance.Plague(total);
                GameLog(string.Format("{0}{1}", amount, LocalizedText.Texts["sick"]));
                PanelSwitcher.ShowHint(PanelType.Population);
            }
        }
    }

    /// <summary>
    /// 村落升级
    /// </summary>
    private void Throne()
    {
        // For example, a counter of 250 adds 2 temples. Resetting the counter to 0 discards the
        // remaining 50.
        if (DataStore.Instance.ThroneCounter >= 100)
        {
            // 每到一定数值，新增相应数量的神庙
            DataStore.Instance.NewBuilding("temple", Mathf.FloorToInt(DataStore.Instance.ThroneCounter / 100));
            DataStore.Instance.ThroneCounter = 0;
        }
    }
    
    /// <summary>
    /// 建造奇迹
    /// </summary>
    private void Wonder()
    {
        DataStore.Instance.BuildWonder();
    }

    /// <summary>
    /// 每游戏秒刷新子府
    /// </summary>
    private void UpdateHumanTimer()
    {
        // 无子府在工作中
        if (DataStore.Instance.HumanTimer.Count == 0)
        {
            return;
        }

        DataStore.Instance.HumanCounter++;
        // A timer advances one unit each TimePerUnit seconds; HumanCounter keeps the seconds left
        // over.
        var timeTick = DataStore.Instance.HumanCounter / (float)DataStore.Instance.TimePerUnit;
        if (timeTick >= 1)
        {
            // With TimePerUnit 3, the counter goes 1, 2, 3. On the third second one unit passes
            // and the counter returns to 0.
            var tick = Mathf.FloorToInt(timeTick);
            DataStore.Instance.HumanCounter -= tick * DataStore.Instance.TimePerUnit;

            DataStore.Instance.HumanTimerUpdate(tick);
        }
    }
    
    /// <summary>
    /// 每游戏秒刷新建筑
    /// </summary>
    private void UpdateBuildingTimer()
    {
        // Iterates over a copy so BuildingTimerUpdate can change the real timer dictionary without
        // breaking this enumeration.
        var timerDict = new Dictionary<string, Dictionary<string,int>>(DataStore.Instance.BuildingTimer);
        if (timerDict.Count == 0) return;
        
        foreach (var kvp in timerDict)
        {
            // Each building has its own leftover-seconds counter. BuildingCounter must contain
            // every key present in BuildingTimer.
            DataStore.Instance.BuildingCounter[kvp.Key]++;
            var timeTick = DataStore.Instance.BuildingCounter[kvp.Key] / (float)DataStore.Instance.TimePerUnit;
            if (timeTick >= 1)
            {
                var tick = Mathf.FloorToInt(timeTick);
                DataStore.Instance.BuildingCounter[kvp.Key] -= tick * DataStore.Instance.TimePerUnit;

                DataStore.Instance.BuildingTimerUpdate(kvp.Key, tick);
            }
        }
    }

    /// <summary>
    /// 每游戏秒刷新升级
    /// </summary>
    private void UpdateUpgradeTimer()
    {
        // Upgrades are not divided by TimePerUnit: each one advances by exactly 1 per tick. The
        // copy protects the loop against changes made by the update.
        var timerDict = new Dictionary<string, int>(DataStore.Instance.UpgradeTimer);
        foreach (var kvp in timerDict)
        {
            DataStore.Instance.UpgradeTimerUpdate(kvp.Key, 1);
        }
    }

    /// <summary>
    /// 手动工作产出
    /// </summary>
    public static void Increse(Vector2 clickPos)
    {
        // Each click is counted and announced before any resources are granted.
        DataStore.Instance.Clicks++;
        YJTopicManager.Instance.Publish("onprogressupdated", null);

        var keys = new List<string>{ "food", "stone", "wood" };
        var sb = new System.Text.StringBuilder();
        for (var i = 0; i < keys.Count; i++)
        {
            // At or above the cap the amount is 0, but the special roll, the "+0" text and the
            // floating unit still happen for that resource.
            var amount = CalculateIncrement(keys[i]);
            DataStore.Instance.ResourceClickChanged(new List<string> {keys[i]}, new List<float> {amount});
                
            SpecialChanges(keys[i]);
            
            sb.AppendFormat("{0}+{1} ", LocalizedText.Texts[keys[i]], amount);
            
            ResourceExpression.SpawnUnit(keys[i], amount);
        }
        
        // The handler receives all three "+amount" entries joined in one string.
        Instance.ResourceClickIncrease.Invoke(sb.ToString(), clickPos);
    }
    
    /// <summary>
    /// 获得皮货、草药、矿石等特别产出
    /// </summary>
    /// <param name="key"></param>
    private static void SpecialChanges(string key)
    {
        // One roll per call. Only the branch matching the key can use it.
        var n = UnityEngine.Random.Range(0, 1f);
        
        if (key == "food")
        {
            if (n < DataStore.Instance.ResourceSpecialChance[key])
            {
                // Guilds add 5 per level. For example, an increment of 2.9 truncates to 2, and
                // guilds at 1 give 7 skins.
                var skin = (int)DataStore.Instance.ResourceIncrement[key] + 5 * DataStore.Instance.Upgrades["guilds"];
                DataStore.Instance.ResourceManualChanged(new List<string>{"skins"}, new List<float>{skin});
                GameLog(LocalizedText.Texts["foundskins"]);
            }
        }

        if (key == "wood")
        {
            if (n < DataStore.Instance.ResourceSpecialChance[key])
            {
                var herb = (int)DataStore.Instance.ResourceIncrement[key] + 5 * DataStore.Instance.Upgrades["guilds"];
                DataStore.Instance.ResourceManualChanged(new List<string>{"herbs"}, new List<float>{herb});
                GameLog(LocalizedText.Texts["foundherbs"]);
            }
        }

        if (key == "stone")
        {
            if (n < DataStore.Instance.ResourceSpecialChance[key])
            {
                var ore = (int)DataStore.Instance.ResourceIncrement[key] + 5 * DataStore.Instance.Upgrades["guilds"];
                DataStore.Instance.ResourceManualChanged(new List<string>{"ore"}, new List<float>{ore});
                GameLog(LocalizedText.Texts["foundore"]);
            }
        }
    }

    private static int CalculateIncrement(string key)
    {
        // Any stock at or above its cap earns nothing from a click.
        if (DataStore.Instance.Resources[key] >= DataStore.Instance.ResourcesCap[key])
            return 0;
				
        var increment = (int)DataStore.Instance.ResourceIncrement[key];
        // Flat bonuses of 5, 10 and 30 are scaled by each upgrade's stored level.
        increment += 5 * DataStore.Instance.Upgrades["civilservice"];
        increment += 10 * DataStore.Instance.Upgrades["crazyclick"];
        increment += 30 * DataStore.Instance.Upgrades["feudalism"];
        // Adds one per 100 unemployed, rounded up and capped at 25. For example, 250 unemployed
        // gives ceil(2.5) = 3.
        increment += DataStore.Instance.Upgrades["serfs"] * Mathf.Min(25,Mathf.CeilToInt((float)DataStore.Instance.Population["unemployed"] / 100f));
        // Adds one per 50 soldiers across the four kinds, rounded up and capped at 25. For
        // example, 1300 soldiers would give 26, capped to 25.
        increment += DataStore.Instance.Upgrades["nationalism"] * Mathf.Min(25, Mathf.CeilToInt(((float)DataStore.Instance.Soldiers["melee"] + (float)DataStore.Instance.Soldiers["range"] + (float)DataStore.Instance.Soldiers["fly"] + (float)DataStore.Instance.Soldiers["angle"]) / 50f));
        return increment;
    }
    
    /// <summary>
    /// 计算离线产出
    /// </summary>
    private void OfflineResources()
    {
        var offlineTime = OfflineManager.Instance.OfflineTime;
        if (offlineTime < 1) return;

        // The replay is capped at 1000 steps. When offline time is 1000 seconds or more, each step
        // is scaled by offlineTime/1000, so 5000 seconds gives 1000 steps of 5 × OfflineEfficiency
        // each.
        var efficient = (float)DataStore.Instance.OfflineEfficiency;
        var maxSteps = 1000;
        efficient *= ((float)offlineTime / maxSteps);
        // Shorter absences use one step per second at plain OfflineEfficiency.
        if (offlineTime < maxSteps)
        {
            maxSteps = offlineTime;
            efficient = (float)DataStore.Instance.OfflineEfficiency;
        }
        // totals sums every step for the log. keyValuePairs holds one step's changes and is
        // applied at the end of that step.
        var totals = new Dictionary<string, float>();
        for (int i = 0; i < maxSteps; i++)
        {
            // keys && values for update here
            var keyValuePairs = new Dictionary<string, float>();

            var food = (float)DataStore.Instance.NetResources["food"] * efficient;
            AppendResource(ref keyValuePairs, "food", food);
            AppendResource(ref totals, "food", food);
            
            if (DataStore.Instance.Upgrades["skinning"] == 1 && DataStore.Instance.Population["farmers"] > 0)
            {
                var n = UnityEngine.Random.Range(0.0f, 1.0f);
                // The by-product chance is scaled by OfflineEfficiency only. The amount found is
                // then scaled by the full step factor.
                if (n < DataStore.Instance.ResourceSpecialChance["food"] * (float) DataStore.Instance.OfflineEfficiency)
                {
                    var extra = 0f;
                    if (DataStore.Instance.Upgrades["butchering"] == 1)
                    {
                        extra = DataStore.Instance.Population["farmers"] / 15f;
                    }
                    var skin = ((int)DataStore.Instance.ResourceIncrement["food"] + extra) ;
                    skin *= 1f + Convert.ToInt32(DataStore.Instance.Wonder["skins"]) / 10f;
                    skin *= efficient;

                    AppendResource(ref keyValuePairs, "skins", skin);
                    AppendResource(ref totals, "skins", skin);
                }
            }

            var wood = (float)DataStore.Instance.NetResources["wood"] * efficient;
            AppendResource(ref keyValuePairs, "wood", wood);
            AppendResource(ref totals, "wood", wood);
            if (DataStore.Instance.Upgrades["harvesting"] == 1 && DataStore.Instance.Population["woodcutters"] > 0)
            {
                var n = UnityEngine.Random.Range(0.0f, 1.0f);
                if (n < DataStore.Instance.ResourceSpecialChance["wood"] * (float) DataStore.Instance.OfflineEfficiency)
                {
                    var extra = 0f;
                    if (DataStore.Instance.Upgrades["gardening"] == 1)
                    {
                        extra = DataStore.Instance.Population["woodcutters"] / 5f;
                    }
                    var herb = (int)DataStore.Instance.ResourceIncrement["wood"] + extra;
                    herb *= 1f + Convert.ToInt32(DataStore.Instance.Wonder["herbs"]) / 10f;
                    herb *= efficient;

                    AppendResource(ref keyValuePairs, "herbs", herb);
                    AppendResource(ref totals, "herbs", herb);
                }
            }

            var stone = (float)DataStore.Instance.NetResources["stone"] * efficient;
            AppendResource(ref keyValuePairs, "stone", stone);
            AppendResource(ref totals, "stone", stone);
            if (DataStore.Instance.Upgrades["prospecting"] == 1 && DataStore.Instance.Population["miners"] > 0)
            {
                var n = UnityEngine.Random.Range(0.0f, 1.0f);
                if (n < DataStore.Instance.ResourceSpecialChance["stone"] * (float) DataStore.Instance.OfflineEfficiency)
                {
                    var extra = 0f;
                    if (DataStore.Instance.Upgrades["extraction"] == 1)
                    {
                        extra = DataStore.Instance.Population["miners"] / 5f;
                    }
                    var ore = (int)DataStore.Instance.ResourceIncrement["stone"] + extra;
                    ore *= 1f + Convert.ToInt32(DataStore.Instance.Wonder["ore"]) / 10f;
                    ore *= efficient;

                    AppendResource(ref keyValuePairs, "ore", ore);
                    AppendResource(ref totals, "ore", ore);
                }
            }
            
            // 皮货变皮革，需要制皮工，皮货不足则无皮革产出
            var skins = DataStore.Instance.Resources["skins"];
            var leather =
                (float)DataStore.Instance.Population["tanners"] *
                DataStore.Instance.Efficiency["tanners"] *
                DataStore.Instance.Efficiency["happiness"] *
                efficient;
            if (skins >= leather)
            {
                var ps = leather * (1f + Convert.ToInt32(DataStore.Instance.Wonder["leather"]) / 10f);
                AppendResource(ref keyValuePairs, "leather", ps);
                AppendResource(ref keyValuePairs, "skins", -leather);
                AppendResource(ref totals, "leather", ps);
                AppendResource(ref totals, "skins", -leather);
            }
            else
            {
                var p = skins * (1f + Convert.ToInt32(DataStore.Instance.Wonder["leather"]) / 10f);
                AppendResource(ref keyValuePairs, "leather", p);
                AppendResource(ref keyValuePairs, "skins", -skins);
                AppendResource(ref totals, "leather", p);
                AppendResource(ref totals, "skins", -skins);
            }

            // 矿石变金属，需要冶金者，矿石不足则无金属产出
            var ore1 = DataStore.Instance.Resources["ore"];
            var metal =
                (float)DataStore.Instance.Population["blacksmiths"] *
                DataStore.Instance.Efficiency["blacksmiths"] *
                DataStore.Instance.Efficiency["happiness"] *
                efficient;
            if (ore1 >= metal)
            {
                var ps = metal * (1f + Convert.ToInt32(DataStore.Instance.Wonder["metal"]) / 10f);
                AppendResource(ref keyValuePairs, "metal", ps);
                AppendResource(ref keyValuePairs, "ore", -metal);
                AppendResource(ref totals, "metal", ps);
                AppendResource(ref totals, "ore", -metal);
            }
            else
            {
                var p = ore1 * (1f + Convert.ToInt32(DataStore.Instance.Wonder["metal"]) / 10f);
                AppendResource(ref keyValuePairs, "metal", p);
                AppendResource(ref keyValuePairs, "ore", -ore1);
                AppendResource(ref totals, "metal", p);
                AppendResource(ref totals, "ore", -ore1);
            }

            var piety =
                (float)DataStore.Instance.Population["clerics"] *
                (DataStore.Instance.Efficiency["clerics"] * (1 + DataStore.Instance.Upgrades["writing"])) *
                (1 + DataStore.Instance.Upgrades["secrets"] * (1 - 100f / (DataStore.Instance.Buildings["graveyard"] + 100))) *
                DataStore.Instance.Efficiency["happiness"] *
                (1f + Convert.ToInt32(DataStore.Instance.Wonder["piety"]) / 10f) *
                efficient;
            AppendResource(ref keyValuePairs, "piety", piety);
            AppendResource(ref totals, "piety", piety);

            var keys = new List<string>();
            var values = new List<float>();
            foreach (var kvp in keyValuePairs)
            {
                keys.Add(kvp.Key);
                values.Add(kvp.Value);
            }
            // Each step's changes are applied before the next step reads stocks again.
            DataStore.Instance.ResourceAutoChanged(keys, values);
        }

        // The offline duration is logged before the per-resource lines.
        GameLog(string.Format("{0}{1}", LocalizedText.Texts["offlinetime"],
            TimeWrapper.FormatTimeString(offlineTime)));

        foreach (var kvp in totals)
        {
            // Resources with no net change are not logged.
            if (kvp.Value == 0) continue;
            // Positive totals round up and get a "+" before the number. Negative totals round down
            // and carry their own sign, so 12.2 shows as +13 and -4.3 as -5.
            GameLog(string.Format("{0}{1} {3}{2}",
                LocalizedText.Texts["offlineresources"],
                LocalizedText.Texts[kvp.Key],
                kvp.Value > 0 ? Mathf.CeilToInt(kvp.Value) : Mathf.FloorToInt(kvp.Value),
                kvp.Value > 0 ? "+" : string.Empty));
        }
    }

    /// <summary>
    /// Moves every running timer forward by the whole offline span in one jump and adds the span to
    /// the Offline total.
    /// </summary>
    private void OfflineTimer()
    {
        var offlineTime = OfflineManager.Instance.OfflineTime;
        if (offlineTime < 1) return;
        
        OfflineHumanTimer(offlineTime);
        OfflineBuildingTimer(offlineTime);
        OfflineUpgradeTimer(offlineTime);

        DataStore.Instance.Offline += offlineTime;
    }

    private void OfflineUpgradeTimer(double seconds)
    {
        var timerDict = new Dictionary<string, int>(DataStore.Instance.UpgradeTimer);
        foreach (var kvp in timerDict)
        {
            // Each upgrade timer moves forward by all offline seconds at once. The int cast drops
            // any fraction.
            DataStore.Instance.UpgradeTimerUpdate(kvp.Key, (int) seconds);
        }
    }

    private void OfflineBuildingTimer(double seconds)
    {
        var timerDict = new Dictionary<string, Dictionary<string,int>>(DataStore.Instance.BuildingTimer);
        if (timerDict.Count == 0) return;
        
        foreach (var kvp in timerDict)
        {
            // For example, with TimePerUnit 60, a counter of 10 and 125 offline seconds, the
            // counter becomes 135. That passes 2 units and leaves 15.
            DataStore.Instance.BuildingCounter[kvp.Key] += (int)seconds;
            var timeTick = DataStore.Instance.BuildingCounter[kvp.Key] / (float)DataStore.Instance.TimePerUnit;
            if (timeTick >= 1)
            {
                var tick = Mathf.FloorToInt(timeTick);
                DataStore.Instance.BuildingCounter[kvp.Key] -= tick * DataStore.Instance.TimePerUnit;

                DataStore.Instance.BuildingTimerUpdate(kvp.Key, tick);
            }
        }
    }

    private void OfflineHumanTimer(double seconds)
    {
        if (DataStore.Instance.HumanTimer.Count == 0)
        {
            return;
        }

        // Works like the online human timer, but all offline seconds are added to the leftover
        // counter in one step.
        DataStore.Instance.HumanCounter += (int)seconds;
        var timeTick = DataStore.Instance.HumanCounter / (float)DataStore.Instance.TimePerUnit;
        if (timeTick >= 1)
        {
            var tick = Mathf.FloorToInt(timeTick);
            DataStore.Instance.HumanCounter -= tick * DataStore.Instance.TimePerUnit;

            DataStore.Instance.HumanTimerUpdate(tick);
        }
    }

    private void AppendResource(ref Dictionary<string, float> total, string key, float value)
    {
        // Adds to an existing entry or creates it, so repeated keys within one step accumulate.
        if (total.ContainsKey(key))
        {
            total[key] += value;
        }
        else
        {
            total.Add(key, value);
        }
    }

    private void OnSpeedHackDetected()
    {
        speedHackDetected = true;
    }
    
    private void OnSpeedHackDetectedCallback(bool arg1, object arg2)
    {
        // Any answer from the speed-hack dialog closes the game. Both arguments are ignored.
        Application.Quit();
    }
    
    public static void GameLog(string str)
    {
        // The oldest entry is removed only when the count is already above 50, so the list holds
        // at most 51 entries.
        if (Instance.LogStrings.Count > 50)
        {
            Instance.LogStrings.RemoveAt(0);
        }
        // The bullet prefix and trailing newline let LogString join entries without separators.
        Instance.LogStrings.Add(string.Format("· {0}\n", str));

        LogBar.Log(str);
        LogPanel.Log();
    }
    
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Stops ticking while in the background, then saves the state and sends the timestamp.
            greenlight = false;
            // 需要在后台停止游戏
            DataStore.Instance.SaveData(false);
            ClansNetwork.SetLastTickTime();
        }
        else
        {
            // On resume, ticking stays off until the offline time has been fetched again and
            // applied.
            GetOfflineTime();
        }
    }
}
