/*
 * Loads the game's static tables from XML resources into dictionaries keyed by ID. It also indexes
 * the prefab, sound and audio lists held by MnPrefabManage.PrefabNode by name or ID. It then
 * builds the player's settings and progress from an XML default, overlaid with any values saved in
 * PlayerPrefs. LoadData fills every table and then the prefab dictionaries; LoadUserData must run
 * after it, because the user's weapon is looked up in WeaponDictionary. The Save methods write
 * settings back to PlayerPrefs using the encodings the loader decodes, such as the +1 offset on
 * language and volume and the semicolon-separated cleared-map string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
/// <summary>
/// 读取游戏配置
/// </summary>
public class MnGameData
{
    #region 数据对象
    /// <summary>
    /// 单例对象
    /// </summary>
    static public MnGameData DataNode = null;
    /// <summary>
    /// Stays null until assigned from outside; ParseXMLUser returns it unchanged when it is already
    /// set, and the Save methods read their values from it.
    /// </summary>
    public MnUserNode UserState = null;
    /// <summary>
    /// Table dictionaries keyed by TypeID; each ParseXML method replaces its dictionary with a new
    /// one, and within one file the first row with a given TypeID is kept while later duplicates
    /// are dropped.
    /// </summary>
    public Dictionary<string, MnMonsterNode> MonsterDictionary = new Dictionary<string, MnMonsterNode>();
    public Dictionary<string, MnWeaponNode> WeaponDictionary = new Dictionary<string, MnWeaponNode>();
    public Dictionary<string, MnPropNode> PropDictionary = new Dictionary<string, MnPropNode>();
    public Dictionary<string, MnMapNode> MapDictionary = new Dictionary<string, MnMapNode>();
    public Dictionary<string, MnTaskNode> TaskDictionary = new Dictionary<string, MnTaskNode>();
    public Dictionary<string, MnNoviceNode> NoviceDictionary = new Dictionary<string, MnNoviceNode>();
    public Dictionary<string, MnLangNode> LangDictionary = new Dictionary<string, MnLangNode>();

    #endregion

    #region Prefab对象
    
    /// <summary>
    /// These lookups stay null until LoadPrefabDictionary runs with MnPrefabManage.PrefabNode set;
    /// when PrefabNode is null they keep whatever value they had before.
    /// </summary>
    public Dictionary<string, GameObject> PrefabMonsterDictionary = null;
    public Dictionary<string, GameObject> PrefabUiDictionary = null;
    public Dictionary<string, GameObject> PrefabWeaponDictionary = null;
    public Dictionary<string, GameObject> PrefabPropDictionary = null;
    public Dictionary<string, GameObject> PrefabEffectDictionary = null;
    public Dictionary<string, MnPrefabManage.WeaponSound> WeaponSoundDictionary = null;
    public Dictionary<string, MnPrefabManage.MonsterSound> MonsterSoundDictionary = null;
    public Dictionary<string, AudioClip> BGSoundDictionary = null;
    public Dictionary<string, AudioClip> FGSoundDictionary = null;
    /// <summary>
    /// Each list is indexed by the asset's name, skipping null slots. Unlike the XML parsers this
    /// uses Add without a ContainsKey check, so two assets with the same name in one list throw
    /// ArgumentException and the remaining dictionaries are not built.
    /// </summary>
    public void LoadPrefabDictionary()
    {
        if (MnPrefabManage.PrefabNode != null)
        {
            this.PrefabMonsterDictionary = new Dictionary<string, GameObject>();
            foreach (GameObject bItem in MnPrefabManage.PrefabNode.MonsterList)
            {
                if(bItem!=null)
                {
                    this.PrefabMonsterDictionary.Add(bItem.name, bItem);
                }                
            }
            this.PrefabUiDictionary = new Dictionary<string, GameObject>();
            foreach (GameObject bItem in MnPrefabManage.PrefabNode.UiList)
            {
                if (bItem != null)
                {
                    this.PrefabUiDictionary.Add(bItem.name, bItem);
                }
            }
            this.PrefabWeaponDictionary = new Dictionary<string, GameObject>();
            foreach (GameObject bItem in MnPrefabManage.PrefabNode.WeaponList)
            {
                if (bItem != null)
                {
                    this.PrefabWeaponDictionary.Add(bItem.name, bItem);
                }
            }
            this.PrefabPropDictionary = new Dictionary<string, GameObject>();
            foreach (GameObject bItem in MnPrefabManage.PrefabNode.PropList)
            {
                if (bItem != null)
                {
                    this.PrefabPropDictionary.Add(bItem.name, bItem);
                }
            }
            this.PrefabEffectDictionary = new Dictionary<string, GameObject>();
            foreach (GameObject bItem in MnPrefabManage.PrefabNode.EffectList)
            {
                if (bItem != null)
                {
                    this.PrefabEffectDictionary.Add(bItem.name, bItem);
                }
            }

            // Sound entries are keyed by their ID field rather than by a Unity object name.
            this.WeaponSoundDictionary = new Dictionary<string, MnPrefabManage.WeaponSound>();
            foreach (MnPrefabManage.WeaponSound bItem in MnPrefabManage.PrefabNode.WeaponSoundList)
            {
                if (bItem != null)
                {
                    this.WeaponSoundDictionary.Add(bItem.ID, bItem);
                }
            }
            this.MonsterSoundDictionary = new Dictionary<string, MnPrefabManage.MonsterSound>();
            foreach (MnPrefabManage.MonsterSound bItem in MnPrefabManage.PrefabNode.MonsterSoundList)
            {
                if (bItem != null)
                {
                    this.MonsterSoundDictionary.Add(bItem.ID, bItem);
                }
            }
            this.BGSoundDictionary = new Dictionary<string, AudioClip>();
            foreach (AudioClip bItem in MnPrefabManage.PrefabNode.BGSoundList)
            {
                if (bItem != null)
                {
                    this.BGSoundDictionary.Add(bItem.name, bItem);
                }
            }
            this.FGSoundDictionary = new Dictionary<string, AudioClip>();
            foreach (AudioClip bItem in MnPrefabManage.PrefabNode.FGSoundList)
            {
                if (bItem != null)
                {
                    this.FGSoundDictionary.Add(bItem.name, bItem);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Loads Data/&lt;fileName&gt; from Resources, parses it, and returns the children of the root
    /// element, whose tag must equal fileName. For "WeaponData" the path is "Data/WeaponData.xml"
    /// and the Split drops the extension, since Resources.Load takes paths without one.
    /// </summary>
    private XmlNodeList GetXML(string fileName)
    {
        string bPath = "Data/" + fileName + ".xml";
        string bText = Resources.Load(bPath.Split('.')[0]).ToString();
        XmlDocument bXmlDoc = new XmlDocument();
        // With no resolver, DTDs and external entities referenced by the data are not fetched.
        bXmlDoc.XmlResolver = null;
        bXmlDoc.LoadXml(bText);
        return bXmlDoc.SelectSingleNode(fileName).ChildNodes;
    }

    /// <summary>
    /// Only an empty string or "0" give false; any other text, including "false", gives true.
    /// GetAttribute returns empty for a missing attribute, so a missing flag is false.
    /// </summary>
    private bool ToBool(string fT)
    {
        if (fT == string.Empty || fT == "0")
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Empty text, as from a missing attribute, gives 0; other text goes to int.Parse, which throws
    /// FormatException on non-numeric input.
    /// </summary>
    private int ToInt(string fT)
    {
        if (fT != string.Empty)
        {
            return int.Parse(fT);
        }
        return 0;
    }
    /// <summary>
    /// Same rule as ToInt for floats: empty gives 0, anything else is parsed by float.Parse.
    /// </summary>
    private float ToFloat(string fT)
    {
        if (fT != string.Empty)
        {
            return float.Parse(fT);
        }
        return 0;
    }
    /// <summary>
    /// Builds one MnWeaponNode per child of WeaponData from same-named attributes; a missing
    /// numeric attribute becomes 0 and a missing AmmoInfinite becomes false, replacing the class
    /// defaults such as Rank 1 or AmmoInfinite true.
    /// </summary>
    private void ParseXMLWeapon()
    {
       this. WeaponDictionary = new Dictionary<string, MnWeaponNode>();       
        XmlNodeList tWeaponNodeList = GetXML("WeaponData");
        // The foreach casts each child to XmlElement, so the root may hold only elements; a
        // comment or text node there throws InvalidCastException.
        foreach (XmlElement bItem in tWeaponNodeList)
        {
            MnWeaponNode tWeaponNode = new MnWeaponNode();
            tWeaponNode.TypeID = bItem.GetAttribute("TypeID");
            tWeaponNode.TypeName = bItem.GetAttribute("TypeName");

            tWeaponNode.Icon = bItem.GetAttribute("Icon");
            tWeaponNode.ModelID = bItem.GetAttribute("ModelID");
            tWeaponNode.Rank = ToInt(bItem.GetAttribute("Rank"));
            tWeaponNode.AmmoID = bItem.GetAttribute("AmmoID");
            tWeaponNode.Attack = ToInt(bItem.GetAttribute("Attack"));
            tWeaponNode.AmmoInfinite = ToBool(bItem.GetAttribute("AmmoInfinite"));
            tWeaponNode.Accuracy = ToInt(bItem.GetAttribute("Accuracy"));
            tWeaponNode.AttackCount = ToInt(bItem.GetAttribute("AttackCount"));
            tWeaponNode.ThroughCount = ToInt(bItem.GetAttribute("ThroughCount"));

            // AmmoAllCount and AmmoOnceCount are not read here; CopyNode fills them from the maxima.
            tWeaponNode.AmmoAllCountMax = ToInt(bItem.GetAttribute("AmmoAllCountMax"));
            tWeaponNode.AmmoOnceCountMax = ToInt(bItem.GetAttribute("AmmoOnceCountMax"));
            tWeaponNode.AttackSpeed = ToFloat(bItem.GetAttribute("AttackSpeed"));
            tWeaponNode.ReloadTime = ToFloat(bItem.GetAttribute("ReloadTime"));
            if (!this.WeaponDictionary.ContainsKey(tWeaponNode.TypeID))
            {
                this.WeaponDictionary.Add(tWeaponNode.TypeID, tWeaponNode);
            }
        }
    }
    private void ParseXMLProp()
    {
        this.PropDictionary = new Dictionary<string, MnPropNode>();       
        XmlNodeList tPropNodeList = GetXML("PropData");
        foreach (XmlElement bItem in tPropNodeList)
        {
            MnPropNode tPropNode = new MnPropNode();
            tPropNode.TypeID = bItem.GetAttribute("TypeID");
            tPropNode.TypeName = bItem.GetAttribute("TypeName");

            tPropNode.ModelID = bItem.GetAttribute("ModelID");
            tPropNode.OnType = bItem.GetAttribute("OnType");
            tPropNode.OnID = bItem.GetAttribute("OnID");
            tPropNode.OnCount = ToInt(bItem.GetAttribute("OnCount"));
            if (!this.PropDictionary.ContainsKey(tPropNode.TypeID))
            {
                this.PropDictionary.Add(tPropNode.TypeID, tPropNode);
            }
        }       
    }
    private void ParseXMLMap()
    {
        this.MapDictionary = new Dictionary<string, MnMapNode>();
        XmlNodeList tMapNodeList = GetXML("MapData");
        foreach (XmlElement bItem in tMapNodeList)
        {
            MnMapNode tMapNode = new MnMapNode();
            tMapNode.TypeID = bItem.GetAttribute("TypeID");
            tMapNode.TypeName = bItem.GetAttribute("TypeName");

            tMapNode.SceneID = bItem.GetAttribute("SceneID");
            tMapNode.MapNumber = ToInt(bItem.GetAttribute("MapNumber"));
            tMapNode.StartTask = bItem.GetAttribute("StartTask");
            // The attribute is named BackID in the data, not BackSceneID.
            tMapNode.BackSceneID = bItem.GetAttribute("BackID");
            // Kept as raw text; MnUserNode.GetNextMapIDList later splits it on commas into map
            // IDs.
            tMapNode.OpenSceneID = bItem.GetAttribute("OpenSceneID");
            if (!this.MapDictionary.ContainsKey(tMapNode.TypeID))
            {
                this.MapDictionary.Add(tMapNode.TypeID, tMapNode);
            }
        }
    }
    private void ParseXMLMonster()
    {
        this.MonsterDictionary = new Dictionary<string, MnMonsterNode>();        
        XmlNodeList tMonsterNodeList = GetXML("MonsterData");
        foreach (XmlElement bItem in tMonsterNodeList)
        {
            MnMonsterNode tMonsterNode = new MnMonsterNode();
            tMonsterNode.TypeID = bItem.GetAttribute("TypeID");
            tMonsterNode.TypeName = bItem.GetAttribute("TypeName");

            tMonsterNode.ModelID = bItem.GetAttribute("ModelID");
            tMonsterNode.Rank = ToInt(bItem.GetAttribute("Rank"));
            // Attribute names differ from field names here: HPMax, Speed and Score fill HpMax,
            // MoveSpeed and KillScore. Hp is not read and keeps its field default.
            tMonsterNode.HpMax = ToInt(bItem.GetAttribute("HPMax"));
            tMonsterNode.MoveSpeed = ToFloat(bItem.GetAttribute("Speed"));
            tMonsterNode.Attack = ToInt(bItem.GetAttribute("Attack"));
            tMonsterNode.AttackDis = ToFloat(bItem.GetAttribute("AttackDis"));
            tMonsterNode.AttackSpeed = ToFloat(bItem.GetAttribute("AttackSpeed"));
            tMonsterNode.VisibleRan = ToFloat(bItem.GetAttribute("VisibleRan"));
            tMonsterNode.KillScore = ToInt(bItem.GetAttribute("Score"));
            tMonsterNode.CriticalP = ToFloat(bItem.GetAttribute("CriticalP"));
            if (!this.MonsterDictionary.ContainsKey(tMonsterNode.TypeID))
            {
                this.MonsterDictionary.Add(tMonsterNode.TypeID, tMonsterNode);
            }
        }
    }
    private void ParseXMLTask()
    {
        this.TaskDictionary = new Dictionary<string, MnTaskNode>();
        XmlNodeList tTaskNodeList = GetXML("TaskData");
        foreach (XmlElement bItem in tTaskNodeList)
        {
            MnTaskNode bTaskNode = new MnTaskNode();
            bTaskNode.TypeID = bItem.GetAttribute("TypeID");
            bTaskNode.TypeName = bItem.GetAttribute("TypeName");

            bTaskNode.TaskType = bItem.GetAttribute("TaskType");
            // IsCount and IsTime are set to zero here; MnTaskNode.CopyNode carries them over into
            // each copy.
            bTaskNode.IsCount = 0;
            bTaskNode.IsTime = 0;
            bTaskNode.Count = ToInt(bItem.GetAttribute("Count"));
            bTaskNode.Target = bItem.GetAttribute("Target");
            bTaskNode.LimitTime = ToFloat(bItem.GetAttribute("LimitTime"));
            bTaskNode.NextID = bItem.GetAttribute("NextID");
            if (!this.TaskDictionary.ContainsKey(bTaskNode.TypeID))
            {
                this.TaskDictionary.Add(bTaskNode.TypeID, bTaskNode);
            }
        }
    }
    private void ParseXMLNovice()
    {
        this.NoviceDictionary = new Dictionary<string, MnNoviceNode>();
        XmlNodeList tNoviceNodeList = GetXML("NoviceData");
        foreach (XmlElement bItem in tNoviceNodeList)
        {
            MnNoviceNode bNoviceNode = new MnNoviceNode();
            bNoviceNode.TypeID = bItem.GetAttribute("TypeID");
            bNoviceNode.TypeName = bItem.GetAttribute("TypeName");

            bNoviceNode.InSave = ToInt(bItem.GetAttribute("InSave"));
            bNoviceNode.NextID = bItem.GetAttribute("NextID");
            if (!this.NoviceDictionary.ContainsKey(bNoviceNode.TypeID))
            {
                this.NoviceDictionary.Add(bNoviceNode.TypeID, bNoviceNode);
            }
        }
    }
    private void ParseXMLLang()
    {
        this.LangDictionary = new Dictionary<string, MnLangNode>();
        XmlNodeList tLangNodeList = GetXML("LangData");
        foreach (XmlElement bItem in tLangNodeList)
        {
            MnLangNode bLangNode = new MnLangNode();
            // Lang rows are keyed by the ID attribute, and TypeName holds the Chinese text while
            // English holds the English text.
            bLangNode.TypeID = bItem.GetAttribute("ID");
            bLangNode.TypeName = bItem.GetAttribute("Chinese");

            bLangNode.English = bItem.GetAttribute("English");
            if (!this.LangDictionary.ContainsKey(bLangNode.TypeID))
            {
                this.LangDictionary.Add(bLangNode.TypeID, bLangNode);
            }
        }
    }
    /// <summary>
    /// Builds the user state in layers: first the first element under UserData, then any
    /// PlayerPrefs keys that have been saved, and last the weapon, copied from WeaponDictionary so
    /// ammo changes do not alter the table entry. If UserState is already set it is returned and
    /// nothing is read; the new node is not stored in UserState here.
    /// </summary>
    private MnUserNode ParseXMLUser()
    {
        if (this.UserState != null)
        {
            return this.UserState;
        }
        MnUserNode bUserNode = new MnUserNode();
        XmlNodeList tUserNodeList = GetXML("UserData");
        // Only the first child of UserData is used; if it is not an element the as-cast yields
        // null and GetAttribute throws NullReferenceException.
        bUserNode.LangType = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("LangType"));
        string bStr = (tUserNodeList[0] as XmlElement).GetAttribute("InNoviceID");
        // A missing or empty InNoviceID attribute leaves the MnUserNode default in place.
        if(bStr != null && bStr != string.Empty)
        {
            bUserNode.InNoviceID = bStr;
        }
        bUserNode.SoundCharacter = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("SoundCharacter"));
        bUserNode.SoundBG = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("SoundBG"));
        bUserNode.SoundGame = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("SoundGame"));
        bUserNode.MoJingType = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("MoJingType"));
        bUserNode.ControlType = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("ControlType"));
        bUserNode.UserCharacter = new MnCharacterNode();
        bUserNode.UserCharacter.Rank = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("Rank"));
        bUserNode.UserCharacter.HpMax = ToInt((tUserNodeList[0] as XmlElement).GetAttribute("HpMax"));
        string tWeaponID = (tUserNodeList[0] as XmlElement).GetAttribute("WeaponID");
        string tClearanceMap = (tUserNodeList[0] as XmlElement).GetAttribute("ClearanceMap");
        bUserNode.ClearanceMapStateDictionary = GetDataClearanceMap(tClearanceMap);
        //语言
        int tLangType = PlayerPrefs.GetInt("LangType");
        // PlayerPrefs.GetInt returns 0 for an absent key, and SaveUserData stores LangType + 1, so
        // 0 means never saved; a stored 2 gives LangType 1.
        if (tLangType > 0)
        {
            bUserNode.LangType = tLangType - 1;
        }
        Debug.Log("语言" + bUserNode.LangType);
        string bInNoviceID = PlayerPrefs.GetString("InNoviceID");
        if (bInNoviceID != string.Empty)
        {
            bUserNode.InNoviceID = bInNoviceID;
        }
        //声音
        int SoundCharacter = PlayerPrefs.GetInt("SoundCharacter");
        // Same +1 encoding as LangType: a saved volume of 0 is stored as 1 and read back here as
        // 0, while an absent key leaves the XML value.
        if (SoundCharacter != 0)
        {
            bUserNode.SoundCharacter = SoundCharacter - 1;
        }
        int SoundBG = PlayerPrefs.GetInt("SoundBG");
        if (SoundBG != 0)
        {
            bUserNode.SoundBG = SoundBG - 1;
        }
        int SoundGame = PlayerPrefs.GetInt("SoundGame");
        if (SoundGame != 0)
        {
            bUserNode.SoundGame = SoundGame - 1;
        }

        // MoJingType and ControlType are saved without the offset, so a saved 0 cannot be told
        // from an absent key and the XML value is kept.
        int MoJingType = PlayerPrefs.GetInt("MoJingType");
        if (MoJingType != 0)
        {
            bUserNode.MoJingType = MoJingType;
        }
        int ControlType = PlayerPrefs.GetInt("ControlType");
        if (ControlType != 0)
        {
            bUserNode.ControlType = ControlType;
        }
        string tUserClearanceMap = PlayerPrefs.GetString("ClearanceMapList");
        // A saved cleared-map string replaces the XML one entirely rather than merging with it.
        if (tUserClearanceMap != string.Empty)
        {
            bUserNode.ClearanceMapStateDictionary = GetDataClearanceMap(tUserClearanceMap);
        }
        string tUserCharacterWeapon = PlayerPrefs.GetString("CharacterWeapon");
        // SaveUserDataCharacterState writes an empty string when no weapon is equipped, which
        // falls through to the XML WeaponID.
        if (tUserCharacterWeapon != string.Empty)
        {
            tWeaponID = tUserCharacterWeapon;
        }
        // This lookup needs ParseXMLWeapon to have run first; an unknown or empty ID leaves
        // IsWeapon null.
        if (WeaponDictionary.ContainsKey(tWeaponID))
        {
            MnWeaponNode tWeaponNode = MnWeaponNode.CopyNode(WeaponDictionary[tWeaponID]);
            bUserNode.UserCharacter.IsWeapon = tWeaponNode;
        }                  
        return bUserNode;
    }

    /// <summary>
    /// Parses "ID,Difficulty,Score" entries separated by semicolons. For "A,2,150;B,1,90;" the
    /// trailing empty segment is skipped and two states result. Segments without exactly three
    /// fields are ignored, a repeated ID throws ArgumentException from Add, and a non-numeric
    /// difficulty or score throws from int.Parse.
    /// </summary>
    private Dictionary<string, MnUserNode.ClearanceMapState> GetDataClearanceMap(string fS)
    {
        Dictionary<string, MnUserNode.ClearanceMapState> bRlt = new Dictionary<string, MnUserNode.ClearanceMapState>();
        string[] bCMapStateStrList = fS.Split(';');
        foreach(string bCMapStateItemStr in bCMapStateStrList)
        {
            if(bCMapStateItemStr != string.Empty)
            {
                string[] bCMapStateList = bCMapStateItemStr.Split(',');
                if (bCMapStateList.Length == 3)
                {
                    MnUserNode.ClearanceMapState tMapCMapState = new MnUserNode.ClearanceMapState();
                    tMapCMapState.TypeID = bCMapStateList[0];
                    tMapCMapState.Difficulty = ToInt(bCMapStateList[1]);
                    tMapCMapState.Score = ToInt(bCMapStateList[2]);
                    bRlt.Add(tMapCMapState.TypeID, tMapCMapState);
                }
            }            
        }
        return bRlt;
    }

    #region 保存世界数据至xml和内存
    /// <summary>
    /// Language and the three volumes are stored with +1 so ParseXMLUser can read 0 as "never
    /// saved"; SoundBG 75 is stored as 76. MoJingType and ControlType are stored as they are.
    /// </summary>
    public void SaveUserData()
    {
        //存储配置
        MnInputManager.OutLog("正在保存用户数据");
        PlayerPrefs.SetInt("LangType", UserState.LangType + 1);
        PlayerPrefs.SetInt("SoundCharacter", UserState.SoundCharacter + 1);
        PlayerPrefs.SetInt("SoundBG", UserState.SoundBG + 1);
        PlayerPrefs.SetInt("SoundGame", UserState.SoundGame + 1);
        PlayerPrefs.SetInt("MoJingType", UserState.MoJingType);
        PlayerPrefs.SetInt("ControlType", UserState.ControlType);
    }
    /// <summary>
    /// Pairs with the InNoviceID read in ParseXMLUser; an empty string written here is not applied
    /// on load.
    /// </summary>
    public void SaveUserDataNovice()
    {
        PlayerPrefs.SetString("InNoviceID", UserState.InNoviceID);
    }
    public void SaveUserDataClearanceMap()
    {
        PlayerPrefs.SetString("ClearanceMapList", SetDataClearanceMap());
    }
    /// <summary>
    /// Stores only the weapon's TypeID; ammo counts are not saved, and the loader rebuilds a full
    /// copy from the table.
    /// </summary>
    public void SaveUserDataCharacterState()
    {
        string tWeaponEqID = string.Empty;
        if (UserState.UserCharacter != null)
        {
            if (UserState.UserCharacter.IsWeapon != null)
            {
                tWeaponEqID = UserState.UserCharacter.IsWeapon.TypeID;
            }
        }
        PlayerPrefs.SetString("CharacterWeapon", tWeaponEqID);
    }

    /// <summary>
    /// Produces the format GetDataClearanceMap parses: a state A with difficulty 2 and score 150
    /// gives "A,2,150;". A null entry still adds a lone semicolon, which the parser skips as an
    /// empty segment.
    /// </summary>
    private string SetDataClearanceMap()
    {
        string bRlt = string.Empty;
        foreach (MnUserNode.ClearanceMapState bItem in MnGameData.DataNode.UserState.ClearanceMapStateDictionary.Values)
        {
            if (bItem != null)
            {
                bRlt += bItem.TypeID;
                bRlt += ",";
                bRlt += bItem.Difficulty;
                bRlt += ",";
                bRlt += bItem.Score;
            }
            bRlt += ";";
        }
        return bRlt;
    }
    #endregion
    /// <summary>
    /// Must run after LoadData so that WeaponDictionary is filled; the returned node is not stored
    /// in UserState by this method.
    /// </summary>
    public MnUserNode LoadUserData()
    {
        return this.ParseXMLUser(); 
    }
    /// <summary>
    /// Each table is rebuilt from scratch, so calling this again discards earlier entries. The user
    /// state is not loaded here.
    /// </summary>
    public void LoadData()
    {
        this.ParseXMLWeapon();
        this.ParseXMLProp();
        this.ParseXMLMap();
        this.ParseXMLMonster();
        this.ParseXMLTask();
        this.ParseXMLNovice();
        this.ParseXMLLang();
        this.LoadPrefabDictionary();
    }
}
