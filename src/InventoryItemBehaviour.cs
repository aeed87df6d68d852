/*
 * Handles clicks on an inventory item in three cases. In examine mode, it drops any held item,
 * resets the cursor, leaves examine mode and opens the examine view for this item. When nothing is
 * held, the click manager handles the click, and clicking the held item again deselects it. When a
 * different item is held, the episode manager runs the interaction between the held item and this
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemBehaviour : ButtonBehaviour
{
    public StringsEnum ItemName { get; set; }
    public StringsEnum ItemDescription { get; set; }

    public override void OnClick()
    {
        base.OnClick();

        if (InventoryManager.ExamineActive)
        {
            InventoryManager.DeselectSelectedItem();
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0f, 0f), CursorMode.Auto);
            InventoryManager.ExamineActive = false;
            EpisodeManager.Instance.GetComponent<ExamineItemManager>().ExamineItem(ItemName, ItemDescription);
        }
        else if (InventoryManager.Selected == null || InventoryManager.Selected.Equals(gameObject))
        {
            if (InventoryManager.Selected == null)
            {
                EpisodeManager.Instance.GetComponent<InventoryObjectClickManager>().ClickItem(ItemName, ItemDescription, gameObject);
            }
            else
            {
                InventoryManager.DeselectSelectedItem();
            }
        }
        else
        {
            // Makes the held item's button the selected UI object again instead of the one just
            // clicked.
            InventoryManager.Selected.GetComponent<Button>().Select();
            EpisodeManager.Instance.ItemsInteractions(InventoryManager.Selected, gameObject);
        }
    }
}
