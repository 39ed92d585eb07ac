using UnityEngine;

/// <summary>
/// Plays the part of the GameMenu animator's clips (ToReady, ToPlaying, ToResult), which the engine
/// would run: the ready panel shows in the Ready state and the result panel in the Result state.
/// </summary>
public class MenuAnimation : MonoBehaviour
{
    public GameObject ready;
    public GameObject result;

    void Update()
    {
        var state = SingleMono<GameManager>.Instance.gameState;
        ready.SetActive(state == GameManager.GameState.Ready);
        result.SetActive(state == GameManager.GameState.Result);
    }
}
