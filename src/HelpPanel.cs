/*
 * Singleton panel that builds its help content the first time Show is called. It turns on a
 * loading indicator and asynchronously creates the content prefab under the Content child. When
 * the prefab is ready it initialises the log panel and caches the tab group, hides the loader a
 * frame later and switches to the help tab. Hide only deactivates the content, so the built
 * content is kept and reused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class HelpPanel : MonoBehaviour
{
	public static HelpPanel Instance;

	//内容
	private Transform loading;
	private Transform content;

	private Transform tr;
	//spawn标志
	private bool contentSpawned;

	private TabGrounp grounp;
	private TabButton help;


	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		tr = transform;
		content = tr.Find("Content");
		loading = tr.Find("Loading");

	}

	public static void Show()
	{
		if (Instance == null)
			return;
		Instance.SpawnContent();
		Instance.ToggleContent(true);
	}

	public static void Hide()
	{
		if (Instance == null)
			return;
		Instance.ToggleContent(false);
	}

	void SpawnContent()
	{
		if (contentSpawned)
			return;
		// Set before the async request, so repeated Show calls during loading create no second
		// copy.
		contentSpawned = true;
		ToggleLoading(true);
		YJUIManager.Instance.CreateUIAsync("UI/Panels/HelpContent.prefab", content, (o, o1) =>
		{
			o.name = "HelpContent";
			o.transform.Find("Console/Panel/Panel").GetComponent<LogPanel>().Init();
			grounp = o.transform.Find("Tabs").GetComponent<TabGrounp>();
			help = o.transform.Find("Tabs/Help").GetComponent<TabButton>();

			InitDone();
		});
	}

	void InitDone()
	{
		YJScheduleManager.Instance.RunAfterFrame(1, o2 => { ToggleLoading(false); });
		ActiveHelp();
	}

	void ToggleLoading(bool show)
	{
		loading.gameObject.SetActive(show);
	}

	void ToggleContent(bool show)
	{
		content.gameObject.SetActive(show);
	}

	public void ActiveHelp()
	{
		StartCoroutine(ActiveHelpRotine());
	}

	IEnumerator ActiveHelpRotine()
	{
		// Waits until the async callback has assigned grounp, so calling ActiveHelp early is
		// harmless.
		while (grounp == null)
		{
			yield return null;
		}
		grounp.TurnOff();
		help.On = true;
		grounp.Switch();
	}
}
