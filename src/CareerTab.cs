/*
 * Shows the career tab only while any of four first-building switches is set in the data store. It
 * checks once a frame after Start, and again each time the population-changed topic fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CareerTab : MonoBehaviour {

    // Use this for initialization
    IEnumerator Start () {
        YJTopicManager.Instance.Subscribe("populationchanged", DetermineState);
        // The first check waits one frame after subscribing. Any population-changed event from
        // then on also re-runs the check.
        yield return null;
        DetermineState(null);
    }
    void DetermineState(object o)
    {
        gameObject.SetActive(DataStore.Instance.Switches["firsttannery"] 
                            || DataStore.Instance.Switches["firstsmithy"] 
                            || DataStore.Instance.Switches["firstapothecary"] 
                            || DataStore.Instance.Switches["firsttemple"]);
    }
}
