/*
 * Holds one UISprite reference for other code to reach through this component.
 */
using UnityEngine;

public class MnUI_BiaoJiState : MonoBehaviour {

    public UISprite UiDisObj;
}
