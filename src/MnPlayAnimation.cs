/*
 * Sets the Animator's integer parameter "AniState" to the given number, and does nothing when no
 * Animator is assigned.
 */
using UnityEngine;

public class MnPlayAnimation : MonoBehaviour {

    public Animator Ani;

	// Use this for initialization
	void Start () {
	
	}

    public void SetAniState(int fN)
    {
        if (Ani != null)
        {
            Ani.SetInteger("AniState", fN);
        }
    }
}
