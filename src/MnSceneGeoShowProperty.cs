using UnityEngine;

public class MnSceneGeoShowProperty : MonoBehaviour 
{
	public float ShowDistance = 10;
	/// <summary>
	/// Keeps the RangeNumber of the last zone in the list that matched, and stays at its default
	/// when no zone matches.
	/// </summary>
	public int InHideObjRangeN;

	void Start () 
	{
		MnSceneProperty.SceneNode.ShowObjList.Add(this);

		if(MnSceneProperty.SceneNode.HideObjRangeList.Count > 0)
		{
			for(int i = 0; i < MnSceneProperty.SceneNode.HideObjRangeList.Count; i++)
			{
				MnHideObjRangeProperty Temp = MnSceneProperty.SceneNode.HideObjRangeList[i];
				
				Vector3 Info = Temp.transform.InverseTransformPoint(transform.position);
				// The test is in the zone's local space against its world lossyScale: x, y and z
				// must all be inside.
				if(Mathf.Abs(Info.x) < Temp.transform.lossyScale.x)
				{
					if(Mathf.Abs(Info.y) < Temp.transform.lossyScale.y)
					{
						if(Mathf.Abs(Info.z) < Temp.transform.lossyScale.z)
						{
							InHideObjRangeN = MnSceneProperty.SceneNode.HideObjRangeList[i].RangeNumber;
						}
					}
				}
			}
		}
	}
}
