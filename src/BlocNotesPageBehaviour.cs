/*
 * Shows a notepad page when its tab is clicked. OnClick takes the first XML page with this tab's
 * name whose "activeif" check passes and whose "disabledif" check does not. It then marks the tab
 * as selected and fills the page from the notes listed in NoteLevelList. When no page qualifies,
 * it shows a default portrait and the empty-page text instead.
 */
using UnityEngine.UI;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;

public class BlocNotesPageBehaviour : BaseManager
{
    private Image portraitImage;
    private Text pageText;
    private XmlNode pageNode;

    public StringsEnum PageName { get; set; }
    public List<int> NoteLevelList { get; set; }

    public void OnClick()
    {
        // The portrait and text targets are read again from the notepad manager on every click.
        portraitImage = EpisodeManager.BlocNotes.GetComponent<BlocNotesManager>().portraitImage;
        pageText = EpisodeManager.BlocNotes.GetComponent<BlocNotesManager>().pageText;
        string pageXpath = string.Format("page[@name='{0}']", PageName);
        XmlNodeList pageResultList = BlocNotesManager.XmlNotes.DocumentElement.SelectNodes(pageXpath);
        this.pageNode = null;
        // Candidate pages are tested in document order, and the first one that qualifies is used.
        foreach (XmlNode node in pageResultList)
        {
            XmlAttribute activeIfAttribute = node.Attributes["activeif"];
            bool isActiveIf = VerifyEvents(activeIfAttribute, true);
            XmlAttribute disabledIfAttribute = node.Attributes["disabledif"];
            bool isDisabledIf = VerifyEvents(disabledIfAttribute, false);
            if (isActiveIf && !isDisabledIf)
            {
                this.pageNode = node;
                break;
            }
        }
        // Turns this tab's label black and records it as the notepad's selected tab.
        transform.Find("Text").GetComponent<Text>().color = Color.black;
        BlocNotesManager.Selected = gameObject;

        if (pageNode != null)
        {
            InsertNotes();
        }
        else
        {
            portraitImage.sprite = Resources.Load<Sprite>("Notepad");
            InsertFormattedText(pageText, StringsManager.GetStringValue("blocNotesEmptyInfo"), false);
        }
    }

    private void InsertNotes()
    {
        // The chosen page must have a "portrait" attribute naming a sprite in Resources.
        portraitImage.sprite = Resources.Load<Sprite>(pageNode.Attributes["portrait"].InnerText.Trim());
        StringBuilder sb = new StringBuilder();
        sb.Append("\n\n");
        for (int i = 0; i < NoteLevelList.Count; i++)
        {
            // Each entry of NoteLevelList picks a note by its noteNumber attribute, and notes are
            // added in list order. For the list [1,3], the page reads: note 1, a blank line, the
            // "blocNotesSpaces" separator, a blank line, note 3, then the same separator block.
            string noteXpath = string.Format("note[@noteNumber='{0}']", NoteLevelList[i]);

            // The multiline regex strips leading spaces from every line, so XML indentation does
            // not appear in the page.
            string result = Regex.Replace(pageNode.SelectSingleNode(noteXpath).InnerText.Trim(), @"(^[ ]*)", string.Empty, RegexOptions.Multiline);
            sb.Append(result);
            sb.AppendLine();
            sb.AppendLine();
            sb.Append(StringsManager.GetStringValue("blocNotesSpaces"));
            sb.AppendLine();
            sb.AppendLine();
        }
        pageText.text = sb.ToString();
        Scrollbar scrollbar = EpisodeManager.BlocNotes.transform.Find("Background/PageContainer/PageText/Scrollbar").gameObject.GetComponent<Scrollbar>();
        scrollbar.value = 0.5f;
    }
}
