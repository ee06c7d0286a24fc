/*
 * A singleton arranges the top bar for each panel type. ShowPanel hides every transform in
 * AllTransforms, sets the background height and the enemy area's Y from per-type tables, then
 * activates the group mapped to that type. Clans, Achievements and Rank reuse the Conquest and
 * Production groups. Awake shows Production first, matching PanelSwitcher's starting panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TopPanel : MonoBehaviour {

    public static TopPanel Instance;

    /// <summary>
    /// Must contain every transform in the groups below. A member missing from it stays active
    /// after switching away.
    /// </summary>
    public Transform[] AllTransforms;
    public Transform[] ProductionTransforms;
    public Transform[] PopulationTransforms;
    public Transform[] BuildingTransforms;
    public Transform[] UpgradeTransforms;
    public Transform[] DietyTransforms;
    public Transform[] ConquestTransforms;
    public Transform[] TradeTransforms;
    public Transform[] HelpTransforms;

    public RectTransform Background;
    public RectTransform Enemy;

    private Dictionary<PanelType, System.Action> switchCallbacks;
    private Dictionary<PanelType, float> backgroundHeight;
    private Dictionary<PanelType, float> enemyAreaY;

    void Awake()
    {
        Instance = this;
        switchCallbacks = new Dictionary<PanelType, System.Action>
        {
            {PanelType.Production, () => ShowTransforms(ProductionTransforms)},
            {PanelType.Population, () => ShowTransforms(PopulationTransforms)},
            {PanelType.Building, () => ShowTransforms(BuildingTransforms)},
            {PanelType.Upgrade, () => ShowTransforms(UpgradeTransforms)},
            {PanelType.Deity, () => ShowTransforms(DietyTransforms)},
            {PanelType.Conquest, () => ShowTransforms(ConquestTransforms)},
            {PanelType.Trade, () => ShowTransforms(TradeTransforms)},
            {PanelType.Help, () => ShowTransforms(HelpTransforms)},
            
            {PanelType.Clans, () => ShowTransforms(ConquestTransforms)},
            {PanelType.Achievements, () => ShowTransforms(ProductionTransforms)},
            {PanelType.Rank, () => ShowTransforms(ProductionTransforms)},
        };
        // Background height per type. Only the height changes, and the width is kept.
        backgroundHeight = new Dictionary<PanelType, float>
        {
            {PanelType.Production, 237.5f},
            {PanelType.Population, 333.5f},
            {PanelType.Building, 285.5f},
            {PanelType.Upgrade, 237.5f},
            {PanelType.Deity, 237.5f},
            {PanelType.Conquest, 285.5f},
            {PanelType.Trade, 237.5f},
            {PanelType.Help, 237.5f},
            {PanelType.Clans, 285.5f},
            {PanelType.Achievements, 237.5f},
            {PanelType.Rank, 237.5f},
        };
        // Enemy area Y position per type. Its X is kept.
        enemyAreaY = new Dictionary<PanelType, float>
        {
            {PanelType.Production, -180},
            {PanelType.Population, -225},
            {PanelType.Building, -200},
            {PanelType.Upgrade, -180},
            {PanelType.Deity, -180},
            {PanelType.Conquest, -200},
            {PanelType.Trade, -180},
            {PanelType.Help, -180},
            {PanelType.Clans, -200},
            {PanelType.Achievements, -180},
            {PanelType.Rank, -180},
        };
        // Runs in Awake, so the serialized arrays and both RectTransforms must already be
        // assigned.
        ShowPanel(PanelType.Production);
    }
    public void ShowPanel(PanelType type)
    {
        //First hide all, then determined whether to show based on the type;
        for(int i = 0;i < AllTransforms.Length; i++)
        {
            AllTransforms[i].gameObject.SetActive(false);
        }
        // For example, Population sets the height to 333.5 while keeping the current width.
        Background.sizeDelta = new Vector2(Background.sizeDelta.x, backgroundHeight[type]);
        Enemy.anchoredPosition = new Vector2(Enemy.anchoredPosition.x, enemyAreaY[type]);
        // Activation runs after the hide step, so only the chosen group stays visible. Any type
        // missing from these tables throws KeyNotFoundException.
        switchCallbacks[type]();
    }
    private void ShowTransforms(Transform[] trs)
    {
        for(int i = 0;i < trs.Length; i++)
        {
            trs[i].gameObject.SetActive(true);
        }
    }

}
