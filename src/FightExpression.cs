/*
 * Draws the battle as pooled FightUnit sprites, one set for the player's soldiers and one for the
 * enemy's, sized from DataStore counts. StartSpawnUnits builds both per-type unit lists. Each side
 * gets about ten units, split in proportion to its troop types. UpdateUnits later only removes
 * units as counts fall. LeaveUnits sends them walking off, and each unit comes back through
 * DespawnUnit when it leaves the screen. The static entry points do nothing until Awake has set
 * Instance and Start has fetched the pool. UpdateUnits and LeaveUnits read the dictionaries that
 * StartSpawnUnits creates, so it has to run first.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

public class FightExpression : MonoBehaviour {

	public static FightExpression Instance;
	public Transform FightEffect;

	/// <summary>
	/// Holds the shared "soldier-units" pool, which human and resource sprites also use.
	/// </summary>
	SpawnPool pool;

	/// <summary>
	/// Maps a troop type key to its live units for the player's side; esoldierUnits does the same
	/// for the enemy.
	/// </summary>
	Dictionary<string, List<FightUnit>> soldierUnits;
	Dictionary<string, List<FightUnit>> esoldierUnits;

	void Awake() {
		FightExpression.Instance = this;
	}

	void Start() {

		pool = PoolManager.Pools["soldier-units"];

		// When FightManager reports soldiers on both sides at startup, the fight display is
		// rebuilt without waiting for StartFight.
		CheckUnfinishFight ();
	}

	private void CheckUnfinishFight() {
		if (FightManager.HasESoldier () && FightManager.HasSoldier ()) {
			FightExpression.Instance.StartSpawnUnits ();
		}
	}

	public static void StartFight() {
		if (FightExpression.Instance == null || FightExpression.Instance.pool == null) {
			return;
		}
		FightExpression.Instance.StartSpawnUnits ();
	}

	void StartSpawnUnits() {
		// The fight effect appears two seconds after spawning and is skipped if none is assigned.
		YJScheduleManager.Instance.RunAfterTime (2f, (object o) => {
			if (FightEffect == null) {
				return;
			}
			FightEffect.gameObject.SetActive(true);
		}, null);
		Dictionary<string, ObscuredFloat> game_soldiers = DataStore.Instance.Soldiers;

		float all_soldiers_count = 0;
		foreach (KeyValuePair<string, ObscuredFloat> entry in game_soldiers) {
			all_soldiers_count += entry.Value;
		}

		soldierUnits = new Dictionary<string, List<FightUnit>> ();
		foreach (KeyValuePair<string, ObscuredFloat> entry in game_soldiers) {
			// The side's total is capped at 10, so the units shown are shares of at most ten. For
			// example, melee 30 and range 10 give a total of 40 and a cap of 10. That yields
			// ceil(7.5)=8 and ceil(2.5)=3, and the rounding up can show more than ten. Below ten,
			// each soldier gets one unit, rounded up.
			int each_soldier_count = Mathf.CeilToInt((float)entry.Value / all_soldiers_count * (all_soldiers_count > 10f ? 10f : all_soldiers_count));

			List<FightUnit> units = new List<FightUnit> ();
			for (int i = 0; i < each_soldier_count; i++) {
				FightUnit unit = pool.Spawn ("fightunit").GetComponent<FightUnit> ();
				unit.Init (false, entry.Key);
				units.Add (unit);
			}

			soldierUnits.Add (entry.Key, units);
		}

		Dictionary<string, ObscuredFloat> game_esoldiers = DataStore.Instance.ESoldiers;

		float all_esoldiers_count = 0;
		foreach (KeyValuePair<string, ObscuredFloat> entry in game_esoldiers) {
			all_esoldiers_count += entry.Value;
		}

		esoldierUnits = new Dictionary<string, List<FightUnit>> ();
		foreach (KeyValuePair<string, ObscuredFloat> entry in game_esoldiers) {
			int each_soldier_count = Mathf.CeilToInt((float)entry.Value / all_esoldiers_count * (all_esoldiers_count > 10f ? 10f : all_esoldiers_count));

			List<FightUnit> units = new List<FightUnit> ();
			for (int i = 0; i < each_soldier_count; i++) {
				FightUnit unit = pool.Spawn ("fightunit").GetComponent<FightUnit> ();
				unit.Init (true, entry.Key);
				units.Add (unit);
			}

			esoldierUnits.Add (entry.Key, units);
		}
	}

	/// <summary>
	/// FightUnit calls this once it has walked off the screen after Leave.
	/// </summary>
	public static void DespawnUnit(FightUnit unit) {
		if (FightExpression.Instance == null || FightExpression.Instance.pool == null) {
			return;
		}
		FightExpression.Instance.DespawnFightUnit (unit);
	}

	void DespawnFightUnit(FightUnit unit) {
		pool.Despawn (unit.transform);
	}

	/// <summary>
	/// 士兵损耗更新
	/// </summary>
	public static void FightUnitsUpdate() {
		if (FightExpression.Instance == null || FightExpression.Instance.pool == null) {
			return;
		}
		FightExpression.Instance.UpdateUnits ();
	}

	void UpdateUnits() {
		Dictionary<string, ObscuredFloat> game_soldiers = DataStore.Instance.Soldiers;

		float all_soldiers_count = 0;
		foreach (KeyValuePair<string, ObscuredFloat> entry in game_soldiers) {
			all_soldiers_count += entry.Value;
		}

		// Types that had no list at spawn time are skipped, so new types get no units here.
		foreach (KeyValuePair<string, ObscuredFloat> entry in game_soldiers) {
			if (!soldierUnits.ContainsKey (entry.Key)) {
				continue;
			}
			// With no soldiers left every count is zero, and so are the units shown.
			int eachcount = all_soldiers_count > 0 ? Mathf.CeilToInt((float)entry.Value / all_soldiers_count * (all_soldiers_count > 10f ? 10f : all_soldiers_count)) : 0;
			List<FightUnit> units = soldierUnits [entry.Key];
			int count = units.Count;
			// When the target is not below the current count, left is zero or negative and nothing
			// is removed. Otherwise the oldest units at the front of the list are despawned first.
			int left = count - eachcount;
			for (int i = 0; i < left; i++) {
				FightUnit unit = units [0];
				pool.Despawn (unit.transform);
				units.RemoveAt (0);
			}

			soldierUnits [entry.Key] = units;
		}

		Dictionary<string, ObscuredFloat> game_esoldiers = DataStore.Instance.ESoldiers;

		float all_esoldiers_count = 0;
		foreach (KeyValuePair<string, ObscuredFloat> entry in game_esoldiers) {
			all_esoldiers_count += entry.Value;
		}

		foreach (KeyValuePair<string, ObscuredFloat> entry in game_esoldiers) {
			if (!esoldierUnits.ContainsKey (entry.Key)) {
				continue;
			}
			int eachcount = all_esoldiers_count > 0 ? Mathf.CeilToInt((float)entry.Value / all_esoldiers_count * (all_esoldiers_count > 10f ? 10f : all_esoldiers_count)) : 0;
			List<FightUnit> units = esoldierUnits [entry.Key];
			int count = units.Count;
			int left = count - eachcount;
			for (int i = 0; i < left; i++) {
				FightUnit unit = units [0];
				pool.Despawn (unit.transform);
				units.RemoveAt (0);
			}

			esoldierUnits [entry.Key] = units;
		}
	}

	public static void Leave() {
		if (Instance == null || Instance.pool == null) {
			return;
		}
		FightExpression.Instance.LeaveUnits ();
	}

	/// <summary>
	/// The lists are not cleared; each unit despawns itself once its leave walk ends.
	/// </summary>
	void LeaveUnits() {
		foreach (KeyValuePair<string, List<FightUnit>> entry in soldierUnits) {
			foreach (FightUnit unit in entry.Value) {
				unit.Leave ();
			}
		}

		foreach (KeyValuePair<string, List<FightUnit>> entry in esoldierUnits) {
			foreach (FightUnit unit in entry.Value) {
				unit.Leave ();
			}
		}

		if (FightEffect == null) {
			return;
		}
		FightEffect.gameObject.SetActive (false);
	}
}
