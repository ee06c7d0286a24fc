/*
 * Binds the Retry child's button so that a click plays the click sound and forces ClansPanel to
 * reload clan data.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoNetwork : MonoBehaviour {

    private Button retryButton;

    public void Init()
    {
        retryButton = transform.Find("Retry").GetComponent<Button>();
        retryButton.onClick.AddListener(Retry);
    }

    private void Retry()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }

        ClansPanel.Retry();
    }
}
