/*
 * Sets up the three wonder stages, build, in progress and done, and passes the bonus template only
 * to the done stage.
 */
using UnityEngine;
using UnityEngine.UI;


public class WonderBuild : MonoBehaviour
{
    public void Init(Transform bonusTemplate)
    {
        transform.Find("BuildArea").GetComponent<WonderBuildArea>().Init();
        transform.Find("BuildingArea").GetComponent<WonderBuildingArea>().Init();
        transform.Find("DoneArea").GetComponent<WonderDoneArea>().Init(bonusTemplate);
    }
}
