/*
 * Shows a form for entering a king name. Input is limited to 16 width units as it is typed.
 * Confirm rejects an empty trimmed name or one flagged by SensitiveWord.Test, shows the matching
 * localized error, and otherwise hands the name to RankPanel.SetKingName. OnDuplication shows the
 * duplicate-name error.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankFirstTime : MonoBehaviour
{
	InputField kingName;
	Text errorText;
	Button confirm;

	public void Init()
	{
		kingName = transform.Find ("Name").GetComponent<InputField> ();
		errorText = transform.Find ("Error").GetComponent<Text> ();
		confirm = transform.Find ("Confirm").GetComponent<Button> ();

		confirm.onClick.AddListener (Confirm);
		errorText.gameObject.SetActive (false);
		kingName.onValidateInput += ValidateInput;
	}

	//テスト文字列が16バイトを超えていないかチェックし超えていれば入力しない
	char ValidateInput(string text, int charIndex, char addedChar){
		var count = GetStringLength(text + addedChar);
		if(count > 16){
			// Returning '\0' makes the InputField drop the typed character; eight wide characters
			// fill 16, so a ninth is refused.
			return '\0';
		}else{
			//16バイトを超えていない文字列(テスト済み)なので、追加した文字をそのまま返す
			return addedChar;
		}
	}

	//バイト数を数える
	int GetStringLength(string str){

		//半角換算での文字数
		int length = 0;
		foreach(char c in str){
			//半角なら1.全角なら2で足していく
			if(c > 0x00 && c < 0xff){
				length += 1;
			}else{
				length += 2;
			}
		}
		return length;
	}

	void Confirm()
	{
		if(SoundManager.Instance)
		{
			SoundManager.Instance.PlayClickSound ();
		}

		var name = kingName.text.Trim ();

		if(string.IsNullOrEmpty(name))
		{
			errorText.text = LocalizedText.Texts ["emptyname"];
			errorText.gameObject.SetActive(true);
			return;
		}

		if(SensitiveWord.Test(name))
		{
			errorText.text = LocalizedText.Texts ["illegal"];
			errorText.gameObject.SetActive(true);
			return;
		}

		errorText.gameObject.SetActive(false);

		RankPanel.SetKingName (name);
	}

	public void OnDuplication()
	{
		errorText.text = LocalizedText.Texts["duplicate"];
		errorText.gameObject.SetActive(true);
	}
}
