/*
 * Runs the pause menu. Its main page is UiMainObjList[0], and pages 1 to 4 set glass type, sound,
 * control type and language. OpenLocalUiList is a back stack of opened pages: OnBack pops the top
 * page and reopens the one below it or the main page, and closes the menu when the stack is empty.
 * Opening fades BGMask to 1 over 0.5 s and closing fades it back to 0. Each setting is written
 * both to its manager and to UserState, and the marker on MnUIProperty.SelePosNode moves to that
 * group's point.
 */
using UnityEngine;
using System.Collections.Generic;


public class MnUI_Pause : MonoBehaviour {

    public MnUI_Mask BGMask;
    public List<GameObject> UiMainObjList;

    /// <summary>
    /// Back stack of pages other than the main one. A page appears in it at most once.
    /// </summary>
    public List<GameObject> OpenLocalUiList = new List<GameObject>();


    public void OnBack()
    {
        if(OpenLocalUiList.Count > 0)
        {
            // The most recently opened page is the top of the stack.
            GameObject OpenUi = OpenLocalUiList[OpenLocalUiList.Count - 1];
            if (OpenUi != null)
            {
                OpenUi.SetActive(false);
                OpenLocalUiList.Remove(OpenUi);
                if(OpenLocalUiList.Count > 0)
                {
                    // The GameObject overload does not close other pages; only the popped page was
                    // deactivated above.
                    OpenLocalUi(OpenLocalUiList[OpenLocalUiList.Count - 1]);
                }
                else
                {
                    // The int overload closes every page first, then opens the main page, which
                    // also saves user data.
                    OpenLocalUi(0);
                }
                
            }
        }
        else
        {
            CloseUI();
        }
    }

    public void OutScene()
    {
        CloseUI();
        MnGameManager.GameNode.BackScene();
    }

    public void CloseAllLocalUI () {
        for (int i = 0; i < UiMainObjList.Count; i++)
        {
            if (UiMainObjList[i] != null)
            {
                CloseLocalUI(UiMainObjList[i]);
            }
        }


    }

    /// <summary>
    /// Fades out, closes the pages, clears the stack and reactivates the main page object, so the
    /// next opening starts from it. It then closes through MnUIProperty.
    /// </summary>
    public void CloseUI()
    {
        BGMask.StartSetColorMask(0.0f, 0.5f);
        CloseAllLocalUI();
        OpenLocalUiList.Clear();
        UiMainObjList[0].SetActive(true);
        GetComponent<MnUIProperty>().CloseUI();

        
    }

    public void CloseLocalUI(GameObject fO)
    {
        MnUILocalProperty LocalNode = fO.GetComponent<MnUILocalProperty>();
        if(LocalNode!= null)
        {
            LocalNode.CloseLocalUI();
        }
    }

    public void OpenUiStart()
    {
        // Dynamic UI state 1 is used when no map is set or the map is "S00"; any other map uses
        // state 0.
        if(MnGameData.DataNode.UserState.InMapID == string.Empty || MnGameData.DataNode.UserState.InMapID == "S00")
        {
            GetComponent<MnUIProperty>().SetDynamicUIStateN(1);
        }
        else
        {
            GetComponent<MnUIProperty>().SetDynamicUIStateN(0);
        }
        

        for (int i = 1; i < UiMainObjList.Count; i++)
        {
            if (UiMainObjList[i] != null)
            {
                UiMainObjList[i].gameObject.SetActive(false);
            }
        }
        OpenLocalUi(0);
        BGMask.StartSetColorMask(1.0f, 0.5f);
    }

    public void OpenLocalUi(int fN)
    {
        CloseAllLocalUI();
        if (fN < UiMainObjList.Count)
        {
            GameObject UiNode = UiMainObjList[fN];
            OpenLocalUi(UiNode);

        }
        
    }

    public void OpenLocalUi(GameObject fO)
    {
        MnUILocalProperty LocalNode = fO.GetComponent<MnUILocalProperty>();
        if (LocalNode != null)
        {
            LocalNode.OpenLocalUi();
        }

        // Only pages other than the main one are stacked, and the Contains check stops a reopened
        // page from being added again.
        if (fO != UiMainObjList[0] && !OpenLocalUiList.Contains(fO))
        {
            OpenLocalUiList.Add(fO);
        }

        if(fO == UiMainObjList[0])
        {
            // Opening the main page saves user data, so returning from a settings page keeps its
            // changes.
            MnGameData.DataNode.SaveUserData();
        }

        if (fO == UiMainObjList[1])
        {
            SetMoJingType(MnGameData.DataNode.UserState.MoJingType);
        }

        if (fO == UiMainObjList[2])
        {
            // Stored volumes run from 0 to 100 and map onto a 0 to 1 fill; for example, 75 becomes
            // 0.75.
            SoundLineC.fillAmount = 0.01f * MnGameData.DataNode.UserState.SoundCharacter;

            SoundLineB.fillAmount = 0.01f * MnGameData.DataNode.UserState.SoundBG;

            SoundLineG.fillAmount = 0.01f * MnGameData.DataNode.UserState.SoundGame;

        }
        if (fO == UiMainObjList[3])
        {
            // Control types map to marker points starting at 5 (type 1 goes to point 6); languages
            // start at point 7.
            GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(MnGameData.DataNode.UserState.ControlType + 5);
        }

        if (fO == UiMainObjList[4])
        {
            GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(MnGameData.DataNode.UserState.LangType + 7);
        }
    }


    public void SetMoJingType(int fN)
    {
        MnGameManager.GameNode.ChangeGlass(fN);
        MnGameData.DataNode.UserState.MoJingType = fN;

        // Glass types 0 to 3 map to marker points 1 to 4, and type 4 maps to point 9. Any other
        // value still reaches ChangeGlass and MoJingType but leaves the marker where it was.
        switch (fN)
        {
            case 0:
                GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(1);
                break;
            case 1:
                GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(2);
                break;
            case 2:
                GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(3);
                break;
            case 3:
                GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(4);
                break;
            case 4:
                GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(9);
                break;


        }
    }


    public void SetControlType(int fN)
    {
        MnInputManager.MnInputNode.ContorlType = (MnInputManager.MnContorlType)fN;
        MnGameData.DataNode.UserState.ControlType = fN;
        GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(MnGameData.DataNode.UserState.ControlType + 5);
    }


    public UISprite SoundLineC;
    public void AddSoundCharacter (int fN)
    {
        // Adds fN to the stored volume and clamps the result to 0–100. Example: 95 + 10 becomes
        // 100 and a fill of 1.0. The clamped value is passed to the sound manager; the two methods
        // below work the same way.
        int Value = MnGameData.DataNode.UserState.SoundCharacter + fN;
        if(Value > 100)
        {
            Value = 100;
        }
        else if(Value < 0)
        {
            Value = 0;
        }

        MnSoundManage.SoundManageNode.SetSoundVolumeC(Value);
      

        SoundLineC.fillAmount = 0.01f*Value;
    }


    public UISprite SoundLineB;
    public void AddSoundBG(int fN)
    {
        int Value = MnGameData.DataNode.UserState.SoundBG + fN;
        if (Value > 100)
        {
            Value = 100;
        }
        else if (Value < 0)
        {
            Value = 0;
        }

        MnSoundManage.SoundManageNode.SetSoundVolumeB(Value);


        SoundLineB.fillAmount = 0.01f * Value;
    }

    public UISprite SoundLineG;
    public void AddSoundGame(int fN)
    {
        int Value = MnGameData.DataNode.UserState.SoundGame + fN;
        if (Value > 100)
        {
            Value = 100;
        }
        else if (Value < 0)
        {
            Value = 0;
        }

        MnSoundManage.SoundManageNode.SetSoundVolumeG(Value);

        SoundLineG.fillAmount = 0.01f * Value;
    }

    public void SeleLang(int fN)
    {
        // The int is cast to MnUIManager.MnLangType, so it must match that enum's values.
        MnUI_LangProperty.SetAllLang((MnUIManager.MnLangType)fN);

        MnGameData.DataNode.UserState.LangType = fN;
        GetComponent<MnUIProperty>().SelePosNode.SetSelectionOne(MnGameData.DataNode.UserState.LangType + 7);
    }

}
