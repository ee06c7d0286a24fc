/*
 * Runs a singleton panel whose static Show and Hide toggle its Content child, and do nothing when
 * no instance exists. On Start it subscribes to GameMaster's ResourceClickIncrease event and shows
 * floating increment text at each click position. It also exposes the Content/Food transform,
 * which returns null when no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionPanel : MonoBehaviour
{
	public static ProductionPanel Instance;

	Transform content;
	Transform tr;
	Transform clickResourceButton;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		tr = transform;
		content = tr.Find ("Content");

		clickResourceButton = tr.Find ("Content/Food");

		RegisterEvents ();
	}

	public static Transform GetClickResourceButton()
	{
		if (Instance == null)
		{
			return null;
		}

		return Instance.clickResourceButton;
	}

	public static void Show()
	{
		if (Instance == null)
		{
			return;
		}

		Instance.ToggleContent (true);
	}

	public static void Hide()
	{
		if (Instance == null)
		{
			return;
		}

		Instance.ToggleContent (false);
	}

	void ToggleContent(bool show)
	{
		content.gameObject.SetActive (show);
	}

	void RegisterEvents()
	{
		// GameMaster.Instance must already exist when Start runs.
		GameMaster.Instance.ResourceClickIncrease += ResourceClickIncrease;
	}

	void ResourceClickIncrease(string increment, Vector2 clickPos)
	{
		IncrementTextMaster.ShowText (increment, clickPos);
	}
}
