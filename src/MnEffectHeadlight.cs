/*
 * Plays the headlight animation at a random interval, and drains 15 battery each time while the
 * object is active and battery exceeds 30.
 */
using System;
using UnityEngine;

public class MnEffectHeadlight : MonoBehaviour
{
	public float MaxRange = 18f;

	public Vector2 RandomTime = new Vector2(10f, 20f);

	private float Tick;

	private float TickMax = 10f;

	private void Start()
	{
		// Picked once, so every later interval has this length; a bound at or below zero stops the
		// timer in Update.
		this.TickMax = UnityEngine.Random.Range(this.RandomTime.x, this.RandomTime.y);
	}

	private void Update()
	{
		if (this.RandomTime.x > 0f && this.RandomTime.y > 0f)
		{
			this.Tick += Time.unscaledDeltaTime;
			if (this.Tick > this.TickMax)
			{
				this.Tick = 0f;
				base.GetComponent<Animation>().Play("HeadLightAnimation");
				if (base.gameObject.activeSelf && MnGameData.DataNode.UserState.Battery > 30)
				{
					MnUserControl.UserConNode.RemoveBattery(15);
				}
			}
		}
	}
}
