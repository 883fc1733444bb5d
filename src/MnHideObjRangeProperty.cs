/*
 * Records which hide range the user's character is in by writing RangeNumber into a shared scene
 * value.
 */
using UnityEngine;

public class MnHideObjRangeProperty : MonoBehaviour {
    public int RangeNumber = 1;

    // Use this for initialization
    void Start () {
		
	}
    public void SetUserInRange()
    {
        MnSceneProperty.SceneNode.UserCharacterInHideObjRangeN = RangeNumber;
    }
    public void RemoveUserInRange()
    {
        // The value is cleared only if no other range has overwritten it, so overlapping ranges
        // hand over correctly.
        if (MnSceneProperty.SceneNode.UserCharacterInHideObjRangeN == RangeNumber)
        {
            MnSceneProperty.SceneNode.UserCharacterInHideObjRangeN = 0;
        }
    }
    // Update is called once per frame
    void Update () {
		
	}
}
