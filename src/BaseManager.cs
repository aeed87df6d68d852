/*
 * Reads XML action and button descriptions and turns them into calls on the game's static managers
 * (inventory, notes, events, dialogue, audio, rooms, minigames) and into UI buttons under the
 * scene background. Get*Attribute helpers supply defaults when an attribute is absent or
 * unparsable, and the Evaluate methods that take a single XmlNode do nothing when it is null.
 * Event flags live in a bool array indexed by the Events enum: callers pass it in for items and
 * events, and VerifyEvents reads EventManager.EventStatusList. Fades, arrows and blinking run as
 * coroutines on this MonoBehaviour, while the video stop poll runs on EpisodeManager.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;

public class BaseManager : MonoBehaviour
{
	#region Commentary Methods
	/// <summary>
	/// Static so it can be passed as a delegate taking the button GameObject. The button must carry
	/// a CommentaryBehaviour, or GetComponent returns null and the call throws.
	/// </summary>
	public static void ButtonShowCommentaryEventMethod (GameObject button)
	{
		button.GetComponent<CommentaryBehaviour> ().ShowCommentary ();
	}

	public static void ButtonHideCommentaryEventMethod (GameObject button)
	{
		button.GetComponent<CommentaryBehaviour> ().ClearCommentary ();
	}
	#endregion
    
	/// <summary>
	/// Forwards the click to the InventoryItemBehaviour on the same button, which must be present.
	/// </summary>
	public static void ButtonItemOnClickEventMethod (GameObject button)
	{
		button.GetComponent<InventoryItemBehaviour> ().OnClick ();
	}

	public static void ButtonBlocNotesOnClickEventMethod (GameObject button)
	{
		button.GetComponent<BlocNotesPageBehaviour> ().OnClick ();
	}

	#region Common Rooms Methods
	/// <summary>
	/// absX/absY start at 0, and a failed TryParse also leaves 0. Position then replaces them and
	/// offset adds to them, in that order. Example: absX=10, absY=20, position="5;6",
	/// offset="1,5;2" gives (5,6), then (6.5,8) once "1,5" becomes 1.5.
	/// </summary>
	protected Vector2 GetAbsolutePosition (XmlNode buttonNode)
	{
		float absX = 0f, absY = 0f;
		
		XmlAttribute positionAttribute = buttonNode.Attributes ["absX"];
		if (positionAttribute != null) {
			float.TryParse (positionAttribute.Value.Trim (), CultureInfo.InvariantCulture, out absX);
		}
		
		positionAttribute = buttonNode.Attributes ["absY"];
		if (positionAttribute != null) {
			float.TryParse (positionAttribute.Value.Trim (), CultureInfo.InvariantCulture, out absY);
		}
		
		// changeposition writes "x;y" in these units: position replaces absX/absY, offset is added.
		foreach (string name in new string[] { "position", "offset" }) {
			positionAttribute = buttonNode.Attributes [name];
			if (positionAttribute != null) {
				string[] values = positionAttribute.Value.Trim ().Split (';');
				Vector2 value = new Vector2 (float.Parse (values [0].Replace (",", "."), CultureInfo.InvariantCulture), float.Parse (values [1].Replace (",", "."), CultureInfo.InvariantCulture));
				absX = name == "offset" ? absX + value.x : value.x;
				absY = name == "offset" ? absY + value.y : value.y;
			}
		}
		
		return new Vector2 (absX, absY);
	}

	/// <summary>
	/// Unlike GetAbsolutePosition, there are no position/offset overrides here. A missing or
	/// unparsable relX/relY stays 0.
	/// </summary>
	protected Vector2 GetRelativePosition (XmlNode buttonNode)
	{
		float relX = 0f, relY = 0f;
		
		XmlAttribute positionAttribute = buttonNode.Attributes ["relX"];
		if (positionAttribute != null) {
			float.TryParse (positionAttribute.Value.Trim (), CultureInfo.InvariantCulture, out relX);
		}
		
		positionAttribute = buttonNode.Attributes ["relY"];
		if (positionAttribute != null) {
			float.TryParse (positionAttribute.Value.Trim (), CultureInfo.InvariantCulture, out relY);
		}
		
		return new Vector2 (relX, relY);
	}

	/// <summary>
	/// Returns null when waitLag is absent or not a number, otherwise the trimmed text with commas
	/// turned into points, for example " 1,5 " becomes "1.5".
	/// </summary>
	protected string GetWaitLagAttribute (XmlNode buttonNode)
	{
		string waitLag = null;
		if (buttonNode.Attributes ["waitLag"] != null)
			try {
				waitLag = buttonNode.Attributes ["waitLag"].InnerText.Trim ().Replace (",", ".");
				// This parse only checks the value. A comma is returned as a point, so callers read
				// it with the invariant culture.
				float.Parse (waitLag, CultureInfo.InvariantCulture);
			} catch {
				waitLag = null;
			}
		return waitLag;
	}

	/// <summary>
	/// Expects "WIDTHxHEIGHT" as integers, for example "100x50" gives (100,50). Any parse failure
	/// keeps the 64x64 default, because the vector is only assigned after both parts parse.
	/// </summary>
	protected Vector2 GetSizeAttribute (XmlNode buttonNode)
	{
		Vector2 buttonSize = new Vector2 (64, 64);
		XmlAttribute sizeAttribute = buttonNode.Attributes ["size"];
		if (sizeAttribute != null)
			try {
				string size = sizeAttribute.InnerText.Trim ();
				string[] dimensions = size.Split ('x');
				buttonSize = new Vector2 (int.Parse (dimensions [0]), int.Parse (dimensions [1]));
			} catch {
			}
		return buttonSize;
	}

	/// <summary>
	/// False when norefresh is absent or is not "true"/"false", since a failed TryParse leaves
	/// false.
	/// </summary>
	protected bool GetNoRefreshAttribute (XmlNode node)
	{
		bool noRefresh = false;
		if (node.Attributes ["norefresh"] != null)
			bool.TryParse (node.Attributes ["norefresh"].InnerText.Trim (), out noRefresh);
		return noRefresh;
	}

	/// <summary>
	/// Returns ResourcesEnum.None for an absent, blank or unknown name. Only the unknown case is
	/// logged.
	/// </summary>
	protected ResourcesEnum GetAnimatorAttribute (XmlNode node)
	{
		XmlAttribute animatorAttribute = node.Attributes ["animator"];
		if (animatorAttribute == null)
			return ResourcesEnum.None; 

		string animatorResourceString = animatorAttribute.InnerText.Trim ();
		if (animatorResourceString == string.Empty)
			return ResourcesEnum.None;

		try {
			return (ResourcesEnum)Enum.Parse (typeof(ResourcesEnum), animatorResourceString);
		} catch (Exception e) {
			Debug.LogError (string.Format ("Resource {0} could not be found.\nThrown exception: {1}", animatorResourceString, e.Message));
			return ResourcesEnum.None; 
		}
	}

	/// <summary>
	/// Defaults to true both when the attribute is missing and when its text does not parse as a
	/// bool.
	/// </summary>
	protected bool GetIsInteractableAttribute (XmlNode node)
	{
		XmlAttribute isInteractableAttribute = node.Attributes ["isInteractable"];
		
		bool isInteractable;
		if (isInteractableAttribute == null || !bool.TryParse (isInteractableAttribute.InnerText.Trim (), out isInteractable))
			return true; //By default is Interactable

		return isInteractable;
	}

	#endregion
	
	#region Nodes eval

	/// <summary>
	/// Each item is tied to one event flag, so it is inserted or removed only the first time that
	/// flag is false. Later evaluations of the same node see the flag set and skip it. The name,
	/// description, iconResource, event and isAdd attributes must all be present, even for
	/// removals.
	/// </summary>
	protected void EvaluateItemsNodeList (XmlNodeList itemsNodeList, bool[] eventList)
	{
		foreach (XmlNode itemNode in itemsNodeList) {
			
			string waitLag = GetWaitLagAttribute (itemNode);
			
			StringsEnum nameString = (StringsEnum)StringsEnum.Parse (typeof(StringsEnum), itemNode.Attributes ["name"].InnerText.Trim ());
			
			StringsEnum descriptionString = (StringsEnum)StringsEnum.Parse (typeof(StringsEnum), itemNode.Attributes ["description"].InnerText.Trim ());
			
			ResourcesEnum iconResource = (ResourcesEnum)ResourcesEnum.Parse (typeof(ResourcesEnum), itemNode.Attributes ["iconResource"].InnerText.Trim ());
			
			int inventoryIndex = GetInventoryIndex (itemNode);
			
			Events eventIndex = (Events)Events.Parse (typeof(Events), itemNode.Attributes ["event"].InnerText.Trim ());
			bool isAdd = bool.Parse (itemNode.Attributes ["isAdd"].InnerText.Trim ());
			
			// Setting the flag before changing the inventory makes a repeated item node with the
			// same event a no-op.
			if (!eventList [(int)eventIndex]) {
				eventList [(int)eventIndex] = true;
				
				if (isAdd)
					InventoryManager.InsertItem (nameString, descriptionString, iconResource, waitLag, inventoryIndex);
				else
					InventoryManager.RemoveItem (nameString, inventoryIndex);
				
				// Deselects after every add or remove, so no stale selection points at a changed
				// slot.
				InventoryManager.DeselectSelectedItem ();
			}
		}
	}

	protected void EvaluateConsiderationNode (XmlNode considerationNode, GameObject considerationTextPrefab)
	{
		// The string attribute is a key looked up through StringsManager. Without it, the node's
		// own inner text is shown as is.
		if (considerationNode != null) {
			
			string textToShow = String.Empty;
			if (considerationNode.Attributes ["string"] != null)
				textToShow = StringsManager.GetStringValue (considerationNode.Attributes ["string"].InnerText.Trim ());
			else
				textToShow = considerationNode.InnerText.Trim ();
			
			ConsiderationsTypes considerationType = (ConsiderationsTypes)Enum.Parse (typeof(ConsiderationsTypes), considerationNode.Attributes ["type"].InnerText.Trim ());
			
			if (considerationType == ConsiderationsTypes.BOX)
				//Remove starting white-spaces to show correctly each of the jumps
				ConsiderationsBoxManager.ShowText (Regex.Replace (textToShow, @"(^[ ]*)", string.Empty, RegexOptions.Multiline));	
			else if (considerationType == ConsiderationsTypes.TEXT) {
				// TEXT considerations need the targetButton, rgb and optional waitLag attributes.
				// BOX ones use only the text.
				StringsEnum targetButton = (StringsEnum)Enum.Parse (typeof(StringsEnum), considerationNode.Attributes ["targetButton"].InnerText.Trim ());
				
				string[] rgbComponents = considerationNode.Attributes ["rgb"].InnerText.Trim ().Split (new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
				// rgb is "R-G-B" in 0–255, scaled to Unity's 0–1 range. For example, "255-128-0"
				// gives (1, 0.502, 0).
				Color rgbTextColor = new Color (float.Parse (rgbComponents [0]) / 255, float.Parse (rgbComponents [1]) / 255, float.Parse (rgbComponents [2]) / 255);
				
				string waitLag = GetWaitLagAttribute (considerationNode);
				
				//We create a text above the target button and make it show our consideration
				if (considerationTextPrefab != null) {
					ShowConsiderationText (considerationTextPrefab, textToShow, targetButton, rgbTextColor, waitLag);
				} else {
					Debug.LogWarning ("considerationTextPrefab is null: cannot show the text");
				}
			}
		}
	}

	/// <summary>
	/// The clone is parented under the rooms manager with worldPositionStays false, so it keeps its
	/// prefab layout. Its second child (index 1) must hold the ConsiderationsTextManager that
	/// places the text over targetButton.
	/// </summary>
	protected static void ShowConsiderationText (GameObject considerationTextPrefab, string text, StringsEnum targetButton, Color color, string waitLag)
	{
		GameObject considerationButton = Instantiate (considerationTextPrefab);
		considerationButton.transform.SetParent (EpisodeManager.RoomsManager.transform, false);
		//Remove starting white-spaces to show correctly each of the jumps
		considerationButton.transform.GetChild (1).GetComponent<ConsiderationsTextManager> ().ShowText (Regex.Replace (text, @"(^[ ]*)", string.Empty, RegexOptions.Multiline), targetButton, color, waitLag);
	}

	protected void EvaluateOpenUrlNode (XmlNode openUrlNode)
	{
		if (openUrlNode != null) {
			string url = openUrlNode.Attributes ["url"].InnerText.Trim ();
			Application.OpenURL (url);
		}
	}
	
	protected void EvaluateStartVideoNode (XmlNode startVideoNode)
	{
		if (startVideoNode != null) {
			string movieResource = startVideoNode.Attributes ["resource"].InnerText.Trim ();
			
			StartVideo (movieResource);
		}
	}

	protected void EvaluateChangeRoomNode (XmlNode changeRoomNode)
	{
		if (changeRoomNode != null) {
			// Music restarts on a room change unless restartmusic="false". A value that is not a
			// bool throws from bool.Parse.
			bool restartMusic = true;
			if (changeRoomNode.Attributes ["restartmusic"] != null) {
				restartMusic = bool.Parse (changeRoomNode.Attributes ["restartmusic"].InnerText.Trim ());
			}
			
			EpisodeManager.ChangeRoom (changeRoomNode.Attributes ["roomName"].InnerText.Trim (), restartMusic);
			
			//We force the commentary clear to lack of button on-clicks calls
			CommentaryManager.ForceClearCommentary ();
		}
	}

	/// <summary>
	/// Sets enviromentalTextStep to 1 only when a change actually happens, then defers to the
	/// overload above, which repeats the null check.
	/// </summary>
	protected void EvaluateChangeRoomNode (XmlNode changeRoomNode, ref int enviromentalTextStep)
	{
		if (changeRoomNode != null)
			enviromentalTextStep = 1;	//We display the enviromental text on the left
		EvaluateChangeRoomNode (changeRoomNode);
	}

	protected void EvaluateRefreshRoomNode (XmlNode refreshRoomNode)
	{
		if (refreshRoomNode != null) {
			
			// SendMessage calls DrawActionButtons on any component of the active room GameObject
			// that defines it.
			EpisodeManager.ActiveRoom.SendMessage ("DrawActionButtons");
		}
	}

	/// <summary>
	/// name, value and type are parsed outside the try, so a malformed statistics node throws. Only
	/// the sending itself is wrapped and its failures are swallowed.
	/// </summary>
	protected void EvaluateStatisticsNodeList (XmlNodeList statisticsNodeList)
	{
		foreach (XmlNode statisticsNode in statisticsNodeList) {
			string name = statisticsNode.Attributes ["name"].InnerText.Trim ();
			int value = int.Parse (statisticsNode.Attributes ["value"].InnerText.Trim ());
			StatisticsTypes type = (StatisticsTypes)Enum.Parse (typeof(StatisticsTypes), statisticsNode.Attributes ["type"].InnerText.Trim ());

			//Send statistics to server
			try {
				switch (type) {
				// Sent only when EpisodeManager holds the wrapper object. Otherwise the statistic
				// is silently dropped.
				case StatisticsTypes.KONGREGATE:
					if (EpisodeManager.KongregateWrapperObject != null)
						EpisodeManager.KongregateWrapperObject.GetComponent<KongregateWrapper> ().SendStatistic (name, value);
					break;
				
				case StatisticsTypes.FACEBOOK:
					// In this case the numeric value is unused. Only the three names below run a
					// feed dialog script in the hosting page through Application.ExternalEval, and
					// any other name does nothing.
					if (EpisodeManager.IsFacebook) {
						switch (name) {
						case "StartGame":
							Application.ExternalEval ("FB.ui({\r\n" +
							"                                      method: 'feed',\r\n" +
							"                                      link: window.location.href,\r\n" +
							"                                      caption: 'I started playing A Tale of Caos: Prelude',\r\n" +
							"                                      name: 'A Tale of Caos: Prelude',\r\n" +
							"                                      source: 'https://p5b4y2t6.ssl.hwcdn.net/screenshot-thumbnail/300x300/185687.jpg'\r\n" +
							"                                    }, function(response){ }); ");
							break;				
						case "GameComplete":
							Application.ExternalEval ("FB.ui({\r\n" +
							"                                      method: 'feed',\r\n" +
							"                                      link: window.location.href,\r\n" +
							"                                      caption: 'I completed A Tale of Caos: Prelude',\r\n" +
							"                                      name: 'A Tale of Caos: Prelude',\r\n" +
							"                                      source: 'https://p5b4y2t6.ssl.hwcdn.net/screenshot-thumbnail/300x300/185687.jpg'\r\n" +
							"                                    }, function(response){ }); ");
							break;
						case "SecretRoom":
							Application.ExternalEval ("FB.ui({\r\n" + 
							                          "                                      method: 'feed',\r\n" + 
							                          "                                      link: window.location.href,\r\n" + 
							                          "                                      caption: 'I found the secret room in A Tale of Caos: Prelude',\r\n" + 
							                          "                                      name: 'A Tale of Caos: Prelude',\r\n" + 
							                          "                                      source: 'https://p5b4y2t6.ssl.hwcdn.net/screenshot-thumbnail/300x300/185687.jpg'\r\n" + 
							                          "                                    }, function(response){ }); ");
							break;
						default:
							break;
						}
					}
					break;

				default:
					break;
					
					
				}
			} catch {
				//Ignore
			}
		}
	}

	/// <summary>
	/// A value attribute is sent as an int. Without one the counter is set to 0.
	/// </summary>
	protected void EvaluateSetCounterNode (XmlNode setCounterNode)
	{
		if (setCounterNode != null) {
			XmlAttribute valueAttribute = setCounterNode.Attributes ["value"];
			string value = String.Empty;
			if (valueAttribute != null) {
				value = setCounterNode.Attributes ["value"].InnerText.Trim ();
				EpisodeManager.ActiveRoom.SendMessage ("SetCounter", int.Parse (value));
			} else
				EpisodeManager.ActiveRoom.SendMessage ("SetCounter", 0, SendMessageOptions.RequireReceiver);
		}
	}

	/// <summary>
	/// 0 both when inventoryIndex is absent and when it fails to parse, because TryParse writes 0
	/// on failure.
	/// </summary>
	protected int GetInventoryIndex (XmlNode itemNode)
	{
		XmlAttribute inventoryIndex = itemNode.Attributes ["inventoryIndex"];
		
		if (inventoryIndex == null)
			return 0; //Index to 0 by default
		
		int index;
		int.TryParse (itemNode.Attributes ["inventoryIndex"].InnerText.Trim (), out index);
		return index;
		
	}

	/// <summary>
	/// noteNumber defaults to 0 and isAdd to true. Deleting goes by noteName alone, so noteNumber
	/// has no effect on removal.
	/// </summary>
	protected void EvaluateNotesNodeList (XmlNodeList notesNodeList)
	{
		foreach (XmlNode noteNode in notesNodeList) {
			
			StringsEnum noteName = (StringsEnum)Enum.Parse (typeof(StringsEnum), noteNode.Attributes ["noteName"].InnerText.Trim ());
			
			int noteNumber = 0; //0 by default
			if (noteNode.Attributes ["noteNumber"] != null)
				noteNumber = int.Parse (noteNode.Attributes ["noteNumber"].InnerText.Trim ());
			
			bool isAdd = true; //Add by default
			if (noteNode.Attributes ["isAdd"] != null)
				isAdd = bool.Parse (noteNode.Attributes ["isAdd"].InnerText.Trim ());
			
			if (isAdd)
				BlocNotesManager.AddNote (noteName, noteNumber);
			else
				BlocNotesManager.DeletePage (noteName);
		}
	}

	/// <summary>
	/// Unlike EvaluateItemsNodeList, this writes flags unconditionally and can clear them. When the
	/// same id appears twice, the later node wins.
	/// </summary>
	protected void EvaluateEventsNodeList (XmlNodeList eventsNodeList, bool[] eventList)
	{
		foreach (XmlNode eventNode in eventsNodeList) {
			
			Events eventIndex = (Events)Enum.Parse (typeof(Events), eventNode.Attributes ["id"].InnerText.Trim ());
			bool value = bool.Parse (eventNode.Attributes ["value"].InnerText.Trim ());
			
			eventList [(int)eventIndex] = value;
		}
	}

	/// <summary>
	/// Any music attribute is loaded and started before the dialogue opens.
	/// </summary>
	protected void EvaluateDialogueNode (XmlNode dialogueNode)
	{
		if (dialogueNode != null) {
			
			if (dialogueNode.Attributes ["music"] != null) {
				string musicResource = dialogueNode.Attributes ["music"].InnerText.Trim ();
				AudioClip music = Resources.Load<AudioClip> (musicResource);
				AudioManager.StartMusic (music);
			}
			
			DialogueManager.StartDialogue (dialogueNode.Attributes ["name"].InnerText.Trim ());
		}
	}

	protected void EvaluateCommentaryNode (XmlNode commentaryNode)
	{
		if (commentaryNode != null) {
			
			string waitLagString = GetWaitLagAttribute (commentaryNode);
			// With no waitLag, or an invalid one, the commentary waits 0.5 seconds.
			float waitLag = waitLagString == null ? 0.5f : float.Parse (waitLagString, CultureInfo.InvariantCulture);
			
			CommentaryManager.ShowCommentary (this, commentaryNode.InnerText.Trim (), waitLag);
		}
	}

	protected void EvaluateSoundfxNode (XmlNode soundfxNode)
	{
		if (soundfxNode != null) {
			string resource = soundfxNode.Attributes ["resource"].InnerText.Trim ();
			EpisodeManager.PlayClip (Resources.Load<AudioClip> (resource));
		}
	}

	protected void EvaluateStartMusicNode (XmlNode startMusicNode)
	{
		if (startMusicNode != null) {
			string musicResource = startMusicNode.Attributes ["resource"].InnerText.Trim ();
			AudioManager.StartMusic (Resources.Load<AudioClip> (musicResource));
		}
	}

	protected void EvaluateSaveGameNode (XmlNode saveGameNode)
	{
		if (saveGameNode != null) {
			
			EpisodeManager.SaveGameData ();
		}
	}

	/// <summary>
	/// Uses the node's inner text as the description shown beside the image.
	/// </summary>
	protected void EvaluateZoomImageNode (XmlNode zoomImageNode)
	{
		if (zoomImageNode != null) {
			EvaluateZoomImageNode (zoomImageNode, zoomImageNode.InnerText.Trim ());
		}
	}

	protected void EvaluateZoomImageNode (XmlNode zoomImageNode, string imageDescription)
	{
		if (zoomImageNode != null) {
			string resource = zoomImageNode.Attributes ["resource"].InnerText.Trim ();
			ShowExaminePictureBox (imageDescription, resource);
		}
	}

	//Checks every event in the list, separated by commas (,)
	protected static bool VerifyEvents (XmlAttribute eventsAttribute, bool defaultValue)
	{
		// A comma anywhere makes every id ANDed. Otherwise ids split on "+" are ORed. The seed is
		// true for AND and false for OR. Examples: "A,B" gives true&&A&&B; "A+B" gives
		// false||A||B; a single "A" takes the OR path and yields A. A mixed "A,B+C" is treated as
		// AND of all three. With no attribute, defaultValue is returned.
		if (eventsAttribute != null) {
			
			string eventsIds = eventsAttribute.InnerText.Trim ();

			bool isAndOperator = eventsIds.Contains (",");
			
			string[] eventIdsVector = eventsAttribute.InnerText.Trim ().Split (new string[] { ",", "+" }, StringSplitOptions.RemoveEmptyEntries);
			
			bool evaluation = isAndOperator;
			foreach (string eventId in eventIdsVector) {
				Events eventIndex = (Events)Events.Parse (typeof(Events), eventId);
				if (isAndOperator) {
					evaluation = evaluation && EventManager.EventStatusList [(int)eventIndex];
				} else
					evaluation = evaluation || EventManager.EventStatusList [(int)eventIndex];
			}
			
			return evaluation;
		} else
			return defaultValue;
	}

	/// <summary>
	/// createNew is required and must be "true" or "false".
	/// </summary>
	protected void EvaluateInstatiatePrefabNode (XmlNode instatiatePrefabNode)
	{
		if (instatiatePrefabNode != null) {
			string prefabResource = instatiatePrefabNode.Attributes ["resource"].InnerText.Trim ();
			bool createNew = bool.Parse (instatiatePrefabNode.Attributes ["createNew"].InnerText.Trim ());
			EvaluateInstatiatePrefabNode (prefabResource, createNew);
		}
	}

	protected void EvaluateShowInteractiveButtonsNode (XmlNode showInteractiveButtonsNode)
	{
		if (showInteractiveButtonsNode != null) {
			ShowInteractiveButtons ();
		}
	}

	protected void ShowInteractiveButtons ()
	{
		// Each background child is either the button itself or a mask wrapper whose first child is
		// the button. Only interactable buttons are highlighted.
		foreach (Transform childButtonMask in EpisodeManager.SceneBackground.transform) {
			Button childButton = childButtonMask.GetComponent<Button> ();
			if (childButton == null && childButtonMask.childCount > 0) {
				childButton = childButtonMask.GetChild (0).GetComponent<Button> ();
			}
			
			if (childButton != null && childButton.interactable) {
				
				// Every interactable button found here must carry a BackgroundButtonBehaviour with
				// a ButtonNode.
				XmlNode showButtonNode = childButton.GetComponent<BackgroundButtonBehaviour> ().ButtonNode;
				
				float secondsToShow = 3; //Highlight during 3 seconds
				
				// An isArrow value that is absent or equal to "None" means a green highlight. Any
				// other value is a sprite resource name for an arrow.
				if (showButtonNode.Attributes ["isArrow"] == null || showButtonNode.Attributes ["isArrow"].InnerText.Trim ().Equals (ResourcesEnum.None.ToString ()))
					this.StartCoroutine (HighlightsInteractiveButton (childButton, secondsToShow));
				else { //Has arrow
					GameObject arrowPrefab = (GameObject)Resources.Load (ResourcesEnum.ArrowPrefab.ToString ());
					// The sprite is set on the loaded prefab before Instantiate, so the clone
					// comes out with that arrow sprite.
					arrowPrefab.GetComponent<Image> ().sprite = Resources.Load<Sprite> (showButtonNode.Attributes ["isArrow"].InnerText.Trim ());
					
					GameObject arrow = Instantiate (arrowPrefab);
					arrow.transform.SetParent (childButton.transform, false);
					
					this.StartCoroutine (ShowArrow (arrow, secondsToShow));
				}
			}
		}
	}

	/// <summary>
	/// With seconds=3 the arrow fades in over 1.5 s, then fades out over 1.5 s, and is destroyed
	/// 2.1 s after the fade-out starts. The extra 0.6 s lets the fade finish before Destroy.
	/// </summary>
	IEnumerator ShowArrow (GameObject arrow, float seconds)
	{
		Image image = arrow.GetComponent<Image> ();
		
		this.StartCoroutine (ColorTo (image, new Color (image.color.r, image.color.g, image.color.b, 1f), seconds / 2f));
		yield return new WaitForSeconds (seconds / 2f);
		
		this.StartCoroutine (ColorTo (image, new Color (image.color.r, image.color.g, image.color.b, 0f), seconds / 2f));
		yield return new WaitForSeconds (seconds / 2f + 0.6f);
		
		Destroy (arrow);
	}
	
	/// <summary>
	/// With seconds=3 the image tints to green over 1.5 s, then a second fade back to white starts
	/// and runs 1.5 s on its own.
	/// </summary>
	IEnumerator HighlightsInteractiveButton (Button button, float seconds)
	{
		Image image = button.GetComponent<Image> ();
		
		this.StartCoroutine (ColorTo (image, Color.green, seconds / 2f));
		yield return new WaitForSeconds (seconds / 2f);
		
		this.StartCoroutine (ColorTo (image, Color.white, seconds / 2f));
	}
	
	/// <summary>
	/// time runs from 0 toward 1 in steps of deltaTime/duration. The null check uses Unity's
	/// destroyed-object equality, so a destroyed image stops being written while the loop still
	/// runs to its end.
	/// </summary>
	IEnumerator ColorTo (Image image, Color colorTo, float duration)
	{
		
		float time = 0;
		Color colorFrom = image.color;
		
		while (time < 1) {
			if (image != null) {
				image.color = Color.Lerp (colorFrom, colorTo, time);
			}
			time += Time.deltaTime / duration;
			yield return new WaitForSeconds (Time.deltaTime / duration);
		}
	}

	protected void EvaluateMinigameNode (XmlNode minigameNode)
	{
		if (minigameNode != null) {
			string minigameResource = minigameNode.Attributes ["resource"].InnerText.Trim ();
			
			// options are separated by ";", for example "1;2.5;3". Empty entries are dropped, and
			// a point is the decimal separator whatever the culture.
			float[] options = Array.ConvertAll<String, float> (minigameNode.Attributes ["options"].InnerText.Trim ().Split (new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries), (String e) => {
				return float.Parse (e, CultureInfo.InvariantCulture);
			});
			
			// SelectSingleNode takes the first direct child of each name, or null when absent.
			// These become the actions run when the minigame is won.
			XmlNode dialogueNode = minigameNode.SelectSingleNode ("dialogue");
			XmlNode considerationNode = minigameNode.SelectSingleNode ("consideration");
			XmlNode itemsNode = minigameNode.SelectSingleNode ("items");
			XmlNode soundNode = minigameNode.SelectSingleNode ("soundfx");
			
			MinigameActionsConfiguration winMinigameActions = new MinigameActionsConfiguration ();
			winMinigameActions.ConsiderationNode = considerationNode;
			winMinigameActions.DialogueNode = dialogueNode;
			winMinigameActions.ItemsNode = itemsNode;
			winMinigameActions.SoundNode = soundNode;
			
			GameObject minigamePrefab = Resources.Load<GameObject> (minigameResource);
			
			// The clone copies the inactive state, so its Awake/OnEnable run only at
			// SetActive(true), after Options and the win actions are set.
			minigamePrefab.SetActive (false);
			
			GameObject minigame = Instantiate (minigamePrefab);
			
			// The minigame prefab must have a component implementing IMinigameBehaviour at its
			// root.
			IMinigameBehaviour minigameInterface = minigame.GetComponent<IMinigameBehaviour> ();
			
			minigameInterface.Options = options;
			
			minigameInterface.SetWinMinigameActions (winMinigameActions);
			
			minigame.SetActive (true);
		}
	}

	#endregion

	#region UI Methods

	/// <summary>
	/// The two strings may use a comma as decimal separator. For example, {"0,5","0,25"} becomes
	/// (0.5,0.25) before scaling.
	/// </summary>
	protected static Vector2 RelativeToLocalPosition (string[] positionValues, RectTransform containerTransform)
	{
		Vector2 relativePosition = new Vector2 (float.Parse (positionValues [0].Replace (",", "."), CultureInfo.InvariantCulture), float.Parse (positionValues [1].Replace (",", "."), CultureInfo.InvariantCulture));
		
		return RelativeToLocalPosition (relativePosition, containerTransform);
	}

	/// <summary>
	/// Scales a 0–1 fraction by the container rect size. For an 800x600 container, (0.5,0.25) gives
	/// (400,150). The Vector3 result is narrowed to Vector2 on return.
	/// </summary>
	protected static Vector2 RelativeToLocalPosition (Vector2 relativePosition, RectTransform containerTransform)
	{
		//(0,0) to (1,1) where (0,0) is bottom-left and (1,1) top-right
		
		Vector3 localPosition = Vector3.zero;
		
		float imageWidth = containerTransform.rect.width;
		float imageHeight = containerTransform.rect.height;
		
		localPosition.x = imageWidth * relativePosition.x;
		localPosition.y = imageHeight * relativePosition.y;
		
		return localPosition;
	}

	protected void EvaluateInstatiatePrefabNode (string prefabResource, bool createNew)
	{
		GameObject instantiatedObject = Resources.Load<GameObject> (prefabResource);
		
		// createNew always adds a fresh clone to InstantiatedList. Otherwise an existing object
		// whose tag equals the resource string is reactivated, and only if none matches is a clone
		// made.
		if (createNew)
			EpisodeManager.InstantiatedList.Add (Instantiate (instantiatedObject));
		else {
			GameObject alreadyInstantiatedObject = EpisodeManager.InstantiatedList.Find (delegate (GameObject a) {
				return a.tag.Equals (prefabResource);
			});
			
			if (alreadyInstantiatedObject == null)
				EpisodeManager.InstantiatedList.Add (Instantiate (instantiatedObject));
			else
				alreadyInstantiatedObject.SetActive (true);
		}
	}

	/// <summary>
	/// buttonPrefab must carry a Button, a CommentaryBehaviour and, when either pointer delegate is
	/// given, an EventTrigger. The Text child is optional.
	/// </summary>
	protected GameObject InsertButton (GameObject parent,
	                                   PointerEnterEventDelegate pointerEnterDelegate,
	                                   PointerExitEventDelegate pointerExitDelegate,
	                                   OnClickEventDelegate onClickDelegate,
	                                   StringsEnum buttonText,
	                                   StringsEnum buttonCommentary,
	                                   string waitLagValue,
	                                   GameObject buttonPrefab,
	                                   bool isInteractable = true)
	{
		
		GameObject button = Instantiate (buttonPrefab);
		
		Button buttonComponent = button.GetComponent<Button> ();
		
		if (button.GetComponentInChildren<Text> () != null)
			button.GetComponentInChildren<Text> ().text = StringsManager.GetStringValue (buttonText);
		
		// worldPositionStays false keeps the prefab's local layout under the new parent.
		button.transform.SetParent (parent.transform, false);
		
		CommentaryBehaviour commentaryBehaviour = button.GetComponent<CommentaryBehaviour> ();
		commentaryBehaviour.textToShow = buttonCommentary;
		commentaryBehaviour.objectName = buttonText;
		
		// waitLagValue comes from GetWaitLagAttribute, with a point as its decimal separator.
		if (waitLagValue != null)
			commentaryBehaviour.waitLag = float.Parse (waitLagValue, CultureInfo.InvariantCulture);
		
		//Action invokation
		if (onClickDelegate != null)
			buttonComponent.onClick.AddListener (delegate {
				// The lambda captures the created button, so each handler receives its own button
				// rather than the sender.
				onClickDelegate (button);
			});
		
		//EventTrigger mouseEnter/mouseExit action
		EventTrigger trigger = button.GetComponent<EventTrigger> ();
		
		if (pointerEnterDelegate != null) {
			EventTrigger.Entry entryPointerEnter = new EventTrigger.Entry ();
			entryPointerEnter.eventID = EventTriggerType.PointerEnter;
			entryPointerEnter.callback = new EventTrigger.TriggerEvent ();
			entryPointerEnter.callback.AddListener (
				(eventData) => {
				pointerEnterDelegate (button);
			});
			
			trigger.triggers.Add (entryPointerEnter);
		}
		
		if (pointerExitDelegate != null) {
			EventTrigger.Entry entryPointerExit = new EventTrigger.Entry ();
			entryPointerExit.eventID = EventTriggerType.PointerExit;
			entryPointerExit.callback = new EventTrigger.TriggerEvent ();
			entryPointerExit.callback.AddListener (
				(eventData) => {
				pointerExitDelegate (button); 
			});
			
			trigger.triggers.Add (entryPointerExit);
		}
		
		// The CanvasGroup stops interaction and raycasts, so pointer enter/exit triggers no longer
		// fire. Removing the Button component also drops the onClick listener added above.
		if (!isInteractable) {
			CanvasGroup cg = button.AddComponent<CanvasGroup> ();
			cg.interactable = false;
			cg.blocksRaycasts = false;
			
			Destroy (button.GetComponent<Button> ());
		}
		
		return button;
	}

	/// <summary>
	/// GetComponentsInChildren without includeInactive only reaches scrollbars that are active in
	/// the hierarchy.
	/// </summary>
	protected static void RestoreScrollbars (GameObject rootParent)
	{
		Scrollbar[] scrollbars = rootParent.GetComponentsInChildren<Scrollbar> ();
		foreach (Scrollbar sb in scrollbars) {
			sb.value = 1; //Erase the scrollbar actual value
		}
	}

	protected void StartVideo (string videoResource)
	{
		// Without a VideoCanvas nothing plays. Its first child must hold the RawImage that shows
		// the movie and the AudioSource for its sound.
		if (EpisodeManager.VideoCanvas != null) {
			
			MovieTexture video = Resources.Load<MovieTexture> (videoResource);
			GameObject videoPanel = EpisodeManager.VideoCanvas.transform.GetChild (0).gameObject;
			RawImage videoRawImage = videoPanel.GetComponent<RawImage> ();
			AudioSource videoAudioSource = videoPanel.GetComponent<AudioSource> ();
			
			videoRawImage.texture = video;
			
			EpisodeManager.VideoCanvas.SetActive (true);
			
			video.Play ();
			
			// Music is stopped only when the movie has its own audio track. A silent movie plays
			// over the current music.
			if (video.audioClip != null) {
				AudioManager.StopMusic ();
				videoAudioSource.clip = video.audioClip;
				videoAudioSource.Play ();
			}
			
			// Run by the episode, which stays active: a dialogue that starts a video closes first.
			EpisodeManager.Instance.StartCoroutine (StopVideo (video));
		}
	}
	
	//Stops video after it has finished
	IEnumerator StopVideo (MovieTexture video)
	{
		// Polls every 0.1 s until playback ends, then hides the canvas.
		while (video.isPlaying) {
			yield return new WaitForSeconds (0.1f);
		}
		
		video.Stop ();
		
		//Finally, hide the VideoCanvas
		EpisodeManager.VideoCanvas.SetActive (false);
	}
	
	/// <summary>
	/// The blinking continues only while BlocNotesManager.NewNotesToRead stays true, so clearing
	/// that flag ends it.
	/// </summary>
	public void BlinkImage (GameObject spriteContainerToBlink, Sprite sprite1, Sprite sprite2)
	{
		this.StartCoroutine (BlinkImageCoroutine (spriteContainerToBlink, sprite1, sprite2));
	}
	
	IEnumerator BlinkImageCoroutine (GameObject spriteContainerToBlink, Sprite sprite1, Sprite sprite2)
	{
		// Each pass shows sprite2 for 0.5 s, then sprite1 for 0.5 s, so the loop ends on sprite1
		// when the flag is cleared between passes.
		while (BlocNotesManager.NewNotesToRead) {
			try {
				spriteContainerToBlink.GetComponent<Image> ().sprite = sprite2;
			} catch {
				//This occurs when spriteContainerToBlink doesn't exists anymore
				BlocNotesManager.NewNotesToRead = false;
				break;
			}
			yield return new WaitForSeconds (0.5f);
			
			try {
				spriteContainerToBlink.GetComponent<Image> ().sprite = sprite1;
			} catch {
				//This occurs when spriteContainerToBlink doesn't exists anymore
				BlocNotesManager.NewNotesToRead = false;
				break;
			}
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// Destroys each child of the container, except buttons whose nameString matches an entry in
	/// RoomsManager.NoRefreshButtons. Those are detached with SetParent(null) so they survive the
	/// refresh.
	/// </summary>
	public static void ClearButtons (GameObject buttonsContainer)
	{
		//Clear rooms buttons without modifying the iterator inside the foreach
		
		List<Transform> childrenList = new List<Transform> ();
		
		foreach (Transform button in buttonsContainer.transform) {
			
			childrenList.Add (button);
		}
		
		
		foreach (Transform buttonChild in childrenList) {
			
			bool isNoRefreshButton = false;

			BackgroundButtonBehaviour buttonBehaviour = buttonChild.GetComponent<BackgroundButtonBehaviour> ();

			//If there's a mask to restrict the positioning of a button, we have to refresh the built button and not its mask
			if (buttonBehaviour == null && buttonChild.name.Equals ("ButtonMask(Clone)")) {
				buttonBehaviour = buttonChild.GetChild (0).GetComponent<BackgroundButtonBehaviour> ();
			}
			
			//Buttons which have norefresh attribute aren't destroyed
			if (buttonBehaviour != null && buttonBehaviour.ButtonNode != null) {
				StringsEnum nameString = (StringsEnum)Enum.Parse (typeof(StringsEnum), buttonBehaviour.ButtonNode.Attributes ["nameString"].InnerText.Trim ());
				// Each scanned NoRefreshButtons entry is set active as the search goes, up to and
				// including the match. Both nodes need a nameString attribute.
				foreach (GameObject button in RoomsManager.NoRefreshButtons) {
					button.SetActive (true);
					
					BackgroundButtonBehaviour noRefreshBehaviour = button.GetComponent<BackgroundButtonBehaviour> ();
					
					StringsEnum noRefreshNameString = (StringsEnum)StringsEnum.Parse (typeof(StringsEnum), noRefreshBehaviour.ButtonNode.Attributes ["nameString"].InnerText.Trim ());
					
					if (noRefreshNameString == nameString) {
						buttonChild.SetParent (null, false);
						isNoRefreshButton = true;
						break;
					}
				}
			}
			
			//Buttons which are in RoomsManager.NoRefreshButtons don't get destroyed
			if (!isNoRefreshButton)
				Destroy (buttonChild.gameObject);
		}
	}

	/// <summary>
	/// firstLineTab only prefixes a single tab. Later lines are left as they are.
	/// </summary>
	protected void InsertFormattedText (Text textContainer, string text, bool firstLineTab = false)
	{
		if (firstLineTab) {
			textContainer.text = string.Format ("\t{0}", text);
		} else {
			textContainer.text = text;
		}
	}

	/// <summary>
	/// Each target is optional: a null Image or Text is skipped, so callers can fill in a box that
	/// lacks a portrait or name.
	/// </summary>
	protected void InsertDialogDetails (Image portraitImage, Text nameText, Text dialogueText, Sprite portraitSprite, StringsEnum nameString, StringsEnum dialogueString)
	{
		if (portraitImage != null)
			portraitImage.sprite = portraitSprite;
		
		if (nameText != null) {
			nameText.text = StringsManager.GetStringValue (nameString);
		}
		
		if (dialogueText != null) {
			InsertFormattedText (dialogueText, StringsManager.GetStringValue (dialogueString), false);
		}    
	}

	/// <summary>
	/// Depends on the fixed child paths under Background/DialogueContainer. If any path is missing,
	/// Find returns null and the .gameObject access throws.
	/// </summary>
	public static void GetDialogueBoxComponents (GameObject dialogBox, ref Image portraitImage, ref Text nameText, ref Text dialogueText, ref GameObject optionPanel)
	{
		portraitImage = dialogBox.transform.Find ("Background/DialogueContainer/PortraitContainer/Image").gameObject.GetComponent<Image> ();
		nameText = dialogBox.transform.Find ("Background/DialogueContainer/NameContainer/Text").gameObject.GetComponent<Text> ();
		dialogueText = dialogBox.transform.Find ("Background/DialogueContainer/DialogueText/Text").gameObject.GetComponent<Text> ();
		optionPanel = dialogBox.transform.Find ("Background/DialogueContainer/DialogueOptions/OptionPanel").gameObject;
	}

	/// <summary>
	/// Fills the text and picture before activating the box, so it never appears with stale
	/// content.
	/// </summary>
	protected void ShowExaminePictureBox (string itemDescription, string resourceName)
	{
		Text considerationsText = EpisodeManager.ExaminePictureBox.transform.Find ("Background/ConsiderationsContainer/ConsiderationsText/Text").gameObject.GetComponent<Text> ();
		Image pictureImage = EpisodeManager.ExaminePictureBox.transform.Find ("Background/ConsiderationsContainer/PictureImage").gameObject.GetComponent<Image> ();
		
		considerationsText.text = itemDescription;
		pictureImage.sprite = Resources.Load<Sprite> (resourceName);
		
		EpisodeManager.ExaminePictureBox.SetActive (true);
	}

	protected void ShowExaminePictureBox (StringsEnum itemDescription, string resourceName)
	{
		ShowExaminePictureBox (StringsManager.GetStringValue (itemDescription), resourceName);
	}

	/// <summary>
	/// Returns the first background button whose CommentaryBehaviour.objectName equals button, or
	/// null. A child with a Mask is treated as a wrapper around its first child and skipped when
	/// empty. Any other child is used directly and must have a CommentaryBehaviour.
	/// </summary>
	protected static RectTransform GetButton (StringsEnum button)
	{
		RectTransform targetButton = null;
		
		foreach (Transform childButtonMask in EpisodeManager.SceneBackground.transform) {
			RectTransform childButton = (RectTransform)childButtonMask;
			if (childButtonMask.GetComponent<Mask> () != null) {
				if (childButtonMask.childCount > 0) {
					childButton = (RectTransform)childButtonMask.GetChild (0);
				} else {
					childButton = null;
				}	
			}
			if (childButton != null && button == childButton.GetComponent<CommentaryBehaviour> ().objectName) {
				targetButton = childButton;
				break;
			}
		}
		
		return targetButton;
	}

	#endregion
}
