/*
 * Shows and clears the hover commentary for an object through CommentaryManager.
 */
using UnityEngine;

public class CommentaryBehaviour : MonoBehaviour
{
    public StringsEnum objectName;
    public StringsEnum textToShow;
    public float waitLag;

    public void ShowCommentary()
    {
        // Looks up "<textToShow>Description". If it is empty, only textToShow is shown. Otherwise
        // the text and its description are shown on two lines.
        string objectDescription = StringsManager.GetStringValue(string.Format("{0}Description", textToShow.ToString()));
        if (string.IsNullOrEmpty(objectDescription))
        {
            CommentaryManager.ShowCommentary(this, textToShow, 0f);
        }
        else
        {
            CommentaryManager.ShowCommentary(this, string.Format("{0}\n{1}", StringsManager.GetStringValue(textToShow), objectDescription), 0f);
        }
    }

    public void ClearCommentary()
    {
        // waitLag delays the clearing by that many seconds.
        CommentaryManager.ClearCommentary(this, waitLag);
    }
}
