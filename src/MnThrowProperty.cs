/*
 * Moves a projectile toward a followed Target or a stored raycast point, then applies the stored
 * hit: a mark on WallColl surfaces, AttackEvent on AttackColl colliders. It is destroyed after 6
 * seconds regardless.
 */
using UnityEngine;

public class MnThrowProperty : MonoBehaviour 
{
	/// <summary>
	/// 移动速度
	/// </summary>
	public float Speed = 12;
	/// <summary>
	/// 增加的速度
	/// </summary>
	public Vector3 AddVelocity;
	/// <summary>
	/// 实体
	/// </summary>
	public Transform IsCharacter;
	/// <summary>
	/// 目标
	/// </summary>
	public Transform Target;
	private Vector3 TargetPos;
	public int Damage;
	/// <summary>
	/// 目标射线
	/// </summary>
	public RaycastHit TargetHit;
	public GameObject AmmoMarkObj;
	
	void Start () 
	{
		Destroy(gameObject, 6);
	}
	
	void IsCollisionEnter(RaycastHit fTargetHit)
	{
		if(fTargetHit.transform != null)
		{
			if(fTargetHit.transform.CompareTag("WallColl"))
			{
				Vector3 MarkPos=fTargetHit.point;
				Quaternion MarkRot = Quaternion.LookRotation(-fTargetHit.normal);
				GameObject AmmoMark = Instantiate(AmmoMarkObj, MarkPos, MarkRot) as GameObject;
				Destroy(AmmoMark, 3);
			}
			
			if(fTargetHit.transform.CompareTag("AttackColl"))
			{
				fTargetHit.transform.GetComponent<MnAttackCollProperty>().AttackEvent.Invoke();
			}
		}
		
		Destroy(gameObject);
	}

	void Update () 
	{
		//没有目标，朝目标发射
		if(Target != null)
		{
			TargetPos = Target.position;
		}
		else
		{
			TargetPos = TargetHit.point;
		}
		
		// Arrival means the remaining distance fits in one frame's step; speed 12 at 0.02 s gives
		// 0.24. Even when following Target, the effect uses TargetHit.
		if(Vector3.Distance(TargetPos, transform.position) > Speed * Time.unscaledDeltaTime)
		{
			transform.forward = TargetPos - transform.position;
			transform.Translate((Vector3.forward * Speed + AddVelocity) * Time.unscaledDeltaTime);
		}
		else
		{
			IsCollisionEnter(TargetHit);
		}
	}
}
