/*
 * While the game is in Play at spawn, calls OnKey on each direct child of MonsterPoint.
 */
using UnityEngine;

public class MnSiteProperty : MonoBehaviour 
{
	public Transform MonsterPoint;

	void Start () 
	{
		if(MnGameManager.GameNode.State == MnGameManager.MnGameState.Play)
		{
			foreach(Transform Item in MonsterPoint)
			{
				Item.GetComponent<MnPointCreateMonsterProperty>().OnKey();
			}
		}
	}
	
	void Update () 
	{
	}
}
