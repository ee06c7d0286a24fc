/*
 * Shows a short-lived text popup where the screen was clicked. The static ShowText forwards to the
 * single instance, which spawns a pooled "ResourceIncrement" object at the click's world point and
 * despawns it after half a second.
 */
using UnityEngine;
using PathologicalGames;

public class IncrementTextMaster : MonoBehaviour
{
    public static IncrementTextMaster Instance;

    public Camera UiCamera;

    SpawnPool pool;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The pool is fetched in Start, so spawning depends on Start having run.
        pool = PoolManager.Pools["increment-text"];
    }

    public static void ShowText(string increment, Vector2 clickPos)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.SpawnTextFromPool(increment, clickPos);
    }

    void SpawnTextFromPool(string increment, Vector2 clickPos)
    {
        var go = pool.Spawn("ResourceIncrement", GetClickWorldPos(clickPos), Quaternion.identity);
        go.GetComponentInChildren<UnityEngine.UI.Text>().text = increment;

        pool.Despawn(go, 0.5f);
    }

    Vector3 GetClickWorldPos(Vector2 clickPos)
    {
        Vector3 worldPostion = new Vector3();

        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, clickPos, UiCamera, out worldPostion);

        return worldPostion;
    }
}
