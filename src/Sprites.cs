/*
 * Builds lookup tables keyed by name from the sprite arrays assigned in the inspector, once in
 * Awake, and serves them through static getters on a single shared instance. Each getter returns
 * null until Awake has set Instance. After that, a missing key throws from the dictionary indexer
 * rather than returning null. Building lookups also treat any key containing "altar" as the single
 * altar sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprites : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so if several Sprites components exist, the last one to wake is the one the
	/// getters read.
	/// </summary>
	public static Sprites Instance;
	public Sprite[] UpgradeSprites;
	public Sprite[] ResourceSprites;
	public Sprite[] FlagSprites;
	public Sprite[] HumanSprites;
	public Sprite[] BuildingSprites;
	public Sprite[] FightUnitSprites;
	public Sprite[] TradeSprites;
	public Sprite[] ConquestSprites;

	private Dictionary<string, Sprite> upgradeSprites;
	private Dictionary<string, Sprite> resourcesSprites;
	private Dictionary<string, Sprite> flagSprites;
	private Dictionary<string, Sprite> humanSprites;
	private Dictionary<string, Sprite> buildingSprites;
	private Dictionary<string, Sprite> fightUnitSprites;
	private Dictionary<string, Sprite> tradeSprites;
	private Dictionary<string, Sprite> conquestSprites;

	void Awake ()
	{
		Instance = this;
		// Keys are each sprite's asset name. Two sprites with the same name in one array make Add
		// throw, which stops Awake before the later tables are built. An empty array gives an
		// empty table.
		upgradeSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < UpgradeSprites.Length; i ++)
		{
			upgradeSprites.Add(UpgradeSprites[i].name, UpgradeSprites[i]);
		}

		resourcesSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < ResourceSprites.Length; i ++)
		{
			resourcesSprites.Add(ResourceSprites[i].name, ResourceSprites[i]);
		}

		flagSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < FlagSprites.Length; i ++)
		{
			flagSprites.Add(FlagSprites[i].name, FlagSprites[i]);
		}

		humanSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < HumanSprites.Length; i ++)
		{
			humanSprites.Add(HumanSprites[i].name, HumanSprites[i]);
		}

		buildingSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < BuildingSprites.Length; i ++)
		{
			buildingSprites.Add(BuildingSprites[i].name, BuildingSprites[i]);
		}

		fightUnitSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < FightUnitSprites.Length; i ++)
		{
			fightUnitSprites.Add(FightUnitSprites[i].name, FightUnitSprites[i]);
		}

		tradeSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < TradeSprites.Length; i ++)
		{
			tradeSprites.Add(TradeSprites[i].name, TradeSprites[i]);
		}

		conquestSprites = new Dictionary<string, Sprite>();
		for(int i = 0; i < ConquestSprites.Length; i ++)
		{
			conquestSprites.Add(ConquestSprites[i].name, ConquestSprites[i]);
		}
	}

	public static Sprite GetUpgradeSprite(string key)
	{
		// Before Awake has run, callers get null here instead of an exception.
		if(Instance == null){return null;}
		return Instance.upgradeSprites[key];
	}

	public static Sprite GetResourcesSprite(string key)
	{
		if(Instance == null){return null;}
		return Instance.resourcesSprites[key];
	}

	public static Sprite GetFlagSprite(string key)
	{
		if(Instance == null){return null;}
		return Instance.flagSprites[key];
	}

	public static Sprite GetHumanSprite(string key)
	{
		if(Instance == null){return null;}
		return Instance.humanSprites[key];
	}

	public static Sprite GetBuildingSprite(string key)
	{
		if(Instance == null){return null;}
		// Any key containing "altar", such as "altar_2", maps to the one "altar" entry; the check
		// is case-sensitive. Other keys must match a sprite name exactly.
		return Instance.buildingSprites[key.Contains("altar") ? "altar" : key];
	}

	public static Sprite GetFightUnitSprite(string key)
	{
		if(Instance == null){return null;}
		// An unknown key throws KeyNotFoundException here, as in every other getter once Instance
		// is set.
		return Instance.fightUnitSprites[key];
	}

	public static Sprite GetTradeSprite(string key)
	{
		if(Instance == null){return null;}
		return Instance.tradeSprites[key];
	}

	public static Sprite GetConquestSprite(string key)
	{
		if(Instance == null){return null;}
		return Instance.conquestSprites[key];
	}
}
