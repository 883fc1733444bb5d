/*
 * Keeps a distance marker between the eye raycaster and this object, labelled with the distance in
 * whole metres.
 */
using UnityEngine;

public class MnBiaoJiEffectProperty : MonoBehaviour
{
	public Transform BiaoJiDisTran;

	public UILabel UiDisObj;

	public void OnUi()
	{
		base.gameObject.SetActive(true);
	}

	public void OffUi()
	{
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		this.BiaoJiDisTran.forward = base.transform.position - MnEyeRaycast.EyeRaycastNode.transform.position;
		float distance = Vector3.Distance(base.transform.position, MnEyeRaycast.EyeRaycastNode.transform.position);
		this.UiDisObj.text = string.Empty + (int)distance + "m";
		// Placement is clamped to 10 units. At 25.7 the label reads 25m, the marker sits 10 along
		// the eye-to-object direction and scales to 5.
		if (distance > 10f)
		{
			distance = 10f;
		}
		this.BiaoJiDisTran.position = MnEyeRaycast.EyeRaycastNode.transform.position + this.BiaoJiDisTran.forward * distance;
		this.BiaoJiDisTran.localScale = Vector3.one * distance * 0.5f;
	}
}
