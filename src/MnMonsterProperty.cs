/*
 * Runs one spawned monster as a per-frame state machine. Update dispatches on State to a handler,
 * and a handler that needs a new state calls the MonsterStateTo coroutine, which sets the
 * animator's AniState value, the navigation agent and the looping or one-shot sound. TargetManage
 * fills TargetList from the spawner's EnemyTranList through IsVisibleCharacter and picks the
 * nearest entry as Target, which pulls an idle monster into Move and then Attack. Hits arrive
 * through PAttack, which lowers HP, reports kills and score to the game singletons and calls the
 * spawner's IntoDie. After each hit, a 0.1 s IsPattack window holds off the state changes the
 * handlers would make.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MnMonsterProperty : MonoBehaviour
{
	/// <summary>
	/// Per-monster values read here: Hp, HpMax, VisibleRan, AttackDis, AttackSpeed, CriticalP,
	/// KillScore, and ModelID, which keys the sound table.
	/// </summary>
	public MnMonsterNode NodeState;

	public Animator MonsterAnimator;

	public Transform AutoAttackPoint;

	public GameObject HeadObj;

	/// <summary>
	/// Every enemy this monster has seen. TargetManage only adds to it, and the nearest entry
	/// within 100 units becomes Target.
	/// </summary>
	public List<Transform> TargetList;

	public Transform Target;

	/// <summary>
	/// The point the monster heads for: a random wander point when there is no Target, otherwise
	/// the Target's position.
	/// </summary>
	public Vector3 TargetPos;

	/// <summary>
	/// Starts as Sleep. Within this class, only PAttack and IsPattackUpdate move it out of Sleep.
	/// </summary>
	public MonsterState State = MonsterState.Sleep;

	public Transform UiRootTran;
	public MnUI_MonsterState UiStateNode;
	
	/// <summary>
	/// The spawner that owns this monster; it supplies EnemyTranList and the target and death
	/// events.
	/// </summary>
	public MnPointCreateMonsterProperty RootNode;

	public AudioSource SoundNode;

	NavMeshAgent NavAgent;

	/// <summary>
	/// Set for 0.1 s after each hit. While it is set, IsIdel, TmpRandomMove, IsMove and IsAttack
	/// leave State alone.
	/// </summary>
	bool IsPattack = false;
	float IsPattackTick = 0;

	float RandomMoveTick = 0;
	float RandomMoveTime = 2;
	/// <summary>
	/// Bounds in seconds for the random wait between wander moves. RandomMoveTime starts at 2, so
	/// the first wander comes after 2 s.
	/// </summary>
	public Vector2 RandomMoveTimeRange = new Vector2(3, 20);
	public float RandomMovePosRange = 2;

	float GetNavPathTick = 0;

	/// <summary>
	/// AttackState steps 1, then 2, then 0 through one swing. AttackCD counts down in every state,
	/// so it is usually already 0 by the first swing.
	/// </summary>
	float AttackTick = 0;
	int AttackState = 0;
	float AttackCD = 1;

	bool IsPathMove = false;
	
	float TargetTick = 0;

	/// <summary>
	/// Casts a ray between points 1.5 units above both pivots; any collider in the eye raycast mask
	/// between them blocks sight.
	/// </summary>
	bool IsVisible(Transform fTarget)
	{
		Vector3 startPos = transform.position + new Vector3(0, 1.5f, 0);
		Vector3 endPos = fTarget.position + new Vector3(0, 1.5f, 0);
		float disT = Vector3.Distance(startPos, endPos);
		RaycastHit hitData;
		if (Physics.Raycast(startPos, endPos - startPos, out hitData, disT, MnEyeRaycast.EyeRaycastNode.RaycastMask))
		{
			return false;
		}

		return true;
	}

	bool IsVisibleCharacter()
	{
		return IsVisibleCharacter(MnUserControl.UserConNode.transform, 1);
	}

	/// <summary>
	/// Chains a box test on x and y, a forward-biased sphere and a line-of-sight ray. With
	/// VisibleRan 20 and multiplier 1, the sphere is centred 5 units ahead with radius 15, so the
	/// monster sees 20 units in front but only 10 behind.
	/// </summary>
	bool IsVisibleCharacter(Transform fTarget, float fDisMultiple)
	{
		if (fTarget == null)
		{
			return false;
		}

		if (Mathf.Abs(fTarget.position.x - transform.position.x) > (NodeState.VisibleRan * fDisMultiple))
		{
			return false;
		}

		if (Mathf.Abs(fTarget.position.y - transform.position.y) > (NodeState.VisibleRan * fDisMultiple))
		{
			return false;
		}

		Vector3 DisPos = transform.position + transform.forward * NodeState.VisibleRan * fDisMultiple * 0.25f;
		float MaxDis = NodeState.VisibleRan * fDisMultiple * 0.75f;
		if (Vector3.Distance(fTarget.position, DisPos) > MaxDis)
		{
			return false;
		}

		if (!IsVisible(fTarget))
		{
			return false;
		}

		return true;
	}

	private void Start()
	{
		NavAgent = GetComponent<NavMeshAgent>();

		// TargetPos starts at the spawn point, so nothing moves before the first wander or target.
		TargetPos = transform.position;

		PlaySound(MnSoundManage.MonsterSoundType.Sleep);
		// AniState 5 is the value MonsterStateTo uses for Sleep.
		MonsterAnimator.SetInteger("AniState", 5);
	}

	/// <summary>
	/// Does nothing when the sound table has no entry for ModelID. Sleep and Idel clips loop and
	/// the others play once; a null clip stops whatever was playing.
	/// </summary>
	private void PlaySound(MnSoundManage.MonsterSoundType fType)
	{
		AudioClip clip = null;
		bool fIsLoop = false;
		if ((NodeState != null) && (MnGameData.DataNode != null) && MnGameData.DataNode.MonsterSoundDictionary.ContainsKey(NodeState.ModelID))
		{
			switch (fType)
			{
				case MnSoundManage.MonsterSoundType.Sleep:
					fIsLoop = true;
					clip = MnGameData.DataNode.MonsterSoundDictionary[NodeState.ModelID].Sleep;
					break;
				case MnSoundManage.MonsterSoundType.Idel:
					fIsLoop = true;
					clip = MnGameData.DataNode.MonsterSoundDictionary[NodeState.ModelID].Idel;
					break;
				case MnSoundManage.MonsterSoundType.Move:
					clip = MnGameData.DataNode.MonsterSoundDictionary[NodeState.ModelID].Move;
					break;
				case MnSoundManage.MonsterSoundType.Attack:
					clip = MnGameData.DataNode.MonsterSoundDictionary[NodeState.ModelID].Attack;
					break;
				case MnSoundManage.MonsterSoundType.Die:
					clip = MnGameData.DataNode.MonsterSoundDictionary[NodeState.ModelID].Die;
					break;
				case MnSoundManage.MonsterSoundType.PAttack:
					clip = MnGameData.DataNode.MonsterSoundDictionary[NodeState.ModelID].PAttack;
					break;
			}

			if (clip != null)
			{
				SoundNode.clip = clip;
				// SoundGame is on a 0–100 scale here; 80 gives a volume of 0.8.
				SoundNode.volume = MnGameData.DataNode.UserState.SoundGame * 0.01f;
				SoundNode.loop = fIsLoop;
				SoundNode.Play();
			}
			else
			{
				SoundNode.clip = clip;
				SoundNode.Stop();
			}
		}
	}

	/// <summary>
	/// When the 0.1 s hit window closes, a monster whose HP is at or below 0 enters Die.
	/// </summary>
	private void IsPattackUpdate()
	{
		if (IsPattack)
		{
			IsPattackTick += Time.deltaTime;
			if (IsPattackTick > 0.1f)
			{
				IsPattack = false;
				IsPattackTick = 0;
				if (NodeState.Hp <= 0)
				{
					State = MonsterState.None;
					StartCoroutine(MonsterStateTo(MonsterState.Die));
				}
			}
		}
	}

	/// <summary>
	/// A hit on a monster already at 0 HP only replays the hit animation and restarts the hit
	/// window. After a non-lethal hit, the attacker becomes Target and the monster goes to Idle,
	/// where IsIdel sends it to Move on the first frame after the window.
	/// </summary>
	public void PAttack(Transform IsTran, int Demage, bool IsBaotou)
	{
		IsPattack = true;
		MonsterAnimator.SetInteger("AniState", 3);
		if (NodeState.Hp > 0)
		{
			PlaySound(MnSoundManage.MonsterSoundType.PAttack);
			// The spawner's target event fires only on a hit that finds this monster without a
			// Target.
			if (Target == null)
			{
				RootNode.IsTargetEvent.Invoke();
			}
			NodeState.Hp -= Demage;
			SetMonsterUIHp();

			Target = IsTran;

			if (NodeState.Hp <= 0)
			{
				// The kill runs in this order: task count, special bonuses, combo bonus, base
				// KillScore, network report, then the agent stops and the monster enters Die.
				MnTaskManager.UserTaskNode.AddTaskCount(transform);
				bool IsLianjiException = false;

				// With IsBaotou set, the kill adds CriticalScore, hides HeadObj and spawns the
				// BaoTou effect for 2 s.
				if (IsBaotou)
				{
					MnUserControl.UserConNode.AddScore(MnSceneProperty.SceneNode.CriticalScore);
					MnGameManager.GameNode.ScoreBaotou += MnSceneProperty.SceneNode.CriticalScore;
					if (HeadObj != null)
					{
						HeadObj.SetActive(false);
						GameObject EffectPrefab = MnGameData.DataNode.PrefabEffectDictionary["BaoTou"];
						if (EffectPrefab != null)
						{
							GameObject newEffect = Instantiate(EffectPrefab, AutoAttackPoint.position, AutoAttackPoint.rotation) as GameObject;
							Destroy(newEffect, 2);
						}
					}
				}
				else if (MnGameData.DataNode.UserState.MultipleCound >= 2 && MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode.NodeState.TypeID == "W20")
				{
					// This branch is reached when the combo count is at least 2 and the player's
					// weapon type is W20; the monster object is then destroyed at once instead of
					// after 5 s.
					GameObject EffectPrefab = MnGameData.DataNode.PrefabEffectDictionary["BaoShi"];
					if (EffectPrefab != null)
					{
						GameObject newEffect = Instantiate(EffectPrefab, transform.position, transform.rotation) as GameObject;
						Destroy(newEffect, 3);
					}
					IsLianjiException = true;
				}

				MnSceneProperty.SceneNode.LianjiTick = MnSceneProperty.SceneNode.LianjiTickMax;
				// The combo bonus uses the count from before this kill, capped at 8. For example,
				// a count of 3 adds 3 × CriticalScore2 and becomes 4; a count of 10 is cut to 8,
				// adds 8 × CriticalScore2 and becomes 9.
				if (MnGameData.DataNode.UserState.MultipleCound > 0)
				{
					if (MnGameData.DataNode.UserState.MultipleCound > 8)
					{
						MnGameData.DataNode.UserState.MultipleCound = 8;
					}
					MnUserControl.UserConNode.AddScore(MnSceneProperty.SceneNode.CriticalScore2 * MnGameData.DataNode.UserState.MultipleCound);
					MnGameManager.GameNode.ScoreLianji += MnSceneProperty.SceneNode.CriticalScore2 * MnGameData.DataNode.UserState.MultipleCound;
				}
				MnGameData.DataNode.UserState.MultipleCound += 1;

				MnUserControl.UserConNode.AddScore(NodeState.KillScore);
				MnGameManager.GameNode.ScoreBasic += NodeState.KillScore;
				MnNetManage.NetNode.ClientKillMonster();

				if (IsPathMove && (NavAgent != null) && NavAgent.enabled)
				{
					IsPathMove = false;
					NavAgent.ResetPath();
				}
				// The agent is turned off after the path reset, because ResetPath is only called
				// while the agent is enabled.
				NavAgent.enabled = false;
				PlaySound(MnSoundManage.MonsterSoundType.Die);
				if (RootNode != null)
				{
					RootNode.IntoDie();
				}
				State = MonsterState.None;
				StartCoroutine(MonsterStateTo(MonsterState.Die));

				if (IsLianjiException)
				{
					Destroy(gameObject);
				}
				else
				{
					// The spawner's IsCharacter only turns null once this object is destroyed, so
					// its respawn timer starts 5 s after the kill.
					Destroy(gameObject, 5);
				}
			}
			else
			{
				if (IsPathMove && (NavAgent != null) && NavAgent.enabled)
				{
					IsPathMove = false;
					NavAgent.ResetPath();
				}
				State = MonsterState.None;
				StartCoroutine(MonsterStateTo(MonsterState.Idel));
			}
		}
	}

	/// <summary>
	/// Applies a state's animation, agent and sound setup, then sets State. StartCoroutine runs the
	/// body up to its yield before returning, so the caller's State = None is replaced within the
	/// same call. AniState values used: 5 Sleep, 0 Idle, 1 Move, 2 Attack, 3 hit, 4 Die.
	/// </summary>
	IEnumerator MonsterStateTo(MonsterState fState)
	{
		switch (fState)
		{
			case MonsterState.Sleep:
				MonsterAnimator.SetInteger("AniState", 5);
				PlaySound(MnSoundManage.MonsterSoundType.Sleep);
				break;
			case MonsterState.Idel:
				// The agent is re-enabled before the path check, so an agent that Sleep or death
				// turned off is back on.
				NavAgent.enabled = true;
				if (IsPathMove && (NavAgent != null) && NavAgent.enabled)
				{
					IsPathMove = false;
					NavAgent.ResetPath();
				}
				PlaySound(MnSoundManage.MonsterSoundType.Idel);
				MonsterAnimator.SetInteger("AniState", 0);
				break;
			case MonsterState.Move:
				NavAgent.enabled = true;
				MonsterAnimator.SetInteger("AniState", 1);
				PlaySound(MnSoundManage.MonsterSoundType.Move);
				break;
			case MonsterState.Attack:
				if (IsPathMove && (NavAgent != null) && NavAgent.enabled)
				{
					IsPathMove = false;
					NavAgent.ResetPath();
				}
				MonsterAnimator.SetInteger("AniState", 2);
				break;
			case MonsterState.Die:
				if (IsPathMove && (NavAgent != null) && NavAgent.enabled)
				{
					IsPathMove = false;
					NavAgent.ResetPath();
				}
				MonsterAnimator.SetInteger("AniState", 4);
				break;
		}
		State = fState;
		yield return 0;
	}

	/// <summary>
	/// Keeps the agent off for as long as the monster sleeps; MonsterStateTo turns it back on for
	/// Idel and Move.
	/// </summary>
	void IsSleep()
	{
		NavAgent.enabled = false;
	}

	/// <summary>
	/// With a Target and no hit window, it switches to Move; without a Target, it wanders.
	/// TargetManage then runs on every idle frame, in addition to the 0.1 s call from Update.
	/// </summary>
	void IsIdel()
	{
		if (Target != null)
		{
			if (!IsPattack)
			{
				State = MonsterState.None;
				StartCoroutine(MonsterStateTo(MonsterState.Move));
				return;
			}
		}
		else
		{
			TmpRandomMove();
		}
		TargetManage();
	}

	/// <summary>
	/// Uses unscaled time, so wandering continues while Time.timeScale is 0.
	/// </summary>
	void TmpRandomMove()
	{
		RandomMoveTick += Time.unscaledDeltaTime;
		if (RandomMoveTick > RandomMoveTime)
		{
			// Picks the next wait from RandomMoveTimeRange and a point within ±RandomMovePosRange
			// on x and z. At position (10, 3, 5) with range 2, the point lies in x 8–12 and z 3–7,
			// at y 0.
			RandomMoveTime = Random.Range(RandomMoveTimeRange.x, RandomMoveTimeRange.y);
			RandomMoveTick = 0;
			Vector3 NewMovePos = transform.position + 
				new Vector3(Random.Range(-RandomMovePosRange, RandomMovePosRange), 0, Random.Range(-RandomMovePosRange, RandomMovePosRange));
			NewMovePos = new Vector3(NewMovePos.x, 0, NewMovePos.z);
			TargetPos = NewMovePos;
			if ((NavAgent != null) && NavAgent.enabled)
			{
				IsPathMove = true;
				NavAgent.destination = TargetPos;
			}

			if (!IsPattack)
			{
				State = MonsterState.None;
				StartCoroutine(MonsterStateTo(MonsterState.Move));
			}
		}
	}

	/// <summary>
	/// Chases the Target. The destination is re-sent every 0.2 s rather than every frame, and the
	/// monster switches to Attack once it is closer than AttackDis, measured in 3D to the target's
	/// pivot.
	/// </summary>
	void IsMove()
	{
		if (Target != null)
		{
			TargetPos = Target.position;
			if ((NavAgent != null) && NavAgent.enabled)
			{
				GetNavPathTick += Time.deltaTime;
				if (GetNavPathTick > 0.2f)
				{
					GetNavPathTick = 0;
					IsPathMove = true;
					NavAgent.destination = TargetPos;
				}
			}

			float tmpTargetDis = Vector3.Distance(transform.position, TargetPos);
		
			if (tmpTargetDis < NodeState.AttackDis)
			{
				if (!IsPattack)
				{
					State = MonsterState.None;
					StartCoroutine(MonsterStateTo(MonsterState.Attack));
				}
			}
		}
		else
		{
			// With no target, the enemy returns to Idle once the agent has reached its wander
			// point; a path still being computed does not count as reached.
			if ((NavAgent != null) && NavAgent.enabled && !NavAgent.pathPending && (NavAgent.remainingDistance < 0.01f) && !IsPattack)
			{
				State = MonsterState.None;
				StartCoroutine(MonsterStateTo(MonsterState.Idel));
			}
		}
	}

	/// <summary>
	/// Runs one swing. When AttackCD is 0 it starts the animation and sound and sets the next
	/// cooldown to 1 / AttackSpeed (AttackSpeed 0.5 gives 2 s). After 0.6 s it deals damage once
	/// through CreateDemage, and after 0.8 s it returns to AniState 0.
	/// </summary>
	void IsAttack()
	{
		// The path is cleared every frame, so the monster stands still while attacking.
		if (IsPathMove && (NavAgent != null) && NavAgent.enabled)
		{
			IsPathMove = false;
			NavAgent.ResetPath();
		}

		if (Target == null)
		{
			return;
		}

		// Facing uses the full 3D offset, so a target above or below tilts the monster.
		transform.forward = Target.position - transform.position;
		if (AttackCD == 0)
		{
			MonsterAnimator.SetInteger("AniState", 2);
			PlaySound(MnSoundManage.MonsterSoundType.Attack);
			AttackState = 1;
			AttackTick = 0;
			if (NodeState.AttackSpeed > 0)
			{
				AttackCD = 1 / NodeState.AttackSpeed;
			}
		}

		if (AttackState > 0)
		{
			AttackTick += Time.unscaledDeltaTime;
			if ((AttackState == 1) && (AttackTick > 0.6f))
			{
				AttackState = 2;
				float DemageP = 1;
				MnSceneProperty.SceneNode.CreateDemage(transform, Target, DemageP);
			}
			if ((AttackState == 2) && (AttackTick > 0.8f))
			{
				AttackState = 0;
				MonsterAnimator.SetInteger("AniState", 0);
			}
		}
		// A target beyond AttackDis sends the monster back to Move, even in the middle of a swing.
		if (Vector3.Distance(transform.position, Target.position) > NodeState.AttackDis)
		{
			TargetPos = Target.position;
			if (!IsPattack)
			{
				State = MonsterState.None;
				StartCoroutine(MonsterStateTo(MonsterState.Move));
			}
		}
	}

	void IsStun()
	{
		if (IsPathMove && (NavAgent != null) && NavAgent.enabled)
		{
			IsPathMove = false;
			NavAgent.ResetPath();
		}
	}

	void IsDie()
	{

	}

	/// <summary>
	/// Runs in every state. After the cooldown drops to or below zero, it is set to exactly 0 on
	/// the next frame, which is the value IsAttack waits for.
	/// </summary>
	void AttackCDTick()
	{
		if (AttackCD > 0)
		{
			AttackCD -= Time.unscaledDeltaTime;
		}
		else
		{
			AttackCD = 0;
		}
	}

	/// <summary>
	/// Runs only in the Play game state and only with a spawner. It adds at most one newly visible
	/// enemy per call, fires the target event and returns; otherwise it makes the nearest known
	/// enemy within 100 units the Target. If every entry is farther than 100, the current Target is
	/// kept.
	/// </summary>
	void TargetManage()
	{
		if ((RootNode != null) && (MnGameManager.GameNode.State == MnGameManager.MnGameState.Play))
		{
			foreach (Transform fObj in RootNode.EnemyTranList)
			{
				if (!TargetList.Contains(fObj))
				{
					if (IsVisibleCharacter(fObj, 1))
					{
						TargetList.Add(fObj);
						RootNode.IsTargetEvent.Invoke();
						return;
					}
				}
			}

			float MinDis = 100;
			Transform NearestTarget = null;
			foreach (Transform fObj in TargetList)
			{
				float tmpPosDis = Vector3.Distance(transform.position, fObj.position);
				if (tmpPosDis < MinDis)
				{
					MinDis = tmpPosDis;
					NearestTarget = fObj;
				}
			}

			if (NearestTarget != null)
			{
				Target = NearestTarget;
			}

			if (Target != null)
			{
				TargetPos = Target.position;
			}
		}
	}
	
	public void ShowMonsterUI()
	{
		if (UiStateNode != null)
		{
			UiStateNode.gameObject.SetActive(true);
			UiStateNode.UiHpObj.gameObject.SetActive(true);
		}
	}

	public void HideMonsterUI()
	{
		if (UiStateNode != null)
		{
			UiStateNode.gameObject.SetActive(false);
			UiStateNode.UiHpObj.gameObject.SetActive(false);
		}
	}

	public void SetMonsterUIHp()
	{
		if (UiStateNode != null)
		{
			// The 1.0f forces float division; 30 HP of 120 gives 0.25.
			UiStateNode.SetHp((1.0f * NodeState.Hp / NodeState.HpMax));
		}
	}

	/// <summary>
	/// An fN of 2 scales damage by CriticalP and any other value uses 1. The user is passed as the
	/// first transform and this monster as the second.
	/// </summary>
	public void MonsterPattackInUser(int fN)
	{
		float DemageP = 1;
		if (fN == 2)
		{
			DemageP = NodeState.CriticalP;
		}
		MnSceneProperty.SceneNode.CreateDemage(MnUserControl.UserConNode.transform, transform, DemageP);

		SetMonsterUIHp();
	}

	/// <summary>
	/// The None and Die states do nothing here. IsPattackUpdate runs last, so a switch to Die it
	/// makes is handled on the next frame.
	/// </summary>
	void Update()
	{
		if (NodeState != null)
		{
			switch (State)
			{
				case MonsterState.Sleep:
					IsSleep();
					break;
				case MonsterState.Idel:
					IsIdel();
					break;
				case MonsterState.Move:
					IsMove();
					break;
				case MonsterState.Attack:
					IsAttack();
					break;
				case MonsterState.Stun:
					IsStun();
					break;
				case MonsterState.Die:
					IsDie();
					break;
			}
			AttackCDTick();
		}

		TargetTick += Time.deltaTime;
		// This search is skipped while asleep, so a sleeping monster notices nobody until it is
		// hit.
		if (TargetTick > 0.1f && State != MonsterState.Sleep)
		{
			TargetTick = 0;
			TargetManage();
		}

		IsPattackUpdate();
	}

	/// <summary>
	/// None is a transient value set just before MonsterStateTo runs.
	/// </summary>
	public enum MonsterState
	{
		Sleep,
		Idel,
		Move,
		Attack,
		Stun,
		Die,
		None,
	}
}
