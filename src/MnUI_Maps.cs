/*
 * Drives the map-selection screen: page 0 in MapsLacalNodeList is the chapter page, and higher
 * indexes are map pages. OpenMaps refreshes lock states, closes every page, opens the requested
 * one and records a map page in InOpenUiN, which OpenUIEvent and BackMaps read to reopen. Map
 * buttons are found through IsMapBnNodeDictionary, which Start builds from the inspector list, so
 * SetIsMap needs Start to have run. MapEnterReady opens the "UI_MapEnter" panel and hands it the
 * chosen map ID.
 */
using UnityEngine;
using System.Collections.Generic;


public class MnUI_Maps : MonoBehaviour {

  

  

    public MnNpcMapsMain NpcMapsNode;



    public List<MnUILocalProperty> MapsLacalNodeList;
    /// <summary>
    /// OpenMaps clears this list before adding to it, so through OpenMaps it holds at most one
    /// entry: the last map page opened.
    /// </summary>
    public List<int> InOpenUiN = new List<int>();


    public MnUI_SelectionPos IsMapTran;

    public List<MnUIButtonProperty> IsChapterBnNodeList;

    
    /// <summary>
    /// Inspector pairs of map ID and button, copied into IsMapBnNodeDictionary in Start.
    /// </summary>
    public List<MapBnNode> IsMapBnNodeList;
    [System.Serializable]
    public class MapBnNode
    {
        public string MapID;
        public MnUIButtonProperty BnNode;
    }

    public Dictionary<string, MnUIButtonProperty> IsMapBnNodeDictionary = new Dictionary<string, MnUIButtonProperty>();



    public void OpenMaps(int fN)
    {

        // Index 0 refreshes the chapter buttons; any other index refreshes the map buttons.
        if(fN == 0)
        {
            SetIsChapter();
        }
        else
        {
            SetIsMap();
        }


        InOpenUiN.Clear();
        for (int i =0; i< MapsLacalNodeList.Count;i++)
        {
            if(MapsLacalNodeList[i] != null)
            {
                MapsLacalNodeList[i].CloseLocalUI();
            }
        }

        // An index outside the list leaves every page closed and InOpenUiN empty.
        if (fN < MapsLacalNodeList.Count && MapsLacalNodeList[fN] != null)
        {
            MnUILocalProperty uiNode = MapsLacalNodeList[fN];
            if (uiNode != null)
            {
                uiNode.OpenLocalUi();
            }

            if (fN > 0)
            {
                InOpenUiN.Add(fN);
                // Opening any map page ends the novice step "T61".
                MnNoviceManager.NoviceNode.EndNovice("T61");
            }
        }
        

    }

    /// <summary>
    /// Reopens the remembered map page, or the chapter page when nothing is recorded.
    /// </summary>
    public void OpenUIEvent()
    {
        if(InOpenUiN.Count == 0)
        {
            OpenMaps(0);
        }
        else if (InOpenUiN.Count == 1)
        {
            OpenMaps(InOpenUiN[0]);
        }
        else if (InOpenUiN.Count == 2)
        {
            OpenMaps(InOpenUiN[1]);
        }

    }
    /// <summary>
    /// Closes every non-null page. CloseAllLocalUI below closes only pages whose object is active.
    /// </summary>
    public void CloseUI()
    {
        for (int i = 0; i < MapsLacalNodeList.Count; i++)
        {
            if (MapsLacalNodeList[i] != null)
            {
                MapsLacalNodeList[i].CloseLocalUI();
            }
        }
    }

    public void CloseAllLocalUI () {

        for (int i =0; i< MapsLacalNodeList.Count; i++)
        {
            if (MapsLacalNodeList[i] != null && MapsLacalNodeList[i].gameObject.activeSelf)
            {
                MapsLacalNodeList[i].CloseLocalUI();
            }
        }
    }


    /// <summary>
    /// From a map page, returns to the chapter page; OpenMaps(0) then clears the record. With
    /// nothing recorded, it does nothing.
    /// </summary>
    public void BackMaps()
    {
        if (InOpenUiN.Count == 0)
        {
        }
        else if (InOpenUiN.Count == 1)
        {
            OpenMaps(0);
        }
        else if (InOpenUiN.Count == 2)
        {
            OpenMaps(InOpenUiN[1]);
        }
    }

    public void MapEnterReady(string fID)
    {
        // Runs only for a known map ID and when NpcMapsNode is assigned.
        if (MnGameData.DataNode.MapDictionary.ContainsKey(fID) && NpcMapsNode!=null)
        {
            MnUIProperty EnterUiNode = MnUIManager.UiNode.OpenUI("UI_MapEnter");
            if (EnterUiNode != null)
            {
                MnUI_MapEnter MyEnterUiNode = EnterUiNode.GetComponent<MnUI_MapEnter>();
                if (MyEnterUiNode != null)
                {
                    MyEnterUiNode.SetMapState(fID);
                    // Handing a map to the entry panel ends the novice step "T62".
                    MnNoviceManager.NoviceNode.EndNovice("T62");
                }
            }
        }
    }


    /// <summary>
    /// Locks every chapter button, unlocks the first, and unlocks the second once "S01_09" is in
    /// the clearance records. The marker lands on the highest chapter unlocked. Buttons 0 and 1
    /// must exist.
    /// </summary>
    public void SetIsChapter()
    {


        foreach (var BnNode in IsChapterBnNodeList)
        {
            if (BnNode != null)
            {
                BnNode.SetBnState(MnUIButtonProperty.ButtonState.Lock);
            }
        }

        //解锁章章节
        IsChapterBnNodeList[0].UnlockBn();
        Transform SetTran = IsChapterBnNodeList[0].transform;

        //解锁
        if (MnGameData.DataNode.UserState.ClearanceMapStateDictionary.ContainsKey("S01_09"))
        {
            IsChapterBnNodeList[1].UnlockBn();
            SetTran = IsChapterBnNodeList[1].transform;
        }

        if(IsMapTran!= null)
        {
            IsMapTran.SetSelectionOne(SetTran);
        }



    }


    public void SetIsMap()
    {
        foreach (var BnNode in IsMapBnNodeDictionary.Values)
        {
            if (BnNode != null)
            {
                BnNode.SetBnState(MnUIButtonProperty.ButtonState.Lock);
            }
        }

        // Unlocks the button of each cleared map. IDs with no button are skipped because
        // GetMapBnInID returns null for them.
        foreach(MnUserNode.ClearanceMapState boll in MnGameData.DataNode.UserState.ClearanceMapStateDictionary.Values)
        {
            MnUIButtonProperty BnNode = GetMapBnInID(boll.TypeID);

            if (BnNode != null)
            {
                BnNode.UnlockBn();
            }
        }

        //新地图解锁
        List<string> NewIDList = MnGameData.DataNode.UserState.GetNextMapIDList();
        if(NewIDList.Count>0)
        {
            foreach(string s in NewIDList)
            {
                SetNewMapState(s);
            }
        }


    }


    /// <summary>
    /// Marks a next map's button as New and unlocks it. The marker moves only for a map whose
    /// MapNumber is 0; if several such maps exist, the last one in the list keeps it.
    /// </summary>
    void SetNewMapState (string s)
    {
        MnUIButtonProperty BnNode = GetMapBnInID(s);
        if (BnNode != null)
        {
            BnNode.SetBnShowState(MnUIButtonProperty.ButtonShowState.New);
            BnNode.UnlockBn();

            if (MnGameData.DataNode.MapDictionary.ContainsKey(s))
            {
                int MapN = MnGameData.DataNode.MapDictionary[s].MapNumber;
                if (MapN == 0)
                {
                    if (IsMapTran != null)
                    {
                        IsMapTran.SetSelectionOne(BnNode.transform);
                    }
                }
            }


        
        }
    }

 


    public MnUIButtonProperty GetMapBnInID(string fID)
    {
        if (IsMapBnNodeDictionary.ContainsKey(fID))
        {
            return IsMapBnNodeDictionary[fID];
        }
        return null;
    }


	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each MapID in IsMapBnNodeList must be unique.
	/// </summary>
	void Start () {
        IsMapBnNodeDictionary = new Dictionary<string, MnUIButtonProperty>();
        foreach (var NowBn in IsMapBnNodeList)
        {
            IsMapBnNodeDictionary.Add(NowBn.MapID, NowBn.BnNode);
        }
    }
}
