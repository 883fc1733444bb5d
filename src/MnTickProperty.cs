/*
 * Runs a one-shot countdown: StartTick arms it, and Update adds unscaled time, shows TickTime /
 * Tick as progress on UiTick, then once TickTime passes Tick stops, invokes OnEvent and hides
 * UiTick. A Tick of zero or less never fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MnTickProperty : MonoBehaviour
{
	public MnUI_TickState UiTick;

	bool IsTick;
	public float Tick = 1.0f;
	public float TickTime;
	public UnityEvent OnEvent;

	public void StartTick ()
	{
		IsTick = true;
		TickTime = 0.0f;
	}

	public void EndTick ()
	{
		IsTick = false;
		TickTime = 0.0f;
	}

	void Start ()
	{
		IsTick = false;
		TickTime = 0.0f;
	}

	void Update ()
	{
		if (IsTick && Tick > 0) {
			TickTime += Time.unscaledDeltaTime;
			if (TickTime > Tick) {
				// EndTick runs before OnEvent, so a listener may call StartTick again to restart
				// the countdown.
				EndTick ();
				OnEvent.Invoke ();
				if (UiTick != null) {
					UiTick.gameObject.SetActive (false);
				}
			} else {
				if (UiTick != null) {
					if (UiTick.gameObject.activeSelf == false) {
						UiTick.gameObject.SetActive (true);
					}
					UiTick.SetValue (TickTime / Tick);
				}
			}
		}
	}
}
