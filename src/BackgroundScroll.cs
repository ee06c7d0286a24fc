/*
 * Scrolls this object left along local x at Speed units per second, keeping its starting y and z.
 */
using UnityEngine;

public class BackgroundScroll : MonoBehaviour
{
    public float LeftMost;
    public float ResetLeft;

    public float Speed;

    Transform tr;
    float y;
    float z;

    // Use this for initialization
    void Start()
    {
        tr = transform;
        y = tr.localPosition.y;
        z = tr.localPosition.z;
    }

    // Update is called once per frame
    void Update()
    {
        var newX = tr.localPosition.x - Speed * Time.deltaTime;
        tr.localPosition = new Vector3(newX, y, z);

        // The check runs after the move, so x never stays below LeftMost beyond one frame.
        if (newX < LeftMost)
            tr.localPosition = new Vector3(ResetLeft, y, z);

    }
}
