/*
 * Closes a dialog by deactivating RootParentToClose, after first setting every scrollbar beneath
 * it to 1 so the next opening starts from that scroll position.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseDialogBehaviour : MonoBehaviour
{
    public GameObject RootParentToClose;

    public void CloseDialog()
    {
        Scrollbar[] scrollbars = RootParentToClose.GetComponentsInChildren<Scrollbar>();
        foreach (Scrollbar scrollbar in scrollbars)
        {
            scrollbar.value = 1.0f;
        }
        RootParentToClose.SetActive(false);
    }
}
