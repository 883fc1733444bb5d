/*
 * Holds per-scene state behind the static SceneNode, set in Awake, and builds monsters and props
 * from the MnGameData dictionaries, recording them in in-scene lists that Initialization must
 * create before any creation call. CreateDemage turns the attacker's weapon or monster attack into
 * damage and passes it to whichever player, monster or NPC component the target carries. Update
 * spreads visibility work over frames, checking one monster and one scenery object per call
 * against distance to the player, and counts down LianjiTick, which clears the multiplier count.
 * ResetScene sets both cameras, resets spawn points and removes monsters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class MnSceneProperty : MonoBehaviour
{
	public static MnSceneProperty SceneNode;
	public List<MnBiaoJiEffectProperty> BiaoJiList;

	[HideInInspector]
	public ParticleSystem EffectMonsterPattack;

	public Transform MonsterPointsObj;//怪物生成点的根节点
	public MnAmmoEffectProperty AmmoEffectNode;//弹夹效果
	public Transform StartPos;

	[HideInInspector]
	public List<MnCharacterProperty> CharacterList = new List<MnCharacterProperty>  ();

	[HideInInspector]
	public List<MnMonsterProperty> InSceneMonsterList;
	List<MnPropProperty> InScenePropList;

	public bool IsLoad;

	int CheckN;
	int CheckShowN = 1;
	public float CheckDistance = 8.0f;
	public int CheckMaxCount = 6;
	List<MnMonsterProperty> ShowMonsterList = new List<MnMonsterProperty>  ();//显示中的怪物
	List<MnMonsterProperty> HideMonsterList = new List<MnMonsterProperty>  ();//隐藏中的怪物

	public int UserCharacterInHideObjRangeN;//玩家当前在的视层标识
	public List<MnHideObjRangeProperty> HideObjRangeList;//特定的视层范围

	public UnityEvent StartEvent;
	public int CriticalScore = 20;
	public int CriticalScore2 = 5;
	[HideInInspector]public float LianjiTick;

	public float LianjiTickMax = 5.0f;
	public Color ColorBG = Color.black;//背景颜色
	public float ClipDistance = 20.0f;//摄像机剔除距离

	#region 场景道具
	int CheckGeoShowN = 1;
	int CheckGeoN = 0;
	public List<MnSceneGeoShowProperty> ShowObjList = new List<MnSceneGeoShowProperty>  ();
	public List<MnSceneGeoShowProperty> HideObjList = new List<MnSceneGeoShowProperty>  ();
	#endregion



	void Awake ()
	{
		SceneNode = this;
	}

	#region 函数
	//生成怪物
	public GameObject CreateMonster (MnPointCreateMonsterProperty fPoint)
	{
		if (fPoint != null) {
			if (MnGameData.DataNode != null) {
				string ID = fPoint.ID;
				// Difficulty 1 and 2 pick suffixed dictionary entries, so an ID X becomes X_1 or
				// X_2; other difficulties use the bare ID.
				if (MnGameManager.GameNode.Difficulty == 1) {
					ID = fPoint.ID + "_1";
				}
				if (MnGameManager.GameNode.Difficulty == 2) {
					ID = fPoint.ID + "_2";
				}
				if (MnGameData.DataNode.MonsterDictionary.ContainsKey (ID)) {
					MnMonsterNode MonsterNode = MnGameData.DataNode.MonsterDictionary [ID];
					GameObject Model = null;
					if (MnGameData.DataNode.PrefabMonsterDictionary.ContainsKey (MonsterNode.ModelID)) {
						Model = MnGameData.DataNode.PrefabMonsterDictionary [MonsterNode.ModelID];
					}
					if (Model != null) {
						GameObject NewObj = Instantiate (Model, fPoint.transform.position, fPoint.transform.rotation) as GameObject;
						if (NewObj != null) {
							MnMonsterProperty newMonster = NewObj.GetComponent<MnMonsterProperty> ();
							if (newMonster == null) {
								newMonster = NewObj.AddComponent<MnMonsterProperty> ();
							}
							NavMeshAgent newAgent = NewObj.GetComponent<NavMeshAgent> ();
							if (newAgent == null) {
								newAgent = NewObj.AddComponent<NavMeshAgent> ();
								if (newAgent.enabled == false) {
									newAgent.enabled = true;
								}
							}
							if (newMonster != null) {
								newMonster.NodeState = MnMonsterNode.CopyNode (MonsterNode);
								// Hp starts full from HpMax.
								newMonster.NodeState.Hp = newMonster.NodeState.HpMax;
								newMonster.RootNode = fPoint;
								newMonster.State = fPoint.StartState;
								newMonster.RandomMovePosRange = fPoint.RandomMovePosRange;
								newMonster.RandomMoveTimeRange = fPoint.RandomMoveTimeRange;
								newMonster.TargetList = new List<Transform> ();
								// Targets are the player when IsTarget is set, then StartTarget if
								// one is given.
								if (fPoint.IsTarget == true) {
									newMonster.TargetList.Add (MnUserControl.UserConNode.transform);
								}
								if (fPoint.StartTarget != null) {
									newMonster.TargetList.Add (fPoint.StartTarget);
								}
								// A state bar is parented under UiRootTran, filled with current Hp
								// and then hidden.
								MnUIProperty newUINode = MnUIManager.UiNode.NewUI ("UIMonsterState");
								if (newUINode != null) {
									newUINode.transform.SetParent (newMonster.UiRootTran);
									newUINode.transform.localPosition = new Vector3 (-0.2f, 0.0f, 0.0f);
									newMonster.UiStateNode = newUINode.GetComponent<MnUI_MonsterState> ();
									newMonster.SetMonsterUIHp ();
									newMonster.HideMonsterUI ();
								}
							}
							if (newAgent != null) {
								// Only with the agent enabled is the monster parented to the point
								// and snapped to its local origin.
								if (NewObj.GetComponent<NavMeshAgent> ().enabled != false) {
									newAgent.speed = MonsterNode.MoveSpeed;
									NewObj.transform.SetParent (fPoint.transform);
									NewObj.transform.localPosition = Vector3.zero;
									NewObj.transform.localRotation = Quaternion.identity;
								}
							}

							// Each new monster starts in ShowMonsterList; MonsterShowManagerUpdate
							// hides it later if the player is far off.
							InSceneMonsterList.Add (newMonster);
							ShowMonsterList.Add (newMonster);
						}
						return NewObj;
					} else {
						MnInputManager.OutLog ("预置丢失-------------" + ID);
						return null;
					}
				} else {
					MnInputManager.OutLog ("字典丢失-------------" + ID);
					return null;
				}
			} else {
				return null;
			}
		} else {
			return null;
		}

	}

	public GameObject CreateProp (string fID, Transform fPoint)
	{
		return CreateProp (fID, fPoint, true);
	}

	/// <summary>
	/// IsLink true parents the prop to fPoint at zero local offset; false leaves it unparented at
	/// fPoint's position and rotation.
	/// </summary>
	public GameObject CreateProp (string fID, Transform fPoint, bool IsLink)
	{
		if (MnGameData.DataNode.PropDictionary.ContainsKey (fID)) {
			MnPropNode PropNode = MnGameData.DataNode.PropDictionary [fID];
			GameObject Model = null;
			if (MnGameData.DataNode.PrefabPropDictionary.ContainsKey (PropNode.ModelID)) {
				Model = MnGameData.DataNode.PrefabPropDictionary [PropNode.ModelID];
			}
			if (Model != null) {
				if (fPoint != null) {
					GameObject NewObj = Instantiate (Model, fPoint.position, fPoint.rotation) as GameObject;
					if (NewObj != null) {
						MnPropProperty newProp = NewObj.GetComponent<MnPropProperty> ();
						if (newProp == null) {
							newProp = NewObj.AddComponent<MnPropProperty> ();
						}
						if (newProp != null) {
							newProp.NodeState = PropNode;
						}
						if (IsLink == true) {
							NewObj.transform.SetParent (fPoint);
							NewObj.transform.localPosition = Vector3.zero;
							NewObj.transform.localRotation = Quaternion.identity;
						}

						// Goes into InScenePropList, which Initialization must have created.
						InScenePropList.Add (newProp);
					} else {
						MnInputManager.OutLog ("模型创建失败-------------" + fID);
					}
					return NewObj;
				} else {
					MnInputManager.OutLog ("预制里没有道具-------------" + fID);
					return null;
				}
			} else {
				MnInputManager.OutLog ("预制里没有道具-------------" + fID);
				return null;
			}
		} else {
			MnInputManager.OutLog ("字典里没有道具-------------" + fID);
			return null;
		}
	}

	/// <summary>
	/// Spawn points take the two-argument overload, so the prop is parented to the point's
	/// transform.
	/// </summary>
	public GameObject CreateProp (MnPointCreatePropProperty fPoint)
	{
		if (fPoint != null) {
			if (fPoint.ID != null) {
				if (MnGameData.DataNode != null) {
					return CreateProp (fPoint.ID, fPoint.transform);
				}
			}
		}
		return null;
	}

	//fMultiple 伤害系数
	public void CreateDemage (Transform fIn, Transform fTo, float fMultiple)
	{
		// Damage is attack times fMultiple rounded to an int, e.g. attack 10 at 1.5 gives 15; with
		// no attacker or no weapon it stays 0, and a monster component on the attacker overrides a
		// weapon value.
		int Attack = 0;
		//攻击者伤害计算
		if (fIn != null) {
			//玩家武器伤害
			if (fIn.GetComponent<MnCharacterProperty> () != null) {
				MnWeaponProperty Node = fIn.GetComponent<MnCharacterProperty> ().IsWeaponNode;
				if (Node != null) {
					Attack = Mathf.RoundToInt (Node.NodeState.Attack * fMultiple);
				}
			}
			//怪物伤害
			if (fIn.GetComponent<MnMonsterProperty> () != null) {
				Attack = Mathf.RoundToInt (fIn.GetComponent<MnMonsterProperty> ().NodeState.Attack * fMultiple);
			}
		}

		if (fTo != null) {
			//玩家
			if (fTo.GetComponent<MnUserControl> () && MnGameData.DataNode.UserState.UserCharacter.Hp > 0) {
				MnUserControl.UserConNode.PAttack (fIn, Attack);
			}
			//怪物
			if (fTo.GetComponent<MnMonsterProperty> () != null
				&& fTo.GetComponent<MnMonsterProperty> ().NodeState.Hp > 0) {
				// Any multiplier above 1 is passed to the monster as true.
				if (fMultiple > 1.0f) {
					fTo.GetComponent<MnMonsterProperty> ().PAttack (fIn, Attack, true);
				} else {
					fTo.GetComponent<MnMonsterProperty> ().PAttack (fIn, Attack, false);
				}
			}
			//NPC
			if (fTo.GetComponent<MnNpcProperty> () != null
				&& fTo.GetComponent<MnNpcProperty> ().NodeState.Hp > 0) {
				fTo.GetComponent<MnNpcProperty> ().PAttack (fIn, Attack);
			}
		}
	}

	//重置场景
	public void RemoveAllMonster ()
	{
		StartCoroutine (StartRemoveAllMonster ());
	}

	/// <summary>
	/// Destroys every tracked monster and empties the list; entries left in the show and hide lists
	/// become null and are dropped by MonsterShowManagerUpdate.
	/// </summary>
	IEnumerator StartRemoveAllMonster ()
	{
		if (InSceneMonsterList != null) {
			foreach (MnMonsterProperty Node in InSceneMonsterList) {
				if (Node != null) {
					Destroy (Node.gameObject);
				}
			}
			InSceneMonsterList.Clear ();
		}
		yield return 0;
	}

	//重置怪物生成点
	void ResetMonsterPoints ()
	{
		if (MonsterPointsObj != null) {
			foreach (Transform PointTran in MonsterPointsObj) {
				MnPointCreateMonsterProperty PointNode = PointTran.GetComponent<MnPointCreateMonsterProperty> ();
				if (PointNode != null) {
					PointNode.ResetKey ();
				}
				foreach (Transform ChildTran in PointTran) {
					PointNode = ChildTran.GetComponent<MnPointCreateMonsterProperty> ();
					if (PointNode != null) {
						PointNode.ResetKey ();
					}
				}
			}
		}
	}
	//重置道具生成点
	void ResetPropPoints ()
	{
	}
	public void ResetScene ()
	{
		MnEyeRaycast.EyeRaycastNode.CameraLNode.backgroundColor = ColorBG;
		MnEyeRaycast.EyeRaycastNode.CameraLNode.farClipPlane = ClipDistance;
		MnEyeRaycast.EyeRaycastNode.CameraRNode.backgroundColor = ColorBG;
		MnEyeRaycast.EyeRaycastNode.CameraRNode.farClipPlane = ClipDistance;

		ResetMonsterPoints ();
		ResetPropPoints ();
		RemoveAllMonster ();
		MnGameManager.GameNode.SetGameState (MnGameManager.MnGameState.Ready);
	}

	public void ShowObject (GameObject fObj)
	{
		if (fObj != null) {
			fObj.SetActive (true);
		}
	}

	public void ShowInNovice (GameObject fObj)
	{
		if (MnGameData.DataNode.UserState.InNoviceID == "T10") {
			ShowObject (fObj);
		}
	}

	public void HideObject (GameObject fObj)
	{
		if (fObj != null) {
			fObj.SetActive (false);
		}
	}

	public void Initialization ()
	{
		// Replaces the in-scene lists; ShowMonsterList and HideMonsterList are left as they are.
		InSceneMonsterList = new List<MnMonsterProperty> ();
		InScenePropList = new List<MnPropProperty> ();
	}

	/// <summary>
	/// Handles one list entry per call; CheckShowN is 1 while scanning shown monsters to hide the
	/// far ones and -1 while scanning hidden ones to show the near ones, and reaching a list's end
	/// resets CheckN and flips it.
	/// </summary>
	void MonsterShowManagerUpdate ()
	{
		if (CheckShowN == 1) {
			// Destroyed monsters compare equal to null and are removed without advancing CheckN.
			if (CheckN < ShowMonsterList.Count && ShowMonsterList [CheckN] == null) {
				ShowMonsterList.RemoveAt (CheckN);
			} else if (CheckN < ShowMonsterList.Count) {
				Vector3 MonsterPos = ShowMonsterList [CheckN].transform.position;
				Vector3 UserPos = MnUserControl.UserConNode.transform.position;

				// Axis tests reject far monsters before the full distance; with CheckDistance 8,
				// offsets of 6 on x and 6 on z pass each axis but give 8.49, so the monster is
				// hidden.
				if (Mathf.Abs (MonsterPos.x - UserPos.x) > CheckDistance
					|| Mathf.Abs (MonsterPos.y - UserPos.y) > CheckDistance
					|| Mathf.Abs (MonsterPos.z - UserPos.z) > CheckDistance
					|| Vector3.Distance (MonsterPos, UserPos) > CheckDistance) {
					HideMonsterList.Add (ShowMonsterList [CheckN]);
					ShowMonsterList [CheckN].gameObject.SetActive (false);
					ShowMonsterList.RemoveAt (CheckN);
				}
				// CheckN advances even after a removal, so the entry shifted into this slot waits
				// for the next pass.
				CheckN++;
			} else {
				CheckN = 0;
				CheckShowN *= -1;
			}
		} else {
			if (CheckN < HideMonsterList.Count && HideMonsterList [CheckN] == null) {
				HideMonsterList.RemoveAt (CheckN);
			} else if (CheckN < HideMonsterList.Count) {
				Vector3 MonsterPos = HideMonsterList [CheckN].transform.position;
				Vector3 UserPos = MnUserControl.UserConNode.transform.position;

				// Strict less-than here against greater-than above keeps a monster at exactly
				// CheckDistance where it is; CheckMaxCount caps how many are shown.
				if (Mathf.Abs (MonsterPos.x - UserPos.x) < CheckDistance
					&& Mathf.Abs (MonsterPos.y - UserPos.y) < CheckDistance
					&& Mathf.Abs (MonsterPos.z - UserPos.z) < CheckDistance
					&& Vector3.Distance (MonsterPos, UserPos) < CheckDistance
					&& ShowMonsterList.Count < CheckMaxCount) {
					ShowMonsterList.Add (HideMonsterList [CheckN]);
					HideMonsterList [CheckN].gameObject.SetActive (true);
					HideMonsterList.RemoveAt (CheckN);
				}
				CheckN++;
			} else {
				CheckN = 0;
				CheckShowN *= -1;
			}
		}
	}

	/// <summary>
	/// When both player and object are in numbered view layers above zero and they differ, the
	/// object is hidden; otherwise the range is 1.5 times ShowDistance, so 10 gives 15.
	/// </summary>
	bool IsLook (MnSceneGeoShowProperty fTargetNode)
	{
		if (UserCharacterInHideObjRangeN > 0
			&& fTargetNode.InHideObjRangeN > 0
			&& fTargetNode.InHideObjRangeN != UserCharacterInHideObjRangeN) {
			return false;
		}
		Vector3 UserPos = MnUserControl.UserConNode.transform.position;
		Vector3 ThisPos = fTargetNode.transform.position;
		float Dist = fTargetNode.ShowDistance * 1.5f;
		if (Mathf.Abs (UserPos.x - ThisPos.x) > Dist
			|| Mathf.Abs (UserPos.y - ThisPos.y) > Dist
			|| Mathf.Abs (UserPos.z - ThisPos.z) > Dist
			|| Vector3.Distance (UserPos, ThisPos) > Dist) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same alternating scan as for monsters, but CheckGeoN only advances when an entry stays,
	/// since a removal shifts the next one into the same index.
	/// </summary>
	void GeoShowManagerUpdate ()
	{
		if (CheckGeoShowN == 1) {
			if (CheckGeoN < ShowObjList.Count) {
				if (IsLook (ShowObjList [CheckGeoN])) {
					CheckGeoN++;
				} else {
					HideObjList.Add (ShowObjList [CheckGeoN]);
					ShowObjList [CheckGeoN].gameObject.SetActive (false);
					ShowObjList.RemoveAt (CheckGeoN);
				}
			} else {
				CheckGeoN = 0;
				CheckGeoShowN *= -1;
			}
		} else {
			if (CheckGeoN < HideObjList.Count) {
				if (!IsLook (HideObjList [CheckGeoN])) {
					CheckGeoN++;
				} else {
					ShowObjList.Add (HideObjList [CheckGeoN]);
					HideObjList [CheckGeoN].gameObject.SetActive (true);
					HideObjList.RemoveAt (CheckGeoN);
				}
			} else {
				CheckGeoN = 0;
				CheckGeoShowN *= -1;
			}
		}
	}

	void Update ()
	{
		MonsterShowManagerUpdate ();
		GeoShowManagerUpdate ();

		// LianjiTick falls in unscaled time; when it reaches zero the multiplier count is reset
		// once, and a negative leftover is set to 0 on the next frame.
		if (LianjiTick > 0) {
			LianjiTick -= Time.unscaledDeltaTime;
			if (LianjiTick <= 0 && MnGameData.DataNode != null) {
				MnGameData.DataNode.UserState.MultipleCound = 0;
			}
		} else {
			LianjiTick = 0.0f;
		}
	}

	#endregion
}
