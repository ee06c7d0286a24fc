/*
 * Makes itself the engine singleton on Awake, creates each listed manager as a child object named
 * after its type, and keeps the screen awake.
 */
using UnityEngine;


public class YJEngine : MonoBehaviour {

    public static YJEngine Instance { get; private set; }

    void Awake()
    {
        Instance = this;

        InitManagers();

        Screen.sleepTimeout = -1;
    }

    T AddManager<T>() where T : YJManager
    {
        GameObject managerObj = new GameObject(typeof(T).Name);
        managerObj.transform.parent = this.transform;
        // AddComponent runs the manager's Awake at once, so managers added earlier already hold
        // their Instance when later ones start.
        return managerObj.AddComponent<T>();
    }

    private void InitManagers()
    {
        AddManager<YJLogManager>();
        AddManager<YJSaveManager>();
        AddManager<YJAssetManager>();
        AddManager<YJAudioManager>();
        AddManager<YJEffectManager>();
        AddManager<YJPoolManager>();
        AddManager<YJScheduleManager>();
        AddManager<YJTimeManager>();
        AddManager<YJTopicManager>();
        AddManager<YJUIManager>();
        AddManager<YJUIEventManager>();
        AddManager<YJNetManager>();
        AddManager<YJDataManager>();
    }

}
