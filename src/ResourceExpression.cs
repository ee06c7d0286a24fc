/*
 * Static spawn and despawn for resource sprites taken from the shared "soldier-units" pool. Calls
 * are ignored until Awake has set Instance and Start has fetched the pool.
 */
using UnityEngine;
using PathologicalGames;

public class ResourceExpression : MonoBehaviour {

	public static ResourceExpression Instance;

	SpawnPool pool;

	void Awake() {
		ResourceExpression.Instance = this;
	}

	void Start() {
		pool = PoolManager.Pools["soldier-units"];
	}

	public static void DespawnUnit(Transform tr) {
		if (ResourceExpression.Instance == null || ResourceExpression.Instance.pool == null) {
			return;
		}
		// The pool's own transform is passed because ResourceUnit has reparented the sprite under
		// the plain.
		ResourceExpression.Instance.pool.Despawn (tr, ResourceExpression.Instance.pool.gameObject.transform);
	}

	public static void SpawnUnit(string key, int amount) {
		if (ResourceExpression.Instance == null || ResourceExpression.Instance.pool == null) {
			return;
		}
		// Exceptions from spawning or from Init are logged as warnings, not thrown.
		try {
			// Any positive amount spawns exactly one sprite, whatever its size; zero or less
			// spawns none.
			if (amount > 0) {
				Transform unit = ResourceExpression.Instance.pool.Spawn("resources");
				if (unit != null) {
					unit.GetComponent<ResourceUnit> ().Init (key);
				}
			}
		}catch(System.Exception e) {
			Debug.LogWarningFormat ("Resource expression ex {0}", e.ToString ());
		}
	}
}
