/*
 * Fills the map-entry panel for one map ID and then starts that map. SetMapState looks the map up,
 * shows its localized name and start task, and locks every difficulty button and the start button.
 * It then unlocks buttons from the player's clearance record through SeleDifficulty, and also from
 * the next-map list, before playing the open animation. SeleDifficulty writes the chosen
 * difficulty into both the game manager and the user state, and moves the selection marker.
 * EnterMap relies on the map node that SetMapState stored.
 */
using UnityEngine;
using System.Collections.Generic;


public class MnUI_MapEnter : MonoBehaviour {
 

    /// <summary>
    /// Set only by SetMapState when the ID is found. While it is null, EnterMap only plays the
    /// close animation.
    /// </summary>
    MnMapNode EnterMapNode;
    public UILabel UiMapName;
    public UILabel UiTaskName;

    public MnUI_SelectionPos IsSelePos;
    public List<MnUIButtonProperty> DifficultySelectBnList;
    public MnUIButtonProperty BnStartGame;
//-------------------------------------------设置传送面板信息----------------------------------------
    public void SetMapState(string fEnterMapID)
    {

        if (MnGameData.DataNode.MapDictionary.ContainsKey(fEnterMapID))
        {
            EnterMapNode = MnGameData.DataNode.MapDictionary[fEnterMapID];

            UiMapName.text = MnUIManager.UiNode.GetLang(EnterMapNode.TypeName);
            UiTaskName.text = MnUIManager.UiNode.GetLang(EnterMapNode.StartTask);

            for (int i = 0; i < DifficultySelectBnList.Count; i++)
            {

                if (DifficultySelectBnList[i] != null)
                {
                    DifficultySelectBnList[i].SetBnState(MnUIButtonProperty.ButtonState.Lock);
                }
               
            }

            BnStartGame.SetBnState(MnUIButtonProperty.ButtonState.Lock);


            //--------------------玩家是否先前通关了--------------------
            if (MnGameData.DataNode.UserState.ClearanceMapStateDictionary.ContainsKey(fEnterMapID))
            {
                // The stored Difficulty is the highest level cleared, so adding 1 asks for the
                // next one; for example, cleared 0 requests 1. SeleDifficulty caps the request.
                int DifficultyN = MnGameData.DataNode.UserState.ClearanceMapStateDictionary[fEnterMapID].Difficulty+1;

                SeleDifficulty(DifficultyN);

                // Here the start button unlocks only for a cleared map; the next-map branch below
                // also unlocks it.
                BnStartGame.UnlockBn();
            }
            else
            {
                SeleDifficulty(0);
            }

            //--------------------- 玩家下一个关卡 --------------------

            if (MnGameData.DataNode.UserState.GetNextMapIDList().Contains(fEnterMapID))
            {
                MnGameData.DataNode.UserState.InDifficulty = 0;
                DifficultySelectBnList[0].UnlockBn();
                DifficultySelectBnList[0].SetBnState(MnUIButtonProperty.ButtonState.Sele);
                BnStartGame.UnlockBn();
            }

            OpenUIEvent();
        }
        else
        {
            Debug.Log("没能读取场景信息---字典里没有");
        }
    }


    /// <summary>
    /// Unlocks buttons 0 to nowJobN, where nowJobN is the cleared difficulty plus 1, capped at 2,
    /// and selects min(fN, nowJobN). Example: cleared Difficulty 0 and fN 2 give nowJobN 1, so
    /// buttons 0 and 1 unlock and index 1 is chosen. With no record for the map, only the game
    /// difficulty is reset to 0.
    /// </summary>
    public void SeleDifficulty(int fN)
    {
        
        if (EnterMapNode != null && MnGameData.DataNode.UserState.ClearanceMapStateDictionary.ContainsKey(EnterMapNode.TypeID))
        {
            int nowJobN = MnGameData.DataNode.UserState.ClearanceMapStateDictionary[EnterMapNode.TypeID].Difficulty + 1;
            // The cap means at most three difficulty buttons (0, 1 and 2) can be unlocked.
            if(nowJobN > 2)
            {
                nowJobN = 2;
            }

            for (int i = 0; i < DifficultySelectBnList.Count; i++)
            {
                if(i <= nowJobN)
                {
                    DifficultySelectBnList[i].UnlockBn();
                }
                else
                {
                    DifficultySelectBnList[i].SetBnState(MnUIButtonProperty.ButtonState.Lock);
                }

            }

            int setN = nowJobN;
            if (fN < nowJobN)
            {
                setN = fN;
            }


            // If the list has no button at setN, only a log is written and neither difficulty
            // value is stored.
            if(setN < DifficultySelectBnList.Count)
            {
                MnGameManager.GameNode.Difficulty = setN;
                MnGameData.DataNode.UserState.InDifficulty = setN;
                DifficultySelectBnList[setN].SetBnState(MnUIButtonProperty.ButtonState.Sele);
            }
            else
            {
                Debug.Log("难度选择超出范围");
            }
        }
        else
        {
            MnGameManager.GameNode.Difficulty =0;

        }


        // The marker index is the game manager's difficulty: setN, 0, or an unchanged value when
        // setN was out of range.
        if (IsSelePos != null)
        {
            print(MnGameManager.GameNode.Difficulty);
            IsSelePos.SetSelectionOne(MnGameManager.GameNode.Difficulty);
        }

    }

    //-------------------------------------------进入地图----------------------------------------
    public void EnterMap () {

        if(EnterMapNode != null)
        {

            // With no weapon equipped, the player gets a node built by MnWeaponNode.CopyNode from
            // the "W30" weapon entry.
            if(MnGameData.DataNode.UserState.UserCharacter.IsWeapon == null)
            {
                MnGameData.DataNode.UserState.UserCharacter.IsWeapon = MnWeaponNode.CopyNode(MnGameData.DataNode.WeaponDictionary["W30"]);
            }

            MnGameManager.GameNode.EnterScene(EnterMapNode.TypeID);
        }
        // The close animation plays whether or not a map was entered.
        CloseUI();
    }

    public void OnBack()
    {
        // Closes through the MnUIProperty on the same object, if there is one, and then plays the
        // local close animation.
        MnUIProperty NowUi = GetComponent<MnUIProperty>();
        if (NowUi != null)
        {
            NowUi.CloseUI();
        }
        CloseUI();
    }

    public void OpenUIEvent()
    {

        // The named clip plays only when the object has an Animation component.
        if (GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().Play("UiLocalOpen");
        }
    }

    public void CloseUI()
    {
        if (GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().Play("UiLocalClose");
        }
    }

}
