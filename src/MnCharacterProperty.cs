/*
 * Drives one character through two independent state machines, movement (TranState) and action
 * (AniState), which Update advances only while the game is in Play. On the frame a state changes,
 * its Into method runs once to set the Animator and stop navigation; on each later frame in that
 * state, its Is method runs. Other code steers the character through MoveDirection,
 * LookEulerAngles and the state fields, and through the gated OnAniAttack, OffAniAttack and
 * OnAniReload. EquipWeapon spawns the weapon model under WeaponRootTran and links its
 * MnWeaponProperty back to this character. GroundType switches between NavMeshAgent movement and
 * rigidbody physics.
 */
using UnityEngine;

public class MnCharacterProperty : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before equipping a weapon whose prefab is found, because its position and
    /// rotation are read for every such spawn.
    /// </summary>
    public Transform WeaponRootTran; // 武器连接点
    public Animator CharacterAnimator;
    public MnCharacterNode NodeState = new MnCharacterNode(); // 人物属性
    public TranStateType TranState = TranStateType.Idel;
    /// <summary>
    /// Last movement state that Update has processed; while it differs from TranState, the next
    /// play frame runs the matching Into method.
    /// </summary>
    private TranStateType OldTranState = TranStateType.Idel;
    public AniStateType AniState = AniStateType.Idel;
    /// <summary>
    /// Last action state that Update has processed, used the same way as OldTranState.
    /// </summary>
    private AniStateType OldAniState = AniStateType.Idel;

    /// <summary>
    /// The Animator receives TranState integers 0, 1, 3 and 4 for these states, not the enum
    /// values, so the controller's conditions must use those numbers.
    /// </summary>
    public enum TranStateType
    {
        Idel=0,
        Move,
        Stun,
        Die
    }
    /// <summary>
    /// The Animator receives AniState integers 0, 2 and 3 for these states.
    /// </summary>
    public enum AniStateType
    {
        Idel=0,
        Attack,
        Reload
    }


    /// <summary>
    /// Nav lets the agent move the character, Coll hands it to rigidbody physics, and None changes
    /// nothing until Update sees a non-negative vertical velocity and switches back to Nav.
    /// </summary>
    public MnGroundType GroundType = MnGroundType.Nav;
    public enum MnGroundType
    {
        None=0,
        Nav,
        Coll
    }
    /// <summary>
    /// Zero means standing still; any other value is flattened and normalized each frame by
    /// SetPlayerMove.
    /// </summary>
    public Vector3 MoveDirection=Vector3.zero;
    public Vector3 AttackTargetPos;
    /// <summary>
    /// Only the y angle turns the body; the neck receives all three angles.
    /// </summary>
    public Vector3 LookEulerAngles=Vector3.zero;
    /// <summary>
    /// Holds NodeState.MoveSpeed while MoveDirection is non-zero, and 0 otherwise.
    /// </summary>
    public float IsMoveSpeed;

    /// <summary>
    /// Stays null when no weapon component was linked, and attack and reload requests are then
    /// refused.
    /// </summary>
    public MnWeaponProperty IsWeaponNode;

    /// <summary>
    /// Each component is optional; setting None only stores the value and leaves the agent and
    /// rigidbody as they were.
    /// </summary>
    public void SetGroundType(MnGroundType fType)
    {
        GroundType = fType;
        if (GroundType == MnGroundType.Nav)
        {
            NavMeshAgent tNav = GetComponent<NavMeshAgent>();
            if (GetComponent<Rigidbody>() != null)
            {
                GetComponent<Rigidbody>().useGravity = false;
                // With gravity off and drag 100, leftover rigidbody motion dies out almost at
                // once, so the agent alone moves the character.
                GetComponent<Rigidbody>().drag = 100;
            }
            if (tNav != null)
            {
                tNav.enabled = true;
            }
        }
        else if(GroundType == MnGroundType.Coll)
        {
            NavMeshAgent tNav = GetComponent<NavMeshAgent>();
            if (GetComponent<Rigidbody>() != null)
            {
                GetComponent<Rigidbody>().useGravity = true;
                GetComponent<Rigidbody>().drag = 0.2f;
            }
            if (tNav != null)
            {
                tNav.enabled = false;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Applies the inspector's GroundType so the agent and rigidbody match it from the start.
        SetGroundType(GroundType);
        OldTranState = TranStateType.Idel;
        OldAniState = AniStateType.Idel;
        // Default attack target, two units in front of the character.
        AttackTargetPos = transform.position + (transform.forward * 2);//加个默认攻击目标点
    }
    public void EquipWeapon()
    {
        // Re-equips the weapon already stored in NodeState, which rebuilds its model.
        EquipWeapon(NodeState.IsWeapon);
    }
    /// <summary>
    /// An unknown ID leaves the weapon null, so the current weapon is destroyed and only the ammo
    /// display is refreshed; NodeState.IsWeapon keeps the weapon for the parameterless re-equip.
    /// </summary>
    public void EquipWeapon(string fWeaponID)
    {
        MnWeaponNode tWeapon = null;
        if (MnGameData.DataNode.WeaponDictionary.ContainsKey(fWeaponID))
        {
            // The character receives the node returned by CopyNode, not the dictionary entry
            // itself.
            tWeapon = MnWeaponNode.CopyNode(MnGameData.DataNode.WeaponDictionary[fWeaponID]);
        }
        EquipWeapon(tWeapon);
    }
    public void EquipWeapon(MnWeaponNode fWeapon)
    {
        // The old model is destroyed first, so a failed equip leaves the character unarmed.
        if (IsWeaponNode != null)
        {
            Destroy(IsWeaponNode.gameObject);
            IsWeaponNode = null;
        }
        if(fWeapon!=null)
        {
            // Stored before the prefab lookup, so NodeState keeps the weapon even when no model
            // can be spawned.
            NodeState.IsWeapon = fWeapon;
            string tNamn =  "nan";//男
            // The prefab key is the TypeID with the "nan" suffix appended, so TypeID "A" looks up
            // "Anan".
            if (MnGameData.DataNode != null && MnGameData.DataNode.PrefabWeaponDictionary.ContainsKey(fWeapon.TypeID+ tNamn))
            {
                GameObject tWeaponPrefab = MnGameData.DataNode.PrefabWeaponDictionary[fWeapon.TypeID + tNamn];
                if (tWeaponPrefab != null)
                {
                    GameObject tWeapon = Instantiate(tWeaponPrefab, WeaponRootTran.position, WeaponRootTran.rotation) as GameObject;
                    tWeapon.transform.SetParent(WeaponRootTran);
                    // The weapon component is linked only when the TypeID is also a weapon key;
                    // otherwise the model stays attached but IsWeaponNode remains null.
                    if (MnGameData.DataNode.WeaponDictionary.ContainsKey(fWeapon.TypeID))
                    {
                        IsWeaponNode = tWeapon.GetComponent<MnWeaponProperty>();
                        if (IsWeaponNode != null)
                        {
                            IsWeaponNode.IsCharacterNode = this;
                            IsWeaponNode.NodeState = fWeapon;
                        }
                        else
                        {
                            MnInputManager.OutLog("武器属性设置失败" + fWeapon.TypeName);
                        }
                    }
                }
                else
                {
                    MnInputManager.OutLog("武器创建失败" + fWeapon.TypeName);
                }
                // The HUD icon and name are updated only for the character that the user controls.
                if (this == MnUserControl.UserConNode.UserCharacterNode)
                {
                    MnUserControl.UserConNode.SetUIWeaponIcon(fWeapon.Icon);
                    MnUserControl.UserConNode.SetUIWeaponName(MnUIManager.UiNode.GetLang(fWeapon.TypeName));
                }
            }
            else
            {
                MnInputManager.OutLog("字典里没有" + fWeapon.TypeName);
            }
        }
        // The ammo display refreshes on every call, including a null weapon or a character that is
        // not the user's.
        MnUserControl.UserConNode.SetUIAmmo();
    }
    public void OnAniAttack()//攻击
    {
        // Attacks start only from idle, so a reload in progress cannot be cut short.
        if (IsWeaponNode != null && AniState == AniStateType.Idel)
        {
            AniState = AniStateType.Attack;
        }
    }
    public void OffAniAttack()
    {
        if (IsWeaponNode != null && AniState == AniStateType.Attack)
        {
            AniState = AniStateType.Idel;
        }
    }
    public void OnAniReload()//换弹
    {
        // Reload needs reserve ammo, a magazine that is not full, and idle; for example, 30 of 30
        // rounds loaded refuses it.
        if (IsWeaponNode != null && IsWeaponNode.NodeState.AmmoAllCount > 0 && IsWeaponNode.NodeState.AmmoOnceCount < IsWeaponNode.NodeState.AmmoOnceCountMax
            && AniState == AniStateType.Idel)
        {
            // IsAniReload keeps the animation in Reload until the weapon sets its own state back
            // to Idel.
            IsWeaponNode.State = MnWeaponProperty.WeaponState.Reload;
            AniState = AniStateType.Reload;
        }
    }

    /// <summary>
    /// Looping run sound, created while moving and destroyed when idle, stunned or dead.
    /// </summary>
    GameObject RunSound=null;//流程防失误暂时先放这
    void IntoTranIdel()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetInteger("TranState", 0);
        }
        // ResetPath is called only on an enabled agent, so Coll mode skips it.
        if (GetComponent<NavMeshAgent>() != null && GetComponent<NavMeshAgent>().enabled)
        {
            GetComponent<NavMeshAgent>().ResetPath();
        }
    }
    void IntoTranMove()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetInteger("TranState", 1);
        }
    }
    void IntoTranStun()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetInteger("TranState", 3);
        }
        if (GetComponent<NavMeshAgent>() != null && GetComponent<NavMeshAgent>().enabled)
        {
            GetComponent<NavMeshAgent>().ResetPath();
        }
    }
    void IntoDie()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetInteger("TranState", 4);
        }
        if (GetComponent<NavMeshAgent>() != null && GetComponent<NavMeshAgent>().enabled)
        {
            GetComponent<NavMeshAgent>().ResetPath();
        }
        // Setting the weapon to Idel stops any attack or reload when the character dies.
        if (IsWeaponNode != null)
        {
            IsWeaponNode.State = MnWeaponProperty.WeaponState.Idel;
        }
        if (RunSound != null)
        {
            Destroy(RunSound);
        }
    }
    void IntoAniIdel()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetInteger("AniState", 0);
        }
    }
    void IntoAniAttack()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetInteger("AniState", 2);
        }
    }
    void IntoAniReload()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetInteger("AniState", 3);
        }
    }


    void IsTranIdel()
    {
        if (RunSound != null)
        {
            Destroy(RunSound);
        }
    }
    void IsTranMove()
    {
        if (RunSound == null)
        {
            // Created only when none exists, so a character has at most one run sound at a time.
            RunSound = MnSoundManage.SoundManageNode.CreateSound(MnSoundManage.SoundManageNode.Run, transform, 0);
        }
    }
    void IsTranStun()
    {
        if (RunSound != null)
        {
            Destroy(RunSound);
        }
    }
    void IsAniIdel()
    {
        // An empty magazine triggers a reload automatically, still subject to OnAniReload's
        // checks.
        if (IsWeaponNode != null && IsWeaponNode.NodeState != null && IsWeaponNode.NodeState.AmmoOnceCount == 0)
        {
            OnAniReload();
        }
    }
    /// <summary>
    /// OnAniAttack only starts an attack with a weapon; one unequipped meanwhile returns to idle.
    /// </summary>
    void IsAniAttack()
    {
        if (IsWeaponNode == null)
        {
            AniState = AniStateType.Idel;
            return;
        }
        // The weapon is told to attack on every frame of Attack until OffAniAttack returns to
        // idle.
        IsWeaponNode.State = MnWeaponProperty.WeaponState.Attack;
    }
    /// <summary>
    /// The animation returns to idle once the weapon itself reports that it is idle again, or once
    /// the weapon has been unequipped.
    /// </summary>
    void IsAniReload()
    {
        if (IsWeaponNode == null || IsWeaponNode.State == MnWeaponProperty.WeaponState.Idel)
        {
            AniState = AniStateType.Idel;
        }
    }

    // 自己的位移 方向 角度 速度
    public void SetPlayerMove()
    {
        if (MoveDirection != Vector3.zero)
        {
            // The y part is dropped before normalizing, so (3, 2, 4) becomes (0.6, 0, 0.8).
            MoveDirection = new Vector3(MoveDirection.x, 0, MoveDirection.z).normalized;
            IsMoveSpeed = NodeState.MoveSpeed;
            //移动平台的位移计算
            if (IsMoveSpeed != 0)
            {
                // Translate defaults to local space, so the direction is relative to the
                // character's facing; unscaled time keeps the speed independent of Time.timeScale.
                transform.Translate(MoveDirection * IsMoveSpeed * Time.unscaledDeltaTime);
            }
        }
        else
        {
            IsMoveSpeed = 0;
        }
        // The body only yaws, while the neck takes the full look angles, including pitch.
        transform.eulerAngles = new Vector3(0f, LookEulerAngles.y, 0f);
        if (NeckTran != null)
        {
            NeckTran.eulerAngles = LookEulerAngles;
        }
    }
    void IsDie()
    {

    }
    public Transform NeckTran;//头部节点
    // Update is called once per frame
    void Update()
    {
        // Outside Play, state changes wait, and their Into methods run on the first play frame.
        if (MnGameManager.GameNode.State == MnGameManager.MnGameState.Play )
        {
            // A change is handled by Into on its first frame, and the Is method starts on the next
            // frame.
            if (OldTranState == TranState)
            {
                switch (TranState)
                {
                    case TranStateType.Idel:
                        IsTranIdel();
                        break;
                    case TranStateType.Move:
                        IsTranMove();
                        break;
                    case TranStateType.Stun:
                        IsTranStun();
                        break;
                    case TranStateType.Die:
                        IsDie();
                        break;
                }
            }
            else
            {
                OldTranState = TranState;
                switch (TranState)
                {
                    case TranStateType.Idel:
                        IntoTranIdel();
                        break;
                    case TranStateType.Move:
                        IntoTranMove();
                        break;
                    case TranStateType.Stun:
                        IntoTranStun();
                        break;
                    case TranStateType.Die:
                        IntoDie();
                        break;
                }
            }
            if (OldAniState == AniState)
            {
                switch (AniState)
                {
                    case AniStateType.Idel:
                        IsAniIdel();
                        break;
                    case AniStateType.Attack:
                        IsAniAttack();
                        break;
                    case AniStateType.Reload:
                        IsAniReload();
                        break;
                }
            }
            else
            {
                OldAniState = AniState;
                switch (AniState)
                {
                    case AniStateType.Idel:
                        IntoAniIdel();
                        break;
                    case AniStateType.Attack:
                        IntoAniAttack();
                        break;
                    case AniStateType.Reload:
                        IntoAniReload();
                        break;
                }
            }
        }

        // Runs outside the Play check, so movement and facing update even when the game is not in
        // Play.
        SetPlayerMove();
        //临时放个判断控制导航结束
        if(GroundType==MnGroundType.None )
        {
            // A Rigidbody is required in None mode; a vertical velocity of zero or more ends the
            // fall and restores navigation.
            if (GetComponent<Rigidbody>().velocity.y >= 0)
            {
                SetGroundType(MnGroundType.Nav);
            }
        }
    }
}
