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
				MnHideObjRangeProperty HideRange = MnSceneProperty.SceneNode.HideObjRangeList[i];
				
				Vector3 LocalPos = HideRange.transform.InverseTransformPoint(transform.position);
				// The test is in the zone's local space against its world lossyScale: x, y and z
				// must all be inside.
				if(Mathf.Abs(LocalPos.x) < HideRange.transform.lossyScale.x)
				{
					if(Mathf.Abs(LocalPos.y) < HideRange.transform.lossyScale.y)
					{
						if(Mathf.Abs(LocalPos.z) < HideRange.transform.lossyScale.z)
						{
							InHideObjRangeN = MnSceneProperty.SceneNode.HideObjRangeList[i].RangeNumber;
						}
					}
				}
			}
		}
	}
}
