/*
 * Keeps a static list of localised label components. SetAllLang stores the chosen language in the
 * user data and the UI manager, then refreshes every live label from its LangID. Each component
 * joins the list in Start and leaves it in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
public class MnUI_LangProperty : MonoBehaviour {
    public string LangID;
    public static List<MnUI_LangProperty> AllUiLangList = new List<MnUI_LangProperty>();
    /// <summary>
    /// 设置所有语言
    /// </summary>
    /// <param name="fT"></param>
    public static void SetAllLang(MnUIManager.MnLangType fT)
    {
        MnGameData.DataNode.UserState.LangType = (int)fT;
        MnUIManager.UiNode.LangType = fT;
        foreach (var nL in AllUiLangList)
        {
            nL.SetLangType();
        }
    }
	void Start () {
        AllUiLangList.Add(this);
        if (MnGameData.DataNode != null)
        {
            SetLangType();
        }
	}
	
	// Update is called once per frame
	void Update () {

	}
    public void SetLangType()
    {
        UILabel tLan = GetComponent<UILabel>();
        if (tLan != null)
        {
            tLan.text = MnUIManager.UiNode.GetLang(LangID);
        }
    }
    void OnDestroy()
    {
        AllUiLangList.Remove(this);
    }
}
