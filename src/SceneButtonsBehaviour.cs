/*
 * Handlers for the scene's menu, thinking and examine buttons. Each first calls
 * DeselectSelectedItem, and when that returns true the click only drops the held item and does
 * nothing else.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneButtonsBehaviour : MonoBehaviour
{
    public void MenuButtonClick()
    {
        if (InventoryManager.DeselectSelectedItem())
        {
            return;
        }
        EpisodeManager.MenuBox.SetActive(true);
    }

    public void ThinkingButtonClick()
    {
        if (InventoryManager.DeselectSelectedItem())
        {
            return;
        }
        ConsiderationsBoxManager.ShowText(ToughtsManager.GetThought());
    }

    public void ExamineItemButtonClick()
    {
        if (InventoryManager.DeselectSelectedItem())
        {
            return;
        }

        // Entering examine mode sets the examine cursor. Leaving restores the default cursor and
        // makes the active room the selected UI object.
        if (!InventoryManager.ExamineActive)
        {
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.ExamineCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
            EpisodeManager.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(EpisodeManager.ActiveRoom.gameObject);
        }
        // While this flag is on, the cursor reset in BackgroundButtonBehaviour.LateUpdate is
        // skipped, so the examine cursor stays.
        InventoryManager.ExamineActive = !InventoryManager.ExamineActive;
    }
}
