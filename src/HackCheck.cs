/*
 * Checks the installed Android package at startup. Awake hides the warning and starts
 * CheckPackage, which loads classes.dex from the application archive. It hashes that file with MD5
 * and compares the lowercase hex digest with md5Checksum. A match sets the flag that CanPlay
 * returns, and a mismatch shows warnText and quits after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class HackCheck : MonoBehaviour {
	public static HackCheck Instance { get; private set; }

	public GameObject warnText;
	private bool canPlay = false;
	[HideInInspector]
	public string md5Checksum = string.Empty;

	void Awake () {
		Instance = this;

		warnText.SetActive (false);
		this.StartCoroutine (this.CheckPackage ());
	}

	/// <summary>
	/// Determine whether the resulting checksum of the application is valid.
	/// </summary>
	/// <returns><c>false</c> if the checksums do not match.</returns>
	bool IsValidChecksum(byte[] md5sum) {
		StringBuilder checksum = new System.Text.StringBuilder();
		for (int i = 0; i < md5sum.Length; i++) {
			checksum.Append(md5sum[i].ToString("x2"));
		}

		string checksumStr = checksum.ToString();
		return this.md5Checksum.CompareTo (checksumStr) == 0;
	}

	//오직 Android판에서만 원본 점검한다.
	IEnumerator CheckPackage() {
		Debug.LogWarning ("Checking Package");

		string urlScheme = "jar:file://";
		string sep = "!/";
		string dexFileName = "classes.dex";
		string path = urlScheme + Application.dataPath + sep + dexFileName;

		WWW www = new WWW (path);

		yield return www;

		var md5 = new MD5CryptoServiceProvider ();

		var res = md5.ComputeHash (www.bytes);
		if (this.IsValidChecksum (res) == true) {
			this.canPlay = true;
		} else {
			this.warnText.SetActive (true);

			yield return new WaitForSeconds (5.0f);

			Application.Quit ();

			yield break;
		}

		yield break;
	}

	/// <summary>
	/// Stays false while the package is still loading, so early callers get false.
	/// </summary>
	public bool CanPlay() {
		return this.canPlay;	
	}
}
