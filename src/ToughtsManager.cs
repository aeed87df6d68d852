using System.Xml;
using UnityEngine;

/// <summary>
/// The thoughts that the thinking button shows: the first one whose events allow it.
/// </summary>
public class ToughtsManager : BaseManager
{
    public static XmlDocument XmlThoughts = null;

    public static void Initialize()
    {
        // Loaded per language, the same way the notepad loads Language + "notes".
        string xmlFileName = string.Format("{0}thoughts", (EpisodeManager.Language).ToString());
        TextAsset textAsset = (TextAsset)Resources.Load(xmlFileName);
        XmlThoughts = new XmlDocument();
        XmlThoughts.LoadXml(textAsset.text);
    }

    public static string GetThought()
    {
        foreach (XmlNode thoughtNode in XmlThoughts.DocumentElement.SelectNodes("thought"))
        {
            bool isActiveIf = VerifyEvents(thoughtNode.Attributes["activeif"], true);
            bool isDisabledIf = VerifyEvents(thoughtNode.Attributes["disabledif"], false);

            if (isActiveIf && !isDisabledIf)
            {
                return thoughtNode.InnerText.Trim();
            }
        }
        return string.Empty;
    }
}
