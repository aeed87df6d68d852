using System.Xml;
using UnityEngine;

/// <summary>
/// The localized strings of the running episode, read by name from one XML text asset.
/// </summary>
public static class StringsManager
{
    public static XmlDocument XmlStrings = null;

    /// <summary>
    /// Loads the asset Language + prefix + "Strings", e.g. "en_Ep1Strings" for en_ and "Ep1".
    /// </summary>
    public static void Initialize(string prefix)
    {
        string xmlFileName = string.Format("{0}{1}Strings", EpisodeManager.Language.ToString(), prefix);
        TextAsset textAsset = Resources.Load<TextAsset>(xmlFileName);
        XmlStrings = new XmlDocument();
        XmlStrings.LoadXml(textAsset.text);
    }

    /// <summary>
    /// Returns an empty string when there is no string of that name, so callers can test for it.
    /// </summary>
    public static string GetStringValue(string stringName)
    {
        if (XmlStrings == null || XmlStrings.DocumentElement == null)
        {
            return string.Empty;
        }

        XmlNode stringNode = XmlStrings.DocumentElement.SelectSingleNode(string.Format("string[@name='{0}']", stringName));
        return stringNode == null ? string.Empty : stringNode.InnerText.Trim();
    }

    public static string GetStringValue(StringsEnum stringName)
    {
        return GetStringValue(stringName.ToString());
    }
}
