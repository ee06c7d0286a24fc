/*
 * One row in the join-clan lists: Init binds its child widgets and the join button, Apply fills it
 * from JoinClanItemData, and Reset clears and hides it. Joining goes through ClansPanel.JoinClan,
 * but only after the row holds data and CivName is non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoinClanItem : MonoBehaviour
{
    private JoinClanItemData data;

    private Image flag;
    private Text clanName;
    private Text skull;
    private Text trophy;
    private Text members;
    private Button joinButton;

    public void Init()
    {
        flag = transform.Find("ItemImage").GetComponent<Image>();
        clanName = transform.Find("Texts/Name").GetComponent<Text>();
        skull = transform.Find("Skull/Text").GetComponent<Text>();
        trophy = transform.Find("Trophy/Text").GetComponent<Text>();
        members = transform.Find("Member/Text").GetComponent<Text>();
        joinButton = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();

        joinButton.onClick.AddListener(JoinClan);
    }

    private void JoinClan()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }

        // Rows that were spawned but never filled have no data and ignore clicks.
        if (data == null)
        {
            return;
        }

        // Without a CivName the player is offered the rename panel instead. The join is not
        // repeated after renaming.
        if (string.IsNullOrEmpty(DataStore.Instance.CivName))
        {
            Dialog.Instance.OpenConfirm(LocalizedText.Texts["renamefirst"], (b, o) =>
            {
                if (b)
                {
                    RenamePanel.Show();
                }
            });

            return;
        }

        ClansPanel.JoinClan(data.Id);
    }

    public void Apply(JoinClanItemData d)
    {
        data = d;

        flag.sprite = Sprites.GetFlagSprite(data.Flag);
        clanName.text = data.Name;
        skull.text = data.Skulls.ToString();
        trophy.text = data.Trophy.ToString();
        // Clans are capped at 20 members here. For example, 20 members shows "20/20" with a
        // disabled button and grey text, while 19 shows "19/20" and stays joinable.
        members.text = string.Format("{0}/20", data.Members);

        joinButton.interactable = data.Members < 20;
        foreach (var text in joinButton.GetComponentsInChildren<Text>())
        {
            text.color = data.Members < 20 ? Color.white : Color.grey;
        }

        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the flag sprite and button state as they are; the next Apply sets them again.
    /// </summary>
    public void Reset()
    {
        clanName.text = string.Empty;
        skull.text = string.Empty;
        trophy.text = string.Empty;
        members.text = string.Empty;

        transform.gameObject.SetActive(false);
    }
}
