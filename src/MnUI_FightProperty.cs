/*
 * Updates the in-fight HUD each frame while the game is in Play state. A warning overlay pulses
 * when the user's HP is very low. A hit-direction sprite fades in and out after PAttack points it
 * toward the attacker, and SetTaskText sets the task label from outside.
 */
using UnityEngine;

public class MnUI_FightProperty : MonoBehaviour
{
    public Transform UIStateTran;
    public UISprite Pattack;
    public UISprite HpMinEffect;
    public UILabel UITick;
    public UILabel UIScore;
    public UILabel UITask;
    public float UISightDistance=2;    //ui闭合距离
    
    /// <summary>
    /// Phase of the hit indicator: 0 idle, 1 fading in, 2 fading out.
    /// </summary>
    private int IsPattacA;
    float CameraV;

    bool IsHpMinEffect;
    int IsColorAdd=1;
    void SetHpMinEffect()
    {
        MnCharacterNode UserC = MnGameData.DataNode.UserState.UserCharacter;
        // Multiplying by 1f makes the division floating point. 1 HP of 200 gives 0.005 and turns
        // the overlay on, where integer division would give 0 and show the overlay at any HP below
        // the maximum.
        float tP = 1f * UserC.Hp / UserC.HpMax;
        if (tP <= 0.01f)
        {
            IsHpMinEffect = true;
            if (HpMinEffect.gameObject.activeSelf == false)
            {
                HpMinEffect.gameObject.SetActive(true);
            }
            Color tColor = HpMinEffect.color;
            // Alpha climbs to 0.2 and falls back to 0 at 0.2 per second, one second each way, and
            // IsColorAdd flips direction at each end.
            if (IsColorAdd == 1)
            {
                if (tColor.a < 0.2)
                {
                    tColor.a += Time.unscaledDeltaTime * 0.2f;
                }
                else
                {
                    IsColorAdd *= -1;
                }
            }
            else
            {
                if (tColor.a > 0)
                {
                    tColor.a -= Time.unscaledDeltaTime * 0.2f;
                }
                else
                {
                    IsColorAdd *= -1;
                }
            }
            HpMinEffect.color = tColor;
        }
        else
        {
            if (IsHpMinEffect == true)
            {
                IsHpMinEffect = false;
                HpMinEffect.gameObject.SetActive(false);
            }
        }
    }

    public void PAttack(Transform IsTran)
    {
        // The attacker's position in the user's local space gives its bearing on the horizontal
        // plane: 0 straight ahead, positive to the left and negative to the right. 35 degrees is
        // subtracted before the sprite is rotated.
        Vector3 tPos = MnUserControl.UserConNode.transform.InverseTransformPoint(IsTran.position);
        float tAngle = Vector2.Angle(Vector2.up, new Vector2(tPos.x, tPos.z));
        if (tPos.x > 0)
        {
            tAngle *= -1;
        }
        Pattack.transform.localEulerAngles = new Vector3(0, 0, tAngle - 35);
        Pattack.gameObject.SetActive(true);
        Color tC = Pattack.color;
        tC.a = 0;
        Pattack.color = tC;
        IsPattacA = 1;
    }
    public void SetTaskText(string fText)
    {
        UITask.text = fText;
    }
    public void SetBatteryState(int fN)
    {

    }
    void Start()
    {
    }
    void Update()
    {
        if (MnGameManager.GameNode.State == MnGameManager.MnGameState.Play)
        {
            SetHpMinEffect();
            if (IsPattacA == 1)
            {
                // The fade-in at 20 per second takes about 0.05 s. The fade-out below, at 2 per
                // second, takes about half a second, after which the sprite is hidden.
                Color tColor = Pattack.color;
                if (tColor.a < 1)
                {
                    tColor.a += Time.unscaledDeltaTime * 20f;
                    Pattack.color = tColor;
                }
                else
                {
                    IsPattacA = 2;
                }
            }
            if (IsPattacA == 2)
            {
                Color tColor = Pattack.color;
                if (tColor.a > 0)
                {
                    tColor.a -= Time.unscaledDeltaTime * 2f;
                    Pattack.color = tColor;
                }
                else
                {
                    IsPattacA = 0;
                    Pattack.gameObject.SetActive(false);
                }
            }
        }
    }
}
