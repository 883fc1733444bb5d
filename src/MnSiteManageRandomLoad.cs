/*
 * Keeps a plus-shaped ring of sites around the player: SiteList[0] is the centre and entries 1 to
 * 4 are its neighbours at +z, +x, -z and -x, matching the offsets built in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class MnSiteManageRandomLoad : MonoBehaviour 
{
	public static MnSiteManageRandomLoad SiteRandomLoadNode;
	public List<Transform> SiteList;
	public float SiteSize = 50;
	
	List<Vector3> AddSitePosList;
	
	void Awake () 
	{
		SiteRandomLoadNode = this;
	}

	GameObject CreateSite(string fID, Vector3 fPos)
	{
		Object SiteObj = Resources.Load("DaJiangShi/Node/Site/"+fID);
		if(SiteObj != null)
		{
			GameObject InNow = Instantiate(SiteObj, fPos, Quaternion.identity) as GameObject;
			return InNow;
		}
		return null;
	}
	
	/// <summary>
	/// Returns the side the player left the centre by, tested in order +z, +x, -z, -x past a third
	/// of SiteSize (16.67 for 50), or 0 when still inside.
	/// </summary>
	int GetCharacterIntoDirN()
	{
		Vector3 NowPos = MnUserControl.UserConNode.transform.position;
		Vector3 PosStart = SiteList[0].position;
		
		Vector3 DistanceInfo = NowPos - PosStart;
		if(DistanceInfo.z > SiteSize/3){	return 1;	}
		if(DistanceInfo.x > SiteSize/3){	return 2;	}
		if(DistanceInfo.z < -SiteSize/3){	return 3;	}
		if(DistanceInfo.x < -SiteSize/3){	return 4;	}
		return 0;
	}
	
	public void MonsterInToTrigger()
	{    
		//怪物进入触发器备份
		GetComponent<MnTriggerProperty>().EnterTran.SetParent(SiteList[0]);
	}
	
	/// <summary>
	/// Keeps the entered neighbour as the new centre and the old centre as its opposite neighbour
	/// (1 gives 3, 3 gives 1), destroys the others and loads Site0000 for the remaining slots.
	/// </summary>
	public void TriggerLoadNewSite()
	{
		int InDirN = GetCharacterIntoDirN();
		Transform Site_0 = SiteList[0];
		Transform Site_N = null;
		for(int i = 1; i < SiteList.Count; i++)
		{
			if(i == InDirN)
			{
				Site_N = SiteList[i];
			}
			else
			{
				if(SiteList[i] != null)
				{
					Destroy(SiteList[i].gameObject);
				}
			}			
		}
		
		int OutDirN = InDirN + 2;
		if(OutDirN > 4)
		{
			OutDirN -= 4;
		}
		Transform[] NewTran = new Transform[5];
		NewTran[0] = Site_N;
		for(int i = 1; i < NewTran.Length; i++)
		{
			if(i == OutDirN)
			{
				NewTran[i] = Site_0;
			}
			else
			{
				string DirName = "Site";
				for(int j = 0; j < 4; j++)
				{
					DirName += "0";
				}
				NewTran[i] = CreateSite(DirName, Site_N.position + AddSitePosList[i]).transform;
			}
		}
		
		SiteList = new List<Transform>();
		SiteList.AddRange(NewTran);
			
		transform.position = SiteList[0].position;
	}
	
	void Start () 
	{
		AddSitePosList = new List<Vector3>();
		AddSitePosList.Add(new Vector3(0, 0, 0));
		AddSitePosList.Add(new Vector3(0, 0, SiteSize));
		AddSitePosList.Add(new Vector3(SiteSize, 0, 0));
		AddSitePosList.Add(new Vector3(0, 0, -SiteSize));
		AddSitePosList.Add(new Vector3(-SiteSize, 0, 0));
	}
	

	void Update () 
	{
	}


}
