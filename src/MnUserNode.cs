using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 用户数据
/// </summary>
public class MnUserNode
{
    /// <summary>
    /// 玩家角色
    /// </summary>
    public MnCharacterNode UserCharacter;
    /// <summary>
    /// 任务ID列表
    /// </summary>
    public List<string> TaskIDList;
    /// <summary>
    /// 玩家背包中物品列表
    /// </summary>
    public List<string> BagWeaponList = new List<string>();
    /// <summary>
    /// 用户已经通关的地图
    /// </summary>
    public Dictionary<string, ClearanceMapState> ClearanceMapStateDictionary = new Dictionary<string, ClearanceMapState>();
    /// <summary>
    /// 是否是新玩家
    /// </summary>
    public bool IsNewUser = true;
    /// <summary>
    /// 新手存档ID
    /// </summary>
    public string InNoviceID = "T10";
    /// <summary>
    /// 当前关卡ID
    /// </summary>
    public string InMapID = string.Empty;
    /// <summary>
    /// 人物声效大小
    /// </summary>
    public int SoundCharacter = 75;
    /// <summary>
    /// 背景声效大小
    /// </summary>
    public int SoundBG = 75;
    /// <summary>
    /// 游戏声效大小
    /// </summary>
    public int SoundGame = 75;

    /// <summary>
    /// 当前语言类型
    /// </summary>
    public int LangType = 1;

    /// <summary>
    /// 挑战时间（秒）
    /// </summary>
    public int Battery = 100;
    /// <summary>
    /// 左右线i横屏摇杆
    /// </summary>
    public int MoJingType;
    /// <summary>
    /// 控制类型
    /// </summary>
    public int ControlType;

    /// <summary>
    /// 上一个地图ID
    /// </summary>
    public string LastMapID = string.Empty;
    /// <summary>
    /// 下一个地图列表
    /// </summary>
    public List<string> NextMapIDList = new List<string>();
    /// <summary>
    /// 只给VIP开放地图个数
    /// </summary>
    public int MultipleCound = 0;
    /// <summary>
    /// 进入地图的难度
    /// </summary>
    public int InDifficulty = 0;

    /// <summary>
    /// Returns the cached NextMapIDList when it is non-empty; otherwise it builds a fresh list that
    /// is not stored back into the field.
    /// </summary>
    public List<string> GetNextMapIDList()
    {
        if(NextMapIDList.Count>0)
        {
            return NextMapIDList;
        }
        List<string> tRlt = new List<string>();
        // Each cleared map unlocks the comma-separated IDs in its map entry's OpenSceneID,
        // skipping empty pieces such as the one after a trailing comma.
        foreach(ClearanceMapState bItem in ClearanceMapStateDictionary.Values)
        {
            if (MnGameData.DataNode.MapDictionary.ContainsKey(bItem.TypeID))
            {
                string[] bMapList = MnGameData.DataNode.MapDictionary[bItem.TypeID].OpenSceneID.Split(',');
                foreach(string bMapItem in bMapList)
                {
                    if(bMapItem != string.Empty)
                    {
                        // Already cleared maps are left out, and an ID opened by two cleared maps
                        // is added once.
                        if(!ClearanceMapStateDictionary.ContainsKey(bMapItem) && !tRlt.Contains(bMapItem))
                        {
                            tRlt.Add(bMapItem);
                        }                        
                    }
                }               
            }
        }
        // With no cleared maps at all the list would be empty, so the first stage is offered as
        // the start.
        if(ClearanceMapStateDictionary.Count == 0 )
        {
            tRlt.Add("S01_01");
        }
        return tRlt;
    }
    /// <summary>
    /// An uncleared or unknown map ID scores 0.
    /// </summary>
    public int GetScore(string fID)
    {
        if(ClearanceMapStateDictionary.ContainsKey(fID))
        {
            return ClearanceMapStateDictionary[fID].Score;
        }
        return 0;
    }
    public class ClearanceMapState
    {
        public string TypeID = string.Empty;
        public int Difficulty = 0;
        public int Score = 0;
    }
}
