/*
 * Acts as the player's central controller and registers itself in a static field on Awake so that
 * other scripts can reach it. Button press and release calls become key events routed to the
 * current control target. Health, battery, ammo and score are written to the shared game data, and
 * each change is pushed to the fight and weapon-info screens. Weapon equip and unequip, attacks,
 * reloads and respawn run through here. Each frame Update copies input movement and look angles
 * onto the character and, in GM mode, times a long Menu press. TmpUpdate fires look enter and exit
 * events on the raycast target.
 */
using UnityEngine;

public class MnUserControl : MonoBehaviour {
	/// <summary>
	/// Awake assigns this field, so the last instance to wake overwrites it. MnLookController and
	/// MnNpcMapsMain reach the player through it.
	/// </summary>
	public static MnUserControl UserConNode;
	public MnCharacterProperty UserCharacterNode;
	/// <summary>
	/// Holds the raycast target seen on the previous TmpUpdate, so that a change of target can be
	/// detected.
	/// </summary>
	Transform OldLookTran;
	public Transform UIRootTran;
    public MnEffectHeadlight HeadLight;
	public MnUI_Mask MnColorMaskNode;
	public bool IsSynUserTransform;
	/// <summary>
	/// Receives the routed button events. SetUserControlNode assigns it, and BnEvent drops all
	/// input while it is null.
	/// </summary>
	public MnControlProperty IsControlNode;
    /// <summary>
    /// PAttack sets this before applying damage, and AddHp passes it to the fight screen's hit
    /// indicator when health goes down.
    /// </summary>
    Transform PAttackTran;
    /// <summary>
    /// 控制是否锁定所有基础按键（基础按键为程序方便设置的按键八方向和OK、Back、Menu，不包含动态配置的表情按键）
    /// </summary>
    bool IsLockControls = false;
	public MnUI_SightProperty UISightNode;

	void Awake() {
		UserConNode = this;
	}

	/// <summary>
	/// When true, this enables neck input and aligns the body with the scene start point. The start
	/// point's yaw is handed to the input manager as the starting angle, and the input look angles
	/// are copied onto the neck bone. When false, it only disables neck input.
	/// </summary>
	public void SetSynUserTransform(bool fB = true) {
        if (fB)
        {
			MnInputManager.MnInputNode.NeckOn = true;
			if(MnSceneProperty.SceneNode.StartPos!=null)
			{
				this.transform.rotation = MnSceneProperty.SceneNode.StartPos.transform.rotation;
                MnInputManager.MnInputNode.SetStartAnagle(MnSceneProperty.SceneNode.StartPos.transform.eulerAngles.y);
            }
            // This copy runs even when the scene has no start point, so the neck always matches
            // the input's look angles.
            UserCharacterNode.NeckTran.eulerAngles = MnInputManager.MnInputNode.LookEulerAngles;
        }
        else
        {
			MnInputManager.MnInputNode.NeckOn = false;
        }
    }

	/// <summary>
	/// 打开服饰头灯
	/// </summary>
	public void OpenHeadLight()
	{
        if (HeadLight != null)
        {
            HeadLight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 打开菜单界面
    /// </summary>
    public void OpenUiMenu()
    {
        MnUIManager.UiNode.OpenUiInName("UI_Pause");
    }

    /// <summary>
    /// 增加电量
    /// </summary>
    public void AddBattery(int fN) {
        // The sum is capped at 100: for example 90 + 25 gives 115, which is stored as 100.
        // SetHeadLight then stores the value and updates the light and the UI.
        int fValue = MnGameData.DataNode.UserState.Battery + fN;
        if (fValue > 100) {
            fValue = 100;
        }

        SetHeadLight(fValue);
    }

    /// <summary>
    /// 增加子弹
    /// </summary>
    public void AddAmmo(int fN) {
        // Ammo is only added while a weapon is equipped. Without one, the call changes nothing and
        // the UI is not refreshed.
        if (MnGameData.DataNode.UserState.UserCharacter.IsWeapon != null) {
            MnGameData.DataNode.UserState.UserCharacter.IsWeapon.AddAmmoAllCount(fN);
            SetUIAmmo();
        }
    }

    /// <summary>
    /// 玩家被攻击的目标物体
    /// </summary>
    public void SetPAttackTran(Transform fTran) {
        PAttackTran = fTran;
    }

    /// <summary>
    /// 加血
    /// </summary>
    public void AddHp(int fN) {
        MnCharacterNode fState = GetUserState();
		if(fState!=null)
		{
			// Health is clamped to the range 0 to HpMax. For example, Hp 30 with fN -50 gives -20,
			// which is stored as 0. Only a negative amount triggers the fight screen's hit
			// indicator.
			int fValue = fState.Hp +fN;
			if (fValue > fState.HpMax) {
				fValue = fState.HpMax;
			}else if(fValue < 0)
			{
				fValue = 0;
			}

			fState.Hp = fValue;

            MnUI_FightProperty UiScript = GetUiFight();
            if (UiScript != null && fN < 0)
            {
                UiScript.PAttack(PAttackTran);
            }
        }
        // The attack counter and the ClientPAttack call run on every call, including healing and
        // calls where no user state exists.
        MnGameManager.GameNode.PAttackCount++;
        MnNetManage.NetNode.ClientPAttack();

        //加血完成后判断
        if (fState != null && fState.Hp <= 0) {
			// On death the character is set to Die with the Idel animation and the weapon is
			// unequipped through the empty id. The game is then ended.
			fState.Hp = 0;

			UserCharacterNode.TranState = MnCharacterProperty.TranStateType.Die;
			UserCharacterNode.AniState = MnCharacterProperty.AniStateType.Idel;
			EquipWeapon (string.Empty);

			MnGameManager.GameNode.OverGame();

            Debug.Log("DJS-----------------玩家死亡1");
        }

		// The UI is refreshed last, so it shows the clamped value after any death handling.
		SetUIHp ();
	}

	public void RemoveBattery(int fN) {
		// The result is floored at 0, so Battery 10 minus 25 is stored as 0.
		int fValue = MnGameData.DataNode.UserState.Battery - fN;
		if (fValue < 0) {
			fValue = 0;
		}

		SetHeadLight (fValue);
	}

	/// <summary>
	/// 改变电量，修改电量效果
	/// </summary>
	public void SetHeadLight(int fN)
    {
		// The value is stored without clamping. AddBattery and RemoveBattery clamp before calling,
		// and ResetUserState passes 100.
		MnGameData.DataNode.UserState.Battery = fN;

		if(HeadLight!=null)
		{
			//修改光强度
            if (fN < 80)
            {
                // The light range scales linearly below 80 and is full from 80 upwards. For
                // example, 40 gives half of MaxRange and 0 gives a range of 0.
                HeadLight.GetComponent<Light>().range = HeadLight.MaxRange * ((float)fN / 80);
            }
            else {
                HeadLight.GetComponent<Light>().range = HeadLight.MaxRange;
            }
        }

		SetUIBattery ();
    }



    /// <summary>
    /// 关闭服饰头灯
    /// </summary>
    public void CloseHeadLight()
    {
        if (HeadLight != null)
        {
            HeadLight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置UI右下角武器重要牌子
    /// </summary>
    public void SetUIWeaponIcon(string fS) {
		// Only an already open weapon info screen is updated. If it is not open, nothing happens.
		MnUIProperty UiNode = MnUIManager.UiNode.GetUI ("UI_WeaponInfo");
		if (UiNode != null) {
			MnUI_WeaponInfo UiScript = UiNode.GetComponent<MnUI_WeaponInfo> ();

			if (UiScript != null) {
				UiScript.SetUIWeaponIcon (fS);
			}
		}
	}

    /// <summary>
    /// 设置UI右下角武器名字
    /// </summary>
    public void SetUIWeaponName(string fS)
    {
        MnUIProperty UiNode = MnUIManager.UiNode.GetUI("UI_WeaponInfo");
        if (UiNode != null)
        {
            MnUI_WeaponInfo UiScript = UiNode.GetComponent<MnUI_WeaponInfo>();
            if (UiScript != null && UiScript.WeaponName != null)
            {
                UiScript.WeaponName.text = fS;
            }
        }
    }

    /// <summary>
    /// UI电量
    /// </summary>
    void SetUIBattery() {
		MnUI_FightProperty UiScript = GetUiFight ();
		if (UiScript != null) {
			UiScript.SetBatteryState (MnGameData.DataNode.UserState.Battery);
		}
	}

	/// <summary>
	/// 控制镜头是否移动
	/// </summary>
	public void LockCameraMove(bool fB)
	{
		// The lock flag is inverted into the input manager's enable flag, so locking sets MoveOn
		// to false.
		MnInputManager.MnInputNode.MoveOn = !fB;
	}

	/// <summary>
	/// 控制镜头是否旋转
	/// </summary>
	public void LockCameraRotate(bool fB)
	{
		MnInputManager.MnInputNode.NeckOn = !fB;
	}

    /// <summary>
    /// 控制镜头是否移动
    /// </summary>
    public void LockCamera(bool fB)
    {
        // Only movement is locked here, and the rotation input is left unchanged.
        LockCameraMove(fB);
    }

    /// <summary>
    /// 锁定所有基础按键（基础按键为程序方便设置的按键八方向和OK、Back、Menu，不包含动态配置的表情按键）
    /// </summary>
    public void LockControls(bool fB)
    {
        // BnEvent checks this flag before routing any key.
        IsLockControls = fB;
    }

    public void SetUserControlNode()
    {
        // Hands control back to the player itself by unlocking movement and routing input to this
        // object's own MnControlProperty. The overload then chooses the raycast mask again based
        // on that component.
        LockCamera(false);
        MnEyeRaycast.EyeRaycastNode.SetMaskToAttack();
		SetUserControlNode(GetComponent<MnControlProperty>());
	}

	/// <summary>
	/// 设置主角控制状态
	/// </summary>
	public void SetUserControlNode(MnControlProperty ControlNode) {
        // ControlNode must not be null. A target on an object that also carries MnUIProperty
        // switches the eye raycast to the UI mask, and any other target switches it to the attack
        // mask.
        if (ControlNode.GetComponent<MnUIProperty>() != null)
        {
            MnEyeRaycast.EyeRaycastNode.SetMaskToUI();
        }
        else
        {
            MnEyeRaycast.EyeRaycastNode.SetMaskToAttack();
        }

        IsControlNode = ControlNode;
	}

    /// <summary>
    /// 获取UI状态
    /// </summary>
    public MnUI_FightProperty GetUiFight() {
        // Returns null when there is no UI manager or the fight screen is not open, so every
        // caller checks for null before using the result.
        if (MnUIManager.UiNode == null)
        {
            return null;
        }

        MnUIProperty UINode_P = MnUIManager.UiNode.GetUI("UI_Fight");
        if (UINode_P == null)
        {
            return null;
        }

        return UINode_P.GetComponent<MnUI_FightProperty>();
    }

    /// <summary>
    /// 获取武器UI状态
    /// </summary>
    public MnUI_WeaponInfo GetUiWeaponInfo()
    {
        if (MnUIManager.UiNode == null)
        {
            return null;
        }

        MnUIProperty UINode_P = MnUIManager.UiNode.GetUI("UI_WeaponInfo");
        if (UINode_P == null)
        {
            return null;
        }

        return UINode_P.GetComponent<MnUI_WeaponInfo>();
    }

	/// <summary>
	/// 获取主角状态
	/// </summary>
	MnCharacterNode GetUserState() {
		// Returns null when the game data or the user state is missing.
		if (MnGameData.DataNode != null && MnGameData.DataNode.UserState!=null) {
			return MnGameData.DataNode.UserState.UserCharacter;
		}
		return null;
	}

	/// <summary>
	/// 设置UI状态
	/// </summary>
	void SetUIHp() {
        MnUI_WeaponInfo WeaponInfoUiScript = GetUiWeaponInfo();
		MnCharacterNode UserNode = GetUserState ();
        if (WeaponInfoUiScript != null && UserNode != null) {
            // Health is shown on the weapon info screen, not on the fight screen.
            WeaponInfoUiScript.SetHpState(UserNode.Hp, UserNode.HpMax);
        }
	}

    /// <summary>
    /// 设置UI的任务文本
    /// </summary>
    public void SetUITask(string fS) {
		MnUI_FightProperty UiScript = GetUiFight ();
		MnCharacterNode UserNode = GetUserState ();
		// Both the fight screen and the user state must exist. Otherwise only a log line is
		// written and the text is not kept.
		if (UiScript != null && UserNode!=null) {
			Debug.Log ("更新UI-任务信息---" + fS);
            UiScript.SetTaskText(fS);
		} else {
			Debug.Log ("更新UI-任务信息更新失败---" + fS);
		}
	}

	/// <summary>
	/// 玩家被攻击，或则加血填写数值,用于直接执行
	/// </summary>
	public void SetUIHp(int fN) {
		MnCharacterNode UserNode = GetUserState ();
		if(UserNode!=null)
		{
			// Hp is written directly, without the clamping, hit indicator or death check that
			// AddHp applies.
			UserNode.Hp = fN;
		}

		SetUIHp ();
	}

    public void SetUITickColor(Color fC)
    {
        MnUI_FightProperty UiScript = GetUiFight();
        if (UiScript != null)
        {
            UiScript.UITick.color = fC;
        }
    }

    /// <summary>
    /// 设置UI的计时文本
    /// </summary>
    public void SetUITick(string fS) {
        MnUI_FightProperty UiScript = GetUiFight();
        if (UiScript != null)
        {
            UiScript.UITick.text = fS;
        }
    }


    /// <summary>
    /// 设置UI子弹数目
    /// </summary>
    public void SetUIAmmo() {
        MnUI_WeaponInfo WeaponInfoUiScript = GetUiWeaponInfo();
        MnCharacterNode UserNode = GetUserState();
        if (WeaponInfoUiScript != null && UserNode != null)
        {

            if (UserNode.IsWeapon != null)
            {
                // Shows the magazine count and the total ammo count. With no weapon equipped, the
                // display is left as it was.
                WeaponInfoUiScript.SetWeaponState(UserNode.IsWeapon.AmmoOnceCount, UserNode.IsWeapon.AmmoAllCount);
            }

        }
    }

    /// <summary>
    /// 设置UI进度探针
    /// </summary>
    public void SetUIWeaponReload(float fP) {
    }


    /// <summary>
    /// 设置UI准心,范围为0-1
    /// </summary>
    public void SetUISightSize(float fV) {
        if (UISightNode != null) {
            // TmpUpdate passes 1 minus the weapon's accuracy here.
            UISightNode.SetSightSize (fV);
        }
	}

	/// <summary>
	/// 玩家增加分数
	/// </summary>
	public void AddScore(int fScore)
	{
		if(MnGameData.DataNode!=null && MnGameData.DataNode.UserState!=null)
		{
			// The score is kept on the game manager. The user state check only gates the update,
			// so Score 120 plus 30 is set to 150.
			SetScore (MnGameManager.GameNode.Score + fScore);
		}
	}

	/// <summary>
	/// 玩家设置分数，直接设置
	/// </summary>
	public void SetScore(int fScore)
	{
		if (MnGameData.DataNode != null) {
			MnGameManager.GameNode.Score = fScore;

            MnUI_FightProperty UiScript = GetUiFight();
            if (UiScript != null && MnGameData.DataNode != null && MnGameData.DataNode.UserState != null)
            {
                UiScript.UIScore.text = "" + fScore;
            }
        }
	}

    /// <summary>
    /// 获取最高分数
    /// </summary>
    public int GetScoreMax() {
        return GetScoreMax(MnGameData.DataNode.UserState.InMapID);
    }

    /// <summary>
    /// 获取指定关卡的最高分数
    /// </summary>
    public int GetScoreMax(string fMapID) {
        // A map with no clearance record returns 0.
        if (MnGameData.DataNode.UserState.ClearanceMapStateDictionary.ContainsKey(fMapID))
        {
            return MnGameData.DataNode.UserState.ClearanceMapStateDictionary[fMapID].Score;
        }

        return 0;
    }

	/// <summary>
	/// 设置用户位置
	/// </summary>
	void SetUserPos(Vector3 fPos)
	{
		// The agent is switched off while the transform jumps to the new point, so that it does
		// not hold the old position. It is switched back on afterwards.
		if (GetComponent<NavMeshAgent> () != null) {
			GetComponent<NavMeshAgent> ().enabled = false;
		}

		transform.position = fPos;

		if (GetComponent<NavMeshAgent> () != null) {
			GetComponent<NavMeshAgent> ().enabled = true;
		}
	}

	/// <summary>
	/// 游戏结算界面
	/// </summary>
    public void SetUIEndState(int fN) {
        bool fScoreOn = false;
        // The score is shown only when the game state is Clearance, and fN is passed through to
        // the end screen unchanged.
        if (MnGameManager.GameNode.State == MnGameManager.MnGameState.Clearance)
        {
            fScoreOn = true;
        }

        MnUIProperty fEndUi = MnUIManager.UiNode.OpenUI("UI_End");
		MnUI_End fEndU = fEndUi.GetComponent<MnUI_End>();
        fEndU.GetEndState(fN, fScoreOn);
	}

    /// <summary>
    /// 当主角受到伤害时，发送消息到当前脚本，设置实际的UI状态
    /// </summary>
    public void PAttack(Transform fIsTran,int Demage)
    {
        // The source is recorded first so that AddHp's hit indicator points at the attacker. The
        // damage is negated, so 15 becomes AddHp(-15).
        SetPAttackTran(fIsTran);
        AddHp(-Demage);
    }

	/// <summary>
	/// 装备武器
	/// </summary>
	public void EquipWeapon() {
		if (UserCharacterNode != null) {
			// Equips the character's weapon. If that weapon has an info anchor, the weapon info
			// screen is opened, its health and ammo are refreshed, and it is attached to the
			// anchor. The character state is saved whether or not a weapon node results.
			UserCharacterNode.EquipWeapon ();
			MnWeaponProperty IsWeaponNode = UserCharacterNode.IsWeaponNode;
			if(IsWeaponNode!=null && IsWeaponNode.InfoRootTran!=null)
			{
				MnUIProperty IsUiWeaponInfo = MnUIManager.UiNode.OpenUI("UI_WeaponInfo");
				if(IsUiWeaponInfo != null)
				{
					//刷新UI血量和子弹
					SetUIHp ();
					SetUIAmmo ();

                    //设置武器界面父级
                    IsUiWeaponInfo.transform.SetParent (IsWeaponNode.InfoRootTran);
					IsUiWeaponInfo.transform.localPosition = IsWeaponNode.UIInfoTranPos;
					// The screen faces opposite the anchor's right axis, using the anchor's up
					// axis, and is then scaled to 0.3.
					IsUiWeaponInfo.transform.rotation = Quaternion.LookRotation (-IsWeaponNode.InfoRootTran.right, IsWeaponNode.InfoRootTran.up);
                    IsUiWeaponInfo.transform.localScale = Vector3.one * 0.3f;
				}
			}

            MnGameData.DataNode.SaveUserDataCharacterState();
        }
	}

    /// <summary>
    /// 装备武器
    /// </summary>
    public void EquipWeapon(string fID)
    {
        if (UserCharacterNode != null)
        {
            // Works the same as the parameterless overload, except that the weapon is chosen by
            // id. AddHp passes an empty id here on death.
            UserCharacterNode.EquipWeapon(fID);
            MnWeaponProperty IsWeaponNode = UserCharacterNode.IsWeaponNode;
            if (IsWeaponNode != null && IsWeaponNode.InfoRootTran != null)
            {
                MnUIProperty IsUiWeaponInfo = MnUIManager.UiNode.OpenUI("UI_WeaponInfo");
                if (IsUiWeaponInfo != null)
                {
                    //刷新UI血量和子弹
                    SetUIHp();
                    SetUIAmmo();

                    //设置武器界面父级
                    IsUiWeaponInfo.transform.SetParent(IsWeaponNode.InfoRootTran);
                    IsUiWeaponInfo.transform.localPosition = IsWeaponNode.UIInfoTranPos;
                    IsUiWeaponInfo.transform.rotation = Quaternion.LookRotation(-IsWeaponNode.InfoRootTran.right, IsWeaponNode.InfoRootTran.up);
                    IsUiWeaponInfo.transform.localScale = Vector3.one * 0.3f;
                }
            }

            MnGameData.DataNode.SaveUserDataCharacterState();
        }
    }

    public void UnloadWeapon() {
		if (UserCharacterNode != null) {
			// Calls the character directly with an empty id, which skips the UI attachment and the
			// save done by EquipWeapon(string).
			UserCharacterNode.EquipWeapon (string.Empty);
		}
	}

	public void ResetUserState() {
		if (MnGameData.DataNode != null) {
            UserCharacterNode.NodeState = MnGameData.DataNode.UserState.UserCharacter;

            if (UserCharacterNode != null && UserCharacterNode.NodeState != null && MnGameData.DataNode.UserState != null) {
                // Restores full health, clears MultipleCound, moves the player to the start point
                // and resyncs rotation. It then refreshes health and ammo on screen and recharges
                // the battery to 100. The position is set before SetSynUserTransform, so both
                // position and rotation come from the start point.
                UserCharacterNode.NodeState.Hp = UserCharacterNode.NodeState.HpMax;
                MnGameData.DataNode.UserState.MultipleCound = 0;

                if (MnSceneProperty.SceneNode.StartPos != null) {
                    SetUserPos(MnSceneProperty.SceneNode.StartPos.transform.position);
                }

                SetSynUserTransform();

                SetUIHp();
                SetUIAmmo();
                SetHeadLight(100);
            }
            else {
                Debug.Log("主角属性为空！！！！");
            }
		}
	}

 
    /// <summary>
    /// Set when a press fires a button collider. It blocks the weapon attack for the rest of that
    /// press and is cleared by BnOkUp.
    /// </summary>
    public bool IsOnProp;
    private void StartAttackPropOn()
    {
        // Unlike StartAttack, this returns at once when a button already fired and ignores
        // ButtonDis.
        if (IsOnProp) return;
        if (MnEyeRaycast.EyeRaycastNode.TargetHit.collider != null)
        {
            MnAttackCollProperty fAttackCollProperty = MnEyeRaycast.EyeRaycastNode.TargetHit.collider.GetComponent<MnAttackCollProperty>();
            if (fAttackCollProperty != null && fAttackCollProperty.IsButton)
            {
                fAttackCollProperty.AttackEvent.Invoke();
                IsOnProp = true;
                return;
            }

        }
    }

    /// <summary>
    /// 开始攻击
    /// </summary>
	public void StartAttack() {

		if(MnEyeRaycast.EyeRaycastNode.TargetHit.collider != null) {

			MnAttackCollProperty fAttackCollProperty = MnEyeRaycast.EyeRaycastNode.TargetHit.collider.GetComponent<MnAttackCollProperty> ();
			// A button fires only when the hit is closer than its ButtonDis. With ButtonDis 2, a
			// hit at 1.5 fires it, while a hit at 2.5 does not and lets the weapon attack go
			// ahead.
			if (fAttackCollProperty != null && fAttackCollProperty.IsButton && MnEyeRaycast.EyeRaycastNode.TargetHit.distance < fAttackCollProperty.ButtonDis) {
                fAttackCollProperty.AttackEvent.Invoke();
                IsOnProp = true;
			}
		}

        //只有满足没有点击按钮，并且有武器
        if (!IsOnProp && UserCharacterNode.IsWeaponNode != null)
        {
            // The attack animation starts only when no button fired during this press and a weapon
            // is equipped.
            UserCharacterNode.OnAniAttack();
        }
    }

	public void EndAttack() {
		// Checks the collider on the eye raycast object itself, not on the hit target. If that
		// collider has a UI button, the button is released and the attack animation is left
		// running.
		if (MnEyeRaycast.EyeRaycastNode.GetComponent<Collider>() != null) {
			MnUIButtonProperty fUIButtonPropertyB = MnEyeRaycast.EyeRaycastNode.GetComponent<Collider>().GetComponent<MnUIButtonProperty>();
			if(fUIButtonPropertyB)
			{
				fUIButtonPropertyB.UpBn();
				return;
			}
		}
		UserCharacterNode.OffAniAttack();
	}

	/// <summary>
	/// 动画装弹事件
	/// </summary>
	public void OnAniReload() {
		// A reload needs a weapon, reserve ammo above 0 and a magazine that is not full. For
		// example, 5 of 10 with 20 in reserve reloads, while 10 of 10 does not. A reload also ends
		// the novice step "T51".
		if (UserCharacterNode != null && UserCharacterNode.IsWeaponNode != null && UserCharacterNode.IsWeaponNode.NodeState.AmmoAllCount > 0 && UserCharacterNode.IsWeaponNode.NodeState.AmmoOnceCount< UserCharacterNode.IsWeaponNode.NodeState.AmmoOnceCountMax)
        {
			UserCharacterNode.OnAniReload();

            if (MnNoviceManager.NoviceNode != null)
            {
                MnNoviceManager.NoviceNode.EndNovice("T51");
            }
        } 
	}

	public void BnOkDown() {
        MnInputManager.OutLog("1按下按钮OK");
        BnEvent (MnInputManager.MnKeyType.Ok, 1);
	}

	public void BnBackDown() {
		BnEvent (MnInputManager.MnKeyType.Back, 1);
	}

	void IsBnMenuDownUpdate() {
		// While Menu is held, unscaled time is added each frame. At 2 seconds the GM tool screen
		// opens and counting stops.
		if (IsBnMenuDown) {
			BnMenuDownTick += Time.unscaledDeltaTime;
			if (BnMenuDownTick >= 2) {
				IsBnMenuDown = false;
				MnUIManager.UiNode.OpenUiInName ("UI_GMTool");
			}
		}
	}
	public void BnMenuDown() {
		BnEvent (MnInputManager.MnKeyType.Menu, 1);

		// The Menu press event is sent immediately, and the hold timer starts at the same time.
		IsBnMenuDown = true;
   }

	public void BnUpDown() {
		BnEvent (MnInputManager.MnKeyType.Up, 1);
	}

	public void BnDownDown() {
		BnEvent (MnInputManager.MnKeyType.Down, 1);
	}

	public void BnLeftDown() {
		BnEvent (MnInputManager.MnKeyType.Left, 1);
	}

	public void BnRightDown() {
		BnEvent (MnInputManager.MnKeyType.Right, 1);
	}

	public void BnOkUp() {
		BnEvent (MnInputManager.MnKeyType.Ok, 0);
        // Clearing the flag lets the next press trigger a button or an attack again.
        IsOnProp = false;
	}

	public void BnBackUp() {
		BnEvent (MnInputManager.MnKeyType.Back, 0);
	}

	/// <summary>
	/// The hold timer only grows while Update runs IsBnMenuDownUpdate in GM mode, and it is reset
	/// on every release.
	/// </summary>
	bool IsBnMenuDown;
	float BnMenuDownTick;
	public void BnMenuUp() {
		IsBnMenuDown = false;

		// The Menu release event is sent only for a short hold. A release at 0.8 seconds sends it.
		// A release at 2.3 seconds does not, because the GM tool has already opened. Outside GM
		// mode the timer stays at 0, so the release is always sent.
		if (BnMenuDownTick < 2) {
			BnEvent (MnInputManager.MnKeyType.Menu, 0);
		}
		BnMenuDownTick = 0;
	}

	public void BnUpUp() {
		BnEvent (MnInputManager.MnKeyType.Up, 0);
	}

	public void BnDownUp() {
		BnEvent (MnInputManager.MnKeyType.Down, 0);
	}

	public void BnLeftUp() {
		BnEvent (MnInputManager.MnKeyType.Left, 0);
	}

	public void BnRightUp() {
		BnEvent (MnInputManager.MnKeyType.Right, 0);
	}

	/// <summary>
	/// fN is 1 for a press and 0 for a release. Each key goes to the control target when that
	/// target has the key activated. Otherwise it falls back to this object's own
	/// MnControlProperty.
	/// </summary>
	void BnEvent(MnInputManager.MnKeyType fType,int fN) {
        //控制脚本不等于空，并且没有禁用所有基础按钮
        if (IsControlNode != null && !IsLockControls) {
			switch (fType) {

			case MnInputManager.MnKeyType.Ok:
				if (IsControlNode.ActivateOk) {
					IsControlNode.BnOk (fN);
				}
                else
                {
                    GetComponent<MnControlProperty>().BnOk (fN);
                }
				break;
			case MnInputManager.MnKeyType.Back:
				if (IsControlNode.ActivateBack) {
					IsControlNode.BnBack (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnBack (fN);
				}
				break;
			case MnInputManager.MnKeyType.Menu:
				if (IsControlNode.ActivateMenu) {
					IsControlNode.BnMenu (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnMenu (fN);
				}
				break;
			case MnInputManager.MnKeyType.Up:
				if (IsControlNode.ActivateU) {
					IsControlNode.BnU (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnU (fN);
				}
				break;
			case MnInputManager.MnKeyType.Down:
				if (IsControlNode.ActivateD) {
					IsControlNode.BnD (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnD (fN);
				}
				break;
			case MnInputManager.MnKeyType.Left:
				if (IsControlNode.ActivateL) {
					IsControlNode.BnL (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnL (fN);
				}
				break;
			case MnInputManager.MnKeyType.Right:
				if (IsControlNode.ActivateR) {
					IsControlNode.BnR (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnR (fN);
				}
				break;
			// The rotate keys reuse the Left and Right activation flags and handlers.
			case MnInputManager.MnKeyType.RotateL:
				if (IsControlNode.ActivateL) {
					IsControlNode.BnL (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnL (fN);
				}
				break;
			case MnInputManager.MnKeyType.RotateR:
				if (IsControlNode.ActivateR) {
					IsControlNode.BnR (fN);
				}
				else
				{
					GetComponent<MnControlProperty>().BnR (fN);
				}
				break;
			default:
				break;

			}
		}
	}

    /// <summary>
    /// 获取最近的瞄准
    /// </summary>
    public Transform GetBiaoJiTarget() {
        Transform fTran = null;
        // Picks the nearest active marker within 1000 units and returns null if there is none. For
        // example, markers at 30 and 12 return the one at 12.
        float fL = 1000;

        foreach (MnBiaoJiEffectProperty Node in MnSceneProperty.SceneNode.BiaoJiList) {
			if (Node != null && Node.gameObject.activeSelf)
            {
				if (Node.transform.parent != null && !Node.transform.parent.gameObject.activeSelf) {
					// A marker under an inactive parent is skipped; later markers are still
					// considered.
					continue;
				}

                float fD = Vector3.Distance(MnUserControl.UserConNode.transform.position, Node.transform.position);
                if (fD < fL) {
                    fTran = Node.transform;
                    fL = fD;
                }               
            }
        }        

        return fTran;
    }

	public void TmpUpdate() {
        //更新准心大小
        if (UserCharacterNode.IsWeaponNode != null && UserCharacterNode.IsWeaponNode.Accuracy < 1)
        {
            // The sight size is the inverse of accuracy, so 0.75 gives 0.25. At an accuracy of 1
            // or more the sight is left unchanged.
            MnUserControl.UserConNode.SetUISightSize(1- UserCharacterNode.IsWeaponNode.Accuracy);
        }	

		Transform fTran = MnEyeRaycast.EyeRaycastNode.TargetHit.transform;
		// When the raycast target changes, LookOutEvent fires on the old target and LookEnterEvent
		// on the new one before the new target is stored. The transform is null when nothing is
		// hit.
		if (fTran != OldLookTran) {
			if(OldLookTran!=null)
			{
				MnAttackCollProperty fOldT = OldLookTran.GetComponent<MnAttackCollProperty>();
				if (fOldT != null) {
                    fOldT.LookOutEvent.Invoke();
				}
			}
            if(fTran != null)
            {
                MnAttackCollProperty fT = fTran.GetComponent<MnAttackCollProperty>();
                if (fT != null)
                {
                    fT.LookEnterEvent.Invoke();
                }
            }         

			OldLookTran = fTran;
		}		
	}

	void Update() {
		if (UserCharacterNode.AniState == MnCharacterProperty.AniStateType.Attack) {
			// While attacking, the aim point follows the raycast hit point every frame.
			UserCharacterNode.AttackTargetPos = MnEyeRaycast.EyeRaycastNode.TargetHit.point;	
		}

		Vector2 fMv = MnInputManager.MnInputNode.MoveDirection;
		if(fMv != Vector2.zero) {
			// The 2D input (x, y) is mapped onto the ground plane (x, z). Any nonzero input sets
			// Move, and zero sets Idel.
			UserCharacterNode.MoveDirection = new Vector3 (fMv.x, 0, fMv.y);
			UserCharacterNode.TranState = MnCharacterProperty.TranStateType.Move;
		}else{
			UserCharacterNode.MoveDirection = Vector3.zero;
			UserCharacterNode.TranState = MnCharacterProperty.TranStateType.Idel;
		}

		UserCharacterNode.LookEulerAngles = MnInputManager.MnInputNode.LookEulerAngles;

		// The long Menu press only counts in GM mode.
		if (MnInputManager.MnInputNode.IsGM) {
			IsBnMenuDownUpdate ();
		}
	}

}
