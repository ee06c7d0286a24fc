/*
 * Runs the village's combat. CheckMobs rolls for a random wolf, bandit or barbarian attack sized
 * from the current population, and each Attack method then either sends the defending soldiers
 * through FightWithMobds or lets the mob kill a worker, steal a resource or destroy a building.
 * Raiding handles the other kind of fight, where the player's soldiers meet enemy soldiers placed
 * by SpawnEnemies, and it ends in Win or Lost. All state is read and written through
 * DataStore.Instance, and unit atk and hp come from the "fightunit" table. Fights open with
 * StartFight and the Conquest hint, and close with EndFight and hiding that hint.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class FightManager
{

	private const string FIGHTUNIT = "fightunit";

	/// <summary>
	/// The four soldier kinds that CapsSoldiers and ClearEnemies walk, so Soldiers, ESoldiers and
	/// ESoldierLevel must each hold these keys.
	/// </summary>
	private static List<string> sKeys = new List<string> { "melee", "range", "fly", "angle" };

	/// <summary>
	/// Each call, when not raiding and once the end delay is done, adds one to AttackCounter if
	/// anyone lives in the village. After the counter passes 300, each call has a 1 in 600 chance
	/// (a roll in [0,600) below 1) to reset the counter and spawn a mob. A population of 10000 or
	/// more gives barbarians 50%, bandits 30% and wolves 20%. From 1000 to 9999 it is barbarians or
	/// bandits evenly, and below 1000 it is only wolves.
	/// </summary>
	public static void CheckMobs()
	{
		if (DataStore.Instance.Raiding) return;
		if (!DataStore.Instance.IsFightEndDelayDone()) return;
		float count = DataStore.Instance.Population["current"];
		if (count > 0)
		{
			DataStore.Instance.AttackCounter += 1;
		}
		if (count > 0 && DataStore.Instance.AttackCounter > 300)
		{
			float rand = Random.Range(0f, 1f) * 600;
			if (rand < 1)
			{
				DataStore.Instance.AttackCounter = 0;
				if (count >= 10000)
				{
					float rand2 = Random.Range(0f, 1f);
					if (rand2 > 0.5) {
						SpawnMobs("barbarians");
					}
					else if (rand2 > 0.2) {
						SpawnMobs("bandits");
					}
					else {
						SpawnMobs("wolves");
					}
				}
				else if (count >= 1000)
				{
					float rand2 = Random.Range(0f, 1f);
					if (rand2 > 0.5) {
						SpawnMobs("barbarians");
					}
					else {
						SpawnMobs("bandits");
					}
				}
				else {
					SpawnMobs("wolves");
				}
			}
		}
	}

	/// <summary>
	/// When soldiers are present, the wolves fight them. Otherwise a non-soldier worker is eaten,
	/// which lowers that worker count and the current population by one, and half the time one wolf
	/// leaves. With no worker to eat, a random share of the wolves leaves: 7 wolves and a roll of
	/// 0.3 ceil to 3 leaving.
	/// </summary>
	public static void WolvesAttack()
	{

		if (DataStore.Instance.Population["wolves"] <= 0) return;

		if (!DataStore.Instance.IsFightStartDelayDone()) return;

		float wolves = DataStore.Instance.Population["wolves"];
		if (HasSoldier())
		{
			FightWithMobds("wolves");
		}
		else
		{
			if (!DataStore.Instance.IsFightStartDelayDone())
			{
				return;
			}
			string worker = DataStore.Instance.RandomWorkerExceptSoldiers();
			if (!string.IsNullOrEmpty(worker))
			{
				if (Random.Range(0f, 1f) > 0.5)
				{
					MobsLeave("wolves", 1);
				}
				DataStore.Instance.Population[worker] -= 1;
				DataStore.Instance.Population["current"] -= 1;
				GameMaster.GameLog(string.Format("{0}{1}", LocalizedText.Texts["wolveseat"], LocalizedText.Texts[worker]));
			}
			else
			{
				MobsLeave("wolves", Mathf.CeilToInt(wolves*Random.Range(0f, 1f)));
			}
		}
	}

	/// <summary>
	/// Without soldiers, bandits take up to 999 units (the floor of a roll times 1000) from a
	/// random resource, or all of it when less is stored, and one bandit leaves per theft. If
	/// RandomResources gives nothing, up to a quarter of the band leaves: 8 bandits and a roll of
	/// 0.5 ceil to 1.
	/// </summary>
	public static void BanditsAttack()
	{

		if (DataStore.Instance.Population["bandits"] <= 0) return;

		if (!DataStore.Instance.IsFightStartDelayDone()) return;

		float bandits = DataStore.Instance.Population["bandits"];
		if (HasSoldier())
		{
			FightWithMobds("bandits");
		}
		else
		{
			if (!DataStore.Instance.IsFightStartDelayDone())
			{
				return;
			}
			int stolen = Mathf.FloorToInt(Random.Range(0f, 1f) * 1000);
			string resource = DataStore.Instance.RandomResources();
			if (!string.IsNullOrEmpty(resource))
			{
				GameMaster.GameLog(string.Format("{0}{1}", LocalizedText.Texts["banditsstolen"], LocalizedText.Texts[resource]));
				if (DataStore.Instance.Resources[resource] >= stolen)
				{
					DataStore.Instance.ResourceManualChanged(new List<string> { resource }, new List<float> { -stolen });
				}
				else
				{
					DataStore.Instance.ResourceManualChanged(new List<string> { resource }, new List<float> { -DataStore.Instance.Resources[resource] });
				}
				MobsLeave("bandits", 1);
			}
			else
			{
				MobsLeave("bandits", Mathf.CeilToInt(bandits*Random.Range(0f, 1f)*0.25f));
			}
		}
	}

	/// <summary>
	/// Without soldiers, one roll picks the act: below 0.3 they kill a worker and add a corpse,
	/// from 0.3 to 0.6 they steal like bandits, and otherwise they destroy one building. Each
	/// success sends one barbarian away. When no target exists, a share leaves instead, scaled by
	/// 0.66, 0.08 or 0.0178, so at least one leaves for any roll above zero.
	/// </summary>
	public static void BarbariansAttack()
	{

		if (DataStore.Instance.Population["barbarians"] <= 0) return;

		if (!DataStore.Instance.IsFightStartDelayDone()) return;

		float barbarians = DataStore.Instance.Population["barbarians"];
		if (HasSoldier())
		{
			FightWithMobds("barbarians");
		}
		else
		{
			if (!DataStore.Instance.IsFightStartDelayDone())
			{
				return;
			}
			float rand = Random.Range(0f, 1f);
			if (rand < 0.3f)
			{
				string worker = DataStore.Instance.RandomWorkerExceptSoldiers();
				if (!string.IsNullOrEmpty(worker))
				{
					MobsLeave("barbarians", 1);
					DataStore.Instance.Population[worker] -= 1;
					DataStore.Instance.Population["current"] -= 1;
					DataStore.Instance.CorpsesUpdated(1);
					GameMaster.GameLog(string.Format("{0}{1}", LocalizedText.Texts["barbarianskill"], LocalizedText.Texts[worker]));
				}
				else
				{
					MobsLeave("barbarians", Mathf.CeilToInt(barbarians*Random.Range(0f, 1f)*0.66f));
				}
			}
			else if (rand < 0.6f)
			{
				int stolen = Mathf.FloorToInt(Random.Range(0f, 1f) * 1000);
				string resource = DataStore.Instance.RandomResources();
				if (!string.IsNullOrEmpty(resource))
				{
					GameMaster.GameLog(string.Format("{0}{1}", LocalizedText.Texts["barbariansstolen"], LocalizedText.Texts[resource]));
					if (DataStore.Instance.Resources[resource] >= stolen)
					{
						DataStore.Instance.ResourceManualChanged(new List<string> { resource }, new List<float> { -stolen });
					}
					else
					{
						DataStore.Instance.ResourceManualChanged(new List<string> { resource }, new List<float> { -DataStore.Instance.Resources[resource] });
					}
					MobsLeave("barbarians", 1);
				}
				else
				{
					MobsLeave("barbarians", Mathf.CeilToInt(barbarians*Random.Range(0f, 1f)*0.08f));
				}
			}
			else
			{
				string building = DataStore.Instance.RandomBuilding();
				if (!string.IsNullOrEmpty(building))
				{
					GameMaster.GameLog(string.Format("{0}{1}", LocalizedText.Texts["barbariansdestroy"], LocalizedText.Texts[building]));
					DataStore.Instance.DestoryBuilding(building, 1);
					MobsLeave("barbarians", 1);
				}
				else
				{
					MobsLeave("barbarians", Mathf.CeilToInt(barbarians*Random.Range(0f, 1f)*0.0178f));
				}
			}
		}
	}

	/// <summary>
	/// Resolves one round between a mob and each soldier kind in turn. The loop iterates over a
	/// copy of Soldiers, so writing counts back does not disturb it. Each side's losses are the
	/// opponent's total attack divided by its own per-unit hp. Counts are clamped at zero, and both
	/// sides' losses go to FightCasualties.
	/// </summary>
	private static void FightWithMobds(string mob)
	{
		float atk = YJDataManager.Instance.GetFloat(FIGHTUNIT, mob, "atk");
		float hp = YJDataManager.Instance.GetFloat(FIGHTUNIT, mob, "hp");
		// Mob attack drops 5% per palisade level and 1% per fortification, reaching zero at 100
		// fortifications. Example: atk 10 with palisade 2 and 30 fortifications gives 10 * 0.9 *
		// 0.7 = 6.3.
		atk = atk* (1-0.05f*((int)DataStore.Instance.Upgrades["palisade"])) * Mathf.Max(1-(long)DataStore.Instance.Buildings["fortification"]/100f, 0);

		var defendSoldiers = new Dictionary<string, ObscuredFloat>(DataStore.Instance.Soldiers);
		foreach (KeyValuePair<string, ObscuredFloat> kvp in defendSoldiers) {
			// Reread on every pass because an earlier soldier kind may already have cut or wiped
			// the mob, and once it is gone the remaining kinds are left untouched.
			float currentMobs = DataStore.Instance.Population[mob];
			if (currentMobs <= 0)
			{
				break;
			}
			if (kvp.Value <= 0)
			{
				continue;
			}
			// Stats are keyed by kind and level, such as "melee_2".
			float britAtk = YJDataManager.Instance.GetFloat(FIGHTUNIT, string.Format("{0}_{1}", kvp.Key, DataStore.Instance.SoldierLevel[kvp.Key]), "atk");
			float britHp = YJDataManager.Instance.GetFloat(FIGHTUNIT, string.Format("{0}_{1}", kvp.Key, DataStore.Instance.SoldierLevel[kvp.Key]), "hp");
			// Attack rises 3% per weaponry level and 5% per shield, unbeatable and riddle level,
			// then HornFactor multiplies on top. Weaponry 2 and shield 1 with HornFactor 0.5 give
			// 1.11 * 1.5 = 1.665 times.
			britAtk = britAtk*(1 + (((int)DataStore.Instance.Upgrades["weaponry"] * 0.03f + (int)DataStore.Instance.Upgrades["shield"] * 0.05f + (int)DataStore.Instance.Upgrades["unbeatable"] * 0.05f + (int)DataStore.Instance.Upgrades["riddle"] * 0.05f))) * (1+DataStore.Instance.HornFactor);

			// Both impacts use the counts from before this exchange, so the two sides strike at
			// the same time. For example, 20 soldiers of atk 5 against mob hp 10 remove 10 mobs.
			var britImpact = britAtk * kvp.Value / hp;
			var mobsImpact = atk * currentMobs / britHp;
			float britLeft = kvp.Value - mobsImpact;
			float mobsLeft = currentMobs - britImpact;
			if (britLeft < 0) britLeft = 0;
			// The win is declared as soon as any soldier kind wipes the mob. That kind's survivors
			// are rounded up to a whole number, while in other exchanges fractional counts are
			// stored as they are.
			if (mobsLeft < 0)
			{
				mobsLeft = 0;
				DataStore.Instance.Soldiers[kvp.Key] = (float)Mathf.CeilToInt(britLeft);
				WinMobs(mob);
			}
			else 
			{
				DataStore.Instance.Soldiers[kvp.Key] = britLeft;
			}
			DataStore.Instance.Population[mob] = mobsLeft;
			DataStore.Instance.FightCasualties(currentMobs - mobsLeft, kvp.Value - britLeft);
		}
	}

	/// <summary>
	/// Ends the fight and hides the hint for any key, but logs a win message only for the three mob
	/// names.
	/// </summary>
	private static void WinMobs(string key)
	{
		DataStore.Instance.EndFight();
		if (key == "wolves")
		{
			GameMaster.GameLog(LocalizedText.Texts["winwolves"]);
		}
		if (key == "bandits")
		{
			GameMaster.GameLog(LocalizedText.Texts["winbandits"]);
		}
		if (key == "barbarians")
		{
			GameMaster.GameLog(LocalizedText.Texts["winbarbarians"]);
		}
		PanelSwitcher.HideHint(PanelType.Conquest);
	}

	public static bool HasMobs() {
		if (DataStore.Instance.Population["wolves"] > 0)
		{
			return true;
		}
		if (DataStore.Instance.Population["bandits"] > 0)
		{
			return true;
		}
		if (DataStore.Instance.Population["barbarians"] > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Nothing spawns while enemy soldiers are present. The size is ceil(roll * population / 50),
	/// so 2000 people and a roll of 0.4 give 16. That count replaces any existing mob of the kind,
	/// and only a nonzero size logs, shows the hint and starts the fight.
	/// </summary>
	public static void SpawnMobs(string key)
	{
		if (HasESoldier()) {
			return;
		}
		float rand = Random.Range(0f, 1f);
		float pop = DataStore.Instance.Population["current"]/50f;
		int mobs = Mathf.CeilToInt(rand*pop);
		DataStore.Instance.Population[key] = (float)mobs;
		if (mobs > 0)
		{
			if (key == "wolves")
			{
				GameMaster.GameLog(string.Format("{0}{1}", mobs, LocalizedText.Texts["wolvesattack"]));
			}
			if (key == "bandits")
			{
				GameMaster.GameLog(string.Format("{0}{1}", mobs, LocalizedText.Texts["banditsattack"]));
			}
			if (key == "barbarians")
			{
				GameMaster.GameLog(string.Format("{0}{1}", mobs, LocalizedText.Texts["barbariansattack"]));
			}
			PanelSwitcher.ShowHint(PanelType.Conquest);
			DataStore.Instance.StartFight();
		}
	}

	/// <summary>
	/// At zero or below, the count is clamped to zero, and the fight ends and the hint hides.
	/// </summary>
	private static void MobsLeave(string mob, int leaving)
	{
		DataStore.Instance.Population[mob] -= leaving;
		if (DataStore.Instance.Population[mob] <= 0)
		{
			DataStore.Instance.Population[mob] = 0f;
			DataStore.Instance.EndFight();
			PanelSwitcher.HideHint(PanelType.Conquest);
		}
	}

	/// <summary>
	/// Sums the counts across all kinds, so a fractional leftover such as 0.2 still counts as
	/// having soldiers.
	/// </summary>
	public static bool HasSoldier() {

		float total = 0;
		foreach (KeyValuePair<string, ObscuredFloat> kvp in DataStore.Instance.Soldiers) {
			total += kvp.Value;
		}
		return total != 0;
	}

	public static bool HasESoldier() {
		float total = 0;
		foreach (KeyValuePair<string, ObscuredFloat> kvp in DataStore.Instance.ESoldiers) {
			total += kvp.Value;
		}
		return total != 0;
	}

	/// <summary>
	/// Enemy soldiers are not placed while any wolf, bandit or barbarian mob remains.
	/// </summary>
	public static void SpawnEnemies(int index) {
		if (HasMobs()) {
			return;
		}
		DataStore.Instance.SpawnEnemies(index);
		FightExpression.StartFight();
	}

	/// <summary>
	/// Runs one round of a raid. If either side has no soldiers it returns, first calling Lost when
	/// a raid is flagged and no mob is present. Otherwise each player kind, in shuffled order,
	/// fights each enemy kind, also shuffled. Counts are written back after every pairing, so later
	/// pairings see the losses.
	/// </summary>
	public static void Raiding() {
		if (!HasESoldier() || !HasSoldier()) {
			if (DataStore.Instance.Raiding && !HasMobs()) {
				Lost ();
			}
			return;
		}
		if (!DataStore.Instance.IsFightStartDelayDone()) {
			return;
		}
		// The keys are copied into lists so the loops can write to Soldiers and ESoldiers while
		// iterating.
		var sdShuffle = new List<string>(new Dictionary<string, ObscuredFloat> (DataStore.Instance.Soldiers).Keys);
		RandomList.Shuffle (sdShuffle);
		var esdShuffle = new List<string>(new Dictionary<string, ObscuredFloat> (DataStore.Instance.ESoldiers).Keys);
		RandomList.Shuffle (esdShuffle);
		foreach (string key in sdShuffle) {
			float currentSold = (float)DataStore.Instance.Soldiers [key];
			if (currentSold <= 0) {
				continue;
			}
			float sldAtk = YJDataManager.Instance.GetFloat (FIGHTUNIT, string.Format ("{0}_{1}", key, DataStore.Instance.SoldierLevel [key]), "atk");
			float sldHp = YJDataManager.Instance.GetFloat (FIGHTUNIT, string.Format ("{0}_{1}", key, DataStore.Instance.SoldierLevel [key]), "hp");
			sldAtk = sldAtk * (1 + (((int)DataStore.Instance.Upgrades ["weaponry"] * 0.03f + (int)DataStore.Instance.Upgrades ["shield"] * 0.05f + (int)DataStore.Instance.Upgrades ["unbeatable"] * 0.05f + (int)DataStore.Instance.Upgrades ["riddle"] * 0.05f))) * (1 + DataStore.Instance.HornFactor);
			foreach (string eKey in esdShuffle) {
				float atk = sldAtk;
				// Reread on each pairing because the previous enemy kind may have cut this count.
				// Both counts are checked above zero before the divisions below run.
				currentSold = (float)DataStore.Instance.Soldiers [key];
			
				float currentMob = (float)DataStore.Instance.ESoldiers [eKey];
				if (currentMob <= 0) {
					continue;
				}
				if (currentSold <= 0) {
					break;
				}
				float mobAtk = YJDataManager.Instance.GetFloat (FIGHTUNIT, string.Format ("{0}_{1}", eKey, DataStore.Instance.ESoldierLevel [eKey]), "atk");
				float mobHp = YJDataManager.Instance.GetFloat (FIGHTUNIT, string.Format ("{0}_{1}", eKey, DataStore.Instance.ESoldierLevel [eKey]), "hp");

				// Kind matchups scale each side's attack, and the random factor then adds a spread
				// of up to 5% either way.
				atk *= CalculateRestrain (key, eKey);
				mobAtk *= CalculateRestrain (eKey, key);

				atk = atk * UnityEngine.Random.Range (0.95f, 1.05f);
				mobAtk = mobAtk * UnityEngine.Random.Range (0.95f, 1.05f);

				// When both sides are the same kind, the smaller side's attack is multiplied by
				// 0.8 times the size ratio, capped at 3. For example, 10 against 25 gives the 10 a
				// factor of 2, and equal counts quadruple both sides.
				if (key.Equals (eKey)) {
					if (currentSold > currentMob) {
						float bouns = currentSold / currentMob * 0.8f;
						if (bouns > 3) {
							bouns = 3;
						}
						mobAtk *= bouns;
					}else if (currentSold < currentMob) {
						float bouns = currentMob / currentSold * 0.8f;
						if (bouns > 3) {
							bouns = 3;
						}
						atk *= bouns;
					} else if (currentSold == currentMob) {
						atk *= 4;
						mobAtk *= 4;
					}
				}

				var britImpact = atk * currentSold / mobHp;
				var mobImpact = mobAtk * currentMob / sldHp;
				var britLeft = currentSold - mobImpact;
				var numLeft = currentMob - britImpact;
				Debug.LogWarning (string.Format ("Solider {0}-{1}, ESoldier {2}-{3}, sCas {4}, esCas {5}, horn factor {6}", key, currentSold, eKey, currentMob, mobImpact, britImpact, DataStore.Instance.HornFactor));

				if (britLeft < 0)
					britLeft = 0;
				if (numLeft < 0)
					numLeft = 0;

				DataStore.Instance.FightCasualties (currentMob - numLeft, currentSold - britLeft);
				DataStore.Instance.Soldiers [key] = britLeft;
				DataStore.Instance.ESoldiers [eKey] = numLeft;
			}
		}
		FightExpression.FightUnitsUpdate ();
		// Win or Lost runs only when exactly one side has soldiers left; if both remain, the next
		// call fights another round.
		if (HasSoldier () && !HasESoldier ()) {
			Win ();
			FightExpression.Leave ();
		} else if (HasESoldier () && !HasSoldier ()) {
			Lost ();
			FightExpression.Leave ();
		}
	}
	/// <summary>
	/// Ends a won raid. Plunder runs before ClearEnemies resets the enemy levels. Mood rises by
	/// 0.01 per Conquesting, and domination is granted only when Conquesting is exactly 12.
	/// </summary>
	private static void Win() {
		
		GameMaster.GameLog (LocalizedText.Texts ["raidingwon"]);
		CapsSoldiers ();
		DataStore.Instance.Lament ();
		DataStore.Instance.EndFight ();
		DataStore.Instance.Plunder ();
		ClearEnemies ();
		DataStore.Instance.AchievementGet ("raider");
		if ((int)DataStore.Instance.Conquesting == 12) {
			DataStore.Instance.AchievementGet ("domination");
		}
		DataStore.Instance.Mood ((int)DataStore.Instance.Conquesting * 0.01f);

	}

	/// <summary>
	/// Ends a lost raid, rounding up survivors and clearing the enemy side in the same way as Win,
	/// but without plunder, achievements or mood.
	/// </summary>
	private static void Lost() {
		
		GameMaster.GameLog (LocalizedText.Texts ["raidinglost"]);
		CapsSoldiers ();
		ClearEnemies ();
		DataStore.Instance.EndFight ();
		PayTutorial.FightFailed ();
	}

	/// <summary>
	/// Rounds each kind up, so a fractional survivor such as 0.3 stays as one whole soldier.
	/// </summary>
	private static void CapsSoldiers() {
		foreach (string key in sKeys) {
			DataStore.Instance.Soldiers [key] = (float)Mathf.CeilToInt (DataStore.Instance.Soldiers [key]);
		}
	}

	private static void ClearEnemies() {
		foreach (string key in sKeys) {
			DataStore.Instance.ESoldiers [key] = 0f;
			// Enemy levels reset to 1 (after Plunder has averaged them) so the next SpawnEnemies
			// starts from a known state.
			DataStore.Instance.ESoldierLevel [key] = 1;
		}
	}

	/// <summary>
	/// Gives the attack multiplier of key1 against key2. Melee beats range, range beats fly and fly
	/// beats melee, each by RestrainFactor, and angle gets AngleRestrainFactor against every kind
	/// but itself. All other pairings, including any kind attacking angle, give 1.
	/// </summary>
	private static float CalculateRestrain(string key1, string key2) {
		if (key1 == "angle") {
			return key2 == "angle" ? 1f : (float)DataStore.Instance.AngleRestrainFactor;
		}
		if (key1 == "melee") {
			return key2 == "range" ? (float)DataStore.Instance.RestrainFactor : 1f;
		}
		if (key1 == "range") {
			return key2 == "fly" ? (float)DataStore.Instance.RestrainFactor : 1f;
		}
		if (key1 == "fly") {
			return key2 == "melee" ? (float)DataStore.Instance.RestrainFactor : 1f;
		}
		return 1;
	}
}
