/*
 * Spawns one monster at a time at its own position while switched on. Update counts up to
 * RenewTime while no monster is alive and charges remain, then CanCreate checks the player's
 * position before CreateMonster asks the scene to build one. The monster reports its death through
 * IntoDie, which rolls a prop drop and fires IsDieEvent. Start gives each direct child a copy of
 * this component with the parent's settings, and OnKey switches those children on with the parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MnPointCreateMonsterProperty : MonoBehaviour
{
	[HideInInspector]
	public bool IsOn;
	[HideInInspector]
	public Transform IsCharacter;
	float TickTime;

	public MnMonsterProperty.MonsterState StartState;

	public string ID = string.Empty;
	public float RenewTime;
	public float RenewDistance;
	public bool IsBehind = true;
	public bool IsTarget = false;
	public Transform StartTarget;
	public List<Transform> EnemyTranList;
	public bool IgnoreUser;

	public int CreateCount;

	public string DropPropID;
	public float DropPropP;


	public Vector2 RandomMoveTimeRange = new Vector2(3, 20);
	public float RandomMovePosRange = 2;

	public UnityEngine.Events.UnityEvent IsTargetEvent;
	public UnityEngine.Events.UnityEvent IsDieEvent;

	public int IsCount = 0;

	private void Awake()
	{
		IsOn = false;
	}

	/// <summary>
	/// Only direct children are switched on, and OffKey does not switch them off.
	/// </summary>
	public void OnKey()
	{
		IsOn = true;
		foreach(Transform fObj in transform)
		{
			var fNode = fObj.GetComponent<MnPointCreateMonsterProperty>();
			if (fNode != null)
			{
				fNode.IsOn = IsOn;
			}
		}
	}

	public void OffKey()
	{
		IsOn = false;
	}

	public void ResetKey()
	{
		OffKey();
		// TickTime is set to RenewTime, so the first spawn is tried on the first Update after
		// OnKey.
		TickTime = RenewTime;
		IsCount = CreateCount;
	}

	/// <summary>
	/// Waits one frame and re-checks IsCharacter before creating. IsCount drops even when the scene
	/// returns no object.
	/// </summary>
	IEnumerator CreateMonster()
	{
		yield return 0;
		if (IsCharacter == null)
		{
			GameObject NewCharacter = MnSceneProperty.SceneNode.CreateMonster(this);
			if (NewCharacter != null)
			{
				IsCharacter = NewCharacter.transform;
			}
			IsCount--;
		}
	}

	public void IntoDie()
	{
		if (DropPropID != string.Empty)
		{
			if (IsCharacter != null)
			{
				// The int overload returns 0–98, so DropPropP acts as a percentage: a DropPropP of
				// 30 drops on 30 of 99 rolls.
				float tmpNum = Random.Range(0, 99);
				if (tmpNum < DropPropP)
				{
					MnSceneProperty.SceneNode.CreateProp(DropPropID, IsCharacter, false);
				}
			}
		}
		IsDieEvent.Invoke();
	}

    private void Start()
    {
        ResetKey();
		foreach (Transform fObj in transform)
		{
			if (fObj.GetComponent<MnPointCreateMonsterProperty>() == null)
			{
				fObj.gameObject.AddComponent<MnPointCreateMonsterProperty>();
			}
			fObj.GetComponent<MnPointCreateMonsterProperty>().RenewTime = RenewTime;
			fObj.GetComponent<MnPointCreateMonsterProperty>().RenewDistance = RenewDistance;
			fObj.GetComponent<MnPointCreateMonsterProperty>().CreateCount = CreateCount;
			fObj.GetComponent<MnPointCreateMonsterProperty>().IsTargetEvent = IsTargetEvent;
			fObj.GetComponent<MnPointCreateMonsterProperty>().IsDieEvent = IsDieEvent;
			fObj.GetComponent<MnPointCreateMonsterProperty>().IsBehind = IsBehind;
			fObj.GetComponent<MnPointCreateMonsterProperty>().IsTarget = IsTarget;
			fObj.GetComponent<MnPointCreateMonsterProperty>().StartState = StartState;

			fObj.GetComponent<MnPointCreateMonsterProperty>().RandomMovePosRange = RandomMovePosRange;
			fObj.GetComponent<MnPointCreateMonsterProperty>().RandomMoveTimeRange = RandomMoveTimeRange;
		}

		// Unless IgnoreUser is set, the player is an enemy, and scene characters are always added;
		// duplicates are skipped.
		if (!IgnoreUser)
		{
			if (!EnemyTranList.Contains(MnUserControl.UserConNode.transform))
			{
				EnemyTranList.Add(MnUserControl.UserConNode.transform);
			}
		}

		foreach (MnCharacterProperty fNode in MnSceneProperty.SceneNode.CharacterList)
		{
			if ((fNode != null) && !EnemyTranList.Contains(fNode.transform))
			{
				EnemyTranList.Add(fNode.transform);
			}
		}
	}

	bool CanCreate()
	{
		if (IsCount <= 0)
		{
			return false;
		}
		// The spawner counts as in front when its position in the player's local space has a
		// positive z; with IsBehind set, spawning then waits.
		if (IsBehind)
		{
			if (MnUserControl.UserConNode.transform.InverseTransformPoint(transform.position).z > 0)
			{
				return false;
			}
		}
		// A RenewDistance of 0.2 or less turns the distance test off. Otherwise a spawn is refused
		// while the player is within RenewDistance on all three axes; RenewDistance 10 blocks a
		// player 6, 2 and 9 units away.
		if (RenewDistance > 0.2f)
		{
			if (Mathf.Abs(MnUserControl.UserConNode.transform.position.x - transform.position.x) < RenewDistance)
			{
				if (Mathf.Abs(MnUserControl.UserConNode.transform.position.y - transform.position.y) < RenewDistance)
				{
					if (Mathf.Abs(MnUserControl.UserConNode.transform.position.z - transform.position.z) < RenewDistance)
					{
						return false;
					}
				}
			}
			
			if (Vector3.Distance(MnUserControl.UserConNode.transform.position, transform.position) < RenewDistance)
			{
				return false;
			}
		}

		return true;
	}

	void Update()
	{
		if (IsOn)
		{
			// IsCharacter becomes null once the monster object is destroyed, which starts the
			// timer. After CanCreate refuses, the timer restarts from 0, so the next try comes a
			// full RenewTime later.
			if (IsCharacter == null)
			{
				if (TickTime < RenewTime)
				{
					if (IsCount > 0)
					{
						TickTime += Time.unscaledDeltaTime;
					}
				}
				else
				{
					TickTime = 0;
					if (CanCreate())
					{
						StartCoroutine(CreateMonster());
					}
				}
			}
		}
	}
}
