/*
 * Talks to the game's clan, ranking, naming and online-time web endpoints, plus a separate
 * statistics endpoint. Each public static entry point checks that the ClansNetwork and DataStore
 * singletons exist, then starts a coroutine on Instance. That coroutine builds a WWWForm from
 * DataStore values, adds a nonce and the matching ComputeChecksum signature, posts it, logs the
 * reply and hands it to an Interprete method. The Interprete methods parse the MiniJSON reply into
 * view data types. That reply carries a top-level status, where 0 means success to the bool
 * callbacks, and a data payload. Several of them also write back into DataStore, adopting the
 * server's uid, clan, name and skull reset, and save it.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

/// <summary>
/// Must sit on an active GameObject: every request runs as a coroutine on Instance, so disabling or
/// destroying that object stops pending replies and their callbacks.
/// </summary>
public class ClansNetwork : MonoBehaviour 
{
	#region Singleton
	/// <summary>
	/// Set in Awake, so when several components exist the last one to wake wins. While it is null,
	/// the static entry points return without calling back, except GetOfflineTime and
	/// SetLastTickTime.
	/// </summary>
	public static ClansNetwork Instance;
    #endregion

    /// <summary>
    /// Public on a MonoBehaviour, so it is set in the inspector; read only by ComputeChecksum, and
    /// when null or empty every request signs with the literal "no".
    /// </summary>
    public string appsecret;
    /// <summary>
    /// Base for every signed endpoint; each routine appends its own path with string.Format.
    /// </summary>
    const string url = "http://server.game.example:15100";
    /// <summary>
    /// Base used only by PushStatRoutine, whose posts carry no nonce or signature.
    /// </summary>
    const string stat_url = "http://server.game.example:20000";

    void Awake()
    {
        Instance = this;

        // Saves any existing DataStore at startup with true as SaveData's flag; the reply parsers
        // below save with false.
        if (DataStore.Instance != null)
        {
            DataStore.Instance.SaveData(true);
        }
    }

    /// <summary>
    /// Requests the player's clan view. The callback gets true only when the reply status is 0, and
    /// (false, null) on a transport error; when either singleton is missing it returns without
    /// calling back.
    /// </summary>
    public static void GetClanInfo(Action<bool, GetClanInfoReturnData> callback)
    {
        if (Instance == null)
        {
            return;    
        }
        if (DataStore.Instance == null)
        {
            return;    
        }

        Instance.StartCoroutine(Instance.GetClanInfoRoutine(callback));
    }

    IEnumerator GetClanInfoRoutine(Action<bool, GetClanInfoReturnData> callback)
    {
		string uri = string.Format("{0}{1}", url, "/on_click_clan_button");

		WWWForm form = new WWWForm();
        int cups = Convert.ToInt32(DataStore.Instance.Resources["trophies"]);
        int skulls = Convert.ToInt32(DataStore.Instance.Resources["skulls"]);
        // A null or empty CivName is replaced by the localized "defaultname" text.
        string nickname = string.IsNullOrEmpty(DataStore.Instance.CivName) ? LocalizedText.Texts["defaultname"] : DataStore.Instance.CivName;

        // uid is left out when none is stored yet; InterpreteGetClanInfo then stores the uid the
        // server returns.
        if (!string.IsNullOrEmpty(DataStore.Instance.Uid))
        {
            form.AddField("uid", DataStore.Instance.Uid);
        }
        form.AddField("cup", cups);
        form.AddField("skull", skulls);
        form.AddField("nickname", nickname);

        // Unity's int Random.Range excludes its upper bound, so nonces run from 1000 to 99998; the
        // nonce is sent next to the signature it produced.
        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

		// Passing a form makes WWW send a POST with the fields form-encoded.
		WWW www = new WWW(uri, form);

		yield return www;

		// With no callback neither branch runs, so the reply is neither logged nor parsed and the
		// DataStore updates inside the parser do not happen.
		if (www.isDone)
		{
			if (!string.IsNullOrEmpty(www.error) && callback != null)
			{
				YJLogManager.Instance.LogDebug(www.error, "red");
				callback(false, null);
			} else if (callback != null) {
				YJLogManager.Instance.LogDebug(www.text, "yellow");
				int status;
				// A malformed reply throws during parsing, which ends the coroutine before the
				// callback runs.
				GetClanInfoReturnData data = InterpreteGetClanInfo(www.text, out status);

				// A non-zero status still delivers whatever data was parsed.
				callback(status == 0, data);
			}
		}
    }

    /// <summary>
    /// XORs each ASCII byte of appsecret with the nonce plus that byte's index and keeps the result
    /// modulo 128, so the string keeps appsecret's length and stays in the 0 to 127 range. Example:
    /// a byte 65 at index 0 with nonce 1000 gives 65 XOR 1000 = 937, and 937 % 128 = 41.
    /// </summary>
    public string ComputeChecksum(int rand)
    {
        if (string.IsNullOrEmpty(appsecret))
        {
            return "no";
        }

        // Encoding.ASCII turns characters outside ASCII into '?' before mixing.
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(appsecret);

        for (int i = 0; i != bytes.Length; i++)
        {
            int r = rand + i;

            // Both operands are non-negative, so the modulo never yields a negative value and the
            // cast to byte cannot wrap.
            byte b = (byte)((bytes[i] ^ r) % 128);

            bytes[i] = b;
        }

        // The result may contain control characters; they are sent unchanged in the signature
        // field.
        return System.Text.Encoding.ASCII.GetString(bytes);
    }

	/// <summary>
	/// Expects top-level "data" and "status" keys, and a missing key throws. A null or empty data
	/// returns an empty result with status still set. Also parses the leave-clan reply.
	/// </summary>
	GetClanInfoReturnData InterpreteGetClanInfo(string text, out int status)
	{
		Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
		Dictionary<string, object> data = (Dictionary<string, object>)json["data"];
		status = Convert.ToInt32(json["status"]);

		GetClanInfoReturnData ret = new GetClanInfoReturnData();
		// On empty data the stored Uid is left untouched.
		if (data == null || data.Count == 0)
		{
			return ret;
		}

		ret.Uid = data["uid"].ToString();

		// A null clan_info casts to null and leaves MyClan unset, though the key itself must be
		// present.
		Dictionary<string, object> myClanInfo = (Dictionary<string, object>)data["clan_info"];

		if (myClanInfo != null)
		{
			ret.MyClan = InterpreteMyClanData(myClanInfo);
		}

		// A null or empty list leaves ClanList unset rather than empty.
		List<object> clanList = (List<object>)data["clan_list"];

		if (clanList != null && clanList.Count != 0)
		{
			ret.ClanList = InterpreteClanListData(clanList);
		}

        // Stored after InterpreteMyClanData ran, so its IsOwner check compared against the uid
        // held before this reply.
        DataStore.Instance.Uid = ret.Uid;
        DataStore.Instance.SaveData(false);

		return ret;
	}

	/// <summary>
	/// Each entry is a positional array that needs at least eight items; indices 2 and 6 are not
	/// read.
	/// </summary>
	List<JoinClanItemData> InterpreteClanListData(List<object> clanList)
	{
		List<JoinClanItemData> ret = new List<JoinClanItemData>();

		for (int i = 0;i < clanList.Count;i++)
		{
			List<object> clanItemData = (List<object>)clanList[i];
			JoinClanItemData joinClanItemData = new JoinClanItemData();
			joinClanItemData.Id = clanItemData[0].ToString();
			joinClanItemData.Name = clanItemData[1].ToString();
			joinClanItemData.Trophy = Convert.ToInt32(clanItemData[3]);
			joinClanItemData.Skulls = Convert.ToInt32(clanItemData[4]);
			joinClanItemData.Members = Convert.ToInt32(clanItemData[5]);
			joinClanItemData.Flag = clanItemData[7].ToString();

			ret.Add(joinClanItemData);
		}

		return ret;
	}

	/// <summary>
	/// Builds the clan view from a clan_info dictionary. As side effects it updates DataStore's
	/// clan size and name and may reset skulls. The info, create, join and privacy replies all pass
	/// through here, so each of them applies those updates. members_info, plus rank_info with its
	/// skull_rank and cup_rank sections, must be present.
	/// </summary>
	MyClanData InterpreteMyClanData(Dictionary<string, object> clanInfo)
	{
		MyClanData ret = new MyClanData();
		ret.Name = clanInfo["name"].ToString();
		ret.Code = clanInfo["invite_code"].ToString();
		ret.CreateDate = TimeWrapper.FormatTimeStringFromUnixTime(clanInfo["create"].ToString());
		ret.Flag = clanInfo["flag"].ToString();
		// Compared with whatever uid DataStore holds at this moment.
		ret.IsOwner = clanInfo["master"].ToString() == DataStore.Instance.Uid;
		ret.IsPrivate = Convert.ToBoolean(clanInfo["private"]);
		ret.NeedReset = Convert.ToBoolean(clanInfo["need_to_reset_skull"]);
		// A null last_ranking becomes -1, which is what ResetSkulls receives below when a reset is
		// flagged.
		ret.Rank = clanInfo["last_ranking"] == null ? -1 : Convert.ToInt32(clanInfo["last_ranking"]);

		// Clan totals are summed from the member rows, not read from the reply: members with 120
		// and 80 trophies give a clan Trophy of 200.
		int trophy = 0;
		int skulls = 0;

		List<object> memberList = (List<object>)clanInfo["members_info"];
		List<ClanMemberItemData> members = new List<ClanMemberItemData>();
		for (int i = 0;i < memberList.Count; i++) 
		{
			List<object> member = (List<object>)memberList[i];
			ClanMemberItemData memberData = new ClanMemberItemData();
			// Member ownership compares the row's first item with master, independent of the local
			// uid.
			memberData.IsOwner = member[0].ToString() == clanInfo["master"].ToString();
			memberData.Name = member[1].ToString();
			memberData.Trophy = Convert.ToInt32(member[2]);
			memberData.Skulls = Convert.ToInt32(member[3]);
			trophy += memberData.Trophy;
			skulls += memberData.Skulls;
			members.Add(memberData);
		}
		ret.Trophy = trophy;
		ret.Skulls = skulls;
		ret.Members = members;
		
		// Skull and cup sections share one layout: all_rank_info and my_clan_rank_info are lists
		// of rows whose indices 1 to 4 hold name, score, flag and rank; index 0 is not read.
		Dictionary<string, object> rankInfo = (Dictionary<string, object>)clanInfo["rank_info"];
		Dictionary<string, object> skullRank = (Dictionary<string, object>)rankInfo["skull_rank"];
		List<object> skullRankList = (List<object>)skullRank["all_rank_info"];
		List<SkullRankItemData> skullRanks = new List<SkullRankItemData>();
		for (int i = 0;i < skullRankList.Count;i++)
		{
			List<object> skullRankItem = (List<object>)skullRankList[i];
			SkullRankItemData skullRankItemData = new SkullRankItemData();
			skullRankItemData.Name = skullRankItem[1].ToString();
			skullRankItemData.Skulls = Convert.ToInt32(skullRankItem[2]);
			skullRankItemData.Flag = skullRankItem[3].ToString();
			skullRankItemData.Rank = Convert.ToInt32(skullRankItem[4]);
			skullRanks.Add(skullRankItemData);
		}
		ret.SkullRanks = skullRanks;

		List<object> mySkullRankList = (List<object>)skullRank["my_clan_rank_info"];
		List<SkullRankItemData> mySkullRanks = new List<SkullRankItemData>();
		for (int i = 0;i < mySkullRankList.Count;i++)
		{
			List<object> skullRankItem = (List<object>)mySkullRankList[i];
			SkullRankItemData skullRankItemData = new SkullRankItemData();
			skullRankItemData.Name = skullRankItem[1].ToString();
			skullRankItemData.Skulls = Convert.ToInt32(skullRankItem[2]);
			skullRankItemData.Flag = skullRankItem[3].ToString();
			skullRankItemData.Rank = Convert.ToInt32(skullRankItem[4]);
			mySkullRanks.Add(skullRankItemData);
		}
		ret.MySkullRanks = mySkullRanks;
		// Copied as given; the unit is whatever the server sends.
		ret.SkullRemainTime = Convert.ToInt32(skullRank["next_settle_time"]);


		Dictionary<string, object> cupRank = (Dictionary<string, object>)rankInfo["cup_rank"];
		List<object> cupRankList = (List<object>)cupRank["all_rank_info"];
		List<TrophyRankItemData> trophyRanks = new List<TrophyRankItemData>();
		for (int i = 0;i < cupRankList.Count;i++)
		{
			List<object> trophyRankItem = (List<object>)cupRankList[i];
			TrophyRankItemData trophyRankItemData = new TrophyRankItemData();
			trophyRankItemData.Name = trophyRankItem[1].ToString();
			trophyRankItemData.Trophy = Convert.ToInt32(trophyRankItem[2]);
			trophyRankItemData.Flag = trophyRankItem[3].ToString();
			trophyRankItemData.Rank = Convert.ToInt32(trophyRankItem[4]);
			trophyRanks.Add(trophyRankItemData);
		}
		ret.TrophyRanks = trophyRanks;
		
		List<object> myCupRankList = (List<object>)cupRank["my_clan_rank_info"];
		List<TrophyRankItemData> myTrophyRanks = new List<TrophyRankItemData>();
		for (int i = 0;i < myCupRankList.Count;i++)
		{
			List<object> trophyRankItem = (List<object>)myCupRankList[i];
			TrophyRankItemData trophyRankItemData = new TrophyRankItemData();
			trophyRankItemData.Name = trophyRankItem[1].ToString();
			trophyRankItemData.Trophy = Convert.ToInt32(trophyRankItem[2]);
			trophyRankItemData.Flag = trophyRankItem[3].ToString();
			trophyRankItemData.Rank = Convert.ToInt32(trophyRankItem[4]);
			myTrophyRanks.Add(trophyRankItemData);
		}
		ret.MyTrophyRanks = myTrophyRanks;

		// Runs after all parsing, so a throw above leaves DataStore's clan unchanged.
		DataStore.Instance.SetClan(ret.Members.Count, ret.Name);

		if (ret.NeedReset)
		{
			DataStore.Instance.ResetSkulls(ret.Rank);
		}

		return ret;
	}

    /// <summary>
    /// Passes the raw reply status to the caller instead of a bool; a transport error is reported
    /// as status 1 with null data.
    /// </summary>
    public static void CreateClan(CreateClanData data, Action<int, MyClanData> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.CreateClanRoutine(data, callback));
    }

    IEnumerator CreateClanRoutine(CreateClanData data, Action<int, MyClanData> callback)
    {
        string uri = string.Format("{0}{1}", url, "/create_clan");

        WWWForm form = new WWWForm();

        form.AddField("uid", DataStore.Instance.Uid);
        form.AddField("clan_name", data.Name);
        // The privacy flag is sent as 1 or 0.
        form.AddField("is_private", data.IsPrivate ? 1 : 0);
        form.AddField("flag", data.Flag);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
                callback(1, null);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                MyClanData ret = InterpreteCreateClan(www.text, out status);

                callback(status, ret);
            }
        }
    }

    /// <summary>
    /// On empty data it returns a fresh MyClanData rather than null, so callers get an object even
    /// when status reports failure; otherwise data is parsed as a clan_info dictionary.
    /// </summary>
    MyClanData InterpreteCreateClan(string text, out int status)
    {
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
        Dictionary<string, object> data = (Dictionary<string, object>)json["data"];
        status = Convert.ToInt32(json["status"]);

        MyClanData ret = new MyClanData();
        if (data == null || data.Count == 0)
        {
            return ret;
        }

        ret = InterpreteMyClanData(data);

        return ret;
    }

    /// <summary>
    /// id is sent as clan_id. The reply is parsed like a create reply, so joining also updates
    /// DataStore's clan.
    /// </summary>
    public static void JoinClan(string id, Action<bool, MyClanData> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.JoinClanRoutine(id, callback));
    }

    IEnumerator JoinClanRoutine(string id, Action<bool, MyClanData> callback)
    {
        string uri = string.Format("{0}{1}", url, "/join_clan");

        WWWForm form = new WWWForm();

        form.AddField("uid", DataStore.Instance.Uid);
        form.AddField("clan_id", id);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
                callback(false, null);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                MyClanData ret = InterpreteCreateClan(www.text, out status);

                callback(status == 0, ret);
            }
        }
    }
    /// <summary>
    /// serial is sent as invite_code with no uid; the reply's data is a list of clan rows, not a
    /// dictionary.
    /// </summary>
    public static void SearchClans(string serial, Action<bool, List<JoinClanItemData>> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.SearchClansRoutine(serial, callback));
    }

    IEnumerator SearchClansRoutine(string serial, Action<bool, List<JoinClanItemData>> callback)
    {
        string uri = string.Format("{0}{1}", url, "/get_clan_list_by_invite_code");

        WWWForm form = new WWWForm();

        form.AddField("invite_code", serial);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
                callback(false, null);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                List<JoinClanItemData> ret = InterpreteSearchClans(www.text, out status);

                callback(status == 0, ret);
            }
        }
    }

    /// <summary>
    /// A null or empty data list gives an empty list, never null.
    /// </summary>
    List<JoinClanItemData> InterpreteSearchClans(string text, out int status)
    {
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
        List<object> data = (List<object>)json["data"];
        status = Convert.ToInt32(json["status"]);

        List<JoinClanItemData> ret = new List<JoinClanItemData>();
        if (data == null || data.Count == 0)
        {
            return ret;
        }

        ret = InterpreteClanListData(data);

        return ret;
    }

    /// <summary>
    /// The second callback value is the IsPrivate flag read from the reply, not a confirmation of
    /// the request; a transport error gives (false, false).
    /// </summary>
    public static void SetClanToPrivate(Action<bool, bool> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.SetClanToPrivateRoutine(callback));
    }

    IEnumerator SetClanToPrivateRoutine(Action<bool, bool> callback)
    {
        string uri = string.Format("{0}{1}", url, "/set_clan_to_private");

        WWWForm form = new WWWForm();

        form.AddField("uid", DataStore.Instance.Uid);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");

                callback(false, false);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                bool ret = InterpreteSetClanToPrivate(www.text, out status);

                callback(status == 0, ret);
            }
        }
    }

    /// <summary>
    /// Reuses the create-clan parser, so a privacy change also refreshes DataStore's clan data. On
    /// empty data it reports the IsPrivate of a freshly constructed MyClanData.
    /// </summary>
    bool InterpreteSetClanToPrivate(string text, out int status)
    {
        MyClanData myClanData = InterpreteCreateClan(text, out status);

        return myClanData.IsPrivate;
    }

    /// <summary>
    /// Same flow as SetClanToPrivate against the unset path, parsed by the same method.
    /// </summary>
    public static void SetClanToPublic(Action<bool, bool> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.SetClanToPublicRoutine(callback));
    }

    IEnumerator SetClanToPublicRoutine(Action<bool, bool> callback)
    {
        string uri = string.Format("{0}{1}", url, "/unset_clan_to_private");

        WWWForm form = new WWWForm();

        form.AddField("uid", DataStore.Instance.Uid);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");

                callback(false, false);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                bool ret = InterpreteSetClanToPrivate(www.text, out status);

                callback(status == 0, ret);
            }
        }
    }

    /// <summary>
    /// The reply is parsed as a full clan-info reply, so it must have that data shape, and its uid
    /// is stored in DataStore.
    /// </summary>
    public static void LeaveClan(Action<bool, GetClanInfoReturnData> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.LeaveClanRoutine(callback));
    }

    IEnumerator LeaveClanRoutine(Action<bool, GetClanInfoReturnData> callback)
    {
        string uri = string.Format("{0}{1}", url, "/quit_from_clan");

        WWWForm form = new WWWForm();

        form.AddField("uid", DataStore.Instance.Uid);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
                callback(false, null);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                GetClanInfoReturnData data = InterpreteGetClanInfo(www.text, out status);

                callback(status == 0, data);
            }
        }
    }

    /// <summary>
    /// Posts the current trophy total and only logs the reply, never parsing it, so nothing in
    /// DataStore changes.
    /// </summary>
    public static void UpdateCup()
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.UpdateCupRoutine());
    }

    IEnumerator UpdateCupRoutine()
    {
        string uri = string.Format("{0}{1}", url, "/add_cup");

        WWWForm form = new WWWForm();
        int cups = Convert.ToInt32(DataStore.Instance.Resources["trophies"]);
        // Unlike the info request, uid is added without an emptiness check.
        form.AddField("uid", DataStore.Instance.Uid);
        form.AddField("cup_amt", cups);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
            }
            else
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
            }
        }
    }

    /// <summary>
    /// Same pattern as UpdateCup for the skull total.
    /// </summary>
    public static void UpdateSkulls()
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.UpdateSkullRoutine());
    }

    IEnumerator UpdateSkullRoutine()
    {
        string uri = string.Format("{0}{1}", url, "/add_skull");

        WWWForm form = new WWWForm();
        int skulls = Convert.ToInt32(DataStore.Instance.Resources["skulls"]);
        form.AddField("uid", DataStore.Instance.Uid);
        form.AddField("skull_amt", skulls);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
            }
            else
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
            }
        }
    }

    /// <summary>
    /// Sends DataStore's CivName as the nickname, with no fallback to the localized default used in
    /// GetClanInfoRoutine.
    /// </summary>
    public static void OnNameUpdated()
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.UpdateNickname());
    }

    /// <summary>
    /// Public, so it can also be started directly as a coroutine, which bypasses the singleton
    /// checks in OnNameUpdated.
    /// </summary>
    public IEnumerator UpdateNickname()
    {
        string uri = string.Format("{0}{1}", url, "/set_nickname");

        WWWForm form = new WWWForm();
        form.AddField("uid", DataStore.Instance.Uid);
        form.AddField("nickname", DataStore.Instance.CivName);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
            }
            else
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
            }
        }
    }

    /// <summary>
    /// The callback gets the raw status and the name the server stored; a transport error gives
    /// status 1 and null.
    /// </summary>
    public static void SetKingName(string kingName, Action<int, string> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.SetKingNameRoutine(kingName, callback));
    }

    IEnumerator SetKingNameRoutine(string kingName, Action<int, string> callback)
    {
        string uri = string.Format("{0}{1}", url, "/set_real_name");

        WWWForm form = new WWWForm();

        if (!string.IsNullOrEmpty(DataStore.Instance.Uid))
        {
            form.AddField("uid", DataStore.Instance.Uid);
        }

        form.AddField("real_name", kingName);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");

                callback(1, null);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                string realName = InterpreteSetKingName(www.text, out status);

                callback(status, realName);
            }
        }
    }

    /// <summary>
    /// On non-empty data it stores real_name and uid, saves, then publishes "onnameupdated" through
    /// YJTopicManager, all before the callback is invoked. Empty data returns an empty string with
    /// no side effects.
    /// </summary>
    string InterpreteSetKingName(string text, out int status)
    {
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
        Dictionary<string, object> data = (Dictionary<string, object>)json["data"];
        status = Convert.ToInt32(json["status"]);

        if (data == null || data.Count == 0)
        {
            return string.Empty;
        }

        DataStore.Instance.KingName = data["real_name"].ToString();
        DataStore.Instance.Uid = data["uid"].ToString();

        DataStore.Instance.SaveData(false);

        YJTopicManager.Instance.Publish("onnameupdated", null);
        return data["real_name"].ToString();
    }

    /// <summary>
    /// Sends trophies, civ type and reach time, and gets back the world trophy and development
    /// leaderboards, each with the player's own row.
    /// </summary>
    public static void LoadRank(Action<bool, WorldRankData> callback)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.LoadRankRoutine(callback));
    }

    IEnumerator LoadRankRoutine(Action<bool, WorldRankData> callback)
    {
        string uri = string.Format("{0}{1}", url, "/on_click_personal_rank_button");

        WWWForm form = new WWWForm();
        int cups = Convert.ToInt32(DataStore.Instance.Resources["trophies"]);
        int civType = (int)DataStore.Instance.CivType;
        int reachTime = (int)DataStore.Instance.ReachTime;

        if (!string.IsNullOrEmpty(DataStore.Instance.Uid))
        {
            form.AddField("uid", DataStore.Instance.Uid);
        }
        form.AddField("cup", cups);
        form.AddField("career", civType);
        form.AddField("cost_time", reachTime);

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");

                callback(false, null);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                WorldRankData data = InterpreteLoadRank(www.text, out status);

                callback(status == 0, data);
            }
        }
    }

    /// <summary>
    /// Unlike the clan parsers, null row cells become empty strings or 0 instead of throwing. Each
    /// my_rank_info must hold at least one row, and only the first is used.
    /// </summary>
    WorldRankData InterpreteLoadRank(string text, out int status)
    {
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
        Dictionary<string, object> data = (Dictionary<string, object>)json["data"];
        status = Convert.ToInt32(json["status"]);

        WorldRankData ret = new WorldRankData();
        if (data == null || data.Count == 0)
        {
            return ret;
        }

        Dictionary<string, object> cupInfo = (Dictionary<string, object>)data["cup_rank"];
        List<WorldTrophyRankItemData> trophyItems = new List<WorldTrophyRankItemData>();
        List<object> cupList = (List<object>)cupInfo["all_rank_info"];
        for (int i = 0;i < cupList.Count;i++)
        {
            List<object> trophyInfo = (List<object>)cupList[i];
            WorldTrophyRankItemData trophyItem = new WorldTrophyRankItemData();
            trophyItem.Id = trophyInfo[0] == null ? string.Empty : trophyInfo[0].ToString();
            trophyItem.King = trophyInfo[1] == null ? string.Empty : trophyInfo[1].ToString();
            trophyItem.Cup = trophyInfo[2] == null ? 0 : Convert.ToInt32(trophyInfo[2]);
            trophyItem.Rank = trophyInfo[3] == null ? 0 : Convert.ToInt32(trophyInfo[3]);
            trophyItems.Add(trophyItem);
        }

        List<object> myTrophyRank = (List<object>)cupInfo["my_rank_info"];
        List<object> myTrophy = (List<object>)myTrophyRank[0];
        WorldTrophyRankItemData myTrophyItem = new WorldTrophyRankItemData();
        myTrophyItem.Id = myTrophy[0] == null ? string.Empty : myTrophy[0].ToString();
        myTrophyItem.King = myTrophy[1] == null ? string.Empty : myTrophy[1].ToString();
        myTrophyItem.Cup = myTrophy[2] == null ? 0 : Convert.ToInt32(myTrophy[2]);
        myTrophyItem.Rank = myTrophy[3] == null ? 0 : Convert.ToInt32(myTrophy[3]);

        // Career rows have five cells (id, king, civ type, reach time, rank), one more than trophy
        // rows.
        Dictionary<string, object> careerInfo = (Dictionary<string, object>)data["career_rank"];
        List<DevelopmentRankItemData> developmentItems = new List<DevelopmentRankItemData>();
        List<object> careerList = (List<object>)careerInfo["all_rank_info"];
        for (int i = 0; i < careerList.Count; i++)
        {
            List<object> developmentInfo = (List<object>)careerList[i];
            DevelopmentRankItemData developmentItem = new DevelopmentRankItemData();
            developmentItem.Id = developmentInfo[0] == null ? string.Empty : developmentInfo[0].ToString();
            developmentItem.King = developmentInfo[1] == null ? string.Empty : developmentInfo[1].ToString();
            developmentItem.CivType = developmentInfo[2] == null ? 0 : Convert.ToInt32(developmentInfo[2]);
            developmentItem.ReachTime = developmentInfo[3] == null ? 0 : Convert.ToInt32(developmentInfo[3]);
            developmentItem.Rank = developmentInfo[4] == null ? 0 : Convert.ToInt32(developmentInfo[4]);
            developmentItems.Add(developmentItem);
        }

        List<object> myDevelopmentRank = (List<object>)careerInfo["my_rank_info"];
        List<object> myDevelopment = (List<object>)myDevelopmentRank[0];
        DevelopmentRankItemData myDevelopmentItem = new DevelopmentRankItemData();
        myDevelopmentItem.Id = myDevelopment[0] == null ? string.Empty : myDevelopment[0].ToString();
        myDevelopmentItem.King = myDevelopment[1] == null ? string.Empty : myDevelopment[1].ToString();
        myDevelopmentItem.CivType = myDevelopment[2] == null ? 0 : Convert.ToInt32(myDevelopment[2]);
        myDevelopmentItem.ReachTime = myDevelopment[3] == null ? 0 : Convert.ToInt32(myDevelopment[3]);
        myDevelopmentItem.Rank = myDevelopment[4] == null ? 0 : Convert.ToInt32(myDevelopment[4]);

        ret.DevelopmentRankItemDatas = developmentItems;
        ret.MyDevelopmentRankItemData = myDevelopmentItem;
        ret.WorldTrophyRankItemDatas = trophyItems;
        ret.MyWorldTrophyRankItemData = myTrophyItem;

        return ret;
    }

    /// <summary>
    /// Unlike most entry points, it reports (false, 0) when a singleton is missing instead of
    /// returning silently.
    /// </summary>
    public static void GetOfflineTime(Action<bool, int> callback)
    {
        if (Instance == null || DataStore.Instance == null)
        {
            if (callback != null)
            {
                callback(false, 0);
            }
            return;
        }

        Instance.StartCoroutine(Instance.GetOfflineTimeRoutine(callback));
    }

    IEnumerator GetOfflineTimeRoutine(Action<bool, int> callback)
    {
        string uri = string.Format("{0}{1}", url, "/get_server_time");

        WWWForm form = new WWWForm();

        if (!string.IsNullOrEmpty(DataStore.Instance.Uid))
        {
            form.AddField("uid", DataStore.Instance.Uid);
        }

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error) && callback != null)
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
                callback(false, 0);
            }
            else if (callback != null)
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                int data = InterpreteOfflineTime(www.text, out status);

                callback(status == 0, data);
            }
        }
    }

    /// <summary>
    /// Any uid in data is adopted and saved before last_uptime is examined, so that happens even
    /// when 0 is returned.
    /// </summary>
    int InterpreteOfflineTime(string text, out int status)
    {
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
        Dictionary<string, object> data = (Dictionary<string, object>)json["data"];
        status = Convert.ToInt32(json["status"]);

        if (data == null || data.Count == 0)
        {
            return 0;
        }

        if (data.ContainsKey("uid"))
        {
            DataStore.Instance.Uid = data["uid"].ToString();
            DataStore.Instance.SaveData(false);
        }

        // server_time is only read when last_uptime is present.
        if (data["last_uptime"] == null)
        {
            return 0;
        }

        int last_uptime = Convert.ToInt32(data["last_uptime"]);
        int server_time = Convert.ToInt32(data["server_time"]);

        // Example: server_time 5000 and last_uptime 4400 give 600.
        return server_time - last_uptime;
    }

    /// <summary>
    /// The callback is optional. It receives false when a singleton is missing or the request
    /// fails, otherwise whether the status was 0.
    /// </summary>
    public static void SetLastTickTime(Action<bool> callback = null)
    {
        if (Instance == null || DataStore.Instance == null)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        Instance.StartCoroutine(Instance.SetLastTickTimeRoutine(callback));
    }

    IEnumerator SetLastTickTimeRoutine(Action<bool> callback)
    {
        string uri = string.Format("{0}{1}", url, "/set_online_status");

        WWWForm form = new WWWForm();

        if (!string.IsNullOrEmpty(DataStore.Instance.Uid))
        {
            form.AddField("uid", DataStore.Instance.Uid);
        }

        int nonce = UnityEngine.Random.Range(1000, 99999);
        string signature = ComputeChecksum(nonce);
        form.AddField("signature", signature);
        form.AddField("nonce", nonce);

        WWW www = new WWW(uri, form);

        yield return www;

        // Unlike the other callback routines, the reply is parsed even without a callback, so the
        // uid update still happens.
        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                YJLogManager.Instance.LogDebug(www.error, "red");

                if (callback != null)
                {
                    callback(false);
                }
            }
            else
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
                int status;
                InterpreteSetLastTickTime(www.text, out status);

                if (callback != null)
                {
                    callback(status == 0);
                }
            }
        }
    }

    /// <summary>
    /// Its only effect is adopting a uid from data; status is the sole result.
    /// </summary>
    void InterpreteSetLastTickTime(string text, out int status)
    {
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
        Dictionary<string, object> data = (Dictionary<string, object>)json["data"];
        status = Convert.ToInt32(json["status"]);

        if (data == null || data.Count == 0)
        {
            return;
        }

        if (data.ContainsKey("uid"))
        {
            DataStore.Instance.Uid = data["uid"].ToString();
            DataStore.Instance.SaveData(false);
        }
    }

    /// <summary>
    /// Posts a key and value pair to the stat server. The key comes from the caller rather than
    /// from DataStore, though DataStore must still exist.
    /// </summary>
    public static void PushStat(string uid, string stat)
    {
        if (Instance == null)
        {
            return;
        }
        if (DataStore.Instance == null)
        {
            return;
        }

        Instance.StartCoroutine(Instance.PushStatRoutine(uid, stat));
    }

    IEnumerator PushStatRoutine(string uid, string stat)
    {
        string uri = string.Format("{0}{1}", stat_url, "/Stat");

        // No nonce or signature is added to this form, and the reply is only logged.
        WWWForm form = new WWWForm();
        form.AddField("Key", uid);
        form.AddField("Value", stat);

        WWW www = new WWW(uri, form);

        yield return www;

        if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                YJLogManager.Instance.LogDebug(www.error, "red");
            }
            else
            {
                YJLogManager.Instance.LogDebug(www.text, "yellow");
            }
        }
    }
}
