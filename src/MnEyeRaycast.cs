/*
 * Casts a ray each frame from this object along its forward axis and stores the result in
 * TargetHit for other code. The layer mask switches between attack and UI targets. The static
 * EyeRaycastNode is set in Awake to the latest instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MnEyeRaycast : MonoBehaviour
{
	public enum MaskType
	{
		Default,
		Ui
	}

	public static MnEyeRaycast EyeRaycastNode;

	public Camera CameraLNode;

	public Camera CameraMNode;

	public Camera CameraRNode;

	public UILabel DebugText;

	public MnEyeRaycast.MaskType IsMaskType;

	public LayerMask RaycastMask;

	public LayerMask WallMask;

	public LayerMask UiMask;

	public RaycastHit TargetHit;

	public LayerMask IsMask;

	private bool IsRaycast;

	private void Awake()
	{
		MnEyeRaycast.EyeRaycastNode = this;
	}

	public void SetMaskToAttack()
	{
		this.IsMask = this.RaycastMask;
		this.IsMaskType = MnEyeRaycast.MaskType.Default;
	}

	public void SetMaskToUI()
	{
		this.IsMask = this.UiMask;
		this.IsMaskType = MnEyeRaycast.MaskType.Ui;
	}

	private IEnumerator NewRaycast()
	{
		this.IsRaycast = true;
		if (Physics.Raycast(base.transform.position, base.transform.forward, out this.TargetHit, float.PositiveInfinity, this.IsMask))
		{
		}
		else
		{
			// On a miss the distance is set to 20, so readers get a fixed fallback range.
			this.TargetHit.distance = 20f;
		}
		this.IsRaycast = false;
		yield return 0;
		yield break;
	}

	private void Start()
	{
		// The debug label's parent is shown only in GM mode.
		if (MnInputManager.MnInputNode.IsGM)
		{
			if (this.DebugText != null)
			{
				this.DebugText.transform.parent.gameObject.SetActive(true);
			}
		}
		else if (this.DebugText != null)
		{
			this.DebugText.transform.parent.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (!this.IsRaycast)
		{
			base.StartCoroutine(this.NewRaycast());
		}
	}
}
