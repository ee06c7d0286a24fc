/*
 * Singleton rename dialog. Show activates its content. Confirm trims the entered name and shows a
 * localized error for empty or sensitive-word names; otherwise it stores the name through
 * DataStore and hides. Typing is capped by a weighted length in which each character outside codes
 * 1–254 counts double.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenamePanel : MonoBehaviour
{
	public static RenamePanel Instance;

	private Transform tr;
	private Transform content;
	private InputField civName;
	private Text error;
	private Button confirm;
	private Button cancel;


	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		tr = transform;
		content = tr.Find("Content");

		civName = content.Find("Name").GetComponent<InputField>();
		error = content.Find("Error").GetComponent<Text>();
		confirm = content.Find("Confirm").GetComponent<Button>();
		cancel = content.Find("Cancel").GetComponent<Button>();

		confirm.onClick.AddListener(Confirm);
		cancel.onClick.AddListener(Cancel);

		error.gameObject.SetActive(false);

		civName.onValidateInput += ValidateInput;

	}

	/// <summary>
	/// When the added character would take the weighted length past 16 it is replaced by '\0',
	/// which the input field drops.
	/// </summary>
	char ValidateInput(string text, int charindex, char addedchar)
	{
		// Measures the text as if the character were appended. For example, 15 units plus a
		// two-unit character gives 17, so that character is refused.
		int strLen = GetStringLength(text + addedchar);
		if (strLen > 16)
		{
			return '\0';
		}
		return addedchar;
	}
	int GetStringLength(string str)
	{
		int lenTemp = 0;
		foreach (char c in str)
		{
			// Codes 1 to 254 count as one unit; every other character, including Chinese
			// characters, counts as two.
			if (((int)c) > 0 && ((int)c) < 255)  //英文字符
			{
				lenTemp += 1;
			}
			else  //中文字符
			{
				lenTemp += 2;
			}
		}
		return lenTemp;
	}


	void Cancel()
	{
		if (SoundManager.Instance)
			SoundManager.Instance.PlayClickSound();
		Hide();
	}

	void Confirm()
	{
		if (SoundManager.Instance)
			SoundManager.Instance.PlayClickSound();

		string newName = civName.text.Trim();

		//空
		if (string.IsNullOrEmpty(newName))
		{
			error.text = LocalizedText.Texts["emptyname"];
			error.gameObject.SetActive(true);
			return;
		}

		//敏感词
		if (SensitiveWord.Test(newName))
		{
			error.text = LocalizedText.Texts["illegal"];
			error.gameObject.SetActive(true);
			return;
		}

		error.gameObject.SetActive(false);
		DataStore.Instance.UpdateName(newName);

		Hide();
	}

	void Hide()
	{
		// Clearing the field on hide means each Show starts empty, while the error label keeps
		// whatever state it had.
		civName.text = string.Empty;
		content.gameObject.SetActive(false);
	}

	public static void Show()
	{
		if (Instance == null)
			return;
		Instance.content.gameObject.SetActive(true);
	}
}
