using UnityEngine;
using PathologicalGames;

public class HumanExpression : MonoBehaviour {

	public static HumanExpression Instance;

	SpawnPool pool;
	void Awake() {
		HumanExpression.Instance = this;
	}

	void Start() {
		pool = PoolManager.Pools["soldier-units"];
	}

	public static void SpawnHuman(int count) {
		if (HumanExpression.Instance == null || HumanExpression.Instance.pool == null) {
			return;
		}

		// An exception stops the remaining spawns and is logged, not passed to the caller.
		try {
			// At most twenty humans spawn per call; any extra count is dropped.
			if (count > 20) {
				count = 20;
			}
			for (int i = 0; i < count; i++) {
				// Remember that the name of the prefab should be the first parameter of the Spawn method
				Transform unit = HumanExpression.Instance.pool.Spawn("human");
				// Remember returned value is the transform, unless you specify a component
				if (unit != null) {
					unit.GetComponent<HumanUnit> ().Init ();
				}
			}
		} catch(System.Exception e) {
			Debug.LogWarningFormat ("Human expression ex {0}", e.ToString ());
		}
	}

	public static void DespawnUnit(Transform tr) {
		if (HumanExpression.Instance == null || HumanExpression.Instance.pool == null) {
			return;
		}
		// Despawned units go back under the pool object, leaving the plain they were parented to.
		HumanExpression.Instance.pool.Despawn (tr, HumanExpression.Instance.pool.gameObject.transform);
	}
}
