/*
 * Shows or hides a building-panel tab by upgrade. The four building tabs need masonry and the
 * wonder tab needs architecture. The check runs one frame after Start and again on each completed
 * upgrade.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuildingTab : MonoBehaviour
{
    public BuildingTabType Type;

    IEnumerator Start()
    {
        YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineState);
        
        // The first check waits one frame after subscribing.
        yield return null;

        DetermineState(null);
    }

    void OnDestroy()
    {
        // Removes the handler added in Start.
        YJTopicManager.Instance.Unsubscribe("upgradecompleted", DetermineState);
    }

    void DetermineState(object obj)
    {
        // Types not listed here leave the tab's active state unchanged.
        switch (Type) {
            case BuildingTabType.House:
            case BuildingTabType.Warehouse:
            case BuildingTabType.Specialist:
            case BuildingTabType.Conquest:
                HandleHouse();
                break;
            case BuildingTabType.Wonder:
                HandleWonder();
                break;
        } 
    }

    void HandleWonder()
    {
        gameObject.SetActive((int)DataStore.Instance.Upgrades["architecture"] == 1);
    }

    void HandleHouse()
    {
        gameObject.SetActive((int)DataStore.Instance.Upgrades["masonry"] == 1);
    }



}
