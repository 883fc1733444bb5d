/*
 * Routes game start and level clearance requests to MnServerTemp while OffNet is set, which Awake
 * always does. It also receives the replies, which load user data into MnGameData and start the
 * game, or pass the clearance result to the UI. When OffNet is false, the request methods do
 * nothing.
 */
using UnityEngine;

public class MnNetManage : MonoBehaviour {

	public static MnNetManage NetNode;				// 全局调用实例
	
	private bool OffNet;							// 脱离网络模式
	
	void Awake()
	{
		NetNode = this;
		OffNet = true;
	}
	
	// [客户端逻辑] 客户端开始游戏请求
	public void ClientStartGame()
	{
		if(OffNet){
			MnServerTemp.ServerNode.ClientStartGame();
		}else{
		}
	}
	// [服务器逻辑] 返回用户速局数据
	public void ServerUserData(MnUserNode fV)
	{
		if(MnGameData.DataNode!=null)
		{
			// The user state is stored first because the character node is filled from it before
			// StartGame runs. If DataNode is null, the reply is dropped and the game does not
			// start.
			MnGameData.DataNode.UserState = fV;
			MnUserControl.UserConNode.UserCharacterNode.NodeState = MnGameData.DataNode.UserState.UserCharacter;
			MnGameManager.GameNode.StartGame();
		}
	}
	
	// [客户端逻辑] 客户端请求关卡结算
	public void ClientClearanceGame(string fID,int n1,int n2)
	{
		if(OffNet)
		{
			MnServerTemp.ServerNode.ClientClearanceGame(fID,n1,n2);
		}else
		{
		}
	}
	
	// [服务器逻辑] 服务器返回结算信息
	public void ServerEndState(int fN)
	{
		Debug.Log("服务器返回结算信息");
		MnUserControl.UserConNode.SetUIEndState(fN);
	}
	
	// [服务器逻辑] 获取记录道具
	public void ClientGetJiLeProp(string fID)
	{
		
	}
	
	// [服务器逻辑] 向服务器发送角色使用物理攻击
	public void ClientPAttack()
	{
		
	}
	
	// [服务器逻辑] 向服务器发送怪物死亡指令
	public void ClientKillMonster()
	{
		
	}
}
