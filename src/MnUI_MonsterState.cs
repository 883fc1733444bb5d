/*
 * Shows a monster's health bar and turns it each frame so it faces the same way as the
 * MnEyeRaycast transform. SetHp hides the bar at 0 health or below, and otherwise shows it and
 * sets its fill.
 */
using UnityEngine;

public class MnUI_MonsterState : MonoBehaviour
{
    public UISprite UiHpObj;


    public void SetHp(float fP)
    {
        if (fP <= 0)
        {
            UiHpObj.gameObject.SetActive(false);
        }
        else
        {
            transform.forward = MnEyeRaycast.EyeRaycastNode.transform.forward;
            UiHpObj.gameObject.SetActive(true);
        }



        // The fraction is written as the sprite's fillAmount even when the bar is hidden.
        UiHpObj.fillAmount = fP;
    }

    // Use this for initialization
    void Start()
    {

        transform.forward = MnEyeRaycast.EyeRaycastNode.transform.forward;
    }

    // Update is called once per frame
    void Update()
    {

        transform.forward = MnEyeRaycast.EyeRaycastNode.transform.forward;
    }

}
