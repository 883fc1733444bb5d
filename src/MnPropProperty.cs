/*
 * Drives a pickup in the scene. Each frame Update sets IsOn while the player is within
 * NodeState.OnDistance on the ground plane and the prop is not behind the player, and closes the
 * hint text when that lapses. IsLook is set from outside through LookEnterProp and LookOutProp,
 * and IsOpen records whether the look-in animation and hint have played, so the look-in and
 * look-out events fire once per change and not every frame. OnProp applies the effect picked by
 * NodeState.OnType and, for four of its six types, destroys the prop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//普通道具
public class MnPropProperty : MonoBehaviour
{
	public MnPropNode NodeState;
	public Animation PropAni;
	public MnAttackCollProperty AttackColl;

	public bool IsOn;
	public bool IsLook;

	public bool IsOpen;

	#region  道具ID字典	
	static Dictionary<string,int> PropIDDictionary = new Dictionary<string, int> (32) {
		{ "P101", 0 },
		{ "P102", 1 },
		{ "P103", 2 },
		{ "P104", 3 },
		{ "P105", 4 },
		{ "P106", 5 },
		{ "P107", 6 },
		{ "P108", 7 },
		{ "P109", 8 },
		{ "P110", 9 },
		{ "P111", 10 },
		{ "P112", 11 },
		{ "P113", 12 },
		{ "P114", 13 },
		{ "P115", 14 },
		{ "P116", 15 },
		{ "P117", 16 },
		{ "P118", 17 },
		{ "P119", 18 },
		{ "P120", 19 },
		{ "P201", 20 },
		{ "P202", 21 },
		{ "P203", 22 },
		{ "P204", 23 },
		{ "P205", 24 },
		{ "P206", 25 },
		{ "P207", 26 },
		{ "P208", 27 },
		{ "P209", 28 },
		{ "P210", 29 },
	};
	#endregion

	void Start ()
	{
	}

	//靠近道具显示盒体
	public void LookEnterProp ()
	{
		IsLook = true;
	}

	//靠近道具显示盒体
	void IntoLookEvent ()
	{
		if (PropAni != null) {
			PropAni.Play ("PropLookEnterSizeAni");
		}
		MnUIOpenHintText HintNode = GetComponent<MnUIOpenHintText> ();
		if (HintNode != null) {
			HintNode.OpenHintText ();
		}
	}

	void OutLookEvent ()
	{
		if (PropAni != null) {
			PropAni.Play ("PropLookOutSizeAni");
		}
	}

	void OutIsOnEvent ()
	{
		MnUIOpenHintText HintNode = GetComponent<MnUIOpenHintText> ();
		if (HintNode != null) {
			HintNode.CloseHintText ();
		}
	}

	//远离道具不显示盒体
	public void LookOutProp ()
	{
		IsLook = false;
	}

	//拾取触发
	public void OnProp ()
	{
		// IsOnProp on the player is set before the effect and is not cleared here, so no further
		// pickup goes through until other code resets it.
		if (IsOn && !MnUserControl.UserConNode.IsOnProp) {
			MnUserControl.UserConNode.IsOnProp = true;
			switch (NodeState.OnType) {
			case "TaskColl":
				MnTaskManager.UserTaskNode.AddTaskCount (transform);
				Debug.Log ("搜集物品");
				break;
			case "SwitchWeapon":
				//如果有武器，
				if (MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode != null) {
					//生成武器包
					string WeaponID = MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode.NodeState.TypeID;
					// The held weapon's TypeID with a leading P names the prop to drop; false
					// leaves it unparented at the player's position.
					GameObject NewObj = MnSceneProperty.SceneNode.CreateProp ("P" + WeaponID, MnUserControl.UserConNode.transform, false);
					if (NewObj != null) {
						NewObj.transform.position += new Vector3 (0.0f, 0.0f, 0.0f);//偏移
						MnInputManager.OutLog ("扔掉手上武器" + NewObj.name);
					} else {
						MnInputManager.OutLog ("扔掉手上武器创建失败");
					}
				}
				//更换武器
				MnUserControl.UserConNode.EquipWeapon (NodeState.OnID);
				MnNoviceManager.NoviceNode.EndNovice ("T30");
				Destroy (gameObject);
				break;
			case "AddBattery":
				MnUserControl.UserConNode.AddBattery (NodeState.OnCount);
				break;
			case "GetJiLeProp":
				MnNetManage.NetNode.ClientGetJiLeProp (NodeState.OnID);
				Destroy (gameObject);
				break;
			case "AddHp":
				MnGameData.DataNode.UserState.UserCharacter.AddHp (NodeState.OnCount);
				MnUserControl.UserConNode.SetUIHp (MnGameData.DataNode.UserState.UserCharacter.Hp);
				Destroy (gameObject);
				break;
			case "AddAmmo":
				MnUserControl.UserConNode.AddAmmo (NodeState.OnCount);
				Destroy (gameObject);
				break;
			}
		}
	}

	bool GetIsOn ()
	{
		Vector3 UserPos = MnUserControl.UserConNode.transform.position;
		// Only x and z are compared, so height difference does not count toward the distance.
		if (Vector2.Distance (new Vector2 (UserPos.x, UserPos.z), new Vector2 (transform.position.x, transform.position.z)) > NodeState.OnDistance) {
			return false;
		}
		// Negative local z means the prop is behind the player.
		if (MnUserControl.UserConNode.transform.InverseTransformPoint (transform.position).z < 0.0f) {
			return false;
		}
		return true;
	}

	void Update ()
	{
		if (GetIsOn ()) {
			IsOn = true;
		} else {
			if (IsOn) {
				IsOn = false;
				OutIsOnEvent ();
			}
		}

		// The look effects need both proximity and look; losing either plays the look-out
		// animation once.
		if (IsOn && IsLook) {
			if (!IsOpen) {
				IntoLookEvent ();
				IsOpen = true;
			}
		} else {
			if (IsOpen) {
				OutLookEvent ();
				IsOpen = false;
			}
		}
	}
	
}
