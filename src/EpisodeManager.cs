using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Globalization;
using NorsaTor.ExtensionMethods;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class EpisodeManager : BaseManager
{
    #region Instance Properties

    public static EpisodeManager Instance { get; set; }
    public static GameObject EventSystem { get; set; }
    public static GameObject SceneBackground { get; set; }
    public static GameObject DialogBox { get; set; }
    public static GameObject ConsiderationsBox { get; set; }
    public static GameObject RoomsManager { get; set; }
    public static GameObject ExaminePictureBox { get; set; }
    public static GameObject MenuBox { get;  set; }
    public static GameObject OptionsBox { get; set; }
    public static GameObject BlocNotes { get; set; }
    public static GameObject VideoCanvas { get; set; }
    public static bool SetupReady { get; set; }
    public static GameObject ButtonPrefab { get; set; }
    public static GameObject BackgroundButtonPrefab { get; set; }
    public static GameObject InventoryItemPrefab { get; set; }
    public static GameObject ConsiderationsTextPrefab { get; set; }
    public static GameObject FadePrefab { get; set; }
    public static GameObject HelpTextPrefab { get; set; }
    [HeaderAttribute("Scene Game Object reference")]
    public Canvas startingRoom;
    public GameObject eventSystem;
    public GameObject dialogBox;
    public GameObject considerationsBox;
    public GameObject examinePictureBox;
    public GameObject menuBox;
    public GameObject buttonPrefab;
    public GameObject backgroundButtonPrefab;
    public GameObject inventoryItemPrefab;
    public GameObject considerationsTextPrefab;
    public GameObject blocNotes;
    public GameObject videoCanvas;
    public GameObject norsaTorGameMenu;
    public GameObject helpTextPrefab;

    [HeaderAttribute("Engine Audio")]
    public AudioClip mouseClickClip;
    public AudioClip objectsInteractionClip;

    /// <summary>
    /// Gets or sets the active room of the episode
    /// </summary>
    /// <value>
    /// The active room.
    /// </value>
    public static Canvas ActiveRoom { get; set; }
    /// <summary>
    /// Gets or sets the active room script.
    /// </summary>
    /// <value>
    /// The active room script.
    /// </value>
    public static UnityEngine.Object ActiveRoomScript { get; set; }
    /// <summary>
    /// Gets or sets the kongregate wrapper object.
    /// </summary>
    /// <value>
    /// The kongregate wrapper object.
    /// </value>
    public static GameObject KongregateWrapperObject { get; set; }
    #endregion Instance Properties

    #region Singleton Properties

    [HeaderAttribute("Rooms Settings")]
    public string startingRoomName = "RoomA";

    public static string ActiveRoomName { get; set; }

    public Vector2 roomBackgroundSize = new Vector2(800.0f, 450.0f);


    public static bool LoadGameError = false;
    public static string LoadGameErrorMessage = string.Empty;

    #endregion Singleton Properties

    #region Game Settings

    // Options custom behaviors
    [HeaderAttribute("Default Language")]
    public Languages language;

    public string episodePrefix;      //for file loading (es. "RE1_")

    public static Languages Language { get; set; }

    public static bool LoadGame { get; set; }

    public static string SaveGameName { get; set; }



    [Serializable]
    public class SaveData
    {
        public SaveData()
        {
            InventoryItemResources = new List<ResourcesEnum>();
            InventoryItemNames = new List<StringsEnum>();
            InventoryItemDescriptions = new List<StringsEnum>();
            InventoryIndexes = new List<int>();
            BlocNotesPagesName = new List<StringsEnum>();
            NoteLevelListCount = new List<int>();
            NoteLevelListStartIndex = new List<int>();
            NoteLevelList = new List<int>();
        }
    

        // Active Room Name
        public String ActiveRoomName { get; set; }

        // Inventory
        public List<ResourcesEnum> InventoryItemResources { get; set; }
        public List<StringsEnum> InventoryItemNames { get; set; }
        public List<StringsEnum> InventoryItemDescriptions { get; set; }
        public List<int> InventoryIndexes { get; set; }

        // EventStatusList array
        public bool[] EventStatusList { get; set; }

        // BlocNotes data
        public List<StringsEnum> BlocNotesPagesName { get; set; }
        public List<int> NoteLevelListCount { get; set; }
        public List<int> NoteLevelListStartIndex { get; set; }
        public List<int> NoteLevelList { get; set; }

    }

    /// <summary>
    /// Restricts the types that may be read back from a saved game.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException(String.Format("Unexpected type in saved game: {0}", typeName));
            }
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // An array is allowed only when its element type is allowed, for example bool[] for
            // EventStatusList.
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                // List<> is the only generic type accepted, and each of its type arguments is
                // checked the same way.
                if (type.GetGenericTypeDefinition() != typeof(List<>))
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            return type == typeof(SaveData)
                || type == typeof(ResourcesEnum)
                || type == typeof(StringsEnum)
                || type == typeof(string)
                || type.IsPrimitive;
        }
    }

    public static List<GameObject> InstantiatedList { get; set; }

    #endregion Game Settings

    #region Hacks

    public static string GameVersion { get; set; }

    public static bool AntiHackActive { get; set; }

    public static String[] AntiHackUrls { get; set; }
    public static bool FglAntiHackMessage { get; set; }

    #endregion Hacks

    #region Mobile Properties
    public static bool IsFacebook { get; set; }
    #endregion Mobile Properties
    /// <summary>
    /// Awakes this instance.
    /// </summary>
    private void Awake() {
        InitializeComponents();
    }
    /// <summary>
    /// Initializes the components.
    /// </summary>
    private void InitializeComponents()
    {
        Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()),new Vector2(0,0), CursorMode.Auto);
        // The overlay image is sized to the current screen before the copy is made, so the
        // instance covers the whole screen.
        if (FadePrefab != null)
        {
            Image fadeImage = FadePrefab.transform.GetChild(0).GetComponent<Image>();
            fadeImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            Instantiate(FadePrefab);
        }
        Language = language;
        InstantiatedList = new List<GameObject>();
        
        // The static references below point at this instance's inspector fields. Code that reads
        // them before this Awake runs sees the values from the previous scene, or null.
        Instance = this;

		EventSystem = eventSystem;
		DialogBox = dialogBox;
        ConsiderationsBox = considerationsBox;
        ExaminePictureBox = examinePictureBox;
        MenuBox = menuBox;

        ButtonPrefab = buttonPrefab;
        BackgroundButtonPrefab = backgroundButtonPrefab;
        HelpTextPrefab = helpTextPrefab;

        InventoryItemPrefab = inventoryItemPrefab;
        ConsiderationsTextPrefab = considerationsTextPrefab;
        BlocNotes = blocNotes;
        VideoCanvas = videoCanvas;

        AudioManager.ObjectsInteractionClip = objectsInteractionClip;
        AudioManager.MouseClickClip = mouseClickClip;

        ActiveRoomName = startingRoomName;
        // Without a name set elsewhere, saves and loads use the fixed key "Test".
        if (string.IsNullOrEmpty(SaveGameName)) {
            SaveGameName = "Test";
        }
        // Strings must be loaded before options and thoughts, because later steps may read
        // localized text.
        StringsManager.Initialize(episodePrefix);
        OptionsManager.LoadOptions();

        // The starting room is switched on only while setup runs and is switched off again at the
        // end. Start switches it back on after any saved game has been loaded, so the room is
        // built from the restored ActiveRoomName.
        SetupReady = false;
        startingRoom.gameObject.SetActive(true);
        ActiveRoom = startingRoom;
        // Initialize the array of event status flags, with all false values
        EventManager.EventStatusList = new bool[EnumHelper.GetLength(typeof(Events))];

        ToughtsManager.Initialize();
        if (BlocNotes != null)
        {
            BlocNotes.SetActive(true);
        }
        dialogBox.SetActive(false);

        if (considerationsBox != null)
        {
            considerationsBox.SetActive(false);
        }

        if (norsaTorGameMenu != null) {
            // Only the norsaTorGameMenu should be added and while loading other instatiated object inside it
            InstantiatedList.Add(norsaTorGameMenu);
            norsaTorGameMenu.SetActive(false);
        }

        if (MenuBox != null)
        {
            MenuBox.SetActive(false);
        }

        
        startingRoom.gameObject.SetActive(false);
        SetupReady = true;
    }
    /// <summary>
    /// Starts this instance.
    /// </summary>
    private void Start() {
        // Loading runs in Start so that the Awake of every manager in the scene has already
        // happened.
        if (LoadGame) {
            LoadGameData();
        }
        ActiveRoom.gameObject.SetActive(true);
    }

	/// <summary>
	/// LateUpdate for target update.
	/// </summary>
	void LateUpdate()
	{
		RestoreSelection();
	}
    /// <summary>
    /// Changes the language.
    /// </summary>
    /// <param name="newLanguage">The new language.</param>
    public static void ChangeLanguage(Languages newLanguage) {
        // Every text source is rebuilt with the new language, because each one caches strings when
        // it is initialized.
        Language = newLanguage;
        StringsManager.Initialize(Instance.episodePrefix);
        ToughtsManager.Initialize();
        BlocNotes.GetComponent<BlocNotesManager>().Initilize();
    }
    /// <summary>
    /// Restores the selection to Event System.
    /// </summary>
    private static void RestoreSelection()
    {
		// When mouse clicked then we enforce Event System to select our current inventory item.
        if (Input.GetMouseButtonDown(0) && InventoryManager.Selected != null)
        {
			EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(InventoryManager.Selected);
        }
    }
    /// <summary>
    /// Changes the room.
    /// </summary>
    /// <param name="destinationRoomName">Name of the destination room.</param>
    /// <param name="isRestartMusic">Should restart the music.</param>
    public static void ChangeRoom(string destinationRoomName, bool isRestartMusic = true)
    {
        // Toggling the room canvas off and on re-runs its disable and enable handlers, which pick
        // up the new ActiveRoomName.
        ActiveRoomName = destinationRoomName;

        // Be sure to hide all existing considerations in the current room even if they are a child of the GUISkin of the current active Room
        ConsiderationsTextManager.HideAll();
        HelpTextBehaviour.HideAll();
        // Set music state for next room
        AudioManager.MusicRestartsOnRoomChange = isRestartMusic;

        // Considerations, help text and the music flag are set before the toggle, so the
        // re-enabled room sees them.
        ActiveRoom.gameObject.SetActive(false);
        ActiveRoom.gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays the clip.
    /// </summary>
    /// <param name="clip">The clip.</param>
    public static void PlayClip(AudioClip clip)
    {
        if (OptionsManager.SoundsEnabled && clip != null)
        {
            // The clip plays at the world origin and is silent when sounds are turned off or no
            // clip is given.
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);
        }
    }

    /// <summary>
    /// Items the interaction.
    /// </summary>
    /// <param name="itemSelected">The item selected.</param>
    /// <param name="objectToInteract">The object to interact.</param>
    public void ItemsInteractions(GameObject itemSelected, GameObject objectToInteract) {
        this.gameObject.GetComponent<ObjectInteractionManager>().ItemsInteractions(itemSelected, objectToInteract);
    }

    /// <summary>
    /// Loads the game data.
    /// </summary>
    private void LoadGameData()
    {
        // Step records how far loading got and is written into the error message, so a failed load
        // names the stage that threw.
        int step = 0;
        try
        {
            // Base64 text in PlayerPrefs under the key SaveGameName is decoded here, and every
            // type inside the stream must pass SaveDataBinder.
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            var b64String = PlayerPrefs.GetString(SaveGameName);
                
            step = 1;
            var byteArray = Convert.FromBase64String(b64String);
            var ms = new MemoryStream(byteArray);

            step = 2;

            SaveData data = (SaveData)bf.Deserialize(ms);

            step = 3;
            ActiveRoomName = data.ActiveRoomName;

            step = 4;
            // The four inventory lists are parallel, and position i in each describes the same
            // item. This loop runs on the length of InventoryItemResources, so the other three
            // lists must be at least that long.
            for (int i = 0; i < data.InventoryItemResources.Count; i++)
            {
                InventoryManager.InsertItem(data.InventoryItemNames[i], data.InventoryItemDescriptions[i], data.InventoryItemResources[i], null, data.InventoryIndexes[i]);
            }

            step = 5;
            InventoryManager.RefreshAllInventories();

            
            step = 6;

            // This replaces the array sized from the Events enum in InitializeComponents with the
            // saved array, whose length is whatever it was when the game was saved.
            EventManager.EventStatusList = data.EventStatusList;

            
            step = 7;

            // Notes are stored as one flat list. Page i owns NoteLevelListCount[i] entries
            // starting at NoteLevelListStartIndex[i]. For example, pages with 3 and 2 notes have
            // start indexes 0 and 3 and a flat list of 5 values.
            for (int i = 0; i < data.BlocNotesPagesName.Count; i++)
            {
                step = 8;
                for (int j = 0; j < data.NoteLevelListCount[i]; j++)
                {
                    step = 9;

                    int index;

                    // For the first page the start index is always 0, so i + j gives the same
                    // index as the stored start.
                    if (i == 0)
                    {
                        index = i + j;
                    }
                    else 
                    {
                        index = data.NoteLevelListStartIndex[i] + j;
                    }

                    BlocNotesManager.AddNote(data.BlocNotesPagesName[i], data.NoteLevelList[index], Color.black, false);
                }
            }

            step = 10;
            
            ms.Close();
        }
        catch (Exception ex)
        {
            LoadGameError = true;
            LoadGameErrorMessage = string.Format("\nError in loading the game: {0} Step {1}.\n\nStack Trace:\n{2}", ex.Message, step.ToString(), ex.StackTrace);
            SceneManager.LoadScene((int)FixedScenes.LoadGameErrorScreen);
        }
    }
    /// <summary>
    /// Saves the game data.
    /// </summary>
    public static void SaveGameData()
    {
        try
        {
            SaveData data = new SaveData();

            // Save Active Room Name
            data.ActiveRoomName = ActiveRoomName;

            // Save inventory items
            foreach (InventoryManager inventory in InventoryManager.InventoryManagers)
            {
                foreach (GameObject item in inventory.Items)
                {
                    // The sprite name must parse as a ResourcesEnum value. If it does not,
                    // Enum.Parse throws, and the catch below shows the error without writing a
                    // save.
                    var resourcename = (ResourcesEnum) Enum.Parse(typeof(ResourcesEnum), item.GetComponent<Image>().sprite.name);
                    
                    // A blinking notepad sprite is saved as the plain Notepad resource, so a
                    // loaded game shows the normal icon.
                    if (item.GetComponent<Image>().sprite.name != "NotepadBlink")
                        data.InventoryItemResources.Add(resourcename);
                    else
                        data.InventoryItemResources.Add(ResourcesEnum.Notepad);

                    data.InventoryItemNames.Add(item.GetComponent<InventoryItemBehaviour>().ItemName);
                    data.InventoryItemDescriptions.Add(item.GetComponent<InventoryItemBehaviour>().ItemDescription);
                    // The owning inventory's index is saved with each item, so loading can put the
                    // item back into the same inventory.
                    data.InventoryIndexes.Add(inventory.Index);
                }
            }

            // Save EventStatusList
            data.EventStatusList = EventManager.EventStatusList;

            // Save BlocNotes Data
            if (BlocNotesManager.BlocNotesPages != null) {
                foreach (GameObject notePage in BlocNotesManager.BlocNotesPages) {
                    var pageName = notePage.GetComponent<BlocNotesPageBehaviour>().PageName;
                    data.BlocNotesPagesName.Add(pageName);

                    var noteLevelList = notePage.GetComponent<BlocNotesPageBehaviour>().NoteLevelList;

                    // Each page's start index is the previous page's start plus its count. This
                    // gives the layout that LoadGameData reads back.
                    if (data.NoteLevelListStartIndex.Count == 0)
                        data.NoteLevelListStartIndex.Add(0);
                    else
                        data.NoteLevelListStartIndex.Add(data.NoteLevelListStartIndex[data.NoteLevelListStartIndex.Count - 1] + data.NoteLevelListCount[data.NoteLevelListCount.Count - 1]);
                
                    // The count is added after the start index is worked out, because that
                    // calculation uses the previous page's count as the last entry.
                    data.NoteLevelList.AddRange(noteLevelList);
                    data.NoteLevelListCount.Add(noteLevelList.Count);
                }
            }

            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            bf.Serialize(ms, data);
            ms.Flush();
            // Rewinding the stream does not change ToArray, which always returns the whole buffer.
            ms.Position = 0;

            var base64String = Convert.ToBase64String(ms.ToArray());
            ms.Close();

            // The save overwrites any earlier one stored under the same SaveGameName key.
            PlayerPrefs.SetString(SaveGameName, base64String);
        }
        catch (Exception ex)
        {
            ConsiderationsBoxManager.ShowText(String.Format("Error in saving the game: {0}", ex.Message));
        }
    }

}

public class ExamineItemManager : BaseManager
{
    #region Instance Properties
    public TextAsset inputXmlFile;              // I.e. "Resources/genericexamineitems.xml.txt"
    #endregion Instance Properties

    #region Private Properties
    private System.Xml.XmlDocument xmlExamineItems;
    #endregion Private Properties

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable() {
        // Try to load the XML file
        xmlExamineItems = new System.Xml.XmlDocument();
        xmlExamineItems.LoadXml(inputXmlFile.text);
    }
    /// <summary>
    /// Examines the item.
    /// </summary>
    /// <param name="itemName">Name of the item.</param>
    /// <param name="itemDescription">The item description.</param>
    public void ExamineItem(StringsEnum itemName, StringsEnum itemDescription) {
        // Create the XPath query to find all the interaction nodes related to item selected and this object
        string xPath = string.Format("item[@name='{0}']", itemName.ToString());

        // Select all the nodes related to the item selected and this object
        System.Xml.XmlNodeList itemNodes = xmlExamineItems.DocumentElement.SelectNodes(xPath);

        // An item with no entry in the XML only shows its description text.
        if ( itemNodes == null || itemNodes.Count == 0 ) {  
			ConsiderationsBoxManager.ShowText(StringsManager.GetStringValue(itemDescription));
        }
        else {
            // Loop on interaction nodes
            foreach ( System.Xml.XmlNode itemNode in itemNodes ) {
                // Checks first whether this node is inactive or disabled by looking for specific events
                System.Xml.XmlAttribute activeIf = itemNode.Attributes["activeif"];
                bool isActive = VerifyEvents(activeIf, true);
                
                System.Xml.XmlAttribute disabledIf = itemNode.Attributes["disabledif"];
                bool isDisabled = VerifyEvents(disabledIf, false);

                if ( isActive && !isDisabled ) {
					// Are there any events defined on this interaction?
                    System.Xml.XmlNode zoomImageNode = itemNode.SelectSingleNode("zoomimage");
                    EvaluateZoomImageNode(zoomImageNode, StringsManager.GetStringValue(itemDescription));

					// Are there any events defined on this interaction?
                    System.Xml.XmlNode dialogueNode = itemNode.SelectSingleNode("dialogue");
                    EvaluateDialogueNode(dialogueNode);

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNode instantiatePrefabNode = itemNode.SelectSingleNode("instantiateprefab");
                    EvaluateInstatiatePrefabNode(instantiatePrefabNode);
                }
            }
        }
    }
}
public class InventoryObjectClickManager : BaseManager
{
    #region Instance Properties
    public TextAsset inputXmlFile;              // I.e. "Resources/levelXPrefix_objectinteractions.xml.txt"
    #endregion Instance Properties

    #region Private Properties
    private System.Xml.XmlDocument xmlObjectClick;
    #endregion Private Properties

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable() {
        // Try to load the XML file
        xmlObjectClick = new System.Xml.XmlDocument();
        xmlObjectClick.LoadXml(inputXmlFile.text);
    }
    /// <summary>
    /// Clicks the item.
    /// </summary>
    /// <param name="itemName">Name of the item.</param>
    /// <param name="itemDescription">The item description.</param>
    /// <param name="clickedItem">The clicked item.</param>
    public void ClickItem(StringsEnum itemName, StringsEnum itemDescription, GameObject clickedItem) {
        // Create the XPath query to find all the if node
        string xPath = string.Format("item[@name='{0}']", itemName.ToString());

        // Select all the nodes related to the item selected and this object
        System.Xml.XmlNodeList itemNodes = xmlObjectClick.DocumentElement.SelectNodes(xPath);
        // With no click entry, the item becomes the held item and the cursor changes, with its
        // hotspot at the centre of a 32 pixel cursor (16, 16).
        if ( itemNodes == null || itemNodes.Count == 0 ) {  
			// Assign a new cursor to the mouse pointer to indicate that game now waits for an action to perform
			InventoryManager.Selected = clickedItem;
            Cursor.SetCursor(Resources.Load(ResourcesEnum.ObjectSelectedCursor.ToString()) as Texture2D, new Vector2(16, 16), CursorMode.Auto);
        }
        else {
            // When the click has its own actions, the EventSystem selection is cleared so the item
            // is not left held.
            EpisodeManager.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(null);

            // Loop on interaction nodes
            foreach ( System.Xml.XmlNode itemNode in itemNodes ) {
                // Checks first whether this node is inactive or disabled by looking for specific events
                System.Xml.XmlAttribute activeIf = itemNode.Attributes["activeif"];
                bool isActive = VerifyEvents(activeIf, true);
                
                System.Xml.XmlAttribute disabledIf = itemNode.Attributes["disabledif"];
                bool isDisabled = VerifyEvents(disabledIf, false);

                if ( isActive && !isDisabled ) {
					// Are there any events defined on this interaction?
					System.Xml.XmlNode considerationsNode = itemNode.SelectSingleNode("consideration");
					EvaluateConsiderationNode(considerationsNode, EpisodeManager.ConsiderationsTextPrefab);

					// Are there any events defined on this interaction?
					System.Xml.XmlNode zoomImageNode = itemNode.SelectSingleNode("zoomimage");
					EvaluateZoomImageNode(zoomImageNode, StringsManager.GetStringValue(itemDescription));

					// Are there any events defined on this interaction?
					System.Xml.XmlNode dialogueNode = itemNode.SelectSingleNode("dialogue");
                    EvaluateDialogueNode(dialogueNode);


					// Are there any events defined on this interaction?
					System.Xml.XmlNode instantiatePrefabNode = itemNode.SelectSingleNode("instantiateprefab");
					EvaluateInstatiatePrefabNode(instantiatePrefabNode);
					

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNode showInteractiveButtonsNode = itemNode.SelectSingleNode("showinteractivebuttons");
                    EvaluateShowInteractiveButtonsNode(showInteractiveButtonsNode);
                }
            }
        }
    }
}
public class ObjectInteractionManager : BaseManager
{
    #region Instance Properties
    public TextAsset inputXmlFile;              // I.e. "Resources/levelXPrefix_objectinteractions.xml.txt"
    #endregion Instance Properties

    #region Private Properties
    private System.Xml.XmlDocument xmlObjectInteractions;
    #endregion Private Properties

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable() {
        // Try to load the XML file
        xmlObjectInteractions = new System.Xml.XmlDocument();
        xmlObjectInteractions.LoadXml(inputXmlFile.text);
    }
    /// <summary>
    /// Items the interactions.
    /// </summary>
    /// <param name="itemSelected">The item selected.</param>
    /// <param name="objectToInteract">The object to interact.</param>
    public void ItemsInteractions(GameObject itemSelected, GameObject objectToInteract) {
        StringsEnum itemName = itemSelected.GetComponent<InventoryItemBehaviour>().ItemName;
        StringsEnum objectName = objectToInteract.GetComponent<CommentaryBehaviour>().objectName;
        bool interactionFound = false;

        // Create the XPath query to find all the interaction nodes related to item selected and this object
        string xPath = string.Format("item[@name='{0}']/interaction[@name='{1}']", itemName.ToString(), objectName.ToString());

        // Select all the nodes related to the item selected and this object
        System.Xml.XmlNodeList interactionNodes = xmlObjectInteractions.DocumentElement.SelectNodes(xPath);

        // Store a copy of the current status of EventStatusList so to be used by ALL the interaction nodes
        // In this way, the interaction nodes behave with an AND operator
        bool[] eventStatusListCopy = (bool[])EventManager.EventStatusList.Clone();
        
        // Loop on interaction nodes
        foreach ( System.Xml.XmlNode interactionNode in interactionNodes ) {
            // Checks first whether this node is inactive or disabled by looking for specific events
            System.Xml.XmlAttribute activeIf = interactionNode.Attributes["activeif"];
            bool isActive = VerifyEvents(activeIf, true);
            
            System.Xml.XmlAttribute disabledIf = interactionNode.Attributes["disabledif"];
            bool isDisabled = VerifyEvents(disabledIf, false);

            if ( isActive && !isDisabled ) {
                // This node is OK and will be evaluated
                interactionFound = true;

                // Are there any events defined on this interaction?
                System.Xml.XmlNode actionNode = interactionNode.SelectSingleNode("setcounter");
                EvaluateSetCounterNode(actionNode);

                RoomsManager roomManager = EpisodeManager.ActiveRoom.GetComponent<RoomsManager>();
                // While a room event runs, only setcounter is applied. Sounds, dialogue, events,
                // items, saving and room changes are skipped.
                if ( !roomManager.RoomEventExecute ) { // if you aren't inside a Room-Event (and that happen only if the Room have a RoomEvent)
                    // Are there any events defined on this interaction?
                    actionNode = interactionNode.SelectSingleNode("soundfx");
                    EvaluateSoundfxNode(actionNode);

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNode minigameNode = interactionNode.SelectSingleNode("minigame");
                    EvaluateMinigameNode(minigameNode);

					// Are there any events defined on this interaction?
					System.Xml.XmlNode instantiatePrefabNode = interactionNode.SelectSingleNode("instantiateprefab");
					EvaluateInstatiatePrefabNode(instantiatePrefabNode);

					// Are there any events defined on this interaction?
					System.Xml.XmlNode startvideoNode = interactionNode.SelectSingleNode("startvideo");
					EvaluateStartVideoNode(startvideoNode);

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNode zoomImageNode = interactionNode.SelectSingleNode("zoomimage");
                    EvaluateZoomImageNode(zoomImageNode);

					// Are there any events defined on this interaction?
                    actionNode = interactionNode.SelectSingleNode("commentary");
                    EvaluateCommentaryNode(actionNode);
                    
                    // Are there any events defined on this interaction?
                    actionNode = interactionNode.SelectSingleNode("consideration");
                    EvaluateConsiderationNode(actionNode, EpisodeManager.ConsiderationsTextPrefab);
                    
                    // Are there any events defined on this interaction?
                    actionNode = interactionNode.SelectSingleNode("dialogue");
                    EvaluateDialogueNode(actionNode);
                    
                    // Are there any events defined on this interaction?
                    System.Xml.XmlNodeList eventNodes = interactionNode.SelectNodes("events/event");
                    EvaluateEventsNodeList(eventNodes, eventStatusListCopy);

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNodeList noteNodes = interactionNode.SelectNodes("notes/note");
                    EvaluateNotesNodeList(noteNodes);

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNodeList itemNodes = interactionNode.SelectNodes("items/item");
                    EvaluateItemsNodeList(itemNodes, eventStatusListCopy);

                    // Are there any events defined on this interaction?
                    actionNode = interactionNode.SelectSingleNode("savegame");
                    EvaluateSaveGameNode(actionNode);

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNodeList statisticNodes = interactionNode.SelectNodes("statistics/statistic");
                    EvaluateStatisticsNodeList(statisticNodes);

                    // Are there any events defined on this interaction?
                    System.Xml.XmlNode changeRoomNode = interactionNode.SelectSingleNode("changeroom");
                    EvaluateChangeRoomNode(changeRoomNode);

                }
                // The room event flag is cleared after every active node, so at most the first
                // active node sees it as set.
                roomManager.RoomEventExecute = false;
            }
        }
        // Assign back the ORed (inclusive OR, normal OR) results of interaction nodes evaluation to EventStatusList
        // In this way, the interaction nodes behave with an AND operator
        EventManager.EventStatusList = (bool[])eventStatusListCopy.Clone();
       
        // Calls active room method to display action buttons - in case
        EpisodeManager.ActiveRoom.SendMessage("DrawActionButtons");

        // The default node under the item is used only when no interaction node passed its
        // activeif and disabledif checks.
        if ( interactionFound == false ) {
            // If no interaction, read the default node's value
            xPath = string.Format("item[@name='{0}']/default", itemName.ToString());
            EvaluateConsiderationNode(xmlObjectInteractions.DocumentElement.SelectSingleNode(xPath), EpisodeManager.ConsiderationsTextPrefab);
        }

        // The selected inventory item is always released at the end, whether or not an interaction
        // matched.
        InventoryManager.DeselectSelectedItem();
    }
}
public class OptionsManager : BaseManager
{
    #region Instance Properties

    public static bool SoundsEnabled
    {
        get
        {
            return soundsEnabled;
        }
        set
        {
            soundsEnabled = value;
            // Each setter writes straight to PlayerPrefs, so a change is stored as soon as it is
            // made.
            PlayerPrefs.SetString(SoundsPlayerPrefString, soundsEnabled.ToString());
        }
    }

    /// <summary>
    /// Static instance properties used for Options.sounds user preference
    /// </summary>
    public static string SoundsPlayerPrefString
    {
        get
        {
            return "SOUNDS";
        }
    }

    public static bool MusicEnabled
    {
        get
        {
            return musicEnabled;
        }

        set
        {
            musicEnabled = value;
            PlayerPrefs.SetString(MusicPlayerPrefString, musicEnabled.ToString());
        }
    }

    /// <summary>
    /// Static instance properties used for Options.MusicSounds user preference
    /// </summary>
    public static string MusicPlayerPrefString
    {
        get
        {
            return "MUSIC";
        }
    }

    public static float Volume
    {
        get
        {
            return volume;
        }

        set
        {
            volume = value;
            PlayerPrefs.SetString(VolumePlayerPrefString, volume.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Static instance properties used for Options.Volume user preference
    /// </summary>
    public static string VolumePlayerPrefString
    {
        get
        {
            return "VOLUME";
        }
    }
    #endregion Instance Properties

    #region User Preferences Properties
    private static bool soundsEnabled;
    private static bool musicEnabled;
    private static float volume;
    #endregion User Preferences Properties

    #region Instance Methods

    public static string IsMusicEnabledAsString
    {
        get
        {
            return StringsManager.GetStringValue(MusicEnabled ? StringsEnum.MusicYesMessage : StringsEnum.MusicNoMessage);
        }
    }

    public static string IsSoundEnabledAsString
    {
        get
        {
            return StringsManager.GetStringValue(SoundsEnabled ? StringsEnum.SoundsYesMessage : StringsEnum.SoundsNoMessage);
        }
    }


    /// <summary>
    /// Loads the options.
    /// </summary>
    public static void LoadOptions()
    {
        // Sounds e Vocal option
        string storedSounds = PlayerPrefs.GetString(SoundsPlayerPrefString);
        // A missing key reads as an empty string. The default is then used and written back, so
        // the key exists from the first run.
        if ( !string.IsNullOrEmpty(storedSounds) ) {
            soundsEnabled = Boolean.Parse(storedSounds);
        }
        else {
            // Create the player preferences if the string is null (PlayerPrefs doesn't exist)
            soundsEnabled = true;
            PlayerPrefs.SetString(SoundsPlayerPrefString, SoundsEnabled.ToString());
        }
        // Music on property used for single channels off option
        string storedMusic = PlayerPrefs.GetString(MusicPlayerPrefString);
        if ( !string.IsNullOrEmpty(storedMusic) ) {
            musicEnabled = Boolean.Parse(storedMusic);
        }
        else {
            // Create the PlayerPrefs if the string is null (PlayerPrefs doesn't exist)
            musicEnabled = true;
            PlayerPrefs.SetString(MusicPlayerPrefString, MusicEnabled.ToString());
        }
        // The Volume property
        string storedVolume = PlayerPrefs.GetString(VolumePlayerPrefString);
        if ( !string.IsNullOrEmpty(storedVolume) ) {
            // The volume is stored as text with a point as its decimal separator; a comma stored
            // under another culture is read as a point.
            volume = Single.Parse(storedVolume.Replace(",", "."), CultureInfo.InvariantCulture);
        }
        else {
            // Create the PlayerPrefs if the string is null (PlayerPrefs doesn't exist)
            volume = 1.0f;
            PlayerPrefs.SetString(VolumePlayerPrefString, Volume.ToString());
        }

    }
    /// <summary>
    /// Toggles the music.
    /// </summary>
    public static void ToggleMusic()
    {
        // The flag is stored before the music starts or stops, so the audio manager reads the new
        // value.
        MusicEnabled = !MusicEnabled;

        // Start or stop the music
        if (MusicEnabled)
            AudioManager.StartMusic();
        else
            AudioManager.StopMusic();
    }
    /// <summary>
    /// Toggles the sounds.
    /// </summary>
    public static void ToggleSound()
    {
        SoundsEnabled = !SoundsEnabled;
    }

    #region Minigames
    /// <summary>
    /// Resets the minigames options.
    /// </summary>
    public static void ResetMinigamesOptions() {
        // Every ResourcesEnum name with a value from 60000 up to but not including 65000 is
        // deleted as a PlayerPrefs key. The first enum name in declaration order is deleted too,
        // because GetNamesFromEnums always puts it first.
        String[] minigamesPlayerPrefsNames = GetNamesFromEnums(60000,
            65000, typeof(ResourcesEnum));

        foreach ( string minigamePlayerPref in minigamesPlayerPrefsNames ) {
            PlayerPrefs.DeleteKey(minigamePlayerPref);
        }
    }
    /// <summary>
    /// Gets the names from enums.
    /// Converts the values of the enums (StringEnum, ResourcesEnum) in the string names and
    /// returns all the values included in the range between startValue and endValue
    /// </summary>
    /// <param name="startValue">The start value.</param>
    /// <param name="endValue">The end value.</param>
    /// <param name="enumType">Type of the enum.</param>
    /// <param name="otherValues">The other values.</param>
    /// <returns></returns>
    protected static string[] GetNamesFromEnums(int startValue, int endValue, Type enumType, string[] otherValues = null)
    {
        int index = 0;
        List<String> list = new List<string>();

        // First value in list is the Null value
        String[] enumArray = Enum.GetNames(enumType);
        // The first declared enum name is always the first entry, whatever its value.
        list.Add(enumArray[index]);

        // Optionally add some other string values as well
        if ( otherValues != null ) {
            list.AddRange(otherValues);
        }

        // Read values inside all enums
        foreach ( String enumString in enumArray ) {
            index = (int)Enum.Parse(enumType, enumString);
            // The range is half-open, so startValue is included and endValue is not.
            if ( (index >= startValue) && ((index < endValue)) ) {
                list.Add(enumString);
            }
        }
        return list.ToArray();
    }
    #endregion Minigames

    #endregion Instance Methods
}
