/*
 * While checking is on, Update tests each frame whether this object lies within a widening
 * horizontal cone in front of the eye raycaster, and it fires LookEnterEvent and LookOutEvent only
 * on changes. OffCheck fires LookOutEvent if the object was being looked at.
 */
using UnityEngine;
using UnityEngine.Events;

public class MnIsLookProperty : MonoBehaviour {
    public UnityEvent LookEnterEvent;
    public UnityEvent LookOutEvent;

    public float Distance;
    private bool IsCheck;
    private bool IsLook;
    // Use this for initialization
    void Start () {

    }
    public void OnCheck()
    {
        IsCheck = true;
    }
    public void OffCheck()
    {
        IsCheck = false;
        if (IsLook)
        {
            IsLook = false;
            LookOutEvent.Invoke();
        }
    }
    // Update is called once per frame
    void Update () {
        if (IsCheck)
        {
            Vector3 tPosLook = MnEyeRaycast.EyeRaycastNode.transform.InverseTransformPoint(transform.position);
            // Uses the object's position in eye space; with z 10, SceneInCameraSize 0.5 and
            // Distance 1, it counts as looked at while |x| is below 6.
            if (Mathf.Abs(tPosLook.x) < tPosLook.z * MnUIManager.UiNode.SceneInCameraSize + Distance)
            {
                if (!IsLook)
                {
                    IsLook = true;
                    LookEnterEvent.Invoke();
                }
            }
            else
            {
                if (IsLook)
                {
                    IsLook = false;
                    LookOutEvent.Invoke();
                }
            }
        }
    }
}
