/*
 * A selection marker that moves under one of Points, or under a given transform, and resets its
 * local transform so it sits exactly on that target; it then shows itself and replays LinkAni. An
 * index outside Points, or a null transform, hides it instead. Other menus choose a point by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MnUI_SelectionPos : MonoBehaviour {

    public Animation LinkAni;

    public List<Transform> Points = new List<Transform>();


    public void SetSelectionOne(int fN)
    {
        if(fN >= 0 && fN < Points.Count)
        {
            SetSelectionOne(Points[fN]);
        }
        else
        {
            SetSelectionOne(null);
        }
    }

    public void SetSelectionOne (Transform fT)
    {
        if (fT != null)
        {
            transform.SetParent(fT);
            // Resetting after SetParent makes the marker take the target's position, size and
            // rotation.
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;

            gameObject.SetActive(true);

            if (LinkAni != null)
            {
                LinkAni.Play();
            }
           
        }
        else
        {
            gameObject.SetActive(false);
        }
        

    }


}
