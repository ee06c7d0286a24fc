/*
 * A singleton switches the main panels. It maps each PanelType to a static Show callback and to
 * its registered PanelButton. ShowPanel re-enables every button, hides all panels, and disables
 * the chosen button. When entering or leaving Production it flips the scene and background
 * animators and delays the panel's Show by 0.125 seconds. It then updates TopPanel. previousType
 * records the open panel and starts as Production.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelSwitcher : MonoBehaviour {

    public static PanelSwitcher Instance;

    public Animator SceneAnimator, BackgroundAnimator;
    public List<PanelButton> PanelButtons;

    private Dictionary<PanelType, PanelButton> panelButtons;
    private Dictionary<PanelType, System.Action> switchCallbacks;
    private PanelType previousType;
    private Transform holder;
    void Awake () {
        Instance = this;
        switchCallbacks = new Dictionary<PanelType, System.Action>
        {
            {PanelType.Production, ProductionPanel.Show},
            {PanelType.Population, PopulationPanel.Show},
            {PanelType.Building, BuildingPanel.Show},
            {PanelType.Upgrade, UpgradePanel.Show},
            {PanelType.Deity, DeityPanel.Show},
            {PanelType.Conquest, ConquestPanel.Show},
            {PanelType.Trade, TradePanel.Show},
            {PanelType.Help, HelpPanel.Show},
            {PanelType.Clans, ClansPanel.Show},
            {PanelType.Achievements, AchievementsPanel.Show},
            {PanelType.Rank, RankPanel.Show},
        };
        // Dictionary.Add throws if two listed buttons share a Type.
        panelButtons = new Dictionary<PanelType, PanelButton>();
        foreach(var button in PanelButtons)
        {
            panelButtons.Add(button.Type, button);
        }
        // This matches PanelButton disabling the Production button at Start.
        previousType = PanelType.Production;
        holder = transform.Find("Hoder");
    }

    public void ShowPanel(PanelType type, PanelButton button)
    {
        // Reselecting the open panel is ignored.
        if(previousType == type) {return;}
        if(button == null)
        {
            // Callers from code may pass null. An unregistered type throws KeyNotFoundException
            // here.
            button = panelButtons[type];
        }
        HideAll();

        // HideAll enabled every button first, so only the chosen one ends up disabled.
        button.Disable();
        if(type == PanelType.Production)
        {
            HideBackground();
        }
        else
        {
            if(previousType == PanelType.Production)
            {
                ShowBackground();
            }
        }
        
        // Example: Production to Building gives true, so the show is delayed. Building to Trade
        // gives false, so it shows immediately.
        bool isTransformedFromProductionPanel = type == PanelType.Production || previousType == PanelType.Production;
        previousType = type;
        if(isTransformedFromProductionPanel)
        {
            // The lambda captures type, so the delayed call still opens the requested panel even
            // if previousType changes meanwhile.
            YJScheduleManager.Instance.RunAfterTime(0.125f, (o)=>{ switchCallbacks[type](); }, null);
        }
        else
        {
            switchCallbacks[type]();
        }
        // TopPanel switches at once, even when the panel's Show is delayed.
        TopPanel.Instance.ShowPanel(type);
        
    }
    /// <summary>
    /// Sets Hide on the scene and Show on the background to true. HideBackground sets both back to
    /// false.
    /// </summary>
    private void ShowBackground()
    {
        SceneAnimator.SetBool("AnimOn", true);
        BackgroundAnimator.SetBool("AnimOn", true);
        SceneAnimator.SetBool("Hide", true);
        BackgroundAnimator.SetBool("Show", true);
    }
    private void HideBackground()
    {
        SceneAnimator.SetBool("AnimOn", true);
        BackgroundAnimator.SetBool("AnimOn", true);
        SceneAnimator.SetBool("Hide", false);
        BackgroundAnimator.SetBool("Show", false);
    }
    private void HideAll()
    {
        for(int i = 0;i < PanelButtons.Count; i++)
        {
            PanelButtons[i].Enable();
        }
        ProductionPanel.Hide();
        PopulationPanel.Hide();
        BuildingPanel.Hide();
        UpgradePanel.Hide();
        DeityPanel.Hide();
        ConquestPanel.Hide();
        TradePanel.Hide();
        HelpPanel.Hide();
        ClansPanel.Hide();
        AchievementsPanel.Hide();
        RankPanel.Hide();
        
    }
    public static void ShowHint(PanelType type)
    {
        // Calls before Awake, or for types without a button, are silently ignored.
        if(Instance == null) {return;}
        if(!Instance.panelButtons.ContainsKey(type)){return;}
        Instance.panelButtons[type].ShowHint();
    }
    public static void HideHint(PanelType type)
    {
        if(Instance == null) {return;}
        if(!Instance.panelButtons.ContainsKey(type)){return;}
        Instance.panelButtons[type].HideHint();
    }
    public Transform GetButtonTr(PanelType type)
    {
        // Throws for a type that has no registered button.
        return panelButtons[type].transform;
    }
    public Transform GetHolder()
    {
        return holder;
    }
}
