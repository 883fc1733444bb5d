/*
 * Flashes the object briefly. ShowAmmo shows it, and Update hides it after about 0.05 seconds of
 * unscaled time, moving LineTran to a random depth between 8 and 16 for the next showing.
 */
using System;
using UnityEngine;

public class MnAmmoProperty : MonoBehaviour
{
	public Transform LineTran;

	private float Tick;

	private bool IsShowAmmo;

	private void Start()
	{
		this.Tick = 0f;
	}

	public void ShowAmmo()
	{
		this.IsShowAmmo = true;
		base.gameObject.SetActive(true);
	}

	private void Update()
	{
		if (this.IsShowAmmo)
		{
			this.Tick += Time.unscaledDeltaTime;
			if (this.Tick > 0.05f)
			{
				this.Tick = 0f;
				this.LineTran.localPosition = new Vector3(0f, 0f, UnityEngine.Random.Range(8f, 16f));
				this.IsShowAmmo = false;
				base.gameObject.SetActive(false);
			}
		}
		else
		{
			this.Tick = 0f;
		}
	}
}
