/*
 * Keeps the player's active tasks by type ID, advances their progress from game events and drives
 * the task text and countdown shown in the UI. GetNewTask takes a node, or a template from
 * MnGameData's task table, stores it in IsTaskDictionary in place of any task with the same
 * TypeID, announces it and invokes the matching EnterTask event. AddTaskCount receives the object
 * involved in an event (a picked-up prop, a killed monster or npc, a reached trigger) and counts
 * it toward matching tasks. Finished tasks fire EndTask, start NextID and are removed. TaskManage
 * advances time limits by unscaled frame time and ends the game on timeout.
 * LoadTaskEventDictionary must run first, because it creates the event table that GetNewTask reads
 * and it resets the active tasks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Linq;

public class MnTaskManager : MonoBehaviour 
{
	public static MnTaskManager UserTaskNode;

	/// <summary>
	/// Keyed by TypeID, so there is at most one active task of each type.
	/// </summary>
	public Dictionary<string,MnTaskNode> IsTaskDictionary=new Dictionary<string, MnTaskNode>();

	[System.Serializable]
	public class TaskEvent
	{
		public string ID;
		public UnityEngine.Events.UnityEvent EnterTask;
		public UnityEngine.Events.UnityEvent EndTask;
	}
	public List<TaskEvent> TaskEventList;
	/// <summary>
	/// Null until LoadTaskEventDictionary builds it from TaskEventList; a duplicate ID makes that
	/// Add throw.
	/// </summary>
	public Dictionary<string,TaskEvent> TaskEventDictionary;

	/// <summary>
	/// The last whole-second value shown, so the UI is only rewritten when the displayed second
	/// changes.
	/// </summary>
	int OldTmpTick;
	bool IsMinTick;
	/// <summary>
	/// True while a countdown is shown, so it is cleared only once when the last timed task ends.
	/// </summary>
	bool IsTaskTick;

	void Awake()
	{
		UserTaskNode=this;

	}

	// Use this for initialization
	void Start () 
	{

	}
	#region 任务

	/// <summary>
	/// The task list UI is refreshed even when nothing was removed.
	/// </summary>
	public void RemoveTask(string TaskID)
	{
		if(IsTaskDictionary.ContainsKey(TaskID))
		{
			Debug.Log("移除任务"+TaskID);
			IsTaskDictionary.Remove(TaskID);
		}
		else
		{
			Debug.Log("移除任务失败");
		}
		SetTaskUI();
	}

	/// <summary>
	/// An unknown ID clears the task text, which is what happens when a finished task's NextID
	/// names no task.
	/// </summary>
	public void GetNewTask(string TaskID)
	{
		if(MnGameData.DataNode.TaskDictionary.ContainsKey(TaskID))
		{
			Debug.Log("正在获取任务---"+TaskID);
			MnTaskNode tmpTask=MnTaskNode.CopyNode(MnGameData.DataNode.TaskDictionary[TaskID]);
			GetNewTask(tmpTask);
		}
		else
		{
			Debug.Log("获取任务失败-----"+TaskID);
			MnUserControl.UserConNode.SetUITask(string.Empty);
		}
	}


	/// <summary>
	/// A task with an empty TypeID is not stored; only the list is refreshed. The single-name text
	/// set here is replaced by the full list in SetTaskUI.
	/// </summary>
	public void GetNewTask(MnTaskNode fTask)
	{
		if(fTask.TypeID!=string.Empty)
		{
		if(IsTaskDictionary.ContainsKey(fTask.TypeID))
		{
			IsTaskDictionary[fTask.TypeID]=fTask;
		}
		else
		{
			IsTaskDictionary.Add(fTask.TypeID,fTask);
		}

		MnUIManager.UiNode.AddOutTitle(MnUIManager.UiNode.GetLang("R_GetTask")+":"+MnUIManager.UiNode.GetLang(fTask.TypeName));
		MnUserControl.UserConNode.SetUITask(MnUIManager.UiNode.GetLang(MnUIManager.UiNode.GetLang(fTask.TypeName)));

		if(TaskEventDictionary.ContainsKey(fTask.TypeID))
		{
			TaskEventDictionary[fTask.TypeID].EnterTask.Invoke();
		}
		}
		SetTaskUI();
	}


	/// <summary>
	/// Translated task names are joined one per line, in dictionary order.
	/// </summary>
	public void SetTaskUI()
	{
		string TmpTaskStr=string.Empty;
		foreach(MnTaskNode tmpTask in IsTaskDictionary.Values)
		{
			if(tmpTask!=null)
			{
				TmpTaskStr+=MnUIManager.UiNode.GetLang(tmpTask.TypeName)+"\n";
			}
		}
		MnUserControl.UserConNode.SetUITask(TmpTaskStr);
	}
		
	/// <summary>
	/// Announces completion and then adds the node again, which replaces the entry with the same
	/// TypeID.
	/// </summary>
	public void ResetIsTask(MnTaskNode fTask)
	{
		if(fTask!=null)
		{
			MnUIManager.UiNode.AddOutTitle(MnUIManager.UiNode.GetLang("R_OverTask")+":"+MnUIManager.UiNode.GetLang(fTask.TypeName));
			 GetNewTask(fTask);
		}
	}

	public void DeleteIsTask(MnTaskNode fTask)
	{
		IsTaskDictionary.Remove(fTask.TypeID);
	}

	public void LoadTaskEventDictionary()
	{
		IsTaskDictionary=new Dictionary<string, MnTaskNode>();
		TaskEventDictionary=new Dictionary<string, TaskEvent>();
		foreach(TaskEvent tmpTaskEvent in TaskEventList)
		{
			TaskEventDictionary.Add(tmpTaskEvent.ID,tmpTaskEvent);
		}
	}

	/// <summary>
	/// Each active task goes through three independent checks by TaskType. A "Coll" match also
	/// destroys the collected object.
	/// </summary>
	public void AddTaskCount(Transform fTarget)
	{
		if(IsTaskDictionary.Count>0)
		{
			List<string> TmpTaskKeyList=new List<string>();
			foreach(string tmpTask in IsTaskDictionary.Keys)
			{
				MnTaskNode tmpNode=IsTaskDictionary[tmpTask];
				if(tmpNode!=null&&fTarget!=null)
				{
					#region 收集道具
					if(tmpNode.TaskType=="Coll"&&fTarget.GetComponent<MnPropProperty>()!=null
						&&fTarget.GetComponent<MnPropProperty>().NodeState.TypeID == tmpNode.Target)
					{
						tmpNode.IsCount++;
						Destroy(fTarget.gameObject);
						MnUserControl.UserConNode.SetUITask(MnUIManager.UiNode.GetLang(tmpNode.TypeName)+"\n"+tmpNode.IsCount +"/"+tmpNode.Count);
					}
					#endregion

					#region 杀怪任务

					if(tmpNode.TaskType=="Kill")
					{
						MnMonsterProperty tmpProperty=fTarget.GetComponent<MnMonsterProperty>();
						if(tmpProperty!=null)
						{
							string tmpTarget=tmpNode.Target;
							// Difficulty picks a suffixed target: Target "A" matches "A_1" at
							// difficulty 1 and "A_2" at difficulty 2. An empty Target counts any
							// monster.
							if(MnGameManager.GameNode.Difficulty==1)
							{tmpTarget=tmpNode.Target+"_1";}
							if(MnGameManager.GameNode.Difficulty==2)
							{tmpTarget=tmpNode.Target+"_2";}

							if(tmpNode.Target==string.Empty
								|| tmpProperty.NodeState.TypeID == tmpTarget )
							{
								tmpNode.IsCount++;
								MnUserControl.UserConNode.SetUITask(MnUIManager.UiNode.GetLang(tmpNode.TypeName)+"\n"+tmpNode.IsCount +"/"+tmpNode.Count);
							}
						}

						MnNpcProperty tmpNpcProperty=fTarget.GetComponent<MnNpcProperty>();
						if(tmpNpcProperty!=null&& tmpNpcProperty.NodeState.TypeID == tmpNode.Target )
						{
							tmpNode.IsCount++;
							MnUserControl.UserConNode.SetUITask(MnUIManager.UiNode.GetLang(tmpNode.TypeName)+"\n"+tmpNode.IsCount +"/"+tmpNode.Count);
						}


					}
					#endregion

					#region 到达指定地点任务
					if(tmpNode.TaskType=="MoveTo"&&fTarget.GetComponent<MnTriggerProperty>()!=null
						&&fTarget.GetComponent<MnTriggerProperty>().TaskID == tmpNode.TypeID)
					{
						// Clearing the trigger's TaskID stops the same trigger from counting
						// twice.
						fTarget.GetComponent<MnTriggerProperty>().TaskID=string.Empty;
						tmpNode.IsCount++;
					
						MnUserControl.UserConNode.SetUITask(MnUIManager.UiNode.GetLang(tmpNode.TypeName)+"\n"+tmpNode.IsCount +"/"+tmpNode.Count);
					}
					#endregion


				
					// Finished keys are handled after the loop, because GetNewTask and RemoveTask
					// change the dictionary.
					if(tmpNode.IsCount>=tmpNode.Count )
					{
						TmpTaskKeyList.Add(tmpNode.TypeID);
							
					}
				}
			}

			foreach(string End in TmpTaskKeyList)
			{
				if(IsTaskDictionary.ContainsKey(End))
				{
					
					MnTaskNode tmpTask=IsTaskDictionary[End];
					if(tmpTask!=null)
					{
						MnUIManager.UiNode.AddOutTitle(MnUIManager.UiNode.GetLang("R_EndTask")+":"+MnUIManager.UiNode.GetLang(tmpTask.TypeName));

						if(TaskEventDictionary.ContainsKey(tmpTask.TypeID))
						{
							TaskEventDictionary[tmpTask.TypeID].EndTask.Invoke();
						}

						// The follow-up is started before the finished task is removed; a follow-up
						// with the same TypeID has already replaced it, so it is not removed.
						GetNewTask(tmpTask.NextID);
						if(tmpTask.NextID!=End)
						{
							RemoveTask(End);
						}

					}
				}
			}


		}
	}

	public void TaskManage()
	{
		//时间任务
		int TaskTimeCount=0;
		if(IsTaskDictionary.Count>0)
		{
			foreach(string tmpTask in IsTaskDictionary.Keys)
			{
				MnTaskNode tmpNode=IsTaskDictionary[tmpTask];
				if(tmpNode!=null)
				{
					if(tmpNode.LimitTime>0)
					{
						TaskTimeCount+=1;
						tmpNode.IsTime+=Time.unscaledDeltaTime;
						// The remaining time is rounded up: 65.2 s left becomes 66, shown as
						// "01:06".
						int tmpTimeTick=Mathf.CeilToInt( tmpNode.LimitTime-tmpNode.IsTime);
						if(tmpTimeTick!=OldTmpTick)
						{
							OldTmpTick=tmpTimeTick;

							// The countdown turns red below 20 seconds and back to white at 20 or
							// more.
							if(tmpTimeTick<20)
							{if(!IsMinTick)
								{IsMinTick=true;
									MnUserControl.UserConNode.SetUITickColor(Color.red);
								}
							}
							else
							{
								if(IsMinTick)
								{
									IsMinTick=false;
									MnUserControl.UserConNode.SetUITickColor(Color.white);
								}
							}

							// DayGame holds minutes and TimeGame the leftover seconds: 125 gives 2
							// and 5, shown as "02:05".
							int DayGame= tmpTimeTick/60;
							int TimeGame=tmpTimeTick-DayGame*60;

							string DayStr=DayGame.ToString();
							string TimeStr=TimeGame.ToString();

							if(DayGame<10){DayStr="0"+DayStr;}
							if(TimeGame<10){TimeStr="0"+TimeStr;}

							MnUserControl.UserConNode.SetUITick(DayStr+":"+TimeStr);

							// The timeout is checked only when the displayed second changes.
							if(tmpNode.IsTime>=tmpNode.LimitTime)
							{  //超时
								MnGameManager.GameNode.OverGame();
							}

						}


					}
				}
				else
				{
					IsTaskDictionary.Remove(tmpTask);
				}
			}
		}

			// Also runs with no tasks left, so the countdown of a finished last task is cleared.
			if(TaskTimeCount==0)
			{
				if(IsTaskTick)
				{
					IsTaskTick=false;
					MnUserControl.UserConNode.SetUITick(string.Empty);
				}
			}
			else
			{
				if(!IsTaskTick)
				{
			
					IsTaskTick=true;
				}
			}
	}



	public void GetIsTask()
	{
	}

	public void StartNovice(string fID)
	{
	}

	#endregion



	 
	// Update is called once per frame
	void Update () 
	{
	}
}
