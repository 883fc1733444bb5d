/*
 * Keeps an NPC's HP, lowers it through two hit entry points and refreshes an HP bar that turns
 * toward the eye raycast node while shown. HP is clamped at 0, and DieEvent fires whenever a hit
 * leaves HP at or below 0, including further hits at 0.
 */
using UnityEngine;

public class MnNpcProperty : MonoBehaviour 
{
	public MnCharacterNode NodeState;
	public UnityEngine.Events.UnityEvent DieEvent;

	public MnUI_MonsterState UiState;

	bool IsShowUi = false;

	void Start()
	{
		SetUIHp();
	}

	public void PAttack(Transform fIsTran, int Demage)
	{
		if (NodeState != null)
		{
			print("Pattack");
			NodeState.Hp -= Demage;
			if (NodeState.Hp <= 0)
			{
				NodeState.Hp = 0;
				DieEvent.Invoke();
			}
		}

		SetUIHp();
	}

	public void PAttackInCharacter()
	{
		if (NodeState != null)
		{
			// Damage equals the Attack value of the player's current weapon.
			NodeState.Hp -= MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode.NodeState.Attack;
			if (NodeState.Hp <= 0)
			{
				NodeState.Hp = 0;
				DieEvent.Invoke();
			}
		}

		SetUIHp();
	}

	/// <summary>
	/// Sets HP directly, without the clamp or DieEvent.
	/// </summary>
	public void SetUIHp(int fN)
	{
		NodeState.Hp = fN;
		SetUIHp();
	}

	public void SetUIHp()
	{
		if (UiState != null)
		{
			UiState.SetHp((1f * NodeState.Hp / NodeState.HpMax));
		}
	}

	public void OpenUi()
	{
		if (UiState != null)
		{
			IsShowUi = true;
			UiState.gameObject.SetActive(true);
		}
	}

	public void CloseUi()
	{
		if (UiState != null)
		{
			IsShowUi = false;
			UiState.gameObject.SetActive(false);
		}
	}

	public void OpenNpc()
	{
		gameObject.SetActive(true);
	}

	public void CloseNpc()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (UiState != null && IsShowUi)
		{
			UiState.transform.forward = MnEyeRaycast.EyeRaycastNode.transform.position - UiState.transform.position;
		}
	}
}
