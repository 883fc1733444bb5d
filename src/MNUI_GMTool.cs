/*
 * Debug commands that change game and player state directly: toggling the fight UI, monsters,
 * headlight and minimap, jumping to a map, giving ammo, a weapon or HP, unlocking maps and
 * resetting saved player data. Each public method works through shared singletons such as
 * MnUserControl.UserConNode, MnGameData.DataNode and MnUIManager.UiNode, and its effect applies at
 * once. The saving methods write the matching part of user data right after changing it. The only
 * state kept between calls is SiteObj, which Start looks up once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MNUI_GMTool : MonoBehaviour {

	GameObject SiteObj;

	public void ShowUI(bool fB){
		 MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode.InfoRootTran.gameObject.SetActive(fB);
		MnUIManager.UiNode.GetUI("UI_Fight").gameObject.SetActive(fB);

	}

	public void ShowMonster(bool fB){

		// Null entries in the scene's monster list are skipped rather than toggled.
		foreach(MnMonsterProperty Monster in MnSceneProperty.SceneNode.InSceneMonsterList){
			if(Monster != null){
				Monster.gameObject.SetActive(fB);
			}
		}
	}

	public void OpenLight(bool fB){
		
		if(fB){
			MnUserControl.UserConNode.OpenHeadLight();
		}
		else{
			MnUserControl.UserConNode.CloseHeadLight();
		}
	}

	// 显示小地图SiteObj
	public void ShowSite(bool fB){
		// SiteObj stays null until Start has run and if no object named SiteRoot exists, and then
		// this call does nothing.
		if(SiteObj != null){
			SiteObj.SetActive(fB);
		}
	}

	// 进入地图
	public void EnterMap(string fS){

		// An ID that is not in MapDictionary is ignored, so no scene load starts for an unknown
		// map.
		if(MnGameData.DataNode.MapDictionary.ContainsKey(fS)){
			MnGameManager.GameNode.EnterScene(fS);
		}
	}

	// 给子弹
	public void SetAmmoToMax(){
		MnUserControl.UserConNode.AddAmmo(1000);
	}

	// 给枪
	public void SetWeapon(string ID){
		MnUserControl.UserConNode.EquipWeapon(ID);
	}

	// 设置血量
	public void SetHp(int fN){
		// Max and current HP are both set to fN, so the player is at full health at the new
		// maximum.
		MnGameData.DataNode.UserState.UserCharacter.HpMax = fN;
		MnGameData.DataNode.UserState.UserCharacter.Hp = fN;
		MnUserControl.UserConNode.SetUIHp(fN);
	}

	// 开启关卡
	public void SetOpenMapTo(string fS){
		bool IsFind = false;
		
		List<string> TargetOpenLin = new List<string>(){"S01_01"};
		
		// 清空当前已开启地图状态
		MnGameData.DataNode.UserState.ClearanceMapStateDictionary = new Dictionary<string, MnUserNode.ClearanceMapState>();
		
		if(!MnGameData.DataNode.UserState.ClearanceMapStateDictionary.ContainsKey("S01_01")){
			MnUserNode.ClearanceMapState MapState = new MnUserNode.ClearanceMapState();
			MapState.TypeID = "S01_01";
			MapState.Difficulty = 1;
			MnGameData.DataNode.UserState.ClearanceMapStateDictionary.Add(MapState.TypeID,MapState);
		}
		
		
		// Breadth-first unlock from S01_01: each pass marks every map in the current maps'
		// comma-separated OpenSceneID and makes those maps the next pass. The walk stops when the
		// next list holds fS or is empty, or when a map ID has no entry or a null entry. Example:
		// if S01_01 opens "S01_02,S01_03" and fS is S01_03, one pass adds both and the loop ends.
		while(TargetOpenLin.Count > 0 && !TargetOpenLin.Contains(fS) && !IsFind ){
		
			List<string> NextOpenLin = new List<string>();
			
			
			
			foreach(string MapID in TargetOpenLin){
				if(MnGameData.DataNode.MapDictionary.ContainsKey(MapID)){
					MnMapNode MapNode = MnGameData.DataNode.MapDictionary[MapID];
					
					if(MapNode != null){
						//未开启的地图
						string[] OpenIDs = MapNode.OpenSceneID.Split(',');
						
						foreach(string OpenID in OpenIDs){
							// Empty pieces from doubled or trailing commas are skipped.
							if(OpenID != string.Empty){
								NextOpenLin.Add(OpenID);
								
								// 添加关卡
								if(!MnGameData.DataNode.UserState.ClearanceMapStateDictionary.ContainsKey(OpenID)){
									MnUserNode.ClearanceMapState MapState = new MnUserNode.ClearanceMapState();
									MapState.TypeID = OpenID;
									MapState.Difficulty = 1;
									MnGameData.DataNode.UserState.ClearanceMapStateDictionary.Add(MapState.TypeID,MapState);
									
									print("添加已通过关卡"+OpenID);
								}
							}
						}
					}
					else{
						IsFind = true;
					}
				}
				else{
					IsFind = true;
				}
			}
		
		
			TargetOpenLin = NextOpenLin;
		}
		
		// The rebuilt dictionary is saved once, after the whole walk.
		MnGameData.DataNode.SaveUserDataClearanceMap();
	}


	public void ReNoviceData(){
		//清空设置
		MnGameData.DataNode.UserState.InNoviceID = string.Empty;
		// Each group of fields is saved with its own save call right after it is reset, and the
		// Load scene is started only after all the saves.
		MnGameData.DataNode.SaveUserDataNovice();

		MnGameData.DataNode.UserState.LangType = 0;
		MnGameData.DataNode.UserState.ControlType = 0;
		MnGameData.DataNode.SaveUserData();

		// 装备
		MnGameData.DataNode.UserState.UserCharacter.IsWeapon = null;
		MnGameData.DataNode.SaveUserDataCharacterState();

		// 已通关卡
		MnGameData.DataNode.UserState.ClearanceMapStateDictionary.Clear();
		MnGameData.DataNode.SaveUserDataClearanceMap();

		// 刷新
		MnUI_Loading.LoadNode.StartLoadScene("Load");
	}

	// Use this for initialization
	void Start () {
		SiteObj = GameObject.Find("SiteRoot");
	}
	
	// Update is called once per frame
	void Update () {
	
	}





}
