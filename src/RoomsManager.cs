/*
 * Builds and runs rooms described in XML. The master asset lists room files, whose room elements
 * are merged into one document. Once enabled, and after one end-of-frame wait, it starts the room
 * named by EpisodeManager.ActiveRoomName: it sets music, counters, starting events and a global
 * counter, and draws the background, commentary, buttons and timed environmental text. Most
 * elements are gated by activeif and disabledif checks. A button click may first be taken by
 * inventory handling; it then steps the global and room counters, and runs the button's own
 * actions only if neither counter hit its maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Condition checks (VerifyEvents), most action evaluators, button creation and attribute readers
/// come from BaseManager; this class supplies the room flow, the counters and the click dispatch.
/// </summary>
public class RoomsManager : BaseManager
{
    //INPUTS
    public TextAsset inputRoomsMasterXml;
    //END INPUTS

    private XmlDocument xmlMaster;
    /// <summary>
    /// Holds every room element from all listed files under the first file's root element. It is
    /// built once in Awake, changeposition actions edit its attributes in place, and a resetXml
    /// restart does not rebuild it.
    /// </summary>
    private XmlDocument xmlRooms;
    /// <summary>
    /// The room element in use; set by StartRoom and read by the drawing, counter, click and
    /// changeposition code.
    /// </summary>
    private XmlNode activeRoomNode;

    /// <summary>
    /// Set from the counterconfig resetXml attribute when the room counter reaches its maximum;
    /// read and cleared at the end of the click that caused it.
    /// </summary>
    private bool resetXml;

    private AudioClip roomMusic;
    private GameObject sceneBackground;
    /// <summary>
    /// Room counter. It restarts at RESET_COUNTER_VALUE whenever a room with a counterconfig starts
    /// and whenever it reaches MAX_COUNTER_VALUE; changeposition also multiplies offsets by it.
    /// </summary>
    private int counterValue;
    private int RESET_COUNTER_VALUE;
    private int MAX_COUNTER_VALUE;
    /// <summary>
    /// True: each counter step adds one and ignores the given value. False: each step replaces the
    /// counter with the given value.
    /// </summary>
    private bool isCounter;
    /// <summary>
    /// Id of the next environmental text step, counted from 1. It is kept as a field so a restarted
    /// coroutine resumes where the last one stopped; EvaluateChangeRoomNode gets it by reference.
    /// </summary>
    private int enviromentalTextStep = 1;
    private Coroutine enviromentalTextCoroutine;

    /// <summary>
    /// The globalevent counter settings are read only from the first started room that has a
    /// globalevent; later StartRoom calls on this instance keep the running global counter.
    /// </summary>
    private bool globalEventConfigured;
    /// <summary>
    /// Whether global counter steps count. It is re-evaluated only when a started room has a
    /// globalevent; other rooms keep the last value.
    /// </summary>
    private bool globalEventActive;
    /// <summary>
    /// When set by a reached counter, the rest of the current click's actions are skipped; both
    /// flags are cleared at the end of each click and in StartRoom.
    /// </summary>
    private bool globalEventExecute;
    private bool roomEventExecute;
    private int globalCounterValue;
    private int GLOBAL_RESET_COUNTER_VALUE;
    private int GLOBAL_MAX_COUNTER_VALUE;
    private bool globalIsCounter;

    /// <summary>
    /// Buttons marked noRefresh, which redraws look up by name and reuse instead of creating them
    /// again; the list is recreated empty each time this component is enabled.
    /// </summary>
    public static List<GameObject> NoRefreshButtons { get; set; }
    /// <summary>
    /// While true, environmental text steps keep their timing, but their considerations are not
    /// evaluated.
    /// </summary>
    public static bool BlockEnvironmentalText { get; set; }       

    /// <summary>
    /// Exposes whether the room counter was reached during the click being handled.
    /// </summary>
    public bool RoomEventExecute
    {
        get { return roomEventExecute; }
        set { roomEventExecute = value; }
    }

    public void Awake()
    {
        EpisodeManager.RoomsManager = gameObject;
        // The master must be loaded first because LoadXmlRooms reads its file list.
        LoadXmlMaster();
        LoadXmlRooms();
    }
    
    private void OnEnable()
    {
        StartCoroutine(StartRoomCoorutine());
    }

    IEnumerator StartRoomCoorutine()
    {
        //WaitForEndOfFrame to wait for ScenesController Awake()
        yield return new WaitForEndOfFrame();

        // Created before StartRoom because DrawActionButtons both searches and adds to this list.
        NoRefreshButtons = new List<GameObject>();        
        StartRoom(EpisodeManager.ActiveRoomName);
    }

    //LOAD XML
    private void LoadXmlMaster()
    {
        xmlMaster = new XmlDocument();
        xmlMaster.LoadXml(inputRoomsMasterXml.text);
    }

    private void LoadXmlRooms()
    {
        // Each file element's name attribute is a Resources path to a text asset holding room XML.
        XmlNodeList filesList = xmlMaster.DocumentElement.SelectNodes("file");
        foreach(XmlNode file in filesList)
        {
            string fileName = file.Attributes["name"].InnerText.Trim();
            TextAsset roomText = Resources.Load<TextAsset>(fileName);

            // The first file becomes the base document. Each later file's root children are
            // appended as text to that root, so later root elements' own names and attributes are
            // not kept. Example: two files, each with a rooms root holding one room, give one
            // rooms root with both rooms.
            if(xmlRooms == null)
            { 
                xmlRooms = new XmlDocument();            
                xmlRooms.LoadXml(roomText.text);
            }
            else
            {
                XmlDocument xmlRoomTemp = new XmlDocument();
                xmlRoomTemp.LoadXml(roomText.text);
                string xmlNodeContent = xmlRooms.DocumentElement.InnerXml + xmlRoomTemp.DocumentElement.InnerXml;
                xmlRooms.DocumentElement.InnerXml = xmlNodeContent;                
            }
        }
    }

    //START ROOM METHODS  
    private void StartRoom(string roomName)
    {
        // Takes the first room whose name matches; later rooms with the same name are never
        // reached.
        string xPath = string.Format("room[@name='{0}']", roomName);
        activeRoomNode = xmlRooms.DocumentElement.SelectSingleNode(xPath);

        //Get the game object contains the scene background
        sceneBackground = transform.Find("SceneBackground").gameObject;
        // Published so InsertNoRefreshButton can move kept buttons onto the current background.
        EpisodeManager.SceneBackground = sceneBackground;

        //MUSIC
        XmlNode musicNode = activeRoomNode.SelectSingleNode("music");
        if(musicNode != null)
        {
            // The clip plays at MusicVolume divided by volumedivider. The divider defaults to 1,
            // and a 0 is replaced by 1 so there is no division by zero.
            roomMusic = Resources.Load<AudioClip>(musicNode.Attributes["resource"].InnerText.Trim());

            int volumeDivider = 1;
            if(musicNode.Attributes["volumedivider"] != null)
            {
                volumeDivider = int.Parse(musicNode.Attributes["volumedivider"].InnerText.Trim());
                volumeDivider = volumeDivider == 0 ? 1 : volumeDivider;
            }
            
            // Without MusicRestartsOnRoomChange, the clip is loaded but not started here.
            if (AudioManager.MusicRestartsOnRoomChange)
            {
                AudioManager.StartMusic(roomMusic, AudioManager.MusicVolume / volumeDivider);
            }
        }        

        //Clear the action buttons and create again        
        DrawActionButtons();

        //SAVEGAME
        XmlNode savegameNode = activeRoomNode.SelectSingleNode("savegame");
        EvaluateSaveGameNode(savegameNode);       

        //Configura counter
        XmlNode counterConfigNode = activeRoomNode.SelectSingleNode("counterconfig");
        if(counterConfigNode != null)
        {
            // All three attributes must be present and parse, or StartRoom throws. A room without
            // a counterconfig leaves the previous counter settings and value in place.
            RESET_COUNTER_VALUE = int.Parse(counterConfigNode.Attributes["resetValue"].InnerText.Trim());
            MAX_COUNTER_VALUE = int.Parse(counterConfigNode.Attributes["maxValue"].InnerText.Trim());
            counterValue = RESET_COUNTER_VALUE; //inicia o contador                       
            isCounter = bool.Parse(counterConfigNode.Attributes["isCounter"].InnerText.Trim());            
        }

        //Start events 
        XmlNodeList startingEventNodeList = activeRoomNode.SelectNodes("startingevent");
        // Starting events write into a copy. The shared status list stays unchanged until every
        // startingevent has been checked, and takes the copy's changes once after the loop.
        bool[] eventListCopy = (bool[])EventManager.EventStatusList.Clone();
        // Snapshot of the copy before any starting event runs, compared after the loop to find the
        // entries they changed. Buttons were drawn earlier in StartRoom, so their checks did not
        // see these changes.
        bool[] eventListBefore = (bool[])eventListCopy.Clone();
        
        foreach (XmlNode startingEventNode in startingEventNodeList)
        {
            XmlAttribute activeIfAttribute = startingEventNode.Attributes["activeif"];
            bool isActiveIf = VerifyEvents(activeIfAttribute, true);
            XmlAttribute disabledIfAttribute = startingEventNode.Attributes["disabledif"];
            bool isDisabledIf = VerifyEvents(disabledIfAttribute, false);

            // Every gated element in this class uses this rule: it applies only when the activeif
            // check passes and the disabledif check does not.
            if (isActiveIf && !isDisabledIf)
            {                
                // Seting actual event status
                ExecuteEventsActions(startingEventNode, eventListCopy);
            }
        }
        
        // Only what the starting events changed is written back, so the changes that counter
        // actions made straight to the shared list are kept.
        for (int i = 0; i < eventListCopy.Length; i++)
        {
            // Example: the list starts as [F,F,T] and the copy ends as [T,F,T], while a counter
            // action sets shared entry 2 to F. Entry 0 is written back, and entry 2 stays F.
            if (eventListCopy[i] != eventListBefore[i])
            {
                EventManager.EventStatusList[i] = eventListCopy[i];
            }
        }
        // A counter reached here skips no click.
        roomEventExecute = false;
        globalEventExecute = false;

        //GLOBAL EVENT
        XmlNode globalEvent = activeRoomNode.SelectSingleNode("globalevent");
        if(globalEvent != null)
        {
            // The global counter settings and starting value are taken once; returning to a room
            // with a globalevent does not reset the global count.
            if (!globalEventConfigured)
            {
                globalEventConfigured = true;
                GLOBAL_RESET_COUNTER_VALUE = int.Parse(globalEvent.Attributes["counterResetValue"].InnerText.Trim());
                GLOBAL_MAX_COUNTER_VALUE = int.Parse(globalEvent.Attributes["counterMaxValue"].InnerText.Trim());
                globalCounterValue = GLOBAL_RESET_COUNTER_VALUE; //inicia o contador
                globalIsCounter = bool.Parse(globalEvent.Attributes["isCounter"].InnerText.Trim());                
            }

            XmlAttribute activeIfAttribute = globalEvent.Attributes["activeif"];
            bool isActiveIf = VerifyEvents(activeIfAttribute, true);
            XmlAttribute disabledIfAttribute = globalEvent.Attributes["disabledif"];
            bool isDisabledIf = VerifyEvents(disabledIfAttribute, false);

            // Re-evaluated each time a room with a globalevent starts, so the same global counter
            // can be active in one room and paused in another.
            if (isActiveIf && !isDisabledIf)
            {
                globalEventActive = true;
            }
            else
            {
                globalEventActive = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds the visible room from activeRoomNode: background sprite and animator, commentary
    /// text, buttons, then environmental text. For backgrounds, commentaries and environmental
    /// texts only the first passing entry is used; every passing button is built.
    /// </summary>
    public void DrawActionButtons()
    {
        //Background
        XmlNodeList backgroundList = activeRoomNode.SelectNodes("background");
        foreach(XmlNode background in backgroundList)
        {
            XmlAttribute activeIfAttribute = background.Attributes["activeif"];
            bool isActiveIf = VerifyEvents(activeIfAttribute, true);
            XmlAttribute disabledIfAttribute = background.Attributes["disabledif"];
            bool isDisabledIf = VerifyEvents(disabledIfAttribute, false);

            if (isActiveIf && !isDisabledIf)
            { 
                sceneBackground.GetComponent<Image>().sprite = Resources.Load<Sprite>(background.Attributes["resource"].InnerText.Trim());
                Animator backgroundAnimator = sceneBackground.GetComponent<Animator>();                
                ResourcesEnum animatorEnum = GetAnimatorAttribute(background);
                // With no animator attribute, an existing Animator is removed. Otherwise the
                // controller whose Resources name is the enum member name is set on the existing
                // Animator or on a newly added one. If that controller is not found, an existing
                // Animator stays as it was and none is added.
                if(backgroundAnimator != null && animatorEnum == ResourcesEnum.None)
                {
                    Destroy(backgroundAnimator);
                }
                else if(backgroundAnimator != null && animatorEnum != ResourcesEnum.None)
                {
                    RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(System.Enum.GetName(typeof(ResourcesEnum), animatorEnum));
                    if (controller != null)
                    {
                        backgroundAnimator.runtimeAnimatorController = controller;
                    }
                }
                else if(backgroundAnimator == null && animatorEnum != ResourcesEnum.None)
                {
                    RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(System.Enum.GetName(typeof(ResourcesEnum), animatorEnum));
                    if (controller != null)
                    {
                        Animator animator = sceneBackground.AddComponent<Animator>();
                        animator.runtimeAnimatorController = controller;
                    }
                }
                break;
            }
        }

        // Atualiza o texto padrão de comentário do plano de fundo
        XmlNodeList commentaryNodes = activeRoomNode.SelectNodes("commentary");
        // The component and its pointer listeners are added once; a redraw only sets the text.
        if(commentaryNodes.Count > 0 && sceneBackground.GetComponent<CommentaryBehaviour>() == null)
        {
            sceneBackground.AddComponent<CommentaryBehaviour>();

            // Método associado ao Pointer Enter do background (ativar comentário)
            EventTrigger evtPointerEnter = sceneBackground.GetComponent<EventTrigger>();
            EventTrigger.Entry entryPointerEnterSceneBackground = new EventTrigger.Entry();
            entryPointerEnterSceneBackground.eventID = EventTriggerType.PointerEnter;
            entryPointerEnterSceneBackground.callback = new EventTrigger.TriggerEvent();
            entryPointerEnterSceneBackground.callback.AddListener((eventData) => { ButtonShowCommentaryEventMethod(sceneBackground); });
            evtPointerEnter.triggers.Add(entryPointerEnterSceneBackground);

            // Método associado ao Pointer Exit do background (desativar comentário)
            EventTrigger evtPointerExit = sceneBackground.GetComponent<EventTrigger>();
            EventTrigger.Entry entryPointerExitSceneBackground = new EventTrigger.Entry();
            entryPointerExitSceneBackground.eventID = EventTriggerType.PointerExit;
            entryPointerExitSceneBackground.callback = new EventTrigger.TriggerEvent();
            entryPointerExitSceneBackground.callback.AddListener((eventData) => { ButtonHideCommentaryEventMethod(sceneBackground); });
            evtPointerExit.triggers.Add(entryPointerExitSceneBackground);
        }

        if(commentaryNodes.Count > 0)
        {
            // If no commentary passes its checks, textToShow keeps the value set on an earlier
            // draw.
            foreach (XmlNode commentaryNode in commentaryNodes)
            {
                XmlAttribute activeIfAttribute = commentaryNode.Attributes["activeif"];
                bool isActiveIf = VerifyEvents(activeIfAttribute, true);
                XmlAttribute disabledIfAttribute = commentaryNode.Attributes["disabledif"];
                bool isDisabledIf = VerifyEvents(disabledIfAttribute, false);

                if (isActiveIf && !isDisabledIf)
                {
                    StringsEnum text = (StringsEnum)System.Enum.Parse(typeof(StringsEnum), commentaryNode.Attributes["string"].InnerText.Trim());
                    sceneBackground.GetComponent<CommentaryBehaviour>().textToShow = text;
                    break;
                }
            }
        }
                
        // Clear current action buttons
        BaseManager.ClearButtons(sceneBackground);

        // Create all buttons related to the actual room
        XmlNodeList buttonList = activeRoomNode.SelectNodes("buttons/button");
        // Each passing button takes one of four paths. Interactable and refreshed builds a new
        // button with hover and click handlers; interactable and noRefresh reuses or creates a
        // kept one. Non-interactable and refreshed becomes a plain element; non-interactable and
        // noRefresh is kept without a description or wait lag.
        foreach (XmlNode button in buttonList)
        {
            GameObject newButton = null;

            XmlAttribute activeIfAttribute = button.Attributes["activeif"];
            bool isActiveIf = VerifyEvents(activeIfAttribute, true);
            XmlAttribute disabledIfAttribute = button.Attributes["disabledif"];
            bool isDisabledIf = VerifyEvents(disabledIfAttribute, false);

            if (isActiveIf && !isDisabledIf)
            {                
                // nameString and iconResource must name members of StringsEnum and ResourcesEnum,
                // or Enum.Parse throws. descriptionString is read only for interactable buttons.
                StringsEnum nameString = (StringsEnum)System.Enum.Parse(typeof(StringsEnum), button.Attributes["nameString"].InnerText.Trim());
                ResourcesEnum iconResource = (ResourcesEnum)System.Enum.Parse(typeof(ResourcesEnum), button.Attributes["iconResource"].InnerText.Trim());
                Vector2 absPosition = GetAbsolutePosition(button);
                Vector2 relPosition = GetRelativePosition(button);
                Vector2 size = GetSizeAttribute(button);
                ResourcesEnum animator = GetAnimatorAttribute(button);
                bool noRefresh = GetNoRefreshAttribute(button);
                bool isInteractable = GetIsInteractableAttribute(button);
                                
                if (isInteractable)
                {
                    StringsEnum descriptionString = (StringsEnum)System.Enum.Parse(typeof(StringsEnum), button.Attributes["descriptionString"].InnerText.Trim());
                    string waitLagValue = GetWaitLagAttribute(button);

                    if (!noRefresh)
                    {
                        newButton = InsertBackgroundButton(sceneBackground, ButtonShowCommentaryEventMethod, ButtonHideCommentaryEventMethod, ButtonOnClickEventMethod, nameString, descriptionString, waitLagValue, iconResource, absPosition, relPosition, size, animator);
                    }
                    else
                    {
                        // newButton is still null here, which makes InsertNoRefreshButton search
                        // the kept list first.
                        newButton = InsertNoRefreshButton(newButton, nameString, iconResource, absPosition, relPosition, size, animator, descriptionString, waitLagValue, isInteractable);
                    }
                }
                else if (!noRefresh)
                {
                    newButton = InsertBackgroundElement(sceneBackground, nameString, iconResource, absPosition, relPosition, size, animator);
                }
                else
                {
                    newButton = InsertNoRefreshButton(newButton, nameString, iconResource, absPosition, relPosition, size, animator, StringsEnum.None, null, isInteractable);
                }

                // ButtonNode is set on every draw, so a reused noRefresh button points at the
                // current room's element; the click handler and the noRefresh name search both
                // read it.
                BackgroundButtonBehaviour backgroundButtonBehaviour = newButton.GetComponent<BackgroundButtonBehaviour>();
                backgroundButtonBehaviour.ButtonNode = button;
            }
        }

        //Enviromental text
        XmlNodeList enviromentalTextList = activeRoomNode.SelectNodes("environmentaltext");
        // The running coroutine is stopped only when the room has at least one environmentaltext,
        // and if none of them pass, nothing new starts. The step counter is not reset, so a new
        // coroutine continues from the stored step.
        foreach (XmlNode enviromentalText in enviromentalTextList)
        {
            if(enviromentalTextCoroutine != null)
            {
                StopCoroutine(enviromentalTextCoroutine);
            }

            XmlAttribute activeIfAttribute = enviromentalText.Attributes["activeif"];
            bool isActiveIf = VerifyEvents(activeIfAttribute, true);
            XmlAttribute disabledIfAttribute = enviromentalText.Attributes["disabledif"];
            bool isDisabledIf = VerifyEvents(disabledIfAttribute, false);

            if (isActiveIf && !isDisabledIf)
            {
                enviromentalTextCoroutine = StartCoroutine(EnviromentalTextCoroutine(enviromentalText));
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first kept button whose ButtonNode nameString equals nameString, or builds one
    /// and adds it to NoRefreshButtons. A reused button keeps its earlier position, size and
    /// animator; those arguments only shape a newly built one.
    /// </summary>
    private GameObject InsertNoRefreshButton(GameObject button, StringsEnum nameString, ResourcesEnum iconResource, Vector2 absPosition, Vector2 relPosition, Vector2 size, ResourcesEnum animator, StringsEnum descriptionString, string waitLagValue, bool isInteractable)
    {        
        foreach(GameObject btn in NoRefreshButtons)
        {
            BackgroundButtonBehaviour bhv = btn.GetComponent<BackgroundButtonBehaviour>();
            StringsEnum name = (StringsEnum)System.Enum.Parse(typeof(StringsEnum), bhv.ButtonNode.Attributes["nameString"].InnerText.Trim());
            if(name == nameString)
            {
                button = btn;
                break;
            }
        }

        // When a kept button is found and has a parent, that parent is moved to the current
        // background rather than the button itself; InsertBackgroundButton puts a masked button
        // under its mask object.
        if(button == null)
        {
            if (isInteractable)
            {
                button = InsertBackgroundButton(sceneBackground, ButtonShowCommentaryEventMethod, ButtonHideCommentaryEventMethod, ButtonOnClickEventMethod, nameString, descriptionString, waitLagValue, iconResource, absPosition, relPosition, size, animator);
            }
            else
            {
                button = InsertBackgroundElement(sceneBackground, nameString, iconResource, absPosition, relPosition, size, animator);
            }
            NoRefreshButtons.Add(button);
        }
        //Corrige posição dos botões no container (banckground) da cena
        else if(button.transform.parent != null)
        {
            //Corrige mascara do botão se essa existir no container anterior
            button.transform.parent.SetParent(EpisodeManager.SceneBackground.transform, false);
        }
        else 
        {
            button.transform.SetParent(EpisodeManager.SceneBackground.transform, false);
        }

        return button;
    }

    /// <summary>
    /// Loops until stopped: it evaluates the current step's considerations, waits that step's time,
    /// then moves to the next id, wrapping to 1 after the last. With three steps the order is 1, 2,
    /// 3, 1, 2 and so on. Step ids are expected to run from 1 to the step count with no gaps, since
    /// a missing id gives a null stepNode.
    /// </summary>
    IEnumerator EnviromentalTextCoroutine(XmlNode enviromentalTextNode)
    {
        int totalStepNumber = enviromentalTextNode.SelectNodes("step").Count;

        while (true)
        {
            string xPath = string.Format("step[@id='{0}']", enviromentalTextStep);
            XmlNode stepNode = enviromentalTextNode.SelectSingleNode(xPath);
            // Parsed with the invariant culture, so a time of "1.5" means one and a half seconds
            // in any locale.
            float stepTime = float.Parse(stepNode.Attributes["time"].InnerText.Trim(), CultureInfo.InvariantCulture);

            XmlNodeList considerationsNodeList = stepNode.SelectNodes("consideration");
            foreach (XmlNode considerationNode in considerationsNodeList)
            {
                if (!BlockEnvironmentalText)
                {
                    EvaluateConsiderationNode(considerationNode, EpisodeManager.ConsiderationsTextPrefab);
                }
            }

            yield return new WaitForSeconds(stepTime);

            enviromentalTextStep++;
            if (enviromentalTextStep > totalStepNumber)
            {
                enviromentalTextStep = 1;
            }
        }
    }

    /// <summary>
    /// Builds a non-interactive element with no pointer or click handlers, no description and no
    /// wait lag; because isInteractable is false, it never gets a mask.
    /// </summary>
    public GameObject InsertBackgroundElement(GameObject buttonsContainer, StringsEnum buttonText, ResourcesEnum resourceEnum, Vector2 absPosition, Vector2 relPosition, Vector2 size, ResourcesEnum animator)
    {
        return InsertBackgroundButton(buttonsContainer, null, null, null, buttonText, StringsEnum.None, null, resourceEnum, absPosition, relPosition, size, animator, false);
    }

    /// <summary>
    /// Creates a button from EpisodeManager.BackgroundButtonPrefab via InsertButton, then sets its
    /// sprite, optional animator and optional cutout mask. It positions the button last, after any
    /// reparenting under the mask.
    /// </summary>
    public GameObject InsertBackgroundButton(GameObject buttonsContainer, PointerEnterEventDelegate pointerEnterDelegate, PointerExitEventDelegate pointerExitDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary, string waitLagValue, ResourcesEnum resourceEnum, Vector2 absPosition, Vector2 relPosition, Vector2 size, ResourcesEnum animator, bool isInteractable = true)
    {
        GameObject button = InsertButton(buttonsContainer, pointerEnterDelegate, pointerExitDelegate, onClickDelegate, buttonText, buttonCommentary, waitLagValue, EpisodeManager.BackgroundButtonPrefab, isInteractable);

        Sprite spr = Resources.Load<Sprite>(resourceEnum.ToString());
        // A missing sprite leaves the prefab's image in place.
        if(spr != null)
        {
            button.GetComponent<Image>().sprite = Resources.Load<Sprite>(resourceEnum.ToString());        
        }

        BackgroundButtonBehaviour backgroundButtonBehaviour = button.GetComponent<BackgroundButtonBehaviour>();

        if (animator != ResourcesEnum.None)
        {
            RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(System.Enum.GetName(typeof(ResourcesEnum), animator));            
            if (controller != null)
            {
                Animator backgroundAnimator = button.AddComponent<Animator>();
                backgroundAnimator.runtimeAnimatorController = controller;
            }
        }        

        if (isInteractable)
        {
            //sobrepõe máscara para criar cutout
            Sprite mask = Resources.Load<Sprite>(string.Format("{0}_Mask", resourceEnum.ToString()));
            // The mask sprite is the icon resource name plus "_Mask", for example Icon_Mask for
            // Icon. When it is found, a ButtonMask instance sized like the button goes into the
            // container and the button is moved under it, so the container holds the mask rather
            // than the button.
            if(mask != null)
            {
                GameObject maskObject = Resources.Load<GameObject>("ButtonMask");
                GameObject maskInstance = Instantiate(maskObject);
                RectTransform maskInstanceRt = maskInstance.GetComponent<RectTransform>();
                Image maskInstanceImg = maskInstance.GetComponent<Image>();
                maskInstanceImg.sprite = mask;
                maskInstanceRt.sizeDelta = button.GetComponent<RectTransform>().sizeDelta;                
                backgroundButtonBehaviour.MaskTransform = maskInstanceRt;
                maskInstanceRt.SetParent(buttonsContainer.GetComponent<RectTransform>(), false);
                button.GetComponent<RectTransform>().SetParent(maskInstanceRt, false);
            }            
        }

        backgroundButtonBehaviour.SetPositionAndSize(absPosition, relPosition, size);

        return button;
    }

    /// <summary>
    /// Handles a click in a fixed order: inventory checks that may consume it, the global counter,
    /// the room counter, the button's own actions, then clearing the flags and an optional room
    /// restart.
    /// </summary>
    public void ButtonOnClickEventMethod(GameObject button)
    {
        XmlNode buttonNode = button.GetComponent<BackgroundButtonBehaviour>().ButtonNode;
        bool isInteractive = true;

        // objectInteraction defaults to true when absent.
        if(buttonNode.Attributes["objectInteraction"] != null)
        {
            isInteractive = bool.Parse(buttonNode.Attributes["objectInteraction"].InnerText.Trim());
        }

        // Desseleciona o item examinado
        if (InventoryManager.DeselectExamineButton())
        {
            return;
        }

        // Interação com objeto
        if (isInteractive)
        {
            // With object interaction on, a selected inventory item may consume the click; with it
            // off, the click may only deselect that item.
            if (InventoryManager.RoomActionButtonsSelectedItemInteraction(button))
            {
                return;
            }
        }
        // Desseleciona objeto selecionado
        else if (InventoryManager.DeselectSelectedItem())
        {
            return;
        }

        // Set Global Counter
        XmlNode setGlobalCounterNode = buttonNode.SelectSingleNode("setglobalcounter");
        // Runs before the room counter; if it reaches its maximum, the room counter and all button
        // actions below are skipped for this click.
        SetGlobalCounter(setGlobalCounterNode);

        if (!globalEventExecute)
        {
            //Set Counter
            XmlNode setCounterNode = buttonNode.SelectSingleNode("setcounter");
            EvaluateSetCounterNode(setCounterNode);

            // Also skipped when this click's setcounter made the room counter reach its maximum;
            // the counterconfig actions have run instead.
            if (!roomEventExecute)
            {
                //SAVEGAME
                XmlNode savegameNode = buttonNode.SelectSingleNode("savegame");
                EvaluateSaveGameNode(savegameNode);

                //INSTANTIATE PREFAB
                XmlNode instantiatePrefabNode = buttonNode.SelectSingleNode("instantiateprefab");
                EvaluateInstatiatePrefabNode(instantiatePrefabNode);

                //OPEN URL
                XmlNode openUrlNode = buttonNode.SelectSingleNode("openurl");
                EvaluateOpenUrlNode(openUrlNode);

                //START VIDEO
                XmlNode startVideoNode = buttonNode.SelectSingleNode("startvideo");
                EvaluateStartVideoNode(startVideoNode);

                //START MUSIC
                XmlNode startMusicNode = buttonNode.SelectSingleNode("startmusic");
                EvaluateStartMusicNode(startMusicNode);

                //SOUNDFX
                XmlNode soundfxNode = buttonNode.SelectSingleNode("soundfx");
                EvaluateSoundfxNode(soundfxNode);

                //ZOOM IMAGE
                XmlNode zoomImageNode = buttonNode.SelectSingleNode("zoomimage");
                EvaluateZoomImageNode(zoomImageNode);

                //CONSIDERATION
                XmlNode considerationNode = buttonNode.SelectSingleNode("consideration");
                EvaluateConsiderationNode(considerationNode, EpisodeManager.ConsiderationsTextPrefab);

                // Anotações
                XmlNodeList noteNodeList = buttonNode.SelectNodes("notes/note");
                EvaluateNotesNodeList(noteNodeList);

                //INVENTORY ITEM
                XmlNodeList inventoryItemNodeList = buttonNode.SelectNodes("items/item");
                // Items, and the events further down, write straight to the shared
                // EventManager.EventStatusList, unlike starting events.
                EvaluateItemsNodeList(inventoryItemNodeList, EventManager.EventStatusList);

                //DIALOGUE
                XmlNode dialogueNode = buttonNode.SelectSingleNode("dialogue");
                EvaluateDialogueNode(dialogueNode);

                //CHANGE POSITION
                XmlNode changePositionNode = buttonNode.SelectSingleNode("changeposition");
                if(changePositionNode != null)
                {
                    XmlAttribute nameAttribute = changePositionNode.Attributes["name"];
                    XmlAttribute absoluteAttribute = changePositionNode.Attributes["absolute"];
                    XmlAttribute counterMultiplierAttribute = changePositionNode.Attributes["counterMultiplier"];

                    // Every button in the active room whose nameString matches is edited, not only
                    // the first. Only the XML attributes in xmlRooms change; no GameObject is
                    // touched here.
                    XmlNodeList buttonNodeList = activeRoomNode.SelectNodes("buttons/button");
                    foreach(XmlNode btn in buttonNodeList)
                    {
                        if(btn.Attributes["nameString"].InnerText.Trim().Equals(nameAttribute.InnerText.Trim()))
                        {
                            if(absoluteAttribute != null)
                            {
                                // absolute requires the target button to already have a position
                                // attribute.
                                btn.Attributes["position"].InnerText = absoluteAttribute.InnerText.Trim();
                            }

                            if(counterMultiplierAttribute != null)
                            {
                                // counterMultiplier is "x;y" with dot or comma decimals, scaled by
                                // counterValue as already updated by this click's setcounter.
                                // Example: "0,5;-2" with counterValue 3 gives an offset of 1.5 and
                                // -6, stored in a new or existing offset attribute.
                                string[] offsetValue = counterMultiplierAttribute.InnerText.Trim().Split(new string[] { ";" },System.StringSplitOptions.RemoveEmptyEntries);
                                Vector2 offset = new Vector2(float.Parse(offsetValue[0].Replace(",","."), CultureInfo.InvariantCulture) * counterValue, float.Parse(offsetValue[1].Replace(",", "."), CultureInfo.InvariantCulture) * counterValue);
                                XmlAttribute offsetAttribute = btn.Attributes["offset"];
                                if(offsetAttribute != null)
                                {
                                    offsetAttribute.InnerText = string.Format("{0};{1}", offset.x, offset.y);
                                }
                                else
                                { 
                                    offsetAttribute = xmlRooms.CreateAttribute("offset");
                                    offsetAttribute.InnerText = string.Format("{0};{1}", offset.x, offset.y);
                                    btn.Attributes.Append(offsetAttribute);
                                }
                            }
                        }
                    }
                }

                // Estatísticas
                XmlNodeList statNodeList = buttonNode.SelectNodes("statistics/statistic");
                EvaluateStatisticsNodeList(statNodeList);               

                //EVENT
                // Set Event Status and Execute his Actions, if present
                XmlNodeList eventNodeList = buttonNode.SelectNodes("events/event");
                EvaluateEventsNodeList(eventNodeList, EventManager.EventStatusList);

                //REFRESH ROOM
                XmlNode refreshRoomNode = buttonNode.SelectSingleNode("refreshRoom");
                // Room refresh and room change run after every other action of the click.
                EvaluateRefreshRoomNode(refreshRoomNode);

                //CHANGE ROOM
                XmlNode changeRoomNode = buttonNode.SelectSingleNode("changeroom");
                // Receives the environmental text step by reference, so the room change code can
                // alter it.
                EvaluateChangeRoomNode(changeRoomNode, ref enviromentalTextStep);
            }
        }
        
        // Cleared after each click, so a reached counter skips only the rest of the click that
        // reached it.
        roomEventExecute = false;
        globalEventExecute = false;

        //Se o valor do xml mudou, então pode reconfigurar os valores do xml e a configuração da sala também
        if (resetXml)
        {
            resetXml = false;
            LoadXmlMaster();
            StartRoom(EpisodeManager.ActiveRoomName);
        }
    }

    /// <summary>
    /// Converts a fraction of the parent's rect size into a local position. Example: a parent 1000
    /// by 500 and relativePosition (0.1, 0.2) give (100, 100, 0). The button must have a parent
    /// with a RectTransform.
    /// </summary>
    private Vector3 RelativeToAbsolutePostion(GameObject button, Vector2 relativePosition)
    {
        Vector3 newPosition = Vector3.zero;
        RectTransform parent = button.transform.parent.GetComponent<RectTransform>();
        float parentWidth = parent.rect.width;
        float parentHeight = parent.rect.height;        
        newPosition.x = parentWidth * relativePosition.x;
        newPosition.y = parentHeight * relativePosition.y;
        return newPosition;
    }

    /// <summary>
    /// Steps the room counter. Only an exact match with MAX_COUNTER_VALUE triggers, so a set value
    /// that jumps past the maximum does not. Example: reset 0, max 3, counting mode: the third call
    /// reaches 3, runs the counterconfig actions and sets the counter back to 0.
    /// </summary>
    public void SetCounter(int value = 0)
    {          
        if (isCounter)
        {
            counterValue++;
            if (counterValue == MAX_COUNTER_VALUE)
            {
                CounterValueReachedAction();                
            }
        }
        else
        {
            counterValue = value;
            if (counterValue == MAX_COUNTER_VALUE)
            {
                CounterValueReachedAction();
            }
        }
    }

    /// <summary>
    /// Sets roomEventExecute and resets the counter before running the counterconfig actions, so a
    /// setcounter inside those actions counts from the reset value. resetXml is reread on every hit
    /// and defaults to false.
    /// </summary>
    private void CounterValueReachedAction()
    {
        roomEventExecute = true;

        counterValue = RESET_COUNTER_VALUE; //reseta o valor do contador
        XmlNode counterConfigNode = activeRoomNode.SelectSingleNode("counterconfig");
        if (counterConfigNode != null)
        {
            ExecuteEventsActions(counterConfigNode, EventManager.EventStatusList);

            XmlAttribute resetXmlAttribute = counterConfigNode.Attributes["resetXml"];
            if (resetXmlAttribute != null)
            {
                resetXml = bool.Parse(resetXmlAttribute.InnerText.Trim());
            }
            else
            {
                resetXml = false;
            }
        }
    }

    /// <summary>
    /// Global counterpart of CounterValueReachedAction: it flags the click, resets the global
    /// counter and runs the globalevent actions, and it has no resetXml option.
    /// </summary>
    private void GlobalCounterValueReachedAction()
    {
        globalEventExecute = true;

        globalCounterValue = GLOBAL_RESET_COUNTER_VALUE; //reseta o valor do contador
        XmlNode globalEvent = activeRoomNode.SelectSingleNode("globalevent");
        if (globalEvent != null)
        {
            ExecuteEventsActions(globalEvent, EventManager.EventStatusList);
        }
    }

    /// <summary>
    /// Runs the action children of a startingevent, counterconfig or globalevent node in a fixed
    /// order. eventList goes only to the events and items evaluators, which is how starting events
    /// write to their copy. Unlike a click, this skips openurl, startmusic, zoomimage,
    /// changeposition, refreshRoom and changeroom, and a counter reached partway does not stop the
    /// later actions.
    /// </summary>
    private void ExecuteEventsActions(XmlNode eventNode, bool[] eventList)
    {
        // Set Global Counter
        XmlNode setGlobalCounterNode = eventNode.SelectSingleNode("setglobalcounter");
        SetGlobalCounter(setGlobalCounterNode);

        //Set Counter
        XmlNode setCounterNode = eventNode.SelectSingleNode("setcounter");
        EvaluateSetCounterNode(setCounterNode);

        //SAVEGAME
        XmlNode savegameNode = eventNode.SelectSingleNode("savegame");
        EvaluateSaveGameNode(savegameNode);

        //CONSIDERATION
        XmlNode considerationNode = eventNode.SelectSingleNode("consideration");
        EvaluateConsiderationNode(considerationNode, EpisodeManager.ConsiderationsTextPrefab);

        //DIALOGUE
        XmlNode dialogueNode = eventNode.SelectSingleNode("dialogue");
        EvaluateDialogueNode(dialogueNode);

        //EVENT
        // Set Event Status and Execute his Actions, if present
        XmlNodeList eventNodeList = eventNode.SelectNodes("events/event");
        EvaluateEventsNodeList(eventNodeList, eventList);

        // Anotações
        XmlNodeList noteNodeList = eventNode.SelectNodes("notes/note");
        EvaluateNotesNodeList(noteNodeList);

        //INVENTORY ITEM
        XmlNodeList inventoryItemNodeList = eventNode.SelectNodes("items/item");
        EvaluateItemsNodeList(inventoryItemNodeList, eventList);

        // SOUNDFX
        XmlNode soundfxNode = eventNode.SelectSingleNode("soundfx");
        EvaluateSoundfxNode(soundfxNode);

        //INSTANTIATE PREFAB
        XmlNode instantiatePrefabNode = eventNode.SelectSingleNode("instantiateprefab");
        EvaluateInstatiatePrefabNode(instantiatePrefabNode);

        //START VIDEO
        XmlNode startVideoNode = eventNode.SelectSingleNode("startvideo");
        EvaluateStartVideoNode(startVideoNode);

        // Estatísticas
        XmlNodeList statNodeList = eventNode.SelectNodes("statistics/statistic");
        EvaluateStatisticsNodeList(statNodeList);      
    }

    /// <summary>
    /// Steps the global counter in the same two modes as SetCounter, but only while
    /// globalEventActive; otherwise it clears globalEventExecute so the click is not skipped.
    /// </summary>
    public void SetGlobalCounter(int value = 0)
    {
        if (globalEventActive)
        {
            if (globalIsCounter)
            {
                globalCounterValue++;
                if (globalCounterValue == GLOBAL_MAX_COUNTER_VALUE)
                {
                    GlobalCounterValueReachedAction();
                }
            }
            else
            {
                globalCounterValue = value;
                if (globalCounterValue == GLOBAL_MAX_COUNTER_VALUE)
                {
                    GlobalCounterValueReachedAction();
                }
            }
        }
        else
        {
            globalEventExecute = false;
        }
    }

    /// <summary>
    /// A null node does nothing. A value attribute is parsed as an int and passed on; without one,
    /// 0 is passed, which matters only when the global counter is not in counting mode.
    /// </summary>
    private void SetGlobalCounter(XmlNode setGlobalCounterNode)
    {
        if (setGlobalCounterNode != null)
        {
            XmlAttribute valueAttribute = setGlobalCounterNode.Attributes["value"];
            string strValueAttribute = string.Empty;

            if (valueAttribute != null)
            {
                strValueAttribute = setGlobalCounterNode.Attributes["value"].InnerText.Trim();
                SetGlobalCounter(int.Parse(strValueAttribute));
            }
            else
            {
                SetGlobalCounter();
            }
        }
    }
}
