/*
 * Puts a pooled building at a random spot in a band near the bottom, sizing it and setting its
 * depth by height, and gives it the sprite for a key. It returns itself to the pool once its world
 * x passes endPos.
 */
using UnityEngine;

public class BuildingUnit : MonoBehaviour
{
    Transform tr;

    float endPos = -3.900f;

    // Use this for initialization
    void Start()
    {
        tr = transform;
    }

    public void Init(string key)
    {
        tr = transform;
        SetStartPos();
        LoadSprite(key);
    }

    void SetStartPos()
    {
        var x = Random.Range(-3.43f, 2.36f);
        var y = Random.Range(-4.54f, -3.93f);

        // ratio maps y from the -4.54 to -3.93 range onto 0 to 1. For example, y = -4.235 gives
        // 0.5, so z = 0 and scale = 0.8.
        var ratio = (y - -4.54f) / (-3.93f - -4.54f);

        var z = -1 + 2 * ratio;
        var scale = 1.2f - 0.8f * ratio;

        tr.localPosition = new Vector3(x, y, z);
        tr.localScale = new Vector3(scale, scale, scale);

        var plain = ForthPlain.GetPlain();
        if (plain == null)
            return;

        tr.parent = plain;
    }

    // Update is called once per frame
    void Update()
    {
        var x = tr.position.x;
        if (x < endPos)
        {
            BuildingExpression.DespawnUnit(tr);
        }
    }

    void LoadSprite(string key)
    {
        var sprite = Sprites.GetBuildingSprite(key);
        tr.Find("image").GetComponent<SpriteRenderer>().sprite = sprite;
    }
}
