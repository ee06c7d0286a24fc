/*
 * A tab button asks PanelSwitcher to open its panel when clicked. It greys itself and ignores
 * clicks while disabled, which marks its panel as the open one, and it controls an optional "Hint"
 * child badge. DataStore.PanelButtons decides at Start whether the button is visible. The
 * Production button starts disabled, matching PanelSwitcher's initial panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelButton : MonoBehaviour, IPointerClickHandler {

    public PanelType Type;
    public bool IgnoreImage;

    private Image[] allImages;
    private Button button;
    private Transform hint;
    private bool disabled;

    private Color disableColor = new Color(0.4f, 0.4f, 0.4f, 0.4f);
    private Color enableColor = new Color(1, 1, 1, 1);

    void Awake()
    {
        // Found in Awake, so ShowHint and HideHint work once the object has woken.
        hint = transform.Find("Hint");
    }

    // Use this for initialization
    void Start () {

        // Passing true includes inactive child images, so hidden parts are recoloured too.
        allImages = GetComponentsInChildren<Image>(true);
        button = GetComponent<Button>();
        if(Type == PanelType.Production){Disable();}
        gameObject.SetActive(DataStore.Instance.PanelButtons[Type.ToString()]);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // A disabled button's panel is already showing, so clicks do nothing.
        if(disabled){return;}
        PanelSwitcher.Instance.ShowPanel(Type, this);
        if(hint != null) {
            hint.gameObject.SetActive(false);
        }
        if(SoundManager.Instance){SoundManager.Instance.PlaySwipeSound();}
    }
    public void Disable()
    {
        if(!IgnoreImage){
            for(int i = 0;i < allImages.Length; i++)
            {
                if(hint != null){
                    // Images named like the hint are skipped, so the badge keeps its own colour.
                    if(allImages[i].name == hint.name) {continue;}
                }
                allImages[i].color = disableColor;
            }
        }
        // Buttons without a Button component get only image tinting.
        if(button)
        {
            button.interactable = false;
			foreach(Text t in button.GetComponentsInChildren<Text>())
			{
				t.color = Color.grey;
			}
        }
        disabled = true;
    }
    public void Enable()
    {
        if(!IgnoreImage){
            for(int i = 0;i < allImages.Length; i++)
            {
                if(hint != null){
                    if(allImages[i].name == hint.name) {continue;}
                }
                allImages[i].color = enableColor;
            }
        }
        if(button)
        {
            button.interactable = true;
			foreach(Text t in button.GetComponentsInChildren<Text>())
			{
				t.color = Color.white;
			}
        }
        disabled = false;
    }
    public void ShowHint()
    {
        // Hints are neither shown nor hidden while the button is disabled.
        if(hint == null || disabled ){ return;}
        hint.gameObject.SetActive(true);
    }
    public void HideHint()
    {
        if(hint == null || disabled){return;}
        hint.gameObject.SetActive(false);
    }
    public void Show(){}
}
