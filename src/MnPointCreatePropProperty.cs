/*
 * Spawns props at a point on a timer. While the point is on and holds no prop, Update counts
 * unscaled time, and at RenewTime it asks CanCreate, which needs count left and, when set, the
 * player facing away and farther than RenewDistance. The CreateProp coroutine then asks the scene
 * singleton for a prop and keeps it in IsProp, so nothing new is tried until that object is gone.
 * Start copies timing, distance, count and facing settings to each direct child, adding the
 * component where missing, and OnKey switches those children on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class MnPointCreatePropProperty : MonoBehaviour
{
	public string ID;//要创建的道具ID
	public Transform IsProp;//已创建的道具
	public bool IsOn = true;//是否可激活
	public bool IsBehind = true;//如果在玩家的前方则不可创建道具

	float TickTime;//计时
	public float RenewTime;//创建间隔时间
	public float RenewDistance;//离玩家多远则开始创建

	public int CreateCount;
	int IsCount;

	#region 事件
	public void OnKey ()
	{
		IsOn = true;
		foreach (Transform T in transform) {
			MnPointCreatePropProperty Node = T.GetComponent<MnPointCreatePropProperty> ();
			if (Node != null) {
				Node.IsOn = IsOn;
			}
		}
	}

	public void OffKey ()
	{
		IsOn = false;
	}

	public void ResetKey ()
	{
		OffKey ();
		// Setting the timer to RenewTime makes the point try on its first active frame after being
		// switched back on.
		TickTime = RenewTime;
		IsCount = CreateCount;
	}
	#endregion


	IEnumerator CreateProp ()
	{
		// Creation waits one frame; IsOn is cleared meanwhile so Update starts no second
		// coroutine. A point switched off during that frame creates nothing and stays off.
		yield return 0;
		if (!IsOn) {
			yield break;
		}
		IsOn = false;
		if (IsProp == null) {
			GameObject NewProp = MnSceneProperty.SceneNode.CreateProp (this);
			if (NewProp != null) {
				IsProp = NewProp.transform;
			}
			// The count drops on each attempt made while IsProp was empty, whether or not an
			// object came back.
			IsCount--;
		}
		IsOn = true;
	}

	void Start ()
	{
		TickTime = RenewTime;
		IsCount = CreateCount;
		foreach (Transform T in transform) {
			if (T.GetComponent<MnPointCreatePropProperty> () == null) {
				T.gameObject.AddComponent<MnPointCreatePropProperty> ();
			}
			T.GetComponent<MnPointCreatePropProperty> ().RenewTime = RenewTime;
			T.GetComponent<MnPointCreatePropProperty> ().RenewDistance = RenewDistance;
			T.GetComponent<MnPointCreatePropProperty> ().CreateCount = CreateCount;
			T.GetComponent<MnPointCreatePropProperty> ().IsBehind = IsBehind;
		}
	}

	bool CanCreate ()
	{
		if (IsCount <= 0) {
			return false;
		}
		if (IsBehind) {
			// A positive local z means the point lies ahead of the player, so with IsBehind set it
			// is refused.
			if (MnUserControl.UserConNode.transform.InverseTransformPoint (transform.position).z > 0.0f) {
				return false;
			}
		}
		// A RenewDistance of 0.2 or less turns the distance check off.
		if (RenewDistance > 0.2f) {
			if (Vector3.Distance (MnUserControl.UserConNode.transform.position, transform.position) < RenewDistance) {
				return false;
			}
		}
		return true;
	}

	void Update ()
	{
		if (IsOn && IsProp == null) {
			if (TickTime < RenewTime) {
				//计时
				if (IsCount > 0) {
					TickTime += Time.unscaledDeltaTime;
				}
			} else {
				// The timer restarts whether or not creation is allowed, so a refused point waits
				// a full RenewTime before trying again.
				TickTime = 0.0f;
				if (CanCreate ()) {
					StartCoroutine (CreateProp ());
				}
			}
		}
	}

}
