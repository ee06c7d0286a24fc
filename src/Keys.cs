/// <summary>
/// Holds the string constants that the game uses as dictionary keys and identifiers, so every
/// caller spells a key the same way. UpgradeCompleteHandler.Complete compares its argument against
/// many of these values. It also uses others to index DataStore collections such as Upgrades,
/// Efficiency, ResourceSpecialChance, SoldierLevel and Achievements. Because these are const, each
/// value is compiled into the code that reads it. Only the string value reaches those collections,
/// not the field name, so renaming a field is harmless while changing a value changes the key
/// everyone uses.
/// </summary>
public class Keys
{
    public const string DEVOTION = "devotion";

    /// <summary>
    /// Upgrade identifiers. Complete stores 1 under whichever key it receives. DOMESTICATION,
    /// PLOUGHSHARES, IRRIGATION, CROPROTATION, SELECTIVEBREEDING and FERTILISERS each add 0.1 to
    /// the FARMERS efficiency, so finishing all six raises it by 0.6.
    /// </summary>
    public const string DOMESTICATION = "domestication";
    public const string PLOUGHSHARES = "ploughshares";
    public const string IRRIGATION = "irrigation";
    public const string SKINNING = "skinning";
    public const string HARVESTING = "harvesting";
    public const string PROSPECTING = "prospecting";
    public const string BUTCHERING = "butchering";
    public const string GARDENING = "gardening";
    public const string EXTRACTION = "extraction";
    public const string CROPROTATION = "corprotation";
    public const string SELECTIVEBREEDING = "selectivebreeding";
    public const string FERTILISERS = "fertilisers";
    public const string MASONRY = "masonry";
    public const string CONSTRUCTION = "construction";
    public const string ARCHITECTURE = "architecture";
    public const string WHEEL = "wheel";
    public const string TRAIN = "train";
    /// <summary>
    /// Completing TENEMENTS or SLUMS makes Complete call DataStore.Instance.UpdatePopulation, and
    /// GRANARIES makes it call UpdateResourceCaps. These keys trigger a recompute of derived totals
    /// rather than adding a fixed amount.
    /// </summary>
    public const string TENEMENTS = "tenements";
    public const string SLUMS = "slums";
    public const string GRANARIES = "granaries";
    public const string PALISADE = "palisade";
    public const string WEAPONRY = "weaponry";
    public const string SHIELDS = "shield";
    public const string WRITING = "writing";
    public const string ADMINISTRATION = "administration";
    public const string CODEOFLAWS = "codeoflaws";
    public const string AESTHETICS = "aesthetics";
    public const string CIVILSERVICE = "civilservice";
    public const string FEUDALISM = "feudalism";
    public const string GUILDS = "guilds";
    public const string SERFS = "serfs";
    public const string NATIONALISM = "nationalism";

    /// <summary>
    /// Each of these raises one resource's special chance by 0.03 when passed to Complete. FLENSING
    /// and SHELLING count toward FOOD, PHARMACY and DISPENSARY toward WOOD, and MACERATING and
    /// BUCKING toward STONE.
    /// </summary>
    public const string FLENSING = "flensing";
    public const string PHARMACY = "pharmacy";
    public const string MACERATING = "macerating";
    public const string SHELLING = "shelling";
    public const string BUCKING = "bucking";
    public const string DISPENSARY = "dispensary";

    public const string MAGNIFICENCE = "magnificence";

    /// <summary>
    /// KNIFE joins the FOOD special-chance group, DAZZLING the STONE group and BAIT the WOOD group,
    /// each adding 0.03.
    /// </summary>
    public const string KNIFE = "knife";
    public const string DAZZLING = "dazzling";
    public const string BAIT = "bait";

    public const string ENTERTAINMENT = "entertainment";
    /// <summary>
    /// BARNFULL, like GRANARIES and BARNOVERFLOW, sends Complete to UpdateResourceCaps.
    /// </summary>
    public const string BARNFULL = "barnfull";

    public const string CRAZYCLICK = "crazyclick";

    /// <summary>
    /// SKILLFUL, MIRACULOUS and KINGMINER add 0.03 to the FOOD, WOOD and STONE special chance
    /// respectively. With the expert keys below, each of those three resources has five
    /// contributing upgrades, so finishing all five raises its chance by 0.15.
    /// </summary>
    public const string RICH = "rich";
    public const string SKILLFUL = "skillful";
    public const string KINGMINER = "kingminer";
    public const string MIRACULOUS = "miraculous";
    public const string WEALTHY = "wealthy";
    public const string ASSAULTER = "assaulter";
    /// <summary>
    /// Also routes Complete to UpdateResourceCaps.
    /// </summary>
    public const string BARNOVERFLOW = "barnoverflow";

    public const string UNBEATABLE = "unbeatable";

    /// <summary>
    /// KNIFEEXPERT, MINEREXPERT and WOODEXPERT are the fifth contributors to the FOOD, STONE and
    /// WOOD special chance respectively.
    /// </summary>
    public const string KNIFEEXPERT = "knifeexpert";
    public const string MINEREXPERT = "minerexpert";
    public const string WOODEXPERT = "woodexpert";

    public const string STANDARD = "standard";

    public const string DEITY = "deity";

    /// <summary>
    /// These four values use camel case, unlike the rest. C# string equality is case-sensitive, so
    /// callers must pass them exactly as written for Complete to match them. Each one, when
    /// completed, records its own achievement key: BATTLE, FIELDS, UNDERWORLD or CATS.
    /// </summary>
    public const string DEITYBATTLE = "deityBattle";
    public const string DEITYFIELDS = "deityFields";
    public const string DEITYUNDERWORLD = "deityUnderworld";
    public const string DEITYCATS = "deityCats";

    public const string ICONOCLASM = "iconoclasm";

    public const string LURE = "lure";
    public const string COMPANION = "companion";
    public const string COMFORT = "comfort";
    /// <summary>
    /// Of this group, only BLESSING has a branch in Complete, where it adds 0.1 to FARMERS
    /// efficiency like the six farming upgrades.
    /// </summary>
    public const string BLESSING = "blessing";
    public const string WASTE = "waste";
    public const string STAY = "stay";
    public const string RIDDLE = "riddle";
    public const string THRONE = "throne";
    public const string LAMENT = "lament";

    public const string BOOK = "book";
    public const string FEAST = "feast";
    public const string SECRETS = "secrets";
    public const string TRADE = "trade";
    public const string CLANS = "clans";

    /// <summary>
    /// Complete turns the digit suffix into a level: MELEE2 writes SoldierLevel[MELEE] = 2, up to
    /// MELEE9 writing 9, and RANGE, FLY and ANGLE work the same way. The level is assigned, not
    /// incremented, so completing MELEE5 after MELEE7 leaves the level at 5. The four level-9 keys
    /// are also passed to AchievementGet, so each string names both an upgrade and an achievement.
    /// </summary>
    public const string MELEE2 = "melee2";
    public const string MELEE3 = "melee3";
    public const string MELEE4 = "melee4";
    public const string MELEE5 = "melee5";
    public const string MELEE6 = "melee6";
    public const string MELEE7 = "melee7";
    public const string MELEE8 = "melee8";
    public const string MELEE9 = "melee9";
    public const string RANGE2 = "range2";
    public const string RANGE3 = "range3";
    public const string RANGE4 = "range4";
    public const string RANGE5 = "range5";
    public const string RANGE6 = "range6";
    public const string RANGE7 = "range7";
    public const string RANGE8 = "range8";
    public const string RANGE9 = "range9";
    public const string FLY2 = "fly2";
    public const string FLY3 = "fly3";
    public const string FLY4 = "fly4";
    public const string FLY5 = "fly5";
    public const string FLY6 = "fly6";
    public const string FLY7 = "fly7";
    public const string FLY8 = "fly8";
    public const string FLY9 = "fly9";
    public const string ANGLE2 = "angle2";
    public const string ANGLE3 = "angle3";
    public const string ANGLE4 = "angle4";
    public const string ANGLE5 = "angle5";
    public const string ANGLE6 = "angle6";
    public const string ANGLE7 = "angle7";
    public const string ANGLE8 = "angle8";
    public const string ANGLE9 = "angle9";

    public const string HAPPINESS = "happiness";
    public const string CURRENT = "current";
    public const string CAP = "cap";

    /// <summary>
    /// CATS is also the achievement key that Complete records for DEITYCATS, so this one string
    /// appears in more than one collection.
    /// </summary>
    public const string CATS = "cats";
    public const string GRAVES = "graves";
    public const string UNEMPLOYED = "unemployed";
    /// <summary>
    /// FARMERS is the only key Complete uses to index DataStore.Instance.Efficiency; every
    /// efficiency bonus there goes to it.
    /// </summary>
    public const string FARMERS = "farmers";
    public const string WOODCUTTERS = "woodcutters";
    public const string MINERS = "miners";
    public const string TANNERS = "tanners";
    public const string BLACKSMITHS = "blacksmiths";
    public const string APOTHECARIES = "apothecaries";
    public const string CLERICS = "clerics";
    public const string LABOURERES = "laboureres";

    public const string WOLVES = "wolves";
    public const string BANDITS = "bandits";
    public const string BARBARIANS = "barbarians";
    public const string ENEMIESSLAIN = "enemiesslain";

    /// <summary>
    /// Each value ending in ill is the matching job key with ill appended, for example farmers and
    /// farmersill.
    /// </summary>
    public const string HEALTHY = "healthy";
    public const string TOTALSICK = "totalsick";
    public const string UNEMPLOYEDILL = "unemployedill";
    public const string FARMERSILL = "farmersill";
    public const string WOODCUTTERSILL = "woodcuttersill";
    public const string MINERSILL = "minersill";
    public const string TANNERSILL = "tannersill";
    public const string BLACKSMITHSILL = "blacksmithsill";
    public const string APOTHECARIESILL = "apothecariesill";
    public const string CLERICSILL = "clericsill";
    public const string LABOURERESILL = "laboureresill";

    public const string NAME = "name";
    public const string COMPLETED = "completed";
    public const string PROGRESS = "progress";
    public const string NOTSTART = "notstart";
    public const string TOTAL = "total";

    public const string TENT = "tent";
    public const string WHUT = "whut";
    public const string COTTAGE = "cottage";
    public const string HOUSE = "house";
    public const string MANSION = "mansion";
    public const string BARN = "barn";
    public const string WOODSTOCK = "woodstock";
    public const string STONESTOCK = "stonestock";
    public const string TANNERY = "tannery";
    public const string SMITHY = "smithy";
    public const string APOTHECARY = "apothecary";
    public const string TEMPLE = "temple";

    public const string BARRACK = "barrack";
    public const string DRAGONFIELD = "dragonfield";
    public const string HEAVEN = "heaven";

    public const string MILL = "mill";
    public const string FORTIFICATION = "fortification";
    public const string GRAVEYARD = "graveyard";

    public const string BATTLEALTAR = "battlealtar";
    public const string FIELDALTAR = "fieldaltar";
    public const string UNDERWORLDALTAR = "underworldaltar";
    public const string CATALTAR = "cataltar";

    public const string BUILDING = "building";
    public const string LAND = "land";
    public const string FREELAND = "freeland";

    /// <summary>
    /// FOOD, WOOD and STONE are the keys Complete uses to index
    /// DataStore.Instance.ResourceSpecialChance.
    /// </summary>
    public const string GOLD = "gold";
    public const string DIAMOND = "diamond";
    public const string FOOD = "food";
    public const string WOOD = "wood";
    public const string STONE = "stone";
    public const string SKINS = "skins";
    public const string HERBS = "herbs";
    public const string ORE = "ore";
    public const string LEATHER = "leather";
    public const string METAL = "metal";
    public const string PIETY = "piety";

    public const string TROPHIES = "trophies";
    public const string SKULLS = "skulls";
    public const string CORPSES = "corpses";

    public const string FIRSTUNEMPLOYED = "firstunemployed";
    public const string FIRSTTANNERY = "firsttannery";
    public const string FIRSTSMITHY = "firstsmithy";
    public const string FIRSTAPOTHECARY = "firstapothecary";
    public const string FIRSTTEMPLE = "firsttemple";
    public const string FIRSTPOPGREATERTHAN10 = "firstpopgreaterthan10";
    public const string FIRSTPOPGREATERTHAN100 = "firstpopgreaterthan100";
    public const string FIRSTPOPGREATERTHAN1000 = "firstpopgreaterthan1000";
    public const string FIRSTPOPGREATERTHAN10000 = "firstpopgreaterthan10000";

    public const string POPULATIONCAPS = "populationcaps";
    public const string BUILDINGCAPS = "buildingcaps";
    public const string CONQUESTCAPS = "conquestcaps";

    public const string TIMERTOTALCOUNT = "timertotalcount";
    public const string TIMERCURRENTCOUNT = "timercurrentcount";

    /// <summary>
    /// MELEE, RANGE, FLY and ANGLE index DataStore.Instance.SoldierLevel. The numbered keys above
    /// are the upgrade names that set these entries.
    /// </summary>
    public const string MELEE = "melee";
    public const string RANGE = "range";
    public const string FLY = "fly";
    public const string ANGLE = "angle";
    public const string TIMER = "timer";

    public const string REQUESTKEY = "requestkey";
    public const string REQUEST = "request";
    public const string EXCHANGEKEY = "exchangekey";
    public const string EXCHANGES = "exchanges";

    public const string HAMLET = "hamlet";
    public const string VILLAGE = "village";
    public const string SMALLTOWN = "smalltown";
    public const string LARGETOWN = "largetown";
    public const string SMALLCITY = "smallcity";
    public const string LARGECITY = "largecity";
    public const string METROPOLIS = "metropolis";
    public const string SMALLNATION = "smallnation";
    public const string NATION = "nation";
    public const string LARGENATION = "largenation";
    public const string EMPIRE = "empire";
    public const string RAIDER = "raider";
    public const string DOMINATION = "domination";
    public const string HATED = "hated";
    public const string LOVED = "loved";
    public const string CAT = "cat";
    public const string GLARING = "glaring";
    public const string CLOWDER = "clowder";
    /// <summary>
    /// BATTLE, FIELDS and UNDERWORLD, together with CATS, are checked as a set in Achievements.
    /// Once all four equal 1, Complete awards FULLHOUSE to whichever deity upgrade finished last.
    /// </summary>
    public const string BATTLE = "battle";
    public const string FIELDS = "fields";
    public const string UNDERWORLD = "underworld";
    public const string FULLHOUSE = "fullhouse";
    public const string PLAGUE = "plague";
    public const string GHOSTTOWN = "ghosttown";
    public const string WONDER = "wonder";
    public const string SEVEN = "seven";
    public const string MERCHANT = "merchant";
    public const string RUSHED = "rushed";
}
