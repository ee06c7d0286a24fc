/*
 * When Escape is released on any frame, asks for confirmation through the shared dialog and quits
 * the application if the player confirms.
 */
using UnityEngine;
using System;

public class EscManager : MonoBehaviour
{

    static Action<bool, object> fs;

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HandleEscape();
        }
    }

    void HandleEscape()
    {
        // With no dialog instance, the key press does nothing.
        if (Dialog.Instance != null)
        {
            Dialog.Instance.OpenConfirm(LocalizedText.Texts["quitconfirm"], (b, o) =>
            {
                if (b)
                {
                    Application.Quit();
                }
            }, null);
        }
    }
}
