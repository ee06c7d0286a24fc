/*
 * Plain data classes for clan features: the joinable clan list, a member list, skull and trophy
 * rankings, the input for creating a clan, and the player's own clan, all gathered in
 * GetClanInfoReturnData. They hold only public fields and no logic.
 */
using System.Collections.Generic;

public class JoinClanItemData
{
    public string Id;
    public string Flag;
    public string Name;
    public int Skulls;
    public int Trophy;
    public int Members;
}

public class ClanMemberItemData
{
    public bool IsOwner;
    public string Name;
    public int Skulls;
    public int Trophy;
}

public class SkullRankItemData
{
    public int Rank;
    public string Flag;
    public string Name;
    public int Skulls;
}

public class TrophyRankItemData
{
    public int Rank;
    public string Flag;
    public string Name;
    public int Trophy;
}

public class CreateClanData
{
    public string Name;
    public string Flag;
    public bool IsPrivate;
}

public class MyClanData
{
    public string Name;
    public string Code;
    public string CreateDate;
    public string Flag;
    public int Trophy;
    public int Skulls;
    public bool IsOwner;
    public bool IsPrivate;
    public List<ClanMemberItemData> Members;

    public int SkullRemainTime;
    public bool NeedReset;


    public int Rank;
    public List<SkullRankItemData> SkullRanks;
    public List<SkullRankItemData> MySkullRanks;
    public List<TrophyRankItemData> TrophyRanks;
    public List<TrophyRankItemData> MyTrophyRanks;
}

public class GetClanInfoReturnData {
    public string Uid;
    /// <summary>
    /// Starts as an empty list, so it is never null on a fresh instance, whereas MyClan stays null
    /// until assigned.
    /// </summary>
    public List<JoinClanItemData> ClanList = new List<JoinClanItemData>();
    public MyClanData MyClan;
}
