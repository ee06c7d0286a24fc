/*
 * Gathers the lookup keys for the game's localized text as string constants, grouped loosely by
 * the screen or message they serve. In most of them the value is the constant's name in lowercase,
 * so the key a translation table holds can be traced back to its constant by search. Callers use
 * them to index a text table such as LocalizedText.Texts, which TimeWrapper reads with some of
 * these same strings. Because the members are const, the compiler copies each value into every
 * place that names it. A key changed here reaches code that uses the constant, but not code that
 * writes the key as a literal.
 */
using UnityEngine;

/// <summary>
/// Declares only public const strings, so there is no state and nothing to construct; callers read
/// members through the type, e.g. LocalizedKeys.HAPPY yields "happy". Two constants with the same
/// value would select the same translation, so a new key needs a value not yet used here.
/// </summary>
public class LocalizedKeys {
    //特殊文字
    public const string RAIDINGWON = "raidingwon";
    /// <summary>
    /// In this group each value is the name lowercased, e.g. BARBARIANSSTOLEN is
    /// "barbariansstolen"; the constants hold no text of their own, so a key missing from the
    /// translation data is not caught here.
    /// </summary>
    public const string RAIDINGLOST = "raidinglost";
    public const string BARBARIANSDESTROY = "barbariansdestroy";
    public const string BARBARIANSSTOLEN = "barbariansstolen";
    public const string BARBARIANSKILL = "barbarianskill";
    public const string BANDITSSTOLEN = "banditsstolen";
    public const string WOLVESEAT = "wolveseat";

    /// <summary>
    /// Wolves, bandits and barbarians each get three keys: an attack key here, a WIN key below and
    /// a DESC key further down, nine entries the translation data has to provide for them.
    /// </summary>
    public const string WOLVESATTACK = "wolvesattack";
    public const string BANDITSATTACK = "banditsattack";
    public const string BARBARIANSATTACK = "barbariansattack";

    public const string WINWOLVES = "winwolves";
    public const string WINBANDITS = "winbandits";
    public const string WINBARBARIANS = "winbarbarians";
    public const string NOTFINISHED = "notfinished";

    public const string WONDERBUFF = "wonderbuff";//4奇迹buff效果说明

    public const string DEITYBATTLE = "deitybattle";
    public const string DEITYFIELDS = "deityfields";
    public const string DEITYUNDERWORLD = "deityunderworld";
    public const string DEITYCATS = "deitycats";
    public const string DAYDEVOTION = "daydevotion";

    /// <summary>
    /// The seven keys from HAPPY to SICK are distinct entries; SICK ("sick") differs from SICKLABLE
    /// ("sicklabel") and HELP_SICK ("help_sick"), so each of the three can carry different wording.
    /// </summary>
    public const string HAPPY = "happy";
    public const string GLAD = "glad";
    public const string NORMAL = "normal";
    public const string NOTHAPPY = "nothappy";
    public const string HATE = "hate";
    public const string STARVE = "starve";
    public const string SICK = "sick";

    public const string POPULATIONCAP = "populationcap";
    public const string SOLDIERCAP = "soldiercap";
    public const string UNEMPLOYEDLABEL = "unemployedlabel";
    /// <summary>
    /// DHM, HMS, MS and S hold the same strings that TimeWrapper.FormatTimeString passes to
    /// LocalizedText.Texts as literals, with three, three, two and one format arguments. Their
    /// translations may use placeholders up to {2}, {2}, {1} and {0}; a higher index would make
    /// string.Format throw. Changing a value here does not move those literal lookups.
    /// </summary>
    public const string DHM = "dhm";
    public const string HMS = "hms";
    public const string MS = "ms";
    public const string S = "s";
    public const string OVERCROWDING = "overcrowding";
    public const string FOUNDCAT = "foundcat";//点猫
    public const string LIMITEDLABOURERS = "limitedlabourers";
    public const string LIMITEDRESOURCES = "limitedresources";

    /// <summary>
    /// The twelve conquest keys run from "conquesttype1" to "conquesttype12" with no 0; code that
    /// builds one by appending a number must stay within 1 to 12, since "conquesttype0" or
    /// "conquesttype13" is not declared here.
    /// </summary>
    public const string CONQUESTTYPE1 = "conquesttype1";
    public const string CONQUESTTYPE2 = "conquesttype2";
    public const string CONQUESTTYPE3 = "conquesttype3";
    public const string CONQUESTTYPE4 = "conquesttype4";
    public const string CONQUESTTYPE5 = "conquesttype5";
    public const string CONQUESTTYPE6 = "conquesttype6";
    public const string CONQUESTTYPE7 = "conquesttype7";
    public const string CONQUESTTYPE8 = "conquesttype8";
    public const string CONQUESTTYPE9 = "conquesttype9";
    public const string CONQUESTTYPE10 = "conquesttype10";
    public const string CONQUESTTYPE11 = "conquesttype11";
    public const string CONQUESTTYPE12 = "conquesttype12";

    /// <summary>
    /// Same 1-to-12 numbering as the conquest keys, e.g. CIVTYPE12 is "civtype12".
    /// </summary>
    public const string CIVTYPE1 = "civtype1";
    public const string CIVTYPE2 = "civtype2";
    public const string CIVTYPE3 = "civtype3";
    public const string CIVTYPE4 = "civtype4";
    public const string CIVTYPE5 = "civtype5";
    public const string CIVTYPE6 = "civtype6";
    public const string CIVTYPE7 = "civtype7";
    public const string CIVTYPE8 = "civtype8";
    public const string CIVTYPE9 = "civtype9";
    public const string CIVTYPE10 = "civtype10";
    public const string CIVTYPE11 = "civtype11";
    public const string CIVTYPE12 = "civtype12";

    public const string WOLVESDESC = "wolvesdesc";
    public const string BANDITSDESC = "banditsdesc";
    public const string BARBARIANSDESC = "barbariansdesc";


    public const string MELEEDESC = "meleedesc";
    public const string RANGEDESC = "rangedesc";
    public const string FLYDESC = "flydesc";
    public const string ANGLEDESC = "angledesc";

    public const string EMPTYNAME = "emptyname";
    public const string ILLEGAL = "illegal";
    public const string DUPLICATE = "duplicate";

    public const string FOUNDSKINS = "foundskins";
    public const string FOUNDHERBS = "foundherbs";
    public const string FOUNDORE = "foundore";
    
    //默认名称
    public const string DEFAULTNAME = "defaultname";
    public const string DEFAULTKINGNAME = "defaultkingname";
    
    public const string LEVELUP = "levelup";

    public const string CLANOWNER = "clanowner";
    public const string PUBLIC = "public";
    public const string PRIVATE = "private";

    public const string OFFLINERESOURCES = "offlineresources";
    public const string OFFLINETIME = "offlinetime";

    public const string SKULLRANK = "skullrank";

    public const string NOSERIAL = "noserial";
    public const string NETWORKERROR = "networkerror";
    public const string RENAMEFIRST = "renamefirst";

    public const string TRADEBEGIN = "tradebegin";

    public const string ACHIEVEMENTGET = "achievementget";

    public const string SPEEDHACK = "speedhack";

    public const string NOUSE = "nouse";
    public const string NOUSE1 = "nouse1";

    /// <summary>
    /// The step suffixes are strings, not numbers: "toustep01" and "toustep1" are two different
    /// keys, and 11, 21 and 22 sit between the whole steps. Formatting an integer such as 1 yields
    /// only "toustep1", so the 01, 02, 11, 21 and 22 keys have to be named directly.
    /// </summary>
    public const string TOUSTEP0 = "toustep0";
    public const string TOUSTEP01 = "toustep01";
    public const string TOUSTEP02 = "toustep02";
    public const string TOUSTEP1 = "toustep1";
    public const string TOUSTEP11 = "toustep11";
    public const string TOUSTEP2 = "toustep2";
    public const string TOUSTEP21 = "toustep21";
    public const string TOUSTEP22 = "toustep22";
    public const string TOUSTEP3 = "toustep3";
    public const string TOUSTEP4 = "toustep4";
    public const string TOUSTEP5 = "toustep5";
    public const string TOUSTEP6 = "toustep6";
    public const string TOUSTEP7 = "toustep7";

    /// <summary>
    /// UPGRADECOMPLETED and BUILDINGCOMPLETED have the same values as the constants of those names
    /// in Topic; the two classes are separate, so changing a value in one leaves the other
    /// unchanged.
    /// </summary>
    public const string UPGRADECOMPLETED = "upgradecompleted";
    public const string BUILDINGCOMPLETED = "buildingcompleted";

    public const string HUMANDONE = "humandone";

    public const string BUYSUCCESS = "buysuccess";
    public const string BUYFAILED = "buyfailed";

    public const string GIFTNAME = "giftname";
    public const string SICKLABLE = "sicklabel";

    //CHART SHOP LOG
    public const string TOTALBUILDINGS = "totalbuildings";
    public const string LAND = "land";
    public const string WONDER = "wonder";

    //HELP
    public const string CLICKCOLLECT = "clickcollect";
    public const string ACHIEVEMENT = "achievement";
    public const string CLAN = "clan";
    public const string MAINPAGE = "mainpage";
    public const string POPULATION = "population";
    public const string BUILDING = "building";
    public const string UPGRADE = "upgrade";
    public const string DEITY = "deity";
    public const string CONQUEST = "conquest";
    public const string HELP = "help";
    public const string PLUNDER = "plunder";
    public const string VITORY = "vitory";


    //AlertView Text
    public const string PLSINPUTCIVNAME = "plsinputcivname";
    public const string PLSINPUTKINGNAME = "plsinputkingname";
    public const string PLSNAMEYOURCIV = "plsnameyourciv";
    public const string MAX161 = "max161";
    public const string CONFIRM = "confirm";
    public const string CANCEL = "cancel";
    public const string ACHIEVEMENTUNLOCKED = "achievementunlocked";
    public const string IKNOW = "iknow";
    public const string SUPERHUASUAN = "superhuasuan";
    public const string BUY = "buy";

    //GIFTDES
    public const string GIFTTEXT1 = "gifttext1";
    /// <summary>
    /// Six gift texts numbered 1 to 6, with no GIFTTEXT0.
    /// </summary>
    public const string GIFTTEXT2 = "gifttext2";
    public const string GIFTTEXT3 = "gifttext3";
    public const string GIFTTEXT4 = "gifttext4";
    public const string GIFTTEXT5 = "gifttext5";
    public const string GIFTTEXT6 = "gifttext6";

    public const string LOADING = "loading";

    public const string GATHER = "gather";
    public const string SPECIALIST = "specialist";
    public const string OFFLINEEFFECIENCY = "offlineeffeciency";
    public const string HOUSE = "house";
    public const string WAREHOUSE = "warehouse";
    public const string SPECIALISTHOUSE = "specialisthouse";

    public const string MYWONDER = "mywonder";
    public const string WONDERDESC = "wonderdesc";
    public const string STARTBUILDWONDER = "startbuildwonder";
    public const string WONDERSPEEDUP = "wonderspeedup";
    public const string WONDERDONE = "wonderdone";

    public const string UPGRADED = "upgraded";
    public const string UPGRADEBTN = "upgradebtn";
    public const string REPICK = "repick";

    public const string CONQUESTING = "conquesting";
    public const string HORN = "horn";

    public const string TRADEDESC = "tradedesc";
    public const string EXCHANGES = "exchanges";

    public const string CONSOLE = "console";
    public const string SOUND = "sound";
    public const string CIVNAME = "civname";
    /// <summary>
    /// Each value is the constant's name in lowercase with its underscores kept, e.g.
    /// HELP_RESOURCE_STATUS is "help_resource_status".
    /// </summary>
    public const string HELP_HOME = "help_home";
    public const string HELP_POPULATION = "help_population";
    public const string HELP_BUILDING = "help_building";
    public const string HELP_UPGRADE = "help_upgrade";
    public const string HELP_DEITY = "help_deity";
    public const string HELP_CONQUEST = "help_conquest";
    public const string HELP_TRADE = "help_trade";
    public const string HELP_HELP = "help_help";
    public const string HELP_ACHIEVEMENT = "help_achievement";
    public const string HELP_CLAN = "help_clan";
    public const string HELP_CLICKCAP = "help_clickcap";
    public const string HELP_RESOURCE_STATUS = "help_resource_status";
    public const string HELP_TROPHY_AND_SKULLS = "help_trophy_and_skulls";
    public const string HELP_SOLDIER = "help_soldier";
    public const string HELP_MOB = "help_mob";
    public const string HELP_SICK = "help_sick";
    public const string HELP_HAPPINESS = "help_happiness";
    public const string HELP_RANK = "help_rank";

    public const string CLANNONETWORK = "clannonetwork";

    public const string RETRY = "retry";

    //JOIN OR CREATE
    public const string JOIN = "join";
    public const string CREATE = "create";
    public const string INVITATIONCODE = "invitationcode";
    public const string CLANNAMETEXT = "clannametext";
    public const string CLANNAMEHOLDER = "clannameholder";
    public const string CLANNAMEHINT = "clannamehint";
    public const string PRIVATELABEL = "privatelabel";
    public const string PRIVATELABELHINT = "privatelabelhint";
    public const string CRESTTEXT = "cresttext";
    public const string CLANNOSPACE = "clannospace";

    //CLAN INFO PANEL
    public const string PRODUCTIONLABEL = "productionlabel";
    /// <summary>
    /// A trailing digit is part of the value, so PRODUCTIONLABEL1, INVITATIONCODE1, KINGNAMELABEL1
    /// and KINGLABEL2 each look up their own entry, apart from the key without the digit.
    /// </summary>
    public const string PRODUCTIONLABEL1 = "productionlabel1";
    public const string LEAVE = "leave";
    public const string REFRESH = "refresh";
    public const string INVITATIONCODE1 = "invitationcode1";
    public const string ACHIEVEMENTLIST = "achievementlist";
    public const string MORE = "more";
    public const string STATISTICS = "statistics";
    public const string CIVNAMELABEL = "civnamelabel";
    public const string KINGNAMELABEL = "kingnamelabel";
    public const string ONLINETIME = "onlinetime";
    public const string OFFLINETIMELABEL = "offlinetimelabel";
    public const string TOTALPOP = "totalpop";
    public const string TOTALLAND = "totalland";
    public const string CIVTYPELABEL = "civtypelabel";
    public const string CLICKLEVELLABEL = "clicklevellabel";
    public const string ACHIEVEMENTGETLABEL = "achievementgetlabel";

    //RANK PANEL
    public const string RANKNONETWORK = "ranknonetwork";
    public const string PLSNAMEYOUKING = "plsnameyouking";
    public const string RANKDEVELOPMENT = "rankdevelopment";
    public const string RANKTROPHY = "ranktrophy";
    public const string NOCLAN = "noclan";
    public const string JOINEDCLAN = "joinedclan";
    public const string NOWONDER = "nowonder";
    public const string WONDERED = "wondered";
    public const string NODEITY = "nodeity";
    public const string DEITYED = "deityed";
    public const string GE = "ge";
    public const string RANKLABEL = "ranklabel";
    public const string KINGNAMELABEL1 = "kingnamelabel1";
    public const string DEVELOPMENTLABEL = "developmentlabel";
    public const string REACHTIMELABEL = "reachtimelabel";
    public const string PREVBTN = "prevbtn";
    public const string NEXTBTN = "nextbtn";
    public const string RANK = "rank";
    public const string KINGLABEL2 = "kinglabel2";

    public const string OFFLINEGATHERING = "offlinegathering";
    public const string OFFLINEGATHERERROR = "offlinegathererror";

    public const string COMMUNICATING = "communicating";

    public const string OFFLINETASKERROR = "offlinetaskerror";


    public const string LITTEBANDWIDTH = "littebandwidth";

    public const string QUITCONFIRM = "quitconfirm";

    public const string PRIVATETRADER = "privatetrader";

    public const string VIDEO = "video";
    public const string WATCH = "watch";

    /// <summary>
    /// Both the INSUFFICIENTGOLD and FIGHTFAILED families have an EGAME and a GIFT variant; the
    /// third is the bare "insufficientgold" in one and "fightfailedgold" in the other, so the two
    /// families do not follow one suffix pattern.
    /// </summary>
    public const string INSUFFICIENTGOLD = "insufficientgold";
    public const string INSUFFICIENTGOLDEGAME = "insufficientgoldegame";
    public const string INSUFFICIENTGOLDGIFT = "insufficientgoldgift";

    public const string FIGHTFAILEDEGAME = "fightfailedegame";
    public const string FIGHTFAILEDGOLD = "fightfailedgold";
    public const string FIGHTFAILEDGIFT = "fightfailedgift";
}
