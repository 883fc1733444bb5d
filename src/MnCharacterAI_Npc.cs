/*
 * Drives an NPC through a per-frame state machine that moves, reloads and fights monsters,
 * alongside a scripted action taken from NpcActionNode. Each Update runs the state handlers first,
 * then TaskManager, which advances the scripted action only while Idel and may switch to Search.
 * TargetManager runs last and switches to Fight whenever a live monster is visible. State, Target
 * and MoveToPosList are shared by all three steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class MnCharacterAI_Npc : MonoBehaviour 
{
	public enum AIState{	Idel, Search, Fight, Flee, Die	};
	public AIState State = AIState.Idel;
	/// <summary>
	/// Last state seen by UpdateAIState; it starts at Idel, the same as State's default, so
	/// IntoStateIdel does not run on the first frame.
	/// </summary>
	private AIState OldState;
	
	[HideInInspector]
	public List<MnCharacterProperty> TeammateList = new List<MnCharacterProperty>();
	
	[HideInInspector]
	public List<Vector3> MoveToPosList = new List<Vector3>();
	
	public MnNpcActionProperty NpcActionNode;
	/// <summary>
	/// 角色节点
	/// </summary>
	private MnCharacterProperty InCharacterNode;
	/// <summary>
	/// 动作持续时间
	/// </summary>
	private float ActionTick;
	/// <summary>
	/// 目标
	/// </summary>
	public Transform Target;
	/// <summary>
	/// 目标列表
	/// </summary>
	private List<Transform> TargetList = new List<Transform>();
	/// <summary>
	/// 获取导航路径时间
	/// </summary>
	private float GetNavPathTick;
	
	/// <summary>
	/// IsStateSearch, IsStateFight and IntoStateIdel use this cached component without a null
	/// check.
	/// </summary>
	void Start () 
	{
		InCharacterNode = GetComponent<MnCharacterProperty>();
		if(InCharacterNode != null)
		{
			InCharacterNode.EquipWeapon();
		}
	}

	/// <summary>
	/// Line-of-sight test between points 1.6 units above both; any WallMask collider in between
	/// hides the target.
	/// </summary>
	bool IsVisible(Transform fTarget)
	{
		Vector3 MonPos = transform.position + new Vector3(0, 1.6f, 0);
		Vector3 CharPos = fTarget.position + new Vector3(0, 1.6f, 0);
		
		float DisInfo = Vector3.Distance(MonPos, CharPos);
		
		if(Physics.Raycast(MonPos, CharPos-MonPos, DisInfo, MnEyeRaycast.EyeRaycastNode.WallMask))
		{
			return false;
		}
		return true;
	}

	bool IsRange(Transform fTarget, float fV)
	{
		if(Vector3.Distance(transform.position, fTarget.position) > fV)
		{
			return false;
		}
		return true;
	}

	bool IsVisibleCharacter()
	{
		return IsVisibleCharacter(MnUserControl.UserConNode.transform, 1.5f);
	}

	/// <summary>
	/// Cheap rejections first: x and y offsets beyond fDisMultiple fail, then the target must lie
	/// within 0.75*fDisMultiple of a point 0.25*fDisMultiple ahead, then in line of sight. With 10
	/// the zone reaches 10 units in front but only 5 behind.
	/// </summary>
	bool IsVisibleCharacter(Transform fTarget, float fDisMultiple)
	{
		if(fTarget == null)
		{
			return false;
		}
		
		if(Mathf.Abs(fTarget.position.x - transform.position.x) > fDisMultiple)
		{
			return false;
		}
		
		if(Mathf.Abs(fTarget.position.y - transform.position.y) > fDisMultiple)
		{
			return false;
		}
		
		Vector3 MonFront = transform.position + transform.forward * fDisMultiple * 0.25f;

		float Range = fDisMultiple * 0.75f;
		if(Vector3.Distance(fTarget.position, MonFront) > Range)
		{
			return false;
		}
		
		if(!IsVisible(fTarget))
		{
			return false;
		}
		
		return true;

	}
	
	/// <summary>
	/// Resets the tick timer; a non-empty ID is looked up in ActionDictionary and its EnterEvent
	/// fires at once.
	/// </summary>
	public void StartAction(string fID)
	{
		ActionTick = 0;
		if(NpcActionNode != null)
		{
			NpcActionNode.IsActionID = fID;
			if(NpcActionNode.IsActionID != string.Empty)
			{
				NpcActionNode.IsActionNode = NpcActionNode.ActionDictionary[NpcActionNode.IsActionID];
				NpcActionNode.IsActionNode.EnterEvent.Invoke();
			}
		}
	}

	/// <summary>
	/// The ID is cleared before OutEvent fires, so a listener that starts another action leaves a
	/// new ID and its node is kept.
	/// </summary>
	void EndAction()
	{
		if(NpcActionNode != null)
		{
			print ("完成" + NpcActionNode.IsActionID);
			NpcActionNode.IsActionID = string.Empty;
			NpcActionNode.IsActionNode.OutEvent.Invoke();
			if(NpcActionNode.IsActionID == string.Empty)
			{
				NpcActionNode.IsActionNode = null;
			}
		}
	}
	
	void SetAIState(AIState fState)
	{
		State = fState;
	}

	/// <summary>
	/// Ends the current action when its condition holds: See when the player-control transform
	/// passes the default check, MoveTo within 0.5 of its Target, Tick after fValue seconds.
	/// </summary>
	void TaskManager()
	{
		if(NpcActionNode != null && State == AIState.Idel)
		{
			if(NpcActionNode.IsActionID != string.Empty)
			{
				if(NpcActionNode.ActionDictionary.ContainsKey(NpcActionNode.IsActionID))
				{
					NpcActionNode.IsActionNode = NpcActionNode.ActionDictionary[NpcActionNode.IsActionID];
					
					Transform IsTarget = NpcActionNode.IsActionNode.Target;
					
					switch(NpcActionNode.IsActionNode.Type)
					{
					case MnNpcActionProperty.ActionType.See:
						if(IsTarget != null)
						{
							if(IsVisibleCharacter())
							{
								EndAction();
								return;
							}
						}
						break;
						
					case MnNpcActionProperty.ActionType.MoveTo:
						// Search stops this method until IsStateSearch reaches the point and
						// returns to Idel; a later Idel frame then ends the action by range.
						SetAIState(AIState.Search);
						if(IsTarget != null)
						{
							MoveToPosList = new List<Vector3>() {IsTarget.position};
							
							if(IsRange(IsTarget, 0.5f))
							{
								EndAction();
								return;
							}
						}
						else
						{
							MoveToPosList.Clear();
						}
						break;
						
					case MnNpcActionProperty.ActionType.Tick:
						// Unscaled and counted only over Idel frames; fValue 3 ends on the first
						// such frame past 3 seconds.
						ActionTick += Time.unscaledDeltaTime;
						if(ActionTick > NpcActionNode.IsActionNode.fValue)
						{
							EndAction();
							ActionTick = 0;
							return;
						}
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds candidates every frame from living monsters within reach 10, then picks the nearest
	/// closer than 100. With none visible, Target and State stay as they were.
	/// </summary>
	void TargetManager()
	{
		TargetList = new List<Transform>();
		foreach(MnMonsterProperty MonsterItem in MnSceneProperty.SceneNode.InSceneMonsterList)
		{
			if(MonsterItem != null && MonsterItem.NodeState.Hp > 0)
			{
				if(IsVisibleCharacter(MonsterItem.transform, 10))
				{
					if(TargetList.Contains(MonsterItem.transform) == false)
					{
						TargetList.Add(MonsterItem.transform);
					}
				}
			}
		}
		
		//目标进行筛选，选择距离最近的目标
		if(TargetList.Count > 0)
		{
			float CheckDis = 100;
			Transform NearestTarget = null;
			foreach(Transform TargetItem in TargetList)
			{
				if(TargetItem != null)
				{
					float InDis = Vector3.Distance(transform.position, TargetItem.position);
					if(InDis < CheckDis)
					{
						CheckDis = InDis;
						NearestTarget = TargetItem;
					}
				}
				else
				{
					TargetList.Remove(TargetItem);
					return;
				}
			}
			
			Target = NearestTarget;
			
			if(Target != null)
			{
				SetAIState(AIState.Fight);
			}
		}
	}
	
	void IsStateIdel()
	{}

	/// <summary>
	/// Walks toward the first waypoint, re-sending the destination at most every 0.2 s and facing
	/// along the agent's velocity; within 0.5 the point is dropped, the agent stopped and Idel
	/// entered once the list is empty.
	/// </summary>
	void IsStateSearch()
	{
		if(MoveToPosList.Count > 0)
		{	
			//判断此时是否移动，如果小于目标距离
			float Dis = Vector3.Distance(MoveToPosList[0], transform.position);
			if(Dis > 0.5f)
			{
				NavMeshAgent navmesh = GetComponent<NavMeshAgent>();
				if(navmesh != null)
				{
					navmesh.speed = InCharacterNode.NodeState.MoveSpeed;
					GetNavPathTick += Time.deltaTime;
					if(GetNavPathTick > 0.2f)
					{
						GetNavPathTick = 0;
						navmesh.destination = MoveToPosList[0];
					}
					
					if(navmesh.velocity != Vector3.zero)
					{
						InCharacterNode.LookEulerAngles = Quaternion.LookRotation(navmesh.velocity, Vector3.up).eulerAngles;
					}
				}
				InCharacterNode.TranState = MnCharacterProperty.TranStateType.Move;
			}
			else
			{
				MoveToPosList.RemoveAt(0);
				if(MoveToPosList.Count == 0)
				{
					SetAIState(AIState.Idel);
				}
				//停止移动
				NavMeshAgent navmesh = GetComponent<NavMeshAgent>();
				if(navmesh != null)
				{
					navmesh.speed = 0;
					navmesh.ResetPath();
				}
				InCharacterNode.TranState = MnCharacterProperty.TranStateType.Idel;
			}
		}
		
		//开始装弹
		if(InCharacterNode.IsWeaponNode != null)
		{
			// A magazine below its maximum starts Reload; otherwise the animation becomes Idel
			// unless Reload is already running.
			if(InCharacterNode.IsWeaponNode.NodeState.AmmoOnceCount < 
				InCharacterNode.IsWeaponNode.NodeState.AmmoOnceCountMax)
			{
				InCharacterNode.AniState = MnCharacterProperty.AniStateType.Reload;
			}
		}
		
		if(InCharacterNode.AniState != MnCharacterProperty.AniStateType.Reload)
		{
			InCharacterNode.AniState = MnCharacterProperty.AniStateType.Idel;
		}
	}

	/// <summary>
	/// Falls back to Idel when the target is gone, is not a monster or has no Hp. Otherwise it
	/// stands still, attacks the monster's AutoAttackPoint while ammo remains and turns toward the
	/// target.
	/// </summary>
	void IsStateFight()
	{
		if(Target == null)
		{
			SetAIState(AIState.Idel);
			return;
		}
		
		if(Target.GetComponent<MnMonsterProperty>() == null)
		{
			SetAIState(AIState.Idel);
			return;
		}
		
		if(Target.GetComponent<MnMonsterProperty>().NodeState.Hp <= 0)
		{
			SetAIState(AIState.Idel);
			return;
		}
		
		InCharacterNode.TranState = MnCharacterProperty.TranStateType.Idel;
		
		//如果武器存在，
		if(InCharacterNode.IsWeaponNode != null)
		{
			//如果弹药充足，开始攻击
			if(InCharacterNode.IsWeaponNode.NodeState.AmmoOnceCount > 0)
			{
				InCharacterNode.TranState = MnCharacterProperty.TranStateType.Idel;

				if(Target.GetComponent<MnMonsterProperty>() != null)
				{
					InCharacterNode.AttackTargetPos = Target.GetComponent<MnMonsterProperty>().AutoAttackPoint.position;
				}
				InCharacterNode.AniState = MnCharacterProperty.AniStateType.Attack;
			}
			else
			{
				if(InCharacterNode.AniState != MnCharacterProperty.AniStateType.Reload)
				{
					InCharacterNode.AniState = MnCharacterProperty.AniStateType.Idel;
				}
			}
		}
		
		//刷新朝向
		InCharacterNode.LookEulerAngles = Quaternion.LookRotation(Target.position-transform.position, Vector3.up).eulerAngles;
	}
	
	void IsStateFlee()
	{}
	
	void IsStateDie()
	{}
	
	void IntoStateIdel()
	{
		InCharacterNode.TranState = MnCharacterProperty.TranStateType.Idel;
		InCharacterNode.AniState = MnCharacterProperty.AniStateType.Idel;
	}
	
	void IntoStateSearch()
	{}
	
	void IntoStateFight()
	{}
	
	void IntoStateFlee()
	{}
	
	void IntoStateDie()
	{}

	/// <summary>
	/// A state change costs one frame in which only the IntoState handler runs.
	/// </summary>
	void UpdateAIState()
	{
		if(OldState == State)
		{
			switch(State)
			{
			case AIState.Idel:
				IsStateIdel();
				break;
			
			case AIState.Search:
				IsStateSearch();
				break;
			
			case AIState.Fight:
				IsStateFight();
				break;
			
			case AIState.Flee:
				IsStateFlee();
				break;
			
			case AIState.Die:
				IsStateDie();
				break;
			}
		}
		else
		{
			OldState = State;
			switch(State)
			{
			case AIState.Idel:
				IntoStateIdel();
				break;
			
			case AIState.Search:
				IntoStateSearch();
				break;
			
			case AIState.Fight:
				IntoStateFight();
				break;
			
			case AIState.Flee:
				IntoStateFlee();
				break;
			
			case AIState.Die:
				IntoStateDie();
				break;
			}
		}
	}

	/// <summary>
	/// TargetManager runs last, so Fight from a visible monster overrides a Search set by a MoveTo
	/// action in the same frame.
	/// </summary>
	void Update () 
	{
		UpdateAIState();
		TaskManager();
		TargetManager();
	}
}
