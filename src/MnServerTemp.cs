/*
 * Answers client requests locally. A start request loads the saved user data and hands it back
 * through MnNetManage, and a clearance request merges the result into that map's record, saves it
 * and reports back. Each reply runs in a coroutine, but all its work comes before the first yield,
 * so it is delivered in the same frame as the request.
 */
using UnityEngine;
using System.Collections;

// 本服务器为离线服务器，不支持多玩家同屏
public class MnServerTemp : MonoBehaviour {
	
	public static MnServerTemp ServerNode;			// 本类全局调用实例
	
	void Awake()
	{
		ServerNode = this;
	}
	
	// [客户端逻辑] 客户端开始游戏请求
	public void ClientStartGame(){
		StartCoroutine(ServerUserData());
	}
	// [服务器逻辑] 返回用户速局数据
	IEnumerator ServerUserData()
	{
		MnUserNode InUserNode = MnGameData.DataNode.LoadUserData();
		MnNetManage.NetNode.ServerUserData(InUserNode);
		yield return 0;
	}
	
	// [客户端逻辑] 客户端请求关卡结算
	public void ClientClearanceGame(string fID,int n1,int n2)
	{
		StartCoroutine(ServerEndState(fID,n1,n2));
	}
	
	// [服务器逻辑] 服务器返回结算信息
	IEnumerator ServerEndState(string fID,int n1,int n2)
	{
		// The reply value is the map's previous best score. It stays 0 for a new map or when n2 is
		// 0 or less.
		int fN = 0;
		if(n2>0)
		{
			if(MnGameData.DataNode.UserState.ClearanceMapStateDictionary.ContainsKey(fID))
			{
				MnUserNode.ClearanceMapState fMapState = MnGameData.DataNode.UserState.ClearanceMapStateDictionary[fID];
				fN = fMapState.Score;
				// Difficulty and score each keep the larger of the old and new values. For
				// example, stored 2/80 with n1=3, n2=70 becomes 3/80 and reports 80.
				if(n1>fMapState.Difficulty){
					fMapState.Difficulty = n1;
				}
				if(n2>fMapState.Score){
					fMapState.Score = n2;
				}
			}else{
				MnUserNode.ClearanceMapState fMapState = new MnUserNode.ClearanceMapState();
				fMapState.TypeID = fID;
				fMapState.Difficulty = n1;
				fMapState.Score = n2;
				MnGameData.DataNode.UserState.ClearanceMapStateDictionary.Add(fMapState.TypeID,fMapState);
			}
		}
		// Saving happens even when n2 is 0 or less and nothing changed.
		MnGameData.DataNode.SaveUserDataClearanceMap();
		MnNetManage.NetNode.ServerEndState(fN);
		yield return 0;
	}
	
}
