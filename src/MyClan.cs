/*
 * Fills and updates the player's clan view from MyClanData. Init must run after the panel's row
 * items exist, because it collects the member, skull and trophy rows once and later only reuses
 * those fixed arrays. Apply writes the clan fields and spreads each list over its rows, resetting
 * all rows first. The leave, refresh and privacy buttons call back into ClansPanel, and the
 * privacy button stays disabled until ClansPanel passes the reply to OnPrivateReture. The skull
 * countdown ticks down on each gametick message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyClan : MonoBehaviour
{
    private MyClanData data;

    private Image flag;
    private Text clanName;
    private Text createdTime;
    private Text trophy;
    private Text skulls;
    private Text buffText;
    private Text code;
    private Button leaveButton;
    private Button refreshButton;
    private Button privateButton;
    private Text privateText;
    private ScrollRect memberScrollRect;

    /// <summary>
    /// Collected once in Init, in child order. The array length caps how many members Apply can
    /// show.
    /// </summary>
    private ClanMemberItem[] members;

    private Text remainTimeText;
    /// <summary>
    /// Set by Apply from the server's remaining time, decremented per gametick and clamped at zero.
    /// </summary>
    private int remainTime;

    private SkullRankItem[] skullRanks;
    private SkullRankItem[] mySkullRanks;

    private TrophyRankItem[] trophyRanks;
    private TrophyRankItem[] myTrophyRanks;

    /// <summary>
    /// The true argument to GetComponentsInChildren includes inactive rows, so hidden rows still
    /// get slots.
    /// </summary>
    public void Init()
    {
        flag = transform.Find("Clan/Crest").GetComponent<Image>();
        clanName = transform.Find("Clan/Name").GetComponent<Text>();
        createdTime = transform.Find("Clan/CreateTime").GetComponent<Text>();
        trophy = transform.Find("Clan/Trophy/Text").GetComponent<Text>();
        skulls = transform.Find("Clan/Skull/Text").GetComponent<Text>();
        buffText = transform.Find("Clan/Production/Buff").GetComponent<Text>();
        leaveButton = transform.Find("Clan/Buttons/Leave").GetComponent<Button>();
        refreshButton = transform.Find("Clan/Buttons/Refresh").GetComponent<Button>();
        privateButton = transform.Find("Clan/Buttons/Private").GetComponent<Button>();
        privateText = transform.Find("Clan/Buttons/Private/Text").GetComponent<Text>();
        memberScrollRect = transform.Find("Clan/Members").GetComponent<ScrollRect>();
        members = transform.Find("Clan/Members/MemberContainer").GetComponentsInChildren<ClanMemberItem>(true);
        code = transform.Find("Clan/Share/Code").GetComponent<Text>();

        leaveButton.onClick.AddListener(Leave);
        refreshButton.onClick.AddListener(Refresh);
        privateButton.onClick.AddListener(Private);

        // Members are numbered once by position, 1 for the first row and 20 for the last with the
        // default rows. Apply never renumbers them, so rank follows row order, not the data.
        ApplyMemberRank();
        ResetScrollRect();

        remainTimeText = transform.Find("Skulls/RemainTime").GetComponent<Text>();
        skullRanks = transform.Find("Skulls/RankContainer").GetComponentsInChildren<SkullRankItem>(true);
        mySkullRanks = transform.Find("Skulls/MyRankContainer").GetComponentsInChildren<SkullRankItem>(true);

        YJTopicManager.Instance.Subscribe("gametick", DetermineState);
        // Until the first Apply, remainTime is 0 and the label shows that value formatted.
        remainTimeText.text = TimeWrapper.FormatTimeString(remainTime);

        trophyRanks = transform.Find("Trophy/RankContainer").GetComponentsInChildren<TrophyRankItem>(true);
        myTrophyRanks = transform.Find("Trophy/MyRankContainer").GetComponentsInChildren<TrophyRankItem>(true);
    }

    /// <summary>
    /// Decrements by one per gametick message and clamps at 0, so the label stops at zero rather
    /// than going negative. Apply later overwrites the value.
    /// </summary>
    private void DetermineState(object obj)
    {
        remainTime--;
        if (remainTime < 0)
        {
            remainTime = 0;
        }
        remainTimeText.text = TimeWrapper.FormatTimeString(remainTime);
    }

    private void ApplyMemberRank()
    {
        for (int i = 0; i < members.Length; i++)
        {
            members[i].ApplyRank(i + 1);
        }
    }

    /// <summary>
    /// Requests the opposite of the current state, then disables the button and greys its texts.
    /// OnPrivateReture re-enables it whether or not the request succeeded.
    /// </summary>
    private void Private()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }

        if (data.IsPrivate)
        {
            ClansPanel.Public();
        }
        else
        {
            ClansPanel.Private();
        }

        privateButton.interactable = false;
        foreach (var text in privateButton.GetComponentsInChildren<Text>())
        {
            text.color = Color.grey;
        }
    }

    /// <summary>
    /// Forces a full reload through ClansPanel.Retry. The button stays locked until a callback
    /// scheduled with RunAfterTime(5) restores it, so it cannot be pressed repeatedly in the
    /// meantime.
    /// </summary>
    private void Refresh()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }

        ClansPanel.Retry();

        refreshButton.interactable = false;
        foreach (var text in refreshButton.GetComponentsInChildren<Text>())
        {
            text.color = Color.grey;
        }

        YJScheduleManager.Instance.RunAfterTime(5, o =>
        {
            refreshButton.interactable = true;
            foreach (var text in refreshButton.GetComponentsInChildren<Text>())
            {
                text.color = Color.white;
            }
        });
    }

    private void Leave()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }

        ClansPanel.Leave();
    }



    public void Apply(MyClanData d)
    {
        data = d;

        flag.sprite = Sprites.GetFlagSprite(data.Flag);
        clanName.text = data.Name;

        createdTime.text = data.CreateDate;
        trophy.text = data.Trophy.ToString();
        skulls.text = data.Skulls.ToString();

        // One percent per member; for example, 12 members gives "+12%".
        buffText.text = string.Format("+{0}%", data.Members.Count);

        // Only the owner sees the privacy button.
        privateButton.gameObject.SetActive(data.IsOwner);
        SetPrivateButtonText();

        code.text = data.Code;

        SetMembers(data.Members);

        remainTime = data.SkullRemainTime;
        remainTimeText.text = TimeWrapper.FormatTimeString(remainTime);
        SetSkullRank(data.SkullRanks);
        SetMySkullRank(data.MySkullRanks);

        SetTrophyRank(data.TrophyRanks);
        SetMyTrophyRank(data.MyTrophyRanks);
    }

    /// <summary>
    /// A vertical normalized position of 1 scrolls the member list to its top.
    /// </summary>
    public void ResetScrollRect()
    {
        memberScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Resets every row first, so rows from a larger earlier list do not linger, then fills rows in
    /// order. Data beyond the row count is dropped; for example, 25 members with 20 rows shows the
    /// first 20.
    /// </summary>
    private void SetMembers(List<ClanMemberItemData> clanMemberItemDatas)
    {
        foreach (var member in members)
        {
            member.Reset();
        }

        for (int i = 0; i < clanMemberItemDatas.Count; i++)
        {
            // Equivalent to i >= members.Length.
            if (i > members.Length - 1)
            {
                break;
            }

            members[i].Apply(clanMemberItemDatas[i]);
        }
    }

    /// <summary>
    /// Same reset-then-fill rule for the clan skull ranking. With 7 rows, entries from the eighth
    /// on are ignored.
    /// </summary>
    private void SetSkullRank(List<SkullRankItemData> skullRankItemDatas)
    {
        foreach (var skullRank in skullRanks)
        {
            skullRank.Reset();
        }

        for (int i = 0; i < skullRankItemDatas.Count; i++)
        {
            if (i > skullRanks.Length - 1)
            {
                break;
            }

            skullRanks[i].Apply(skullRankItemDatas[i]);
        }
    }

    /// <summary>
    /// The player's own skull rank rows, 3 slots with the default spawn count.
    /// </summary>
    private void SetMySkullRank(List<SkullRankItemData> skullRankItemDatas)
    {
        foreach (var skullRank in mySkullRanks)
        {
            skullRank.Reset();
        }

        for (int i = 0; i < skullRankItemDatas.Count; i++)
        {
            if (i > mySkullRanks.Length - 1)
            {
                break;
            }

            mySkullRanks[i].Apply(skullRankItemDatas[i]);
        }
    }

    /// <summary>
    /// Clan trophy ranking, with the same reset-then-fill rule and truncation at the row count.
    /// </summary>
    private void SetTrophyRank(List<TrophyRankItemData> trophyRankItemDatas)
    {
        foreach (var trophyRank in trophyRanks)
        {
            trophyRank.Reset();
        }

        for (int i = 0; i < trophyRankItemDatas.Count; i++)
        {
            if (i > trophyRanks.Length - 1)
            {
                break;
            }

            trophyRanks[i].Apply(trophyRankItemDatas[i]);
        }
    }

    /// <summary>
    /// The player's own trophy rank rows, filled the same way.
    /// </summary>
    private void SetMyTrophyRank(List<TrophyRankItemData> trophyRankItemDatas)
    {
        foreach (var trophyRank in myTrophyRanks)
        {
            trophyRank.Reset();
        }

        for (int i = 0; i < trophyRankItemDatas.Count; i++)
        {
            if (i > myTrophyRanks.Length - 1)
            {
                break;
            }

            myTrophyRanks[i].Apply(trophyRankItemDatas[i]);
        }
    }


    /// <summary>
    /// On failure the stored flag is kept, so the label keeps showing the old action. In both cases
    /// the button is re-enabled and its text turns white.
    /// </summary>
    public void OnPrivateReture(bool success, bool isPrivate)
    {
        if (success)
        {
            data.IsPrivate = isPrivate;
        }

        SetPrivateButtonText();
        privateButton.interactable = true;
        foreach (var text in privateButton.GetComponentsInChildren<Text>())
        {
            text.color = Color.white;
        }
    }

    /// <summary>
    /// The label names the action the button will take: a private clan shows the public text, and a
    /// public clan shows the private text.
    /// </summary>
    private void SetPrivateButtonText()
    {
        privateText.text = data.IsPrivate ? LocalizedText.Texts["public"] : LocalizedText.Texts["private"];
    }
}
