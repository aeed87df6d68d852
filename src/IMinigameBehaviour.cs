/*
 * Minigame contract: read-write float options plus a setter for win actions.
 */
using UnityEngine;

internal interface IMinigameBehaviour
{
    float[] Options { get; set; }
    void SetWinMinigameActions(MinigameActionsConfiguration actions);
}
