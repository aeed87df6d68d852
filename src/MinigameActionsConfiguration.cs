/*
 * Carries four XML nodes, set independently, describing a minigame action.
 */
using System.Xml;

public struct MinigameActionsConfiguration
{
	public XmlNode DialogueNode { get; set; }
	public XmlNode ConsiderationNode { get; set; }
	public XmlNode ItemsNode { get; set; }
	public XmlNode SoundNode { get; set; }
}
