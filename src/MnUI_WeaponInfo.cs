/*
 * Pushes weapon and player figures into labels and a sprite. The icon name is set only when an
 * icon sprite is assigned, health shows as current/max (for example 80/100), and magazine and
 * reserve ammo show as two plain numbers.
 */
using UnityEngine;

/// <summary>
/// 武器信息界面：武器名字、图标、血量和弹药（弹夹/背包）
/// </summary>
public class MnUI_WeaponInfo : MonoBehaviour
{
    public Animation AddAmmoAni;    //加子弹动画
    public UILabel WeaponName;      //武器名字
    public UISprite WeaponIcon;     //武器图标
    public UILabel UIHp;            //血量
    public UILabel UIAmmoOnce;      //弹夹中弹药
    public UILabel UIAmmoAll;       //背包中弹药

    public void SetUIWeaponIcon(string fS)
    {
        if (WeaponIcon != null)
        {
            WeaponIcon.spriteName = fS;
        }
    }

    public void SetHpState(int fHp, int fHpMax)
    {
        UIHp.text = fHp + "/" + fHpMax;
    }

    public void SetWeaponState(int fOnce, int fAll)
    {
        UIAmmoOnce.text = fOnce.ToString();
        UIAmmoAll.text = fAll.ToString();
    }
}
