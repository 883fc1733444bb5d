/*
 * Gives the left and right cameras the same background colour once, at Start.
 */
using UnityEngine;

public class MnCameraManager : MonoBehaviour
{
	public Camera CameraLNode;

	public Camera CameraRNode;

	public Color ColorBG;

	private void Start()
	{
		this.CameraLNode.backgroundColor = this.ColorBG;
		this.CameraRNode.backgroundColor = this.ColorBG;
	}

	private void Update()
	{
	}
}
