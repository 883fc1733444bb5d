/*
 * Draws a crosshair. SetSightSize spreads its four arm sprites apart, and every 0.1 s the whole
 * sight is placed ahead of the MnEyeRaycast transform at the hit distance and scaled with that
 * distance.
 */
using UnityEngine;

public class MnUI_SightProperty : MonoBehaviour
{

    public UISprite SightU;
    public UISprite SightR;
    public UISprite SightD;
    public UISprite SightL;

    float InValue;

    public float RootSize = 1.0f;
    public float MinSize = 30;
    public float MaxSize = 80;
    float TmpTick = 0.0f;

    /// <summary>
    /// The last distance used. It is kept when nothing is hit within 18, so the sight stays at its
    /// previous depth.
    /// </summary>
    float UISightDistance = 18.0f;

    // Use this for initialization
    void Start()
    {

    }



    public void SetSightSize(float fValue)
    {
        // The arms move only when the value has changed by more than 0.05 since they were last
        // placed.
        if(Mathf.Abs(fValue - InValue) > 0.05f)
        {
            // Example: fValue 0.1 gives 30 + 50 × 0.3 = 45, and each arm sits that far from the
            // centre times RootSize.
            float UISize = MinSize + (MaxSize - MinSize) * fValue * 3;

            SightU.transform.localPosition = new Vector3(0.0f, UISize * RootSize, 0.0f);
            SightR.transform.localPosition = new Vector3(UISize * RootSize, 0.0f, 0.0f);
            SightD.transform.localPosition = new Vector3(0.0f, -UISize * RootSize, 0.0f);
            SightL.transform.localPosition = new Vector3(-UISize * RootSize, 0.0f, 0.0f);

            InValue = fValue;
        }

       
    }
    void SetSightPos ()
    {

        float SightMaxD = 18.0f;

        if (MnEyeRaycast.EyeRaycastNode.TargetHit.collider != null
            && MnEyeRaycast.EyeRaycastNode.TargetHit.distance <= SightMaxD)
        {
            UISightDistance = MnEyeRaycast.EyeRaycastNode.TargetHit.distance;
        }

        // The distance is kept at 1 or more, which keeps the scale below at 0.5 or more.
        if (UISightDistance < 1)
        {
            UISightDistance = 1;
        }

        transform.position = MnEyeRaycast.EyeRaycastNode.transform.position + transform.forward * UISightDistance;

        // The scale works out to 0.3 × distance + 0.2; for example, distance 18 gives 5.6 and
        // distance 1 gives 0.5.
        transform.localScale = Vector3.one * (UISightDistance * 0.4f - (UISightDistance - 2) * 0.1f);
    }




    // Update is called once per frame
    void Update()
    {
        TmpTick += Time.deltaTime;
        if(TmpTick > 0.1f)
        {
            TmpTick = 0.0f;
            SetSightPos();
        }
    }



}
