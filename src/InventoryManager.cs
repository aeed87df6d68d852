using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One inventory panel and its item buttons. The held item and the examine mode are shared by every
/// panel, so the static members act on all of them.
/// </summary>
public class InventoryManager : BaseManager
{
    public int Index;

    private static List<InventoryManager> inventoryManagers = new List<InventoryManager>();

    #region Getters

    public static List<InventoryManager> InventoryManagers
    {
        get { return inventoryManagers; }
    }

    public List<GameObject> Items
    {
        get;
        private set;
    }

    public static GameObject Selected
    {
        get;
        set;
    }

    public static bool ExamineActive
    {
        get;
        set;
    }

    #endregion Getters

    void Awake()
    {
        Items = new List<GameObject>();
        inventoryManagers.Add(this);
        // A new inventory belongs to a new game scene, where nothing is held or examined yet.
        Selected = null;
        ExamineActive = false;
    }

    void OnDestroy()
    {
        inventoryManagers.Remove(this);
    }

    private static InventoryManager GetInventory(int inventoryIndex)
    {
        return inventoryManagers.Find(delegate (InventoryManager inventory) { return inventory.Index == inventoryIndex; });
    }

    public static void InsertItem(StringsEnum itemName, StringsEnum itemDescription, ResourcesEnum iconResource, string waitLag = null, int inventoryIndex = 0)
    {
        InventoryManager inventory = GetInventory(inventoryIndex);

        // The item's name is also its commentary, so hovering shows the name and, where a
        // NAMEDescription string exists, the description.
        GameObject item = inventory.InsertButton
        (
            inventory.gameObject,
            ButtonShowCommentaryEventMethod,
            ButtonHideCommentaryEventMethod,
            ButtonItemOnClickEventMethod,
            itemName,
            itemName,
            waitLag,
            EpisodeManager.InventoryItemPrefab
        );
        item.GetComponent<Image>().sprite = Resources.Load<Sprite>(iconResource.ToString());
        item.GetComponent<InventoryItemBehaviour>().ItemName = itemName;
        item.GetComponent<InventoryItemBehaviour>().ItemDescription = itemDescription;

        inventory.Items.Add(item);
        inventory.RefreshInventory();
    }

    public static void RemoveItem(StringsEnum itemName, int inventoryIndex)
    {
        InventoryManager inventory = GetInventory(inventoryIndex);
        GameObject item = SelectItem(itemName, inventoryIndex);

        if (item != null)
        {
            if (item == Selected)
            {
                DeselectSelectedItem();
            }
            inventory.Items.Remove(item);
            Destroy(item);
            inventory.RefreshInventory();
        }
    }

    /// <summary>
    /// Finds the item of that name in that inventory, or null; it does not hold it.
    /// </summary>
    public static GameObject SelectItem(StringsEnum itemName, int inventoryIndex)
    {
        InventoryManager inventory = GetInventory(inventoryIndex);
        if (inventory == null)
        {
            return null;
        }
        return inventory.Items.Find(delegate (GameObject item) { return item.GetComponent<InventoryItemBehaviour>().ItemName == itemName; });
    }

    public static void RefreshAllInventories()
    {
        foreach (InventoryManager inventory in inventoryManagers)
        {
            inventory.RefreshInventory();
        }
    }

    /// <summary>
    /// Lays the items out in one row, in the order they were inserted.
    /// </summary>
    private void RefreshInventory()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            RectTransform itemTransform = Items[i].GetComponent<RectTransform>();
            itemTransform.SetParent(transform, false);
            itemTransform.anchoredPosition = new Vector2(i * itemTransform.sizeDelta.x, 0f);
        }
    }

    /// <summary>
    /// Drops the held item and restores the default cursor. Returns whether an item was held.
    /// </summary>
    public static bool DeselectSelectedItem()
    {
        if (Selected == null)
        {
            return false;
        }

        Selected = null;
        Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
        return true;
    }

    /// <summary>
    /// Leaves examine mode and restores the default cursor. Returns whether it was on.
    /// </summary>
    public static bool DeselectExamineButton()
    {
        if (!ExamineActive)
        {
            return false;
        }

        ExamineActive = false;
        Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
        return true;
    }

    /// <summary>
    /// Uses the held item on a room button. Returns whether an item was held; the interaction
    /// itself drops it.
    /// </summary>
    public static bool RoomActionButtonsSelectedItemInteraction(GameObject button)
    {
        if (Selected == null)
        {
            return false;
        }

        EpisodeManager.Instance.ItemsInteractions(Selected, button);
        return true;
    }
}
