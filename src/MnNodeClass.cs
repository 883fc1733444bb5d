/*
 * Defines the plain data records that MnGameData fills from the XML tables: a shared
 * TypeID/TypeName base, one class per table, and the player's character. Records held in the
 * dictionaries serve as templates. The static CopyNode methods return new instances, so runtime
 * values such as ammo or task counters can change without altering the template. Character and
 * weapon nodes clamp hp and ammo at their maxima, and adding ammo reports the gain through
 * MnUIManager.UiNode.
 */
using System;

/// <summary>
/// TypeID is the key every dictionary in MnGameData uses; both fields are null until set.
/// </summary>
public class MnNodeClass
{
    public string TypeID = null;
    public string TypeName = null;
}
[Serializable]
public class MnCharacterNode : MnNodeClass
{
    /// <summary>
    /// 角色等级
    /// </summary>
    public int Rank = 1;
    /// <summary>
    /// 血量最大值
    /// </summary>
    public int HpMax = 100;
    /// <summary>
    /// 血量
    /// </summary>
    public int Hp = 100;
    /// <summary>
    /// 移动速度
    /// </summary>
    public float MoveSpeed = 3.5f;
    /// <summary>
    /// 攻击力度
    /// </summary>
    public int Attack = 10;
    /// <summary>
    /// 攻击距离
    /// </summary>
    public float AttackDis = 1.0f;
    /// <summary>
    /// 攻击速度
    /// </summary>
    public float AttackSpeed = 1.0f;
    /// <summary>
    /// 当前主武器
    /// </summary>
    public MnWeaponNode IsWeapon;
    /// <summary>
    /// 角色移动速度
    /// </summary>
    public float Speed;

    /// <summary>
    /// Clamps only at the top: with HpMax 100 and Hp 90, AddHp(30) gives 100. A negative fN lowers
    /// Hp with no lower bound.
    /// </summary>
    public void AddHp(int fN)
    {
        this.Hp += fN;
        if(this.Hp > this.HpMax)
        {
            this.Hp = this.HpMax;
        }
    }
}
[Serializable]
public class MnWeaponNode : MnNodeClass
{
    /// <summary>
    /// 模型ID
    /// </summary>
    public string ModelID;
    /// <summary>
    /// 品质
    /// </summary>
    public int Rank = 1;
    /// <summary>
    /// 图标ID
    /// </summary>
    public string Icon;
    /// <summary>
    /// 弹药ID
    /// </summary>
    public string AmmoID;
    /// <summary>
    /// 攻击力
    /// </summary>
    public int Attack = 20;
    /// <summary>
    /// 弹药无限量
    /// </summary>
    public bool AmmoInfinite = true;
    /// <summary>
    /// 一次子弹数量
    /// </summary>
    public int AttackCount = 1;
    /// <summary>
    /// 子弹穿透敌人数量
    /// </summary>
    public int ThroughCount = 0;
    /// <summary>
    /// 命中率 百分比整数
    /// </summary>
    public int Accuracy = 50;
    /// <summary>
    /// 弹药总数
    /// </summary>
    public int AmmoAllCountMax = 120;
    /// <summary>
    /// 弹药总数
    /// </summary>
    public int AmmoAllCount = 120;
    /// <summary>
    /// 弹夹中弹药
    /// </summary>
    public int AmmoOnceCountMax = 30;
    /// <summary>
    /// 弹夹中弹药
    /// </summary>
    public int AmmoOnceCount = 30;
    /// <summary>
    /// 射击速度 /(射击间隔)
    /// </summary>
    public float AttackSpeed = 4;
    /// <summary>
    /// 换弹时间/(S)
    /// </summary>
    public float ReloadTime = 1.0f;

    /// <summary>
    /// Returns null for null input. Every field copied is a value type or a string, so the copy
    /// shares no mutable state with the template.
    /// </summary>
    public static MnWeaponNode CopyNode(MnWeaponNode fNode)
    {
        if (fNode != null)
        {
            MnWeaponNode bRlt = new MnWeaponNode();
            bRlt.TypeID = fNode.TypeID;
            bRlt.TypeName = fNode.TypeName;

            bRlt.ModelID = fNode.ModelID;
            bRlt.Rank = fNode.Rank;
            bRlt.Icon = fNode.Icon;
            bRlt.AmmoID = fNode.AmmoID;

            bRlt.Attack = fNode.Attack;
            bRlt.AmmoInfinite = fNode.AmmoInfinite;
            bRlt.AttackCount = fNode.AttackCount;
            bRlt.ThroughCount = fNode.ThroughCount;
            bRlt.Accuracy = fNode.Accuracy;
            // The copy starts full: AmmoAllCount and AmmoOnceCount are set to the table maxima.
            bRlt.AmmoAllCountMax = fNode.AmmoAllCountMax;           
            bRlt.AmmoOnceCountMax = fNode.AmmoOnceCountMax;
            bRlt.AmmoAllCount = fNode.AmmoAllCountMax;
            bRlt.AmmoOnceCount = fNode.AmmoOnceCountMax;
            bRlt.AttackSpeed = fNode.AttackSpeed;
            bRlt.ReloadTime = fNode.ReloadTime;
            return bRlt;
        }
        return null;
    }
    /// <summary>
    /// Adds fN to the reserve, caps it at AmmoAllCountMax, and announces only the amount actually
    /// taken. With max 120, count 100 and fN 30, the sum 130 is cut to 120, bN is 10 and the
    /// message shows 20. When the reserve is already full, fN - bN is 0 and nothing is played or
    /// shown.
    /// </summary>
    public void AddAmmoAllCount(int fN)
    {
        this.AmmoAllCount += fN;
        if (this.AmmoAllCount > this.AmmoAllCountMax)
        {
            int bN = this.AmmoAllCount - this.AmmoAllCountMax;
            this.AmmoAllCount = this.AmmoAllCountMax;
            if(fN - bN > 0)
            {
                PlayAddAmmoAni();
                MnUIManager.UiNode.AddOutTitle(MnUIManager.UiNode.GetLang("PGetAmmo") + " X " + (fN - bN));
            }            
        }
        else 
        {
            PlayAddAmmoAni();
            MnUIManager.UiNode.AddOutTitle(MnUIManager.UiNode.GetLang("PGetAmmo") + " X " + fN);
        }        
    }
    /// <summary>
    /// Plays the "HintSize" clip only when the UI_WeaponInfo UI, its MnUI_WeaponInfo component and
    /// its AddAmmoAni are all present; otherwise it does nothing.
    /// </summary>
    void PlayAddAmmoAni()
    {
        MnUIProperty tUIProperty = MnUIManager.UiNode.GetUI("UI_WeaponInfo");
        if (tUIProperty != null)
        {
            MnUI_WeaponInfo tWeaponInfo = tUIProperty.GetComponent<MnUI_WeaponInfo>();
            if (tWeaponInfo != null)
            {
                if (tWeaponInfo.AddAmmoAni != null)
                {
                    tWeaponInfo.AddAmmoAni.Play("HintSize");
                }
            }
        }
    }
}
/// <summary>
/// Inherits Rank, HpMax, MoveSpeed, Attack, the attack fields and the hp clamp from
/// MnCharacterNode, and adds the monster-only table fields.
/// </summary>
[Serializable]
public class MnMonsterNode : MnCharacterNode
{
    /// <summary>
    /// 模型ID
    /// </summary>
    public string ModelID;
    /// <summary>
    /// 感应范围
    /// </summary>
    public float VisibleRan = 4.0f;
    /// <summary>
    /// 击杀一个怪物得分
    /// </summary>
    public int KillScore = 1;
    /// <summary>
    /// 暴击率
    /// </summary>
    public float CriticalP = 1.0f;

    /// <summary>
    /// Returns null for null input and copies the table fields that ParseXMLMonster sets; Hp,
    /// IsWeapon and Speed keep the new node's defaults.
    /// </summary>
    public static MnMonsterNode CopyNode(MnMonsterNode fNode)
    {
        if (fNode != null)
        {
            MnMonsterNode bRlt = new MnMonsterNode();
            bRlt.TypeID = fNode.TypeID;
            bRlt.TypeName = fNode.TypeName;

            bRlt.ModelID = fNode.ModelID;
            bRlt.Rank = fNode.Rank;
            bRlt.HpMax = fNode.HpMax;
            bRlt.MoveSpeed = fNode.MoveSpeed;
            bRlt.Attack = fNode.Attack;
            bRlt.AttackDis = fNode.AttackDis;
            bRlt.AttackSpeed = fNode.AttackSpeed;
            bRlt.VisibleRan = fNode.VisibleRan;
            bRlt.KillScore = fNode.KillScore;
            bRlt.CriticalP = fNode.CriticalP;
            return bRlt;
        }
        return null;
    }
}
[Serializable]
public class MnPropNode : MnNodeClass
{
    /// <summary>
    /// 模型ID
    /// </summary>
    public string ModelID;
    /// <summary>
    /// 响应距离
    /// </summary>
    public float OnDistance = 2.5f;
    /// <summary>
    /// 道具出发类型
    /// -Null 没有，或者永远不会触发的道具
    /// -Task 任务触发， 任务号在 OnID
    /// </summary>
    public string OnType = string.Empty;
    /// <summary>
    /// 道具出发道具会对应
    /// </summary>
    public string OnID = string.Empty;

    /// <summary>
    /// Filled from the OnCount attribute; 0 when absent.
    /// </summary>
    public int OnCount = 0;
}
[Serializable]
public class MnMapNode : MnNodeClass
{
    /// <summary>
    /// 对应场景ID
    /// </summary>
    public string SceneID = string.Empty;
    /// <summary>
    /// 编号
    /// </summary>
    public int MapNumber = 0;
    /// <summary>
    /// 起始任务
    /// </summary>
    public string StartTask = string.Empty;
    /// <summary>
    /// 返回场景ID
    /// </summary>
    public string BackSceneID = string.Empty;
    /// <summary>
    /// 下一关卡ID
    /// </summary>
    public string OpenSceneID = string.Empty;
}
/// <summary>
/// 任务
/// </summary>
public class MnTaskNode : MnNodeClass
{
    /// <summary>
    /// TaskType, Count, Target, LimitTime and NextID come from TaskData; IsCount and IsTime are set
    /// to 0 by the parser.
    /// </summary>
    public string TaskType;
    public int Count = 0;
    public int IsCount = 0;
    public string Target;
    public float LimitTime = 0;
    public float IsTime = 0;
    public string NextID;
    /// <summary>
    /// Unlike the weapon copy, this keeps IsCount and IsTime from the source, so copying a node
    /// whose counters have advanced keeps those counters.
    /// </summary>
    public static MnTaskNode CopyNode(MnTaskNode fNode)
    {
        if (fNode != null)
        {
            MnTaskNode bRlt = new MnTaskNode();
            bRlt.TypeID = fNode.TypeID;
            bRlt.TypeName = fNode.TypeName;

            bRlt.TaskType = fNode.TaskType;
            bRlt.Count = fNode.Count;
            bRlt.Target = fNode.Target;
            bRlt.LimitTime = fNode.LimitTime;
            bRlt.NextID = fNode.NextID;
            bRlt.IsCount = fNode.IsCount;
            bRlt.IsTime = fNode.IsTime;
            return bRlt;
        }
        return null;
    }
}
/// <summary>
/// 新手引导
/// </summary>
[Serializable]
public class MnNoviceNode : MnNodeClass
{
    /// <summary>
    /// Read from the InSave attribute as an integer; 0 when absent.
    /// </summary>
    public int InSave = 0;
    public string NextID;
}
/// <summary>
/// 游戏语言
/// </summary>
public class MnLangNode : MnNodeClass
{
    /// <summary>
    /// The Chinese text sits in the inherited TypeName and the English text here, both set by
    /// ParseXMLLang.
    /// </summary>
    public string English;
}
