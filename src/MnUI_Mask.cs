/*
 * Fades a full-screen colour mask's alpha toward a target at a fixed rate measured in unscaled
 * time, so the fade keeps running even when the time scale is 0. StartSetColorMask sets the target
 * and rate, picks the direction, and shows the root object. Update calls IsSetColorMask each
 * frame; it moves IsMaskA, writes it to the sprite's alpha on a throttle, and activates or hides
 * the root as needed. The root is hidden once both the current and target alpha are 0 or below.
 */
using UnityEngine;

public class MnUI_Mask : MonoBehaviour
{

    public GameObject UiMaskRootTran;
    public UISprite ColorMask;
    public bool IsSetMask = false;
    public float TargetMaskA = 0.0f;
    /// <summary>
    /// Alpha change per second. Example: fV2 0.5 gives 2, so a fade from 0 to 1 takes 0.5 s. It
    /// keeps its previous value when fV2 is 0 or negative.
    /// </summary>
    private float SetMaskSpeed;
    public float IsMaskA;
    /// <summary>
    /// Starts above 0.04, so the first pass after Start writes the alpha at once.
    /// </summary>
    private float TmpTick = 0.06f;

    public enum SetMaskState { None, Add, Remove }
    private SetMaskState State;

    /// <summary>
    /// Remembers whether the root was last switched on, so SetActive is called only when that
    /// changes.
    /// </summary>
    bool IsShowMask = false;

    public void StartSetColorMask(float fV, float fV2)
    {
        TargetMaskA = fV;
        if (fV2 > 0.0f)
        {
            SetMaskSpeed = 1.0f / fV2;
        }

        if (IsMaskA < TargetMaskA)
        {
            State = SetMaskState.Add;
        }
        else if (IsMaskA > TargetMaskA)
        {
            State = SetMaskState.Remove;
        }
        else
        {
            State = SetMaskState.None;
        }


        IsSetMask = true;
        
        // The root is activated right away so a fade-in is visible from its first frame.
        if(UiMaskRootTran!= null &&!(UiMaskRootTran.activeSelf))
        {
            UiMaskRootTran.gameObject.SetActive(true);
        }


    }
    
    void IsSetColorMask()
    {
        if (IsSetMask)
        {
            if (State == SetMaskState.Add)
            {
                // Overshooting snaps to the target and returns; the next frame's last pass writes
                // it.
                IsMaskA += Time.unscaledDeltaTime * SetMaskSpeed;
                if (IsMaskA > TargetMaskA)
                {
                    IsMaskA = TargetMaskA;
                    State = SetMaskState.None;
                    return;
                }
            }
            else if (State == SetMaskState.Remove)
            {
                IsMaskA -= Time.unscaledDeltaTime * SetMaskSpeed;
                if (IsMaskA < TargetMaskA)
                {
                    IsMaskA = TargetMaskA;
                    State = SetMaskState.None;
                    return;
                }
            }
            else
            {
                // With no direction left, this clears IsSetMask, which makes this the final pass
                // that writes the alpha.
                IsSetMask = false;
            }


            // The sprite colour is written at most about every 0.04 s of unscaled time to spare
            // NGUI rebuilds, and always on the last pass, once the target is reached.
            TmpTick += Time.unscaledDeltaTime;
            if (TmpTick > 0.04f || !IsSetMask)
            {
                TmpTick = 0.0f;
                ColorMask.color = new Color(ColorMask.color.r, ColorMask.color.g,ColorMask.color.b, IsMaskA);
            }
            
        }

        // After a fade to 0, the root is hidden on the pass that finds both values at 0 or below.
        if (IsMaskA <= 0.0f && TargetMaskA <= 0.0f)
        {
            if (IsShowMask == true)
            {
                IsShowMask = false;
                if (UiMaskRootTran != null)
                {
                    UiMaskRootTran.SetActive(false);
                }
            }
        }
        else
        {
            if (IsShowMask == false)
            {
                IsShowMask = true;
                if (UiMaskRootTran != null)
                {
                    UiMaskRootTran.SetActive(true);
                }
            }
        }

        
    }



	// Use this for initialization
	void Start () {
        ColorMask.color = new Color(ColorMask.color.r, ColorMask.color.g, ColorMask.color.b, 0.0f);
	}
 
	// Update is called once per frame
	void Update () {

        IsSetColorMask();

    }
}
