using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

//***************************************************************
// 引导控制器
// Main Function: 游戏新手引导的管理器，暂时一个人进行引导
//***************************************************************

public class MnNoviceManager : MonoBehaviour {

	public static MnNoviceManager NoviceNode;	// 引导管理实例
	
	public MnNoviceNode InNoviceNode;			// 当前引导状态
	
	public List<NoviceEvent> NoviceEventList;	// 引导对应的事件列表
	public Dictionary<string,NoviceEvent> NoviceEventDictionary;
	
	void Awake()
	{
		NoviceNode = this;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// 开始指引。引导类型，相同类型只能存在一个引导
	public void StartNovice(string fID)
	{
		string TmpID = fID;
		// An empty or null ID resumes the saved step, and falls back to "T10" when none is saved.
		if(string.IsNullOrEmpty(TmpID))
		{
			TmpID=MnGameData.DataNode.UserState.InNoviceID;
			if(string.IsNullOrEmpty(TmpID))
			{
				TmpID="T10";
			}
		}
			// An unknown ID clears the current step. It also does not save, so InNoviceID keeps
			// its old value.
			if (TmpID != string.Empty && MnGameData.DataNode.NoviceDictionary.ContainsKey(TmpID))
			{
				print("新手指引" + TmpID);
				InNoviceNode = MnGameData.DataNode.NoviceDictionary[TmpID];
				if(NoviceEventDictionary.ContainsKey(TmpID))
				{
					NoviceEventDictionary[TmpID].EnterNovice.Invoke();
				}
				MnGameData.DataNode.UserState.InNoviceID = TmpID;
			}
			else
			{
				InNoviceNode = null;
			}
	}
	
	// 更新指引。引导类型，完成指引（组件名）
	public void EndNovice(string fID)
	{
		if(InNoviceNode!=null&&InNoviceNode.TypeID == fID)
		{
			if(NoviceEventDictionary.ContainsKey(fID))
			{
				NoviceEventDictionary[fID].EndNovice.Invoke();
			}
			// This moves InNoviceNode to the next step, so the InSave check reads the new step's
			// flag, not the finished one. It is null when the next ID is unknown, and nothing is saved.
			StartNovice(InNoviceNode.NextID);
			if(InNoviceNode!=null&&InNoviceNode.InSave==1){
				print("保存引导数据-"+InNoviceNode.TypeID);
				MnGameData.DataNode.SaveUserDataNovice();
			}
		}
	}

	// 完成到当前指引。引导类型
	public void EndNovice()
	{
		// Throws when no step is active.
		EndNovice(InNoviceNode.TypeID);
	}

	// 表示没有引导
	public void EndAllNovice()
	{
		// A sentinel step ID used to mark the guide as done.
		MnGameData.DataNode.UserState.InNoviceID = "T1000";
		MnGameData.DataNode.SaveUserDataNovice();
	}

	// 清理当前指引
	public void CleanNovice()
	{
		InNoviceNode = null;
	}
	
	// 序列化时堆创建字段
	public void LoadNoviceEventDictionary(){
		NoviceEventDictionary = new Dictionary<string, NoviceEvent>();
		// A duplicate ID in NoviceEventList throws on Add; this must run before StartNovice or
		// EndNovice.
		foreach(NoviceEvent temp in NoviceEventList)
		{
			NoviceEventDictionary.Add(temp.ID,temp);
		}
	}
	
	// 引导对应事件表
	[System.Serializable]
	public class NoviceEvent
	{
		public string ID;							// 对应引导ID
		public UnityEvent EnterNovice;				// 引导进入事件
		public UnityEvent EndNovice;				// 引导完成事件
	}
	
	// Update is called once per frame
	void Update () {
	}
}
