/*
 * Spawns "building" objects from the "soldier-units" pool and returns them to it, through static
 * calls on the instance stored in Awake. The pool is looked up in Start, so calls made before
 * then, or with no instance, do nothing.
 */
using PathologicalGames;
using UnityEngine;

public class BuildingExpression : MonoBehaviour
{
    public static BuildingExpression Instance;

    SpawnPool pool;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        pool = PoolManager.Pools["soldier-units"];
    }

    public static void SpawnBuilding(string key, int count)
    {
        if (Instance == null || Instance.pool == null)
            return;

        try
        {
            // At most 20 buildings are spawned per call, and a count of zero or less spawns none.
            if (count > 20)
                count = 20;
            for (int i = 0; i < count; i++)
            {
                var unit = Instance.pool.Spawn("building");
                if (unit != null)
                {
                    unit.GetComponent<BuildingUnit>().Init(key);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarningFormat("Building expression ex {0}", ex);
        }
    }

    public static void DespawnUnit(Transform tr)
    {
        if (Instance == null || Instance.pool == null)
            return;
        Instance.pool.Despawn(tr);
    }
}
