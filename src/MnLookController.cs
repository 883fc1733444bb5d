/*
 * Turns this object to face a target every frame and, if a label is assigned, shows the target's
 * whole-metre distance from the player. When the target is gone, the object and its label switch
 * themselves off. The axis fields and their helpers map an axis choice to a unit vector. They do
 * not affect the facing, which always points this object's forward axis at the target.
 */
using UnityEngine;

public class MnLookController : MonoBehaviour {

    public Axis LookAxis;
    public bool LookAxisFlip = false;

    public Axis UpNodeAxis;
    public bool UpNodeAxisFlip = false;

    public Transform Target;
    public UILabel DiaText;

	/// <summary>
	/// Maps x, y and z to right, up and forward, and negates the result when the flip flag is set.
	/// For example, z with flip gives (0, 0, -1).
	/// </summary>
	Vector3 GetLookDir () {
        Vector3 outDir = Vector3.zero;
        switch (LookAxis)
        {
            case Axis.x:
                outDir = Vector3.right;
                break;
            case Axis.y:
                outDir = Vector3.up;
                break;
            case Axis.z:
                outDir = Vector3.forward;
                break;
        }
        if (LookAxisFlip)
        {
            outDir *= -1;
        }
        return outDir;
    }
    
    Vector3 GetUpNodeDir()
    {
        Vector3 outDir = Vector3.zero;
        switch (UpNodeAxis)
        {
            case Axis.x:
                outDir = Vector3.right;
                break;
            case Axis.y:
                outDir = Vector3.up;
                break;
            case Axis.z:
                outDir = Vector3.forward;
                break;
        }
        if (UpNodeAxisFlip)
        {
            outDir *= -1;
        }
        return outDir;
    }

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        if (Target != null)
        {
            // The direction is not normalised, because Unity normalises the forward vector when it
            // is assigned.
            transform.forward = Target.transform.position - transform.position;
            if (DiaText != null)
            {
                // The float distance is truncated, so 12.8 shows as "12m".
                DiaText.text = "" + (int)Vector3.Distance(Target.transform.position, MnUserControl.UserConNode.transform.position) + "m";
            }
        }
        else
        {
            // A destroyed target also compares equal to null here, so the marker and its label are
            // hidden once the target disappears.
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
                if (DiaText != null)
                {
                    DiaText.gameObject.SetActive(false);
                }
            }
        }
    }

    public enum Axis
    {
        x, y, z
    }
}
