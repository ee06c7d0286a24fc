/*
 * Drives a row of five multiplier buttons that set a click cap in DataStore for the category
 * chosen by Type. The buttons send 1, 10, 100, 1000, and 10000 for the child named "max". Start
 * finds the children, wires their clicks, selects 1 by default, and subscribes to population and
 * upgrade topics. Each press first re-enables all buttons and then greys out and disables the
 * pressed one, so the single disabled button marks the current choice. DetermineState hides the
 * whole row or single buttons from DataStore switches, and Conquest rows also depend on the
 * standard upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

public class Amount : MonoBehaviour {
    /// <summary>
    /// Selects which DataStore cap method the handlers call; if it matches none of the three
    /// checked values, no cap is sent but the button look still changes.
    /// </summary>
    public AmountType Type;

    /// <summary>
    /// Child transforms found by name in Start; DetermineState toggles their visibility one by one.
    /// </summary>
    private Transform x1;
    private Transform x10;
    private Transform x100;
    private Transform x1000;
    private Transform x10000;

    /// <summary>
    /// Button components of those children; a false interactable flag marks the selected
    /// multiplier.
    /// </summary>
    private Button x1Button;
    private Button x10Button;
    private Button x100Button;
    private Button x1000Button;
    private Button x10000Button;

    void Start() {
        x1      = transform.Find("1x");
        x10     = transform.Find("10x");
        x100    = transform.Find("100x");
        x1000   = transform.Find("1000x");
        // The child named "max" is stored as x10000, and its handler sends 10000.
        x10000  = transform.Find("max");
        
        // All five named children must exist, otherwise these lookups fail before any listener is
        // wired.
        x1Button    = x1.GetComponent<Button> ();
        x10Button   = x10.GetComponent<Button>();
        x100Button  = x100.GetComponent<Button>();
        x1000Button = x1000.GetComponent<Button>();
        x10000Button= x10000.GetComponent<Button>();

        // DetermineState(null) runs once so visibility matches the current switches without
        // waiting for a topic.
        InitElements ();
        YJTopicManager.Instance.Subscribe ("populationchanged", DetermineState);
        YJTopicManager.Instance.Subscribe ("upgradecompleted", DetermineState);
        DetermineState (null);
    }

    private void InitElements() {
        x1Button.onClick.AddListener (X1);
        x10Button.onClick.AddListener (X10);
        x100Button.onClick.AddListener (X100);
        x1000Button.onClick.AddListener (X1000);
        x10000Button.onClick.AddListener (X10000);

        // Selects 1 at start through OpenX1 rather than X1, so no click sound plays here.
        OpenX1 ();
    }

    private void X1() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        OpenX1 ();
    }

    private void OpenX1() {
        // EnableAll must run before this button is disabled; in the reverse order the selected
        // button would be re-enabled at once.
        EnableAll ();
        if(Type == AmountType.Population){ DataStore.Instance.PopulationClickCapChanged (1); }
        if(Type == AmountType.Building) { DataStore.Instance.BuildingClickCapChanged (1); }
        if(Type == AmountType.Conquest) { DataStore.Instance.ConquestClickCapChanged (1); }
        x1Button.interactable = false;
        foreach(Text t in x1Button.GetComponentsInChildren<Text>()) { t.color = Color.grey; }
    }

    /// <summary>
    /// Same steps as OpenX1 with a cap of 10, plus the click sound.
    /// </summary>
    private void X10() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        EnableAll ();
        if(Type == AmountType.Population){ DataStore.Instance.PopulationClickCapChanged (10); }
        if(Type == AmountType.Building) { DataStore.Instance.BuildingClickCapChanged (10); }
        if(Type == AmountType.Conquest) { DataStore.Instance.ConquestClickCapChanged (10); }
        x10Button.interactable = false;
        foreach(Text t in x10Button.GetComponentsInChildren<Text>()) { t.color = Color.grey; }
    }

    private void X100() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        EnableAll ();
        if(Type == AmountType.Population){ DataStore.Instance.PopulationClickCapChanged (100); }
        if(Type == AmountType.Building) { DataStore.Instance.BuildingClickCapChanged (100); }
        if(Type == AmountType.Conquest) { DataStore.Instance.ConquestClickCapChanged (100); }
        x100Button.interactable = false;
        foreach(Text t in x100Button.GetComponentsInChildren<Text>()) { t.color = Color.grey; }
    }

    private void X1000() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        EnableAll ();
        if(Type == AmountType.Population){ DataStore.Instance.PopulationClickCapChanged (1000); }
        if(Type == AmountType.Building) { DataStore.Instance.BuildingClickCapChanged (1000); }
        if(Type == AmountType.Conquest) { DataStore.Instance.ConquestClickCapChanged (1000); }
        x1000Button.interactable = false;
        foreach(Text t in x1000Button.GetComponentsInChildren<Text>()) { t.color = Color.grey; }
    }

    private void X10000() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        EnableAll ();
        if(Type == AmountType.Population){ DataStore.Instance.PopulationClickCapChanged (10000); }
        if(Type == AmountType.Building) { DataStore.Instance.BuildingClickCapChanged (10000); }
        if(Type == AmountType.Conquest) { DataStore.Instance.ConquestClickCapChanged (10000); }
        x10000Button.interactable = false;
        foreach(Text t in x10000Button.GetComponentsInChildren<Text>()) { t.color = Color.grey; }
    }

    /// <summary>
    /// Restores every button to interactable and turns every Text under each button white before
    /// one is selected again.
    /// </summary>
    private void EnableAll() {
        x1Button.interactable = true;
        x10Button.interactable = true;
        x100Button.interactable = true;
        x1000Button.interactable = true;
        x10000Button.interactable = true;
        foreach(Text t in x1Button.GetComponentsInChildren<Text>()) { t.color = Color.white; }
        foreach(Text t in x10Button.GetComponentsInChildren<Text>()) { t.color = Color.white; }
        foreach(Text t in x100Button.GetComponentsInChildren<Text>()) { t.color = Color.white; }
        foreach(Text t in x1000Button.GetComponentsInChildren<Text>()) { t.color = Color.white; }
        foreach(Text t in x10000Button.GetComponentsInChildren<Text>()) { t.color = Color.white; }
    }

    /// <summary>
    /// Runs from Start and on populationchanged and upgradecompleted; the argument is ignored.
    /// </summary>
    private void DetermineState(object o) {
        // A Conquest row stays hidden until the standard upgrade reads 1; the early return skips
        // the switch checks below.
        if (Type == AmountType.Conquest) {
            if (DataStore.Instance.Upgrades ["standard"] != 1) { gameObject.SetActive (false); return; }

        }

        // The row shows once firstpopgreaterthan10 is set, and each larger button needs its own
        // switch. For example, with only the 10 and 100 switches true, 1x, 10x and 100x show while
        // 1000x and max stay hidden.
        gameObject.SetActive(DataStore.Instance.Switches["firstpopgreaterthan10"]);
        x1.gameObject.SetActive (DataStore.Instance.Switches ["firstpopgreaterthan10"]);
        x10.gameObject.SetActive (DataStore.Instance.Switches ["firstpopgreaterthan10"]);
        x100.gameObject.SetActive (DataStore.Instance.Switches ["firstpopgreaterthan100"]);
        x1000.gameObject.SetActive (DataStore.Instance.Switches ["firstpopgreaterthan1000"]);
        x10000.gameObject.SetActive (DataStore.Instance.Switches ["firstpopgreaterthan10000"]);
    }

}
