/*
 * Runs a branching dialogue read from an XML text asset. StartDialogue hides the active minigame
 * objects, loads a language-prefixed resource and activates the dialogue box; its OnEnable parses
 * the XML and, at the end of that frame, shows step 1. SetStep draws each step node whose id
 * equals actionId and whose activeif/disabledif checks allow it. That covers the name, portrait,
 * text bubbles and paged choice buttons, plus effects such as sounds, events, items and saves. A
 * click on a choice or on the next button goes to ButtonNextActionEventMethod, which either moves
 * to another step by changing actionId or closes the dialogue. CloseDialogue reactivates the
 * hidden minigames and deactivates the box, so the next activation starts again from step 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Globalization;

public class DialogueManager : BaseManager {

	/// <summary>
	/// Text bubbles made for the current step; SetStep destroys and replaces them on every step
	/// change, and CloseDialogue destroys them.
	/// </summary>
	private List<GameObject> dialoguesTextObjectList = new List<GameObject>();

	/// <summary>
	/// Also the parent of every text bubble, which is why it stays active but transparent when a
	/// step has no portrait.
	/// </summary>
	public Image portraitImage;

	public Button nextButton;

	/// <summary>
	/// When null, a step's name attribute is parsed as a StringsEnum instead, and the text bubbles
	/// follow that button rather than sitting at fixed positions.
	/// </summary>
	public Text nameText;

	public int maxChoicesInPage = 4;

	public GameObject optionPanel;

	public GameObject optionsButtonPrefab;

	public GameObject dialogueTextPrefab;

	public Sprite defaultPortrait;

	public float portraitAlphaValue;

	public TextAsset inputXmlFile;

	/// <summary>
	/// Id of the step to show, matched against each step's id attribute; reset to 1 on every enable
	/// and changed by the GOTO actions.
	/// </summary>
	private int actionId;

	private XmlDocument xmlDialogue;

	/// <summary>
	/// Choices that passed their activeif/disabledif checks, in document order; the paging code
	/// slices it by index.
	/// </summary>
	private List<XmlNode> choicesList;

	private int numberPages;

	/// <summary>
	/// 1-based page being shown; SetStep resets it to 1 and the &lt; and &gt; buttons move it.
	/// </summary>
	private int choicesPage;

	/// <summary>
	/// Choices that fit on a page carrying one page button (first or last page); 3 when
	/// maxChoicesInPage is 4.
	/// </summary>
	private int maxChoicesWithUpOrDown;

	/// <summary>
	/// Choices on a middle page, which carries both &lt; and &gt;; 2 when maxChoicesInPage is 4.
	/// CalculatePages divides by it once there are more than two pages, so it must not be zero
	/// then.
	/// </summary>
	private int maxChoicesWithUpAndDown;

	/// <summary>
	/// Minigame objects that StartDialogue deactivated; static because StartDialogue is static, and
	/// cleared by CloseDialogue after reactivating them.
	/// </summary>
	private static GameObject[] minigames;

	private void OnEnable() {
		ConsiderationsTextManager.HideAll();
		// Each activation restarts at step 1 with a fresh document, and both page capacities are
		// recomputed from maxChoicesInPage.
		actionId = 1;
		xmlDialogue = new XmlDocument();
		maxChoicesWithUpOrDown = maxChoicesInPage - 1;
		maxChoicesWithUpAndDown = maxChoicesInPage - 2;

		if (inputXmlFile != null) {
			xmlDialogue.LoadXml(inputXmlFile.text);
			// The first step is drawn at the end of the frame through SetStepCoroutine, not inside
			// OnEnable.
			StartCoroutine(SetStepCoroutine());
		} else {
			Debug.LogError("Input file not found");
			CloseDialogue();
		}
	}

	private IEnumerator SetStepCoroutine()
	{
		yield return new WaitForEndOfFrame();
		SetStep();
	}

	private void SetStep()
	{
		// Choices and page are reset once per step change, before the loop. Choices from every
		// matching step node therefore collect in one list, while texts, name and portrait end up
		// from the last matching node.
		choicesList = new List<XmlNode>();
		choicesPage = 1;

		string xPath = string.Format("step[@id='{0}']", actionId.ToString());
		XmlNodeList stepNodeList = xmlDialogue.DocumentElement.SelectNodes(xPath);
		// Environmental texts are blocked while a step is shown unless the root's blockTexts
		// attribute says otherwise; bool.Parse accepts true or false in any letter case and throws
		// on anything else.
		RoomsManager.BlockEnvironmentalText = true;

		if (xmlDialogue.DocumentElement.Attributes["blockTexts"] != null) {
			RoomsManager.BlockEnvironmentalText = bool.Parse(xmlDialogue.DocumentElement.Attributes["blockTexts"].InnerText.Trim());
		}

		// Events and items of the steps are written into this copy, which replaces
		// EventManager.EventStatusList only after all matching steps have run.
		bool[] eventStatusList = (bool[])EventManager.EventStatusList.Clone();
		foreach (XmlNode stepNode in stepNodeList)
		{
			//Activation check
			XmlAttribute activeIfAtt = stepNode.Attributes["activeif"];
			bool bActiveIf = VerifyEvents(activeIfAtt, true);

			//Disabling check
			XmlAttribute disabledIfAtt = stepNode.Attributes["disabledif"];
			bool bDisabledIf = VerifyEvents(disabledIfAtt, false);

			// A step is used only when its activeif check passes and its disabledif check fails;
			// the same rule filters each choice below.
			if (bActiveIf && !bDisabledIf) {
				XmlNode refreshRoomNode = stepNode.SelectSingleNode ("refreshRoom");
				EvaluateRefreshRoomNode (refreshRoomNode);

				//set name
				XmlAttribute nameAtt = stepNode.Attributes ["name"];
				// Stays None when nameText exists or the step has no name; None later means texts
				// are placed by their position attribute instead of following a button.
				StringsEnum nameButton = StringsEnum.None;
				if (nameText != null) {
					if (nameAtt != null) {
						nameText.text = StringsManager.GetStringValue (nameAtt.InnerText.Trim ());
						nameText.transform.gameObject.SetActive (true);
					} else {
						nameText.transform.gameObject.SetActive (false);
					}
				} else {
					if (nameAtt != null) {
						// Enum.Parse throws if the name is not a StringsEnum member.
						nameButton = (StringsEnum)Enum.Parse (typeof(StringsEnum), nameAtt.InnerText.Trim ());
					}
				}

				//set portrait
				XmlAttribute portraitAtt = stepNode.Attributes ["portrait"];
				if (portraitAtt != null) {
					portraitImage.sprite = Resources.Load<Sprite> (portraitAtt.InnerText.Trim ());
					portraitImage.transform.gameObject.SetActive (true);
					// Color takes values from 0 to 1, so 255 clamps to fully opaque white. Without
					// a portrait the image is kept but fully transparent, since the texts are
					// placed under it.
					portraitImage.color = new Color (255.0f, 255.0f, 255.0f, 255.0f);
				} else if (defaultPortrait == null) {
					portraitImage.color = new Color (255.0f, 255.0f, 255.0f, 0.0f);
					portraitImage.transform.gameObject.SetActive (true);
				} else {
					portraitImage.sprite = defaultPortrait;
					portraitImage.color = new Color (255.0f, 255.0f, 255.0f, 0.0f);
					portraitImage.transform.gameObject.SetActive (true);
				}

				//set choices
				XmlNodeList choicesNodeList = stepNode.SelectNodes ("options/choice");
				foreach (XmlNode choiceNode in choicesNodeList) {
					//Activation check
					XmlAttribute choiceActiveIfAtt = choiceNode.Attributes ["activeif"];
					bool bChoiceActiveIf = VerifyEvents (choiceActiveIfAtt, true);

					//Disabling check
					XmlAttribute choiceDisabledIfAtt = choiceNode.Attributes ["disabledif"];
					bool bChoiceDisabledIf = VerifyEvents (choiceDisabledIfAtt, false);

					//Add check
					if (bChoiceActiveIf && !bChoiceDisabledIf) {
						choicesList.Add (choiceNode);
					}
				}

				//set texts
				foreach (GameObject textObj in dialoguesTextObjectList) {
					// Bubbles of the previous step, or of an earlier matching node in this call,
					// are removed before the new ones are made.
					Destroy (textObj);
				}

				dialoguesTextObjectList = new List<GameObject>();

				XmlNodeList textNodeList = stepNode.SelectNodes("text");
				foreach(XmlNode dialoguesTextNode in textNodeList) {
					GameObject textObject = Instantiate(dialogueTextPrefab);
					textObject.transform.SetParent(portraitImage.transform, false);
					dialoguesTextObjectList.Add(textObject);

					Text textComponent = textObject.transform.GetChild(0).GetComponent<Text>();
					// With Multiline, ^ matches at each line start, so leading spaces are stripped
					// from every line and XML indentation does not show.
					textComponent.text = Regex.Replace(dialoguesTextNode.InnerText.Trim(), @"(^[ ]*)", string.Empty, RegexOptions.Multiline);

					// rgb must be present as 0-255 parts in the form "r-g-b"; for example
					// "255-128-0" becomes (1, 0.502, 0) with full alpha.
					string[] splittedColour = dialoguesTextNode.Attributes["rgb"].InnerText.Trim().Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
					textComponent.color = new Color(float.Parse(splittedColour[0]) / 255.0f, float.Parse(splittedColour[1]) / 255.0f, float.Parse(splittedColour[2]) / 255.0f, 1.0f); 

					// Forces layout so the text's size reflects its new content before the bubble
					// is sized from it, 10 units wider and taller than the text.
					Canvas.ForceUpdateCanvases();
					RectTransform textRectTransform = textComponent.GetComponent<RectTransform>();
					RectTransform textObjectRectTransform = textObject.GetComponent<RectTransform>();

					textObjectRectTransform.sizeDelta = new Vector2(textRectTransform.sizeDelta.x + 10, textRectTransform.sizeDelta.y + 10);

					if (nameButton == StringsEnum.None) {
						RelativePositionBehaviour relativeBehaviour = textObject.gameObject.GetComponent<RelativePositionBehaviour> ();
						textObject.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.5f);
						// "position" is a relative position, "x;y". A comma is turned into a
						// point, so "0,5;0,25" reads as 0.5 and 0.25 under any culture.
						string[] splittedPosition = dialoguesTextNode.Attributes["position"].InnerText.Trim().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
						Vector2 finalPosition = new Vector2 (float.Parse (splittedPosition [0].Replace (",", "."), CultureInfo.InvariantCulture), float.Parse (splittedPosition [1].Replace (",", "."), CultureInfo.InvariantCulture));
						// The relative position is applied now and also handed to
						// RelativePositionBehaviour, which is then enabled.
						textObject.transform.localPosition = RelativeToLocalPosition (finalPosition, textObject.transform.parent.GetComponent<RectTransform> ());

						relativeBehaviour.RelativePosition = finalPosition;
						relativeBehaviour.enabled = true;
					} else {
						DialogueTextBehaviour textBehaviour = textObject.GetComponent<DialogueTextBehaviour> ();
						// Bottom-center pivot, so the bubble's lower edge rests on the point
						// DialogueTextBehaviour computes above the named button.
						textObject.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.0f);
						textBehaviour.FollowTransform (GetButton(nameButton));
						textBehaviour.enabled = true;
					}
				}

				// Pages are computed from the choices gathered so far, then page 1 is drawn.
				CalculatePages();
				ShowChoices();

				//set soundfx
				XmlNode soundfxNode = stepNode.SelectSingleNode ("soundfx");
				EvaluateSoundfxNode (soundfxNode);

				//startmusic
				XmlNode startMusicNode = stepNode.SelectSingleNode ("startmusic");
				EvaluateStartMusicNode (startMusicNode);

				//set events
				XmlNodeList eventsNodeList = stepNode.SelectNodes ("events/event");
				EvaluateEventsNodeList (eventsNodeList, eventStatusList);

				//set items
				XmlNodeList itemsNodeList = stepNode.SelectNodes("items/item");
				EvaluateItemsNodeList(itemsNodeList, eventStatusList);

				//set notes
				XmlNodeList notesNodeList = stepNode.SelectNodes ("notes/note");
				EvaluateNotesNodeList (notesNodeList);

				//setcounter
				XmlNode counterNode = stepNode.SelectSingleNode ("setcounter");
				EvaluateSetCounterNode (counterNode);

				//save
				XmlNode saveNode = stepNode.SelectSingleNode ("savegame");
				EvaluateSaveGameNode (saveNode);

				//statistics
				XmlNodeList statisticsNodeList = stepNode.SelectNodes("statistics/statistic");
				EvaluateStatisticsNodeList(statisticsNodeList);
			}
		}

		EventManager.EventStatusList = (bool[])eventStatusList.Clone();
	}

	/// <summary>
	/// With maxChoicesInPage 4 (capacities 3 and 2): up to 4 choices make one page, and 5 or 6 make
	/// two pages of 3 plus one arrow. With 9 choices, 3 remain after those two pages; they need
	/// ceil(3/2) = 2 more pages, so there are 4 in all.
	/// </summary>
	private void CalculatePages() {
		if (choicesList.Count <= maxChoicesInPage) {
			numberPages = 1;
		} else {
			if (choicesList.Count <= maxChoicesWithUpOrDown * 2) {
				numberPages = 2;
			} else {
				int remainingChoicesToInsert = choicesList.Count - (maxChoicesWithUpOrDown * 2);
				int additionalPages;
				// Rounds the division up, so a partly filled page still counts.
				if (remainingChoicesToInsert % maxChoicesWithUpAndDown != 0) {
					additionalPages = (remainingChoicesToInsert / maxChoicesWithUpAndDown) + 1;
				} else {
					additionalPages = (remainingChoicesToInsert / maxChoicesWithUpAndDown);
				}

				numberPages = 2 + additionalPages;
			}
		}
	}

	private void ShowChoices() {
		ClearOptions(optionPanel);

		// Two or more choices become buttons and the next button is hidden. A single choice is
		// bound to the next button instead, and zero choices hide it, leaving no way on.
		if (choicesList.Count > 1) {
			nextButton.gameObject.SetActive(false);

			if (numberPages == 1) {
				InsertChoices(choicesList);
			} else {
				if (numberPages == 2) {
					InsertFirstAndLastPage();
				} else {
					if (choicesPage == 1) {
						InsertFirstPage();
					} else {
						if (choicesPage == numberPages) {
							InsertLastPage();
						} else {
							InsertPreviousPageChoice();

							// Middle pages start after the first page's maxChoicesWithUpOrDown
							// choices plus maxChoicesWithUpAndDown per earlier middle page; with 9
							// choices and capacities 3 and 2, page 3 starts at 3 + 1*2 = 5.
							int minIndex = maxChoicesWithUpOrDown + ((choicesPage - 2) * maxChoicesWithUpAndDown);
							int count = Math.Min(maxChoicesWithUpAndDown, choicesList.Count - minIndex);

							InsertChoices(choicesList.GetRange(minIndex, count));
							InsertNextPageChoice();
						}
					}
				}
			}
		} else if (choicesList.Count > 0) {
			SetSingleChoice(choicesList[0]);
		} else {
			nextButton.gameObject.SetActive(false);
		}
	}

	private void InsertLastPage()
	{
		InsertPreviousPageChoice();

		// The last page starts after the first page and numberPages-2 middle pages and holds up to
		// maxChoicesWithUpOrDown choices; with 9 choices and 4 pages it starts at 3 + 2*2 = 7 and
		// shows 2.
		int minIndex = maxChoicesWithUpOrDown + ((numberPages - 2) * maxChoicesWithUpAndDown);
		int count = Math.Min(maxChoicesWithUpOrDown, choicesList.Count - minIndex);

		InsertChoices(choicesList.GetRange(minIndex, count));
	}

	private void InsertFirstPage()
	{
		// Needs more than maxChoicesWithUpOrDown choices, which holds whenever there are more than
		// two pages.
		InsertChoices(choicesList.GetRange(0, maxChoicesWithUpOrDown));
		InsertNextPageChoice();
	}

	private void InsertFirstAndLastPage()
	{
		if (choicesPage == numberPages) {
			InsertPreviousPageChoice();
		}

		// With two pages, page 1 takes indexes 0 to maxChoicesWithUpOrDown-1 and page 2 the rest;
		// with 6 choices and capacity 3, page 2 starts at 3 and shows 3.
		int minIndex = ((choicesPage - 1) * maxChoicesWithUpOrDown);
		int count = Math.Min(maxChoicesWithUpOrDown, choicesList.Count - minIndex);

		InsertChoices(choicesList.GetRange(minIndex, count));

		if (choicesPage == 1) {
			InsertNextPageChoice();
		}
	}
	private void InsertPreviousPageChoice()
	{
		InsertOption("<", string.Empty, OptionAction.PreviousPage);
	}

	private void InsertNextPageChoice()
	{
		InsertOption(">", string.Empty, OptionAction.NextPage);
	}

	private void SetSingleChoice(XmlNode nextNode) {
		nextButton.gameObject.SetActive(true);
		// Drops the previous step's binding so a click runs only this choice.
		nextButton.onClick.RemoveAllListeners();

		XmlNode gotoNode = nextNode.SelectSingleNode("goto");

		if (gotoNode != null) {
			// The action node is read when the button is clicked, not now; the choice must have an
			// action child.
			nextButton.onClick.AddListener(() => { ButtonNextActionEventMethod(nextNode.SelectSingleNode("action").InnerText.Trim(), gotoNode.InnerText.Trim ()); } );
		} else {
			// Without goto an empty id is passed, which suits actions that do not read it, such as
			// CLOSE.
			nextButton.onClick.AddListener(() => { ButtonNextActionEventMethod(nextNode.SelectSingleNode("action").InnerText.Trim(), string.Empty); } );
		}
	}

	private void InsertChoices(List<XmlNode> choicesList) {
		foreach(XmlNode node in choicesList) {
			XmlNode gotoNode = node.SelectSingleNode("goto");

			if (gotoNode != null) {
				// Each choice must have text and action children; goto is optional and becomes an
				// empty id.
				InsertOption(node.SelectSingleNode("text").InnerText.Trim(), node.SelectSingleNode("action").InnerText.Trim(), gotoNode.InnerText.Trim(), OptionAction.Action);
			} else {
				InsertOption(node.SelectSingleNode("text").InnerText.Trim(), node.SelectSingleNode("action").InnerText.Trim(), OptionAction.Action);
			}
		}
	}

	/// <summary>
	/// Enum.Parse throws on a command that is not a DialogueActions name. The GOTO cases redraw at
	/// once by calling SetStep directly. Every other case closes the dialogue first, then moves on
	/// to a room, video, prefab or scene.
	/// </summary>
	public void ButtonNextActionEventMethod (string actionCommand, string gotoId) {		
		DialogueActions action = (DialogueActions)Enum.Parse(typeof(DialogueActions), actionCommand);
		switch (action) {
		case DialogueActions.GOTO:
			actionId = int.Parse(gotoId);
			SetStep();
			break;
		case DialogueActions.GOTO_RANDOM:
			string[] splittedGoto = gotoId.Split (new string[]{ "-" }, StringSplitOptions.RemoveEmptyEntries);
			// goto holds an inclusive range "low-high"; Random.Range with ints excludes its upper
			// bound, hence the +1, so "5-7" picks 5, 6 or 7.
			actionId = UnityEngine.Random.Range (int.Parse(splittedGoto [0]), int.Parse(splittedGoto [1]) + 1);
			SetStep();
			break;
		case DialogueActions.GOTO_ROOM:
			CloseDialogue ();
			EpisodeManager.ChangeRoom (gotoId, true);
			break;
		case DialogueActions.START_VIDEO:
			CloseDialogue ();
			StartVideo (gotoId);
			break;
		case DialogueActions.START_PREFAB:
			CloseDialogue ();
			EvaluateInstatiatePrefabNode (gotoId, false);
			break;
		case DialogueActions.CLOSE:
			CloseDialogue();
			break;
		case DialogueActions.EXIT:
			CloseDialogue ();
			AudioManager.StopMusic ();
			// Here gotoId is a scene build index.
			SceneManager.LoadScene(int.Parse (gotoId));
			break;
		}
	}

	public void ButtonNextPageEventMethod() {
		// Only the > button calls this, and it is drawn only when a later page exists, so
		// choicesPage stays within 1..numberPages.
		choicesPage++;
		ShowChoices();
	}

	public void ButtonPreviousPageEventMethod() {
		choicesPage--;
		ShowChoices();
	}

	private void CloseDialogue() {
		RestoreScrollbars(gameObject);

		RoomsManager.BlockEnvironmentalText = false;
		EpisodeManager.ActiveRoom.SendMessage("DrawActionButtons");

		// Iterates the array that StartDialogue filled, so a close follows a StartDialogue;
		// entries destroyed meanwhile compare equal to null and are skipped.
		foreach(GameObject minigame in minigames) {
			if (minigame != null) {
				minigame.SetActive(true);
			}
		}

		minigames = null;

		foreach (GameObject textObj in dialoguesTextObjectList) {
			Destroy(textObj);
		}

		ClearOptions(optionPanel);
		// Deactivating the box means the next SetActive(true) runs OnEnable again and starts from
		// step 1.
		gameObject.SetActive(false);
	}

	private void InsertOption(string buttonText, string actionCommand, OptionAction action) {
		InsertOption(buttonText, actionCommand, string.Empty, action);
	}

	private void InsertOption(string buttonText, string actionCommand, string gotoId, OptionAction action) {
		GameObject choiceButton = Instantiate(optionsButtonPrefab);
		Button optionButton = choiceButton.GetComponent<Button>();
		Text choiceButtonText = choiceButton.GetComponentInChildren<Text>();
		choiceButtonText.text = buttonText;

		// Page arrows are drawn in red, and the prefab's DialogueButtonBehaviour gets red as its
		// exitColor too.
		if (action == OptionAction.NextPage || action == OptionAction.PreviousPage) {
			choiceButtonText.color = Color.red;
			choiceButton.GetComponent<DialogueButtonBehaviour> ().exitColor = Color.red;
		}

		// false keeps the prefab's local layout values instead of its world position.
		choiceButton.transform.SetParent(optionPanel.transform, false);

		if (action == OptionAction.Action) {
			optionButton.onClick.AddListener(() => { ButtonNextActionEventMethod(actionCommand, gotoId); } );
		}

		if (action == OptionAction.NextPage) {
			optionButton.onClick.AddListener(() => { ButtonNextPageEventMethod(); } );
		}

		if (action == OptionAction.PreviousPage) {
			optionButton.onClick.AddListener(() => { ButtonPreviousPageEventMethod(); } );
		}
	}
	/// <summary>
	/// GetComponentsInChildren skips inactive children by default, so only active buttons are
	/// found; Destroy takes effect at the end of the frame, so old buttons still exist while new
	/// ones are added.
	/// </summary>
	private void ClearOptions(GameObject optionsContainer) {
		Button[] oldButtons = optionsContainer.GetComponentsInChildren<Button>();
		foreach (var button in oldButtons) {
			Destroy(button.gameObject);
		}
	}

	/// <summary>
	/// The XML must be assigned before SetActive(true), because OnEnable reads inputXmlFile at that
	/// moment.
	/// </summary>
	public static void StartDialogue(string dialogueName)
	{
		// FindGameObjectsWithTag returns only active objects, so only minigames active now are
		// hidden and later restored.
		minigames = GameObject.FindGameObjectsWithTag("minigame");
		foreach (GameObject minigame in minigames) {
			minigame.SetActive(false);
		}

		// The resource name is the language's name followed by the dialogue name, so each dialogue
		// has one XML per language.
		dialogueName = string.Format("{0}{1}", EpisodeManager.Language.ToString(), dialogueName);
		EpisodeManager.DialogBox.GetComponent<DialogueManager>().inputXmlFile = Resources.Load<TextAsset>(dialogueName);
		EpisodeManager.DialogBox.SetActive(true);
	}

	/// <summary>
	/// Kind of button InsertOption builds: Action runs a dialogue command, NextPage and
	/// PreviousPage flip the page.
	/// </summary>
	private enum OptionAction {
		Action,
		NextPage,
		PreviousPage
	}
}
