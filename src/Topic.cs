/*
 * Defines string identifiers that, by their names, mark game events and panel openings, one const
 * per identifier whose value is its name in lowercase. Every value in the class differs from every
 * other, so no two constants here can be confused by string comparison.
 */
using UnityEngine;

/// <summary>
/// Some values repeat keys in LocalizedKeys, e.g. "upgradecompleted"; a topic and a text key that
/// share a string are still unrelated constants.
/// </summary>
public class Topic {
    /// <summary>
    /// Each value is copied into calling code at compile time, so a literal equal to it matches the
    /// constant today, but a later change to the value here would not reach such literals.
    /// </summary>
    public const string NETRESOURCEUPDATED = "netresourceupdated";
    public const string RESOURCEMANUALCHANGED = "resourcemanualchanged";
    public const string RESOURCECLICKCHANGED = "resourceclickchanged";
    public const string UNEMPLOYOCCUPIED = "unemployoccupied";
    public const string UNEMPLOYRELEASED = "unemployreleased";
    public const string NEWUNEMPLOYED = "newunemployed";
    public const string POPULATIONCHANGED = "populationchanged";
    public const string POPULATIONCLICKCAPSCHANGED = "populationclickcapschanged";
    public const string BUILDINGCLICKCAPSCHANGED = "buildingclickcapschanged";
    public const string CONQUESTCLICKCAPSCHANGED = "conquestclickcapschanged";
    public const string UPGRADECOMPLETED = "upgradecompleted";
    public const string BUILDINGCOMPLETED = "buildingcompleted";
    public const string GAMETICK = "gametick";
    public const string ONWONDERBEGIN = "onwonderbegin";
    public const string ONWONDERCOMPLETED = "onwondercompleted";
    public const string ONWONDERREWARDPICKED = "onwonderrewardpicked";
    public const string ONWONDERSUFFICIENTRESOURCES = "onwondersufficientresources";
    public const string ONWONDERLIMITEDRESOURCES = "onwonderlimitedresources";
    public const string ONWONDERLIMITEDLABOURERS = "onwonderlimitedlabourers";
    public const string ONWONDERUPDATED = "onwonderupdated";
    public const string ONMOBSUPDATED = "onmobsupdated";
    public const string ONSTARTCONQUEST = "onstartconquest";
    public const string ONENDCONQUEST = "onendconquest";
    public const string ONTRADEUPDATED = "ontradeupdated";
    public const string ONTRADEBEGIN = "ontradebegin";
    public const string ONNAMEUPDATED = "onnameupdated";
    public const string ONPROGRESSUPDATED = "onprogressupdated";
    public const string CREATCLANFLAGUPDATED = "creatclanflagupdated";
    public const string ONACHIEVEMENTUPDATED = "onachievementupdated";
    public const string UPDATEHORNPROGRESS = "updatehornprogress";

    /// <summary>
    /// The panel-opened values all end in "panelopened", e.g. "onbuildingpanelopened", which keeps
    /// them apart from event values such as "buildingcompleted".
    /// </summary>
    public const string ONBUILDINGPANELOPENED = "onbuildingpanelopened";
    public const string ONPOPULATIONPANELOPENED = "onpopulationpanelopened";
    public const string ONUPGRADEPANELOPENED = "onupgradepanelopened";
    public const string ONTRADEPANELOPENED = "ontradepanelopened";
    public const string ONCONQUESTPANELOPENED = "onconquestpanelopened";
    public const string ONDEITYPANELOPENED = "ondeitypanelopened";

    public const string ONBOUGHTPACKAGE = "onboughtpackage";
}
