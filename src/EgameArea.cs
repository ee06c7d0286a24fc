/*
 * Deactivates its own GameObject in Start, the first frame it runs enabled.
 */
using UnityEngine;

public class EgameArea : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false);
    }
}
