/*
 * Answers a yes/no tutorial prompt. Yes ends the novice step "T10" and closes the prompt; No ends
 * every novice step, equips the weapon "W30" on the player, and closes.
 */
using UnityEngine;

public class MnUI_NextNovice : MonoBehaviour {

    public void OnNextNovice()
    {
        print("是");
        MnNoviceManager.NoviceNode.EndNovice("T10");
        MnUIProperty NowUi = GetComponent<MnUIProperty>();
        if(NowUi!= null)
        {
            NowUi.CloseUI();
        }
        
    }
    public void OffNextNovice()
    {
        print("否");
        MnNoviceManager.NoviceNode.EndAllNovice();
        MnUIProperty NowUi = GetComponent<MnUIProperty>();
        MnUserControl.UserConNode.EquipWeapon("W30");
        if (NowUi != null)
        {
            NowUi.CloseUI();
        }

    }

    // Use this for initialization
    void Start () {
	
	}
	

	void Update () {
	
	}
}
