/*
 * Per-collider flags plus look-enter, attack and look-out UnityEvents that other scripts invoke.
 */
using UnityEngine;
using UnityEngine.Events;

public class MnAttackCollProperty : MonoBehaviour 
{
	public bool IsCharacter = true;
	public bool IsButton = false;
	public float ButtonDis = 2.5f;
	public UnityEvent LookEnterEvent;
	public UnityEvent AttackEvent;
	public UnityEvent LookOutEvent;
}
