/*
 * Keeps IsOpen and the Animator's IsOpen bool in step; DoorAnimator must be assigned before either
 * call.
 */
using UnityEngine;

public class MnDoorProperty : MonoBehaviour {
    public Animator DoorAnimator;
    public bool IsOpen;
    // Use this for initialization
    void Start () {
        
    }
    public void DoorOpen()
    {
        IsOpen = true;
        DoorAnimator.SetBool("IsOpen", true);
    }
    public void DoorClose()
    {
        IsOpen = false;
        DoorAnimator.SetBool("IsOpen", false);
    }
}
