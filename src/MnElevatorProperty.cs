/*
 * Carries the user's character with the elevator: entering switches the character to rigidbody
 * physics and parents it to the elevator, and exiting unparents it and sets ground type None. The
 * character then returns to navigation once it stops falling.
 */
using UnityEngine;

public class MnElevatorProperty : MonoBehaviour {
    public void EnterElevator()
    {
        MnCharacterProperty tNode = MnUserControl.UserConNode.UserCharacterNode;
        if (tNode != null)
        {
            tNode.SetGroundType(MnCharacterProperty.MnGroundType.Coll);
            tNode.transform.SetParent(transform);
        }
    }
    public void ExitElevator()
    {
        MnCharacterProperty tNode = MnUserControl.UserConNode.UserCharacterNode;
        if (tNode != null)
        {
            tNode.SetGroundType(MnCharacterProperty.MnGroundType.None);
            tNode.transform.SetParent(null);
        }
    }
    // Update is called once per frame
    void Update () {
		
	}
}
