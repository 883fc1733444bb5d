/*
 * A start-button handler that switches the game state to Play.
 */
using UnityEngine;

public class MnUI_Start : MonoBehaviour
{

    public void PlayGame()
    {
        MnGameManager.GameNode.SetGameState(MnGameManager.MnGameState.Play);
    }
}
