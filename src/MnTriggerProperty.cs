/*
 * Turns trigger contacts into configured events: on entry a set TaskID adds a task count for this
 * transform, and each TriggerEvent whose Name matches the other object's tag runs EnterAction, or
 * ExitAction on exit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class MnTriggerProperty : MonoBehaviour
{
	public string TaskID;
	public List<TriggerEvent> TriggerEventList;
	public bool TriggerOn;
	public Transform EnterTran;
	public Transform ExitTran;

	[System.Serializable]
	public class TriggerEvent
	{
		public string Name;
		public UnityEvent EnterAction;
		public UnityEvent ExitAction;
	}

	void OnTriggerEnter (Collider Trigger)
	{
		// The task count is added on every entry, whatever the entering object's tag.
		if (TaskID != string.Empty && TaskID != null) {
			MnTaskManager.UserTaskNode.AddTaskCount (transform);
		}
		foreach (TriggerEvent tE in TriggerEventList) {
			if (Trigger.gameObject.CompareTag (tE.Name)) {
				// EnterTran holds the entering object only while EnterAction runs, so listeners
				// can read it, and is cleared afterwards.
				EnterTran = Trigger.transform;
				tE.EnterAction.Invoke ();
				EnterTran = null;
			}
		}
	}

	void OnTriggerExit (Collider Trigger)
	{
		foreach (TriggerEvent tE in TriggerEventList) {
			if (Trigger.gameObject.CompareTag (tE.Name)) {
				tE.ExitAction.Invoke ();
				// ExitTran is set after ExitAction has run and is kept until the next exit.
				ExitTran = Trigger.transform;
			}
		}
	}

	public void OpenTrigger ()
	{
		gameObject.GetComponent<Collider> ().enabled = true;
	}

	public void CloseTrigger ()
	{
		gameObject.GetComponent<Collider> ().enabled = false;
	}
}
