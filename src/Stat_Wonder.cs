/*
 * Summarizes wonder bonuses each gametick and at start. When total is 0 it shows nowonder.
 * Otherwise it checks nine resources in a fixed order: food, wood, stone, skins, herbs, ore,
 * leather, metal and piety. For each one with a positive count, it appends the localized resource
 * name and ten times the count as a percentage, then places the list in the wondered text.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_Wonder : MonoBehaviour
{

	private Text text;

	// Use this for initialization
	void Start()
	{
		YJTopicManager.Instance.Subscribe("gametick", Gametick);

		text = GetComponent<Text>();
		Gametick(null);
	}

	void Gametick(object obj)
	{
		// total is checked apart from the per-resource counts, so a nonzero total with no positive
		// count yields an empty list.
		if (Convert.ToInt32(DataStore.Instance.Wonder["total"]) == 0)
		{
			text.text = LocalizedText.Texts["nowonder"];
		}
		else
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			if (Convert.ToInt32(DataStore.Instance.Wonder["food"]) > 0)
			{
				// Each unit of the count is worth 10%, so a food count of 3 appends the food name,
				// then +30%, then a space.
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["food"], Convert.ToInt32(DataStore.Instance.Wonder["food"]) * 10));
			}

			if (Convert.ToInt32(DataStore.Instance.Wonder["wood"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["wood"], Convert.ToInt32(DataStore.Instance.Wonder["wood"]) * 10));
			}

			if (Convert.ToInt32(DataStore.Instance.Wonder["stone"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["stone"], Convert.ToInt32(DataStore.Instance.Wonder["stone"]) * 10));
			}
			if (Convert.ToInt32(DataStore.Instance.Wonder["skins"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["skins"], Convert.ToInt32(DataStore.Instance.Wonder["skins"]) * 10));
			}
			if (Convert.ToInt32(DataStore.Instance.Wonder["herbs"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["herbs"], Convert.ToInt32(DataStore.Instance.Wonder["herbs"]) * 10));
			}
			if (Convert.ToInt32(DataStore.Instance.Wonder["ore"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["ore"], Convert.ToInt32(DataStore.Instance.Wonder["ore"]) * 10));
			}
			if (Convert.ToInt32(DataStore.Instance.Wonder["leather"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["leather"], Convert.ToInt32(DataStore.Instance.Wonder["leather"]) * 10));
			}
			if (Convert.ToInt32(DataStore.Instance.Wonder["metal"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["metal"], Convert.ToInt32(DataStore.Instance.Wonder["metal"]) * 10));
			}

			if (Convert.ToInt32(DataStore.Instance.Wonder["piety"]) > 0)
			{
				builder.Append(string.Format("{0}+{1}% ", LocalizedText.Texts["piety"], Convert.ToInt32(DataStore.Instance.Wonder["piety"]) * 10));
			}

			text.text = string.Format(LocalizedText.Texts["wondered"], builder);
		}
	}
}
