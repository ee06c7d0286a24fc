/*
 * Defines string constants whose values are their own identifiers in lower case, so other code can
 * share one spelling per key; the class has no methods or state.
 */
using UnityEngine;

/// <summary>
/// Every member is const, so C# copies each value into the code that reads it at compile time; a
/// changed value only reaches code rebuilt against this class.
/// </summary>
public class DataKeys
{
    /// <summary>
    /// No two constants share a value; a new key should keep that, or two names would address one
    /// entry.
    /// </summary>
    public const string UID = "uid";
    public const string CIVNAME = "civname";
    public const string KINGNAME = "kingname";
    public const string ONLINE = "online";
    public const string OFFLINE = "offline";
    public const string CLICKS = "clicks";
    public const string LEVEL = "level";
    public const string CIVTYPE = "civtype";
    public const string REACHTIME = "reachtime";
    public const string LASTTICKTIME = "lastticktime";
    public const string HUMANCOUNTER = "humancounter";
    public const string BUILDINGCOUNTER = "buildingcounter";
    public const string CURECOUNTER = "curecounter";
    public const string THRONECOUNTER = "thronecounter";
    public const string ATTACKCOUNTER = "attackcounter";
    public const string RAIDING = "raiding";
    public const string LASTCONQUESTED = "lastconquested";
    public const string CONQUESTING = "conquesting";
    /// <summary>
    /// These two values differ only in their leading word, so mixing the constants up still
    /// compiles.
    /// </summary>
    public const string ENEMYCAS = "enemycas";
    public const string ALLIESCAS = "alliescas";
    public const string CLANMEMBERS = "clanmembers";
    public const string CLANNAME = "clanname";
    public const string TRADETIMES = "tradetimes";
    public const string TRADECOUNTER = "tradecounter";
    public const string SWITCHES = "switches";
    public const string HUMANTIMER = "humantimer";
    public const string BUILDINGTIMER = "buildingtimer";
    public const string UPGRADETIMER = "upgradetimer";
    /// <summary>
    /// A value such as "resources" is a prefix of "resourcespecialchance", so only an exact match
    /// tells the keys apart.
    /// </summary>
    public const string RESOURCES = "resources";
    public const string RESOURCESPECIALCHANCE = "resourcespecialchance";
    public const string BUILDINGS = "buildings";
    public const string WONDER = "wonder";
    public const string POPULATION = "population";
    public const string SOLDIERS = "soldiers";
    public const string ESOLDIERS = "esoldiers";
    public const string SOLDIERILL = "soldierill";
    public const string SOLDIERLEVEL = "soldierlevel";
    public const string ESOLDIERLEVEL = "esoldierlevel";
    public const string EFFICIENCY = "efficiency";
    public const string UPGRADES = "upgrades";
    public const string ACHIEVEMENTS = "achievements";
    public const string TRADE = "trade";
    public const string OFFLINEEFF = "offlineeff";
    public const string TUTORIALSTEP = "tutorialstep";
    public const string PANELBUTTONS = "panelbuttons";
    public const string RESOURCESINITIALCAP = "resourcesinitialcap";
    public const string RESOURCEINCREMENT = "resourceincrement";
    /// <summary>
    /// These two values differ only in their endings, so a typo between them still compiles.
    /// </summary>
    public const string PURCHASING = "purchasing";
    public const string PURCHASED = "purchased";

}
