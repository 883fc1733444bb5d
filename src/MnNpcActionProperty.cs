/*
 * Indexes the inspector-set ActionList by ID into ActionDictionary in Start; Dictionary.Add throws
 * if two actions share an ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class MnNpcActionProperty : MonoBehaviour
{
	public string IsActionID;

	[HideInInspector]
	public ActionNode IsActionNode;

	public List<ActionNode> ActionList = new List<ActionNode>();

	public Dictionary<string, ActionNode> ActionDictionary = new Dictionary<string, ActionNode>();

	private void Start()
	{
		ActionDictionary = new Dictionary<string, ActionNode>();
		foreach (ActionNode fNode in ActionList)
		{
			ActionDictionary.Add(fNode.ID, fNode);
		}
	}
	
	private void Update()
	{
	}

	public enum ActionType
	{
		See,
		MoveTo,
		Tick
	}

	/// <summary>
	/// Each entry carries a type, a target transform, a numeric value and two UnityEvents,
	/// EnterEvent and OutEvent.
	/// </summary>
	[System.Serializable]
	public class ActionNode
	{
		public string ID;
		public ActionType Type;
		public Transform Target;
		public float fValue;
		public UnityEngine.Events.UnityEvent EnterEvent;
		public UnityEngine.Events.UnityEvent OutEvent;
	}
}
