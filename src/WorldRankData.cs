/*
 * Plain data holders for two world leaderboards, development and trophy. Each has a ranked list
 * plus a separately held entry of the same type. Fields start unset, so both lists begin null.
 */
using System.Collections.Generic;

public class DevelopmentRankItemData
{
    public string Id;
    public string King;
    public int Rank;
    public int CivType;
    public int ReachTime;
}

public class WorldTrophyRankItemData
{
    public string Id;
    public string King;
    public int Rank;
    public int Cup;
}

public class WorldRankData
{
    public List<DevelopmentRankItemData> DevelopmentRankItemDatas;
    public DevelopmentRankItemData MyDevelopmentRankItemData;
    public List<WorldTrophyRankItemData> WorldTrophyRankItemDatas;
    public WorldTrophyRankItemData MyWorldTrophyRankItemData;
}
