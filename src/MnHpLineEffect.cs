using UnityEngine;

public class MnHpLineEffect : MonoBehaviour {
    public UIPanel UiMask;
    float Tick;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Unscaled time keeps the sweep running while the game is paused.
        Tick += Time.unscaledDeltaTime;

        if (Tick > 2)
        {
            // For 2 s the clip holds at -80, then over 2 s it moves to +80, and the cycle repeats
            // every 4 s.
            UiMask.clipOffset = new Vector2(-80 + (Tick - 2) * 80, 0);
            if (Tick > 4)
            {
                Tick = 0;
            }
        }
        else {
            UiMask.clipOffset = new Vector2(-80, 0);
        }
    }
}
