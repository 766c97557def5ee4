/*
 * Spawns, places and retires the pooled NGUI panels, screen fades and world-anchored bubbles and
 * arrows through one live instance. Static members act through singleton. Each panel follows the
 * same cycle: a Show call takes an instance from the "UI" spawn pool, parents it under the
 * fullscreen, special or assorted group and stores its handler. A Hide call then asks the handler
 * to animate out and names a completion method on this object, which returns the instance to the
 * pool and clears the field. Update drives world blur and the assorted group's visibility from
 * whether the fullscreen group has children, and starts the opening fade. Chat bubbles and arrows
 * sit in a linked list that is reprojected from world to UI space every frame.
 */
using System.Collections.Generic;
using Rewired;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Only one instance may live; a second one destroys its own GameObject in Awake.
/// </summary>
public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Name of the PoolManager pool that every UI prefab is spawned from; if Start finds no pool by
	/// this name, spawnPoolUI stays null.
	/// </summary>
	const string spawnPoolUIName = "UI";

	/// <summary>
	/// Prefab names inside the UI pool; when one does not match a pooled prefab, SpawnUIInstance
	/// logs an error and returns null.
	/// </summary>
	const string fadeToBlackUIName = "Fade To Black";
	const string fadeFromBlackUIName = "Fade From Black";
	const string fadeToZoneUIName = "Fade To Zone";
	const string fadeToLoadUIName = "Fade To Load";
	const string savingIndicatorUIName = "Saving Indicator";
	const string chatBubbleUIName  = "Chat Bubble";
	const string chatKeywordBubbleUIName = "Chat Keyword Bubble";
	const string upArrowUIName = "Up Arrow";
	const string downArrowUIName = "Down Arrow";

	/// <summary>
	/// Panel prefab names, each paired below with a handler field and a stored local position,
	/// scale and rotation.
	/// </summary>
	const string revolverReloadUIName = "Revolver Reload UI";
	const string notebookUIName = "Notebook UI";
	const string healthFlowerUIName = "Health Flower UI";
	const string gamepadBindingUIName = "Gamepad Binding UI";
	const string bitfoldUIName = "Bitfold UI";
	const string polaroidPopupUIName = "Polaroid Popup UI";
	const string watchUIName = "Watch UI";
	const string interactionUIName = "Interaction UI";
	const string confirmUIName = "Confirm UI";

	/// <summary>
	/// Distance in front of the UI camera at which world-anchored items are placed when a viewport
	/// point is turned back into UI space; also the default depth for WorldToUIPos.
	/// </summary>
	const float CameraAttachedZDepth = 200.0f;

	/// <summary>
	/// The live instance, set in Awake. Static members check it first and return false, null or -1,
	/// or do nothing, while it is unset.
	/// </summary>
	private static GUIManager singleton = null;
    /// <summary>
    /// True only once Update has run to its end; Update sets it as its last step, so it is still
    /// false during the whole first Update.
    /// </summary>
    public static bool IsFirstFrameComplete
	{
		get {
			if(singleton == null) {
				return false;
			}
			return singleton.isFirstFrameComplete;
		}
	}

	/// <summary>
	/// Set in Start, so this is null before the first Start even when an instance exists.
	/// </summary>
	public static Camera MainUICamera
	{
		get {
			if(singleton != null) {
				return singleton.mainUICamera;
			}
			return null;
		}
	}

	/// <summary>
	/// The three groups are children of the UI camera looked up in Start; these getters return null
	/// before then or without an instance.
	/// </summary>
	public static GameObject FullscreenUIGroup
	{
		get {
			if(singleton == null) {
				return null;
			}
			return singleton.fullscreenUIGroup;
		}
	}

	public static GameObject SpecialUIGroup
	{
		get {
			if(singleton == null) {
				return null;
			}
			return singleton.specialUIGroup;
		}
	}

	public static GameObject AssortedUIGroup
	{
		get {
			if(singleton == null) {
				return null;
			}
			return singleton.assortedUIGroup;
		}
	}
	public static Camera MainWorldCamera
	{
		get {
			if(singleton != null) {
				return singleton.mainWorldCamera;
			}
			return null;
		}
		// Assigning a different camera first turns blur off on the old one and clears the blurred
		// flag, so the old camera is not left blurred. Update then re-enables blur on the new
		// camera if a fullscreen panel is still open. Assigning the same camera changes nothing,
		// and without an instance the assignment is dropped.
		set {
			if(singleton != null) {
				if(singleton.mainWorldCamera != value) {
					DisableBlur();
				}
				singleton.mainWorldCamera = value;
			}
		}
	}


	private bool isFirstFrameComplete = false;

	private Camera mainUICamera;
	
	private GameObject fullscreenUIGroup;
	private GameObject specialUIGroup;
	private GameObject assortedUIGroup;
	
	private Camera mainWorldCamera;
	/// <summary>
	/// Tracks the last blur state requested; Update compares against it so the blur message is sent
	/// only when the wanted state changes, not every frame.
	/// </summary>
	private bool mainWorldCameraBlurred = false;
	
    private SpawnPool spawnPoolUI;

	/// <summary>
	/// Maps internal zone names to the text shown on the zone fade; names without an entry are
	/// shown exactly as passed in.
	/// </summary>
	Dictionary<string, string> nicerZoneNames = new Dictionary<string, string>();

	/// <summary>
	/// Handlers of the four fade screens. A non-null field is what the matching Is...Active method
	/// reports, and each Spawn... method despawns the old screen first, so at most one of each kind
	/// exists.
	/// </summary>
	private FadeScreenHandler curFadeToBlackComp = null;
	private FadeScreenHandler curFadeFromBlackComp = null;
	private FadeScreenHandler curFadeToZoneComp = null;
	private FadeScreenHandler curFadeToLoadComp = null;
	/// <summary>
	/// These transform values are static but assigned in Start, so they keep their default values
	/// until the first instance starts. All four fades share this one set.
	/// </summary>
	private static Vector3 fadeUIPos;
	private static Vector3 fadeUIScale;
	private static Quaternion fadeUIRot;

	private SavingIndicatorHandler curSavingIndicatorComp = null;
	private static Vector3 savingIndicatorUIPos;
	private static Vector3 savingIndicatorUIScale;
	private static Quaternion savingIndicatorUIRot;
	
	/// <summary>
	/// Bubbles and arrows get no stored position: SpawnCameraAttached places them by projection,
	/// and only their scale and rotation come from these fields.
	/// </summary>
	private static Vector3 chatBubbleUIScale;
	private static Quaternion chatBubbleUIRot;

	private static Vector3 upDownArrowUIScale;
	private static Quaternion upDownArrowUIRot;

	/// <summary>
	/// Each panel pairs its handler, non-null while an instance is out of the pool, with a local
	/// position, scale and rotation applied right after spawning.
	/// </summary>
	private RevolverReloadUIHandler curRevolverReloadUIComp = null;
	private static Vector3 revolverReloadUIPos;
	private static Vector3 revolverReloadUIScale;
	private static Quaternion revolverReloadUIRot;
	
	private NotebookUIHandler curNotebookUIComp = null;
	private static Vector3 notebookUIPos;
	private static Vector3 notebookUIScale;
	private static Quaternion notebookUIRot;

	private HealthFlowerUIHandler curHealthFlowerUIComp = null;
	private static Vector3 healthFlowerUIPos;
	private static Vector3 healthFlowerUIScale;
	private static Quaternion healthFlowerUIRot;

	private GamepadBindPromptUIHandler curGamepadBindingUIComp = null;
	private static Vector3 gamepadBindingUIPos;
	private static Vector3 gamepadBindingUIScale;
	private static Quaternion gamepadBindingUIRot;

	private BitfoldUIHandler curBitfoldUIComp = null;
	private static Vector3 bitfoldUIPos;
	private static Vector3 bitfoldUIScale;
	private static Quaternion bitfoldUIRot;

	/// <summary>
	/// Active clue index shown by the polaroid popup; -1 means no popup is out, and
	/// DespawnPolaroidPopupUI resets it to that.
	/// </summary>
	private int curPolaroidPopupActiveClueIndex = -1;
	private PolaroidPopupUIHandler curPolaroidPopupUIComp = null;
	private static Vector3 polaroidPopupUIPos;
	private static Vector3 polaroidPopupUIScale;
	private static Quaternion polaroidPopupUIRot;

	private WatchUIHandler curWatchUIComp = null;
	private static Vector3 watchUIPos;
	private static Vector3 watchUIScale;
	private static Quaternion watchUIRot;

	private InteractionUIHandler curInteractionUIComp = null;
	private static Vector3 interactionUIPos;
	private static Vector3 interactionUIScale;
	private static Quaternion interactionUIRot;

	private ConfirmUIHandler curConfirmUIComp = null;
	private static Vector3 confirmUIPos;
	private static Vector3 confirmUIScale;
	private static Quaternion confirmUIRot;

	/// <summary>
	/// While true, Update keeps the assorted group hidden whether or not a fullscreen panel is
	/// open, and leaves the blur state as it was.
	/// </summary>
	public bool ShouldDisableUI = false;

	/// <summary>
	/// One world-anchored UI item. attachedObj is the spawned UI instance, stuckToObj is the world
	/// object it follows, and offsetFromObj is a world-space offset added to that object's position
	/// before projecting.
	/// </summary>
	class CameraAttached
	{
		public GameObject attachedObj;
		public GameObject stuckToObj;
		public Vector3 offsetFromObj;
	};
	/// <summary>
	/// Items are kept in spawn order. A linked list lets UpdateChatBubbles and
	/// DespawnCameraAttached drop nodes while walking it, by saving Next before each step.
	/// </summary>
	LinkedList<CameraAttached> cameraAttached = new LinkedList<CameraAttached>();

	public static void EnableBlur()
	{
		if(singleton != null && singleton.mainWorldCamera != null) {
			// SendMessage reaches every component on the camera's GameObject. DontRequireReceiver
			// means a camera with no EnableBlur method is not an error, yet the flag below is
			// still set, so Update does not keep retrying.
			singleton.mainWorldCamera.gameObject.SendMessage("EnableBlur", true, SendMessageOptions.DontRequireReceiver);
			singleton.mainWorldCameraBlurred = true;
		}
	}
	public static void DisableBlur()
	{
		if(singleton != null && singleton.mainWorldCamera != null) {
			// Sends the same message with false and clears the flag, so Update's comparison sees
			// blur as off.
			singleton.mainWorldCamera.gameObject.SendMessage("EnableBlur", false, SendMessageOptions.DontRequireReceiver);
			singleton.mainWorldCameraBlurred = false;
		}
	}

    public static SpawnPool SpawnPoolUI
    {
        get
        {
            if (singleton == null)
            {
                return null;
            }
            return singleton.spawnPoolUI;
        }
    }

    public static bool IsUIDisabled()
    {
		if(singleton == null) {
			return false;
		}
		return singleton.ShouldDisableUI;
	}
	/// <summary>
	/// Dropped without an instance, so a value set before Awake is lost.
	/// </summary>
	public static void SetDisableUI(bool newVal)
    {
		if(singleton == null) {
			return;
		}
        singleton.ShouldDisableUI = newVal;	
    }

	/// <summary>
	/// Keeps the first instance as singleton. A later one logs, destroys its whole GameObject
	/// (taking any other components on it too) and returns before touching the name map.
	/// </summary>
	void Awake()
    {
		if(singleton != null && singleton != this) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(gameObject);
			return;
		}
		singleton = this;

		// This is a mess, but should be temporary
		nicerZoneNames["Hi-Table - Factory Entrance"] = "Hi-Table Gum";
		nicerZoneNames["Hi-Table - Gum Factory"] = "Factory Floor";
		nicerZoneNames["Hi-Table - Processing Plant"] = "Processing Plant";
		nicerZoneNames["Hi-Table - Smoke Stacks"] = "Smoke Stacks";
		nicerZoneNames["Hi-Table - Weapon Testing Chambers"] = "Weapon Testing Chambers";
		nicerZoneNames["City Streets - North Tin Roof"] = "North Tin Roof";
		nicerZoneNames["City Streets - South Tin Roof"] = "South Tin Roof";
		nicerZoneNames["City Streets Interiors - Depot"] = "The Depot";
		nicerZoneNames["City Streets Interiors - Campaign Offices"] = "Campaign Offices";
		nicerZoneNames["City Streets Interiors - High Life"] = "High Life Apartments";
		nicerZoneNames["City Streets Interiors - Ossified Egg Lobby"] = "The Ossified Egg";
		nicerZoneNames["City Streets Interiors - Slice Of Pi Back Room"] = "Stock Room";
		nicerZoneNames["City Streets Interiors - Slice of Pi Bathroom"] = "Public Bathroom";
		nicerZoneNames["City Streets Interiors - The Clinic"] = "The Clinic";
		nicerZoneNames["Ossified Egg - Button's Inner Sanctum"] = "The Inner Sanctum";
		nicerZoneNames["Ossified Egg - Penthouse"] = "The Penthouse";
		nicerZoneNames["Dump - Entrance"] = "The Dump";
		nicerZoneNames["Dump - Old World"] = "Old World";
		nicerZoneNames["Dump - The Chimney"] = "The Chimney";
		nicerZoneNames["Dump - The Works"] = "The Works";
		nicerZoneNames["Dump - Remington"] = "Remington";
		nicerZoneNames["Remington - Apartments"] = "Remington Apartments";
		nicerZoneNames["Remington - Bar"] = "Remington Bar";
		nicerZoneNames["Remington - City Council"] = "Remington City Council";
		// The title screen maps to a single space, so its fade shows no visible zone name.
		nicerZoneNames["Title Screen"] = " ";
    }


	// Use this for initialization
	void Start()
    {
		// Finds the NGUI camera by the layer named "NGUI". The three lookups below expect direct
		// children named Fullscreen, Special and Assorted under it.
		mainUICamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("NGUI"));
		if(mainUICamera == null) {
			DebugConsole.LogError("Error - GUIManager: NGUI camera doesn't appear to exist. Results will be inconsistent.");
		}
		fullscreenUIGroup 	= mainUICamera.transform.Find("Fullscreen").gameObject;
		specialUIGroup 		= mainUICamera.transform.Find("Special").gameObject;
		assortedUIGroup 	= mainUICamera.transform.Find("Assorted").gameObject;

        // TryGetValue leaves spawnPoolUI null when no pool is named "UI".
        PoolManager.Pools.TryGetValue(spawnPoolUIName, out spawnPoolUI);


		// Local transforms under each panel's parent group. Every panel here uses unit scale, and
		// the watch and interaction panels share the same position.
		revolverReloadUIPos 	= new Vector3(-96.0f, -454.0f, 470.0f);
		revolverReloadUIScale 	= new Vector3(1.0f, 1.0f, 1.0f);
		revolverReloadUIRot 	= Quaternion.Euler(8.0f, 360.0f, 330.0f);
		
		notebookUIPos 		= Vector3.zero;
		notebookUIScale 	= Vector3.one;
		notebookUIRot 		= Quaternion.identity;

		gamepadBindingUIPos 	= new Vector3(0.0f, 230.0f, 0.0f);
		gamepadBindingUIScale 	= new Vector3(1.0f, 1.0f, 1.0f);
		gamepadBindingUIRot 	= Quaternion.identity;

		healthFlowerUIPos 		= new Vector3(-240.0f, 146.0f, 370.0f);
		healthFlowerUIScale 	= new Vector3(1.0f, 1.0f, 1.0f);
		healthFlowerUIRot 		= Quaternion.identity;

		bitfoldUIPos 		= new Vector3(300.0f, 188.0f, 370.0f);
		bitfoldUIScale 		= new Vector3(1.0f, 1.0f, 1.0f);
		bitfoldUIRot 		= Quaternion.identity;
			
		polaroidPopupUIPos 		= new Vector3(0.0f, 196.0f, 340.0f);
		polaroidPopupUIScale 	= new Vector3(1.0f, 1.0f, 1.0f);
		polaroidPopupUIRot 		= Quaternion.identity;

		watchUIPos 		= new Vector3(235.0f, 166.0f, 370.0f);
		watchUIScale 	= new Vector3(1.0f, 1.0f, 1.0f);
		watchUIRot 		= Quaternion.identity;

		interactionUIPos 		= new Vector3(235.0f, 166.0f, 370.0f);
		interactionUIScale 		= new Vector3(1.0f, 1.0f, 1.0f);
		interactionUIRot 		= Quaternion.identity;

		confirmUIPos 		= new Vector3(0.0f, 140.0f, 0.0f);
		confirmUIScale 		= new Vector3(1.0f, 1.0f, 1.0f);
		confirmUIRot 		= Quaternion.identity;

		fadeUIPos 		= new Vector3(0.0f, 0.0f, 73.0f);
		fadeUIScale 	= Vector3.one;
		fadeUIRot 		= Quaternion.identity;

		savingIndicatorUIPos 	= new Vector3(0.0f, 0.0f, 73.0f);
		savingIndicatorUIScale 	= Vector3.one;
		savingIndicatorUIRot 	= Quaternion.identity;

		// Bubbles and arrows spawn at zero scale; nothing in this class enlarges them later.
		chatBubbleUIScale 		= Vector3.zero;
		chatBubbleUIRot 		= Quaternion.identity;

		upDownArrowUIScale 		= Vector3.zero;
		upDownArrowUIRot 		= Quaternion.identity;

		// The fade-from-black screen is only spawned here. Update shows it once the first frame is
		// done.
		SpawnFadeFromBlack();
	}
	// Update is called once per frame
	void Update()
    {
		// Must be done after the first frame to allow the UI layout system to initialize itself first
		if(IsFadeFromBlackActive() && !curFadeFromBlackComp.HasBeenShown && isFirstFrameComplete) {
			// ShowUI names FadeFromBlack_Complete on this object as its completion, which despawns
			// the screen. HasBeenShown stops a second ShowUI on later frames while the fade is
			// still running. Because isFirstFrameComplete is set at the end of Update, this runs
			// at the earliest on the second Update.
			curFadeFromBlackComp.ShowUI(gameObject, "FadeFromBlack_Complete");
		}

		// There are three cases. When UI is disabled, only the assorted group is hidden. When a
		// fullscreen panel is open, the group is hidden and blur turned on. Otherwise the group is
		// shown again and blur turned off. The activeInHierarchy checks avoid calling SetActive
		// every frame.
		if(ShouldDisableUI) {
			if(assortedUIGroup.activeInHierarchy) {
				assortedUIGroup.SetActive(false);
			}
		} else {
			// Fullscreen means any child under the fullscreen group, such as the notebook or the
			// revolver reload panel.
			if(IsFullscreenUIActive()) {
				if(assortedUIGroup.activeInHierarchy) {
					assortedUIGroup.SetActive(false);
				}
				// Doesn't blur if the scene doesn't have some specific stuff it seems
				if(!mainWorldCameraBlurred) {
					EnableBlur();
				}
			} else {
				if(!assortedUIGroup.activeInHierarchy) {
					assortedUIGroup.SetActive(true);
				}
				if(mainWorldCameraBlurred) {
					DisableBlur();
				}
			}
		}

		// Runs after the group toggling, so bubbles keep being repositioned even while the
		// assorted group is hidden.
		UpdateChatBubbles();

		// Set last so the fade check above sees false for the whole first Update.
		isFirstFrameComplete = true;
	}

    /// <summary>
    /// Takes an instance from the UI pool and parents it. isFullscreenUI wins over isSpecialUI, and
    /// with both false the instance goes to the assorted group, which Update hides while a
    /// fullscreen panel is open. A null return means the pool had no such prefab; callers then
    /// leave their handler field unchanged.
    /// </summary>
    private Transform SpawnUIInstance(string prefabName, bool isFullscreenUI, bool isSpecialUI = false)
    {
        Transform retVal = spawnPoolUI.Spawn(prefabName);
		if(retVal == null) {
			DebugConsole.LogError("Error - NGUI::SpawnUIInstance - prefabName '" + prefabName + "' does not appear to exist in the spawn pool.");
			return null;
		}
		if(isFullscreenUI) {
			retVal.parent = fullscreenUIGroup.transform;
		} else if(isSpecialUI) {
			retVal.parent = specialUIGroup.transform;
		} else {
			retVal.parent = assortedUIGroup.transform;
		}
		return retVal;
    }

	/// <summary>
	/// Returns the instance to the pool and then moves it under the pool's transform, so it no
	/// longer sits in the group it was spawned under. This matters because IsFullscreenUIActive
	/// counts the fullscreen group's children. Does nothing if the pool was never found.
	/// </summary>
	private void DespawnUIInstance(Transform prefabInstance)
	{
		if(spawnPoolUI == null) {
			return;
		}
        spawnPoolUI.Despawn(prefabInstance);
        prefabInstance.parent = spawnPoolUI.transform;
    }

	/// <summary>
	/// Counts children rather than reading handler fields, so any object under the fullscreen group
	/// counts, whatever spawned it.
	/// </summary>
	public static bool IsFullscreenUIActive()
	{
		if(singleton == null) {
			return false;
		}
		if(singleton.fullscreenUIGroup.transform.childCount > 0) {
			return true;
		}
		return false;
	}

	public static bool IsRevolverReloadUIActive()
	{
		if(singleton == null) {
			return false;
		}
		if(singleton.curRevolverReloadUIComp != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ignored while any fullscreen panel is up, and the reload panel is itself fullscreen, so a
	/// second call while it is open does nothing. The revolver is handed to the new handler during
	/// spawn, before ShowUI runs.
	/// </summary>
	public static void ShowRevolverReloadUI(RevolverTool newRevolver)
	{
		if(singleton == null) {
			return;
		}
		if(newRevolver == null) {
			return;
		}

		if(IsFullscreenUIActive()) {
			return;
		}

		singleton.SpawnRevolverReloadUI(newRevolver);
		singleton.curRevolverReloadUIComp.ShowUI();
	}

	/// <summary>
	/// Only starts the hide animation. The panel still counts as active and fullscreen until the
	/// handler calls HideRevolverReloadUIComplete by name, so that method's name must match this
	/// string.
	/// </summary>
	public static void HideRevolverReloadUI()
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.HideUI(singleton.gameObject, "HideRevolverReloadUIComplete");
	}

	/// <summary>
	/// Calls HideFinished on the handler while it still exists, then returns the instance to the
	/// pool and clears the field.
	/// </summary>
	public void HideRevolverReloadUIComplete()
	{
		if(singleton == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.HideFinished();
		singleton.DespawnRevolverReloadUI();
	}

    /// <summary>
    /// Parented under the fullscreen group, which is what makes Update blur the world and hide the
    /// assorted group while reloading.
    /// </summary>
    private void SpawnRevolverReloadUI(RevolverTool newRevolver)
	{
        Transform uiTransform = SpawnUIInstance(revolverReloadUIName, true);   // IsFullscreen = true
        if(uiTransform == null) {
            return;
		}
		uiTransform.localScale		= revolverReloadUIScale;
		uiTransform.localPosition	= revolverReloadUIPos;
		uiTransform.localRotation	= revolverReloadUIRot;
		curRevolverReloadUIComp = uiTransform.gameObject.GetComponent<RevolverReloadUIHandler>();
		
		SetRevolverBeingReloaded(newRevolver);
	}

	/// <summary>
	/// A repeated call finds the field null and returns.
	/// </summary>
	private void DespawnRevolverReloadUI()
	{
		if(!IsRevolverReloadUIActive()) {
			return;
		}
		DespawnUIInstance(curRevolverReloadUIComp.transform);
		curRevolverReloadUIComp = null;
	}

	public static bool IsNotebookUIActive()
	{
		if(singleton == null) {
			return false;
		}
		if(singleton.curNotebookUIComp != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// An open notebook only switches page, with no fullscreen check. A closed one opens only when
	/// no other fullscreen panel is up, otherwise the request is dropped.
	/// </summary>
	public static void ShowNotebookOptionsUI()
	{
		if(singleton == null) {
			return;
		}

		// If the notebook is open, jump to the correct page
		if(IsNotebookUIActive()) {
			singleton.curNotebookUIComp.SwitchToOptionsPage();
		} else {
			if(IsFullscreenUIActive()) {
				return;
			}

			singleton.SpawnNotebookUI();
			singleton.curNotebookUIComp.ShowOptionsUI();
		}
	}

	/// <summary>
	/// Same flow as ShowNotebookOptionsUI, ending on the save-slot page.
	/// </summary>
	public static void ShowNotebookSaveSlotsUI()
	{
		if(singleton == null) {
			return;
		}

		// If the notebook is open, jump to the correct page
		if(IsNotebookUIActive()) {
			singleton.curNotebookUIComp.SwitchToSaveSlotsPage();
		} else {
			if(IsFullscreenUIActive()) {
				return;
			}

			singleton.SpawnNotebookUI();
			singleton.curNotebookUIComp.ShowSaveSlotsUI();
		}
	}

	/// <summary>
	/// When the notebook is already open, clueQuestionTarget is not passed on; only a newly opened
	/// notebook receives it.
	/// </summary>
	public static void ShowNotebookCluesUI(GameObject clueQuestionTarget)
	{
		if(singleton == null) {
			return;
		}

		// If the notebook is open, jump to the correct page
		if(IsNotebookUIActive()) {
			singleton.curNotebookUIComp.SwitchToCluesPage();
		} else {
			if(IsFullscreenUIActive()) {
				return;
			}

			// -1 means no clue is preselected. When the polaroid popup is up, its clue is read
			// before HidePolaroidPopupUI starts the hide. For example, a popup showing active clue
			// 3 opens the notebook on clue 3.
			int selectedClue = -1;
			// We came from the polaroid popup
			if(IsPolaroidPopupUIActive())
			{
				selectedClue = GetPolaroidPopupUIActiveClueIndex();
				HidePolaroidPopupUI();
			}

			singleton.SpawnNotebookUI();
			// Passes null as the target of the ShowFinished message, along with the preselected
			// clue.
			singleton.curNotebookUIComp.ShowCluesUI(clueQuestionTarget, null, "ShowFinished", selectedClue);
		}
	}

	/// <summary>
	/// Page turns are dropped while the notebook is closed.
	/// </summary>
	public static void NextNotebookPage()
	{
		if(singleton == null) {
			return;
		}

		if(IsNotebookUIActive()) {
			singleton.curNotebookUIComp.NextPage();
		}
	}

	public static void PrevNotebookPage()
	{
		if(singleton == null) {
			return;
		}

		if(IsNotebookUIActive()) {
			singleton.curNotebookUIComp.PrevPage();
		}
	}

	/// <summary>
	/// The handler later calls HideNotebookUIComplete by name; until then the notebook still counts
	/// as a fullscreen panel and the world stays blurred.
	/// </summary>
	public static void HideNotebookUI()
	{
		if(singleton == null) {
			return;
		}
		singleton.curNotebookUIComp.HideUI(singleton.gameObject, "HideNotebookUIComplete");
	}
	public void HideNotebookUIComplete()
	{
		if(singleton == null) {
			return;
		}
		singleton.DespawnNotebookUI();
	}

	/// <summary>
	/// Parented under the fullscreen group, so opening it blurs the world on the next Update.
	/// </summary>
	private void SpawnNotebookUI()
	{
        Transform uiTransform = SpawnUIInstance(notebookUIName, true);   // IsFullscreenUI = true
        if(uiTransform == null) {
            return;
		}
		uiTransform.localScale		= notebookUIScale;
		uiTransform.localPosition	= notebookUIPos;
		uiTransform.localRotation	= notebookUIRot;
		curNotebookUIComp = uiTransform.gameObject.GetComponent<NotebookUIHandler>();
	}
	private void DespawnNotebookUI()
	{
		if(!IsNotebookUIActive()) {
			return;
		}
		DespawnUIInstance(curNotebookUIComp.transform);
		curNotebookUIComp = null;
	}

	
	public static bool IsGamepadBindingUIActive()
	{
		if(singleton == null) {
			return false;
		}
		if(singleton.curGamepadBindingUIComp != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Not blocked by fullscreen panels, unlike the notebook: it lives in the special group, which
	/// Update never hides.
	/// </summary>
	public static void ShowGamepadBindingUI()
	{
		if(singleton == null) {
			return;
		}
		singleton.SpawnGamepadBindingUI();
		singleton.curGamepadBindingUIComp.ShowUI();
	}

	public static void HideGamepadBindingUI()
	{
		if(singleton == null) {
			return;
		}
		// Completion comes back through HideGamepadBindingUIComplete, named by string.
		singleton.curGamepadBindingUIComp.HideUI(singleton.gameObject, "HideGamepadBindingUIComplete");
	}
	public void HideGamepadBindingUIComplete()
	{
		if(singleton == null) {
			return;
		}
		singleton.DespawnGamepadBindingUI();
	}

	private void SpawnGamepadBindingUI()
	{
        Transform uiTransform = SpawnUIInstance(gamepadBindingUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if(uiTransform == null) {
            return;
		}
		uiTransform.localScale		= gamepadBindingUIScale;
		uiTransform.localPosition	= gamepadBindingUIPos;
		uiTransform.localRotation	= gamepadBindingUIRot;
		curGamepadBindingUIComp = uiTransform.gameObject.GetComponent<GamepadBindPromptUIHandler>();
	}
	private void DespawnGamepadBindingUI()
	{
		if(!IsGamepadBindingUIActive()) {
			return;
		}
		DespawnUIInstance(curGamepadBindingUIComp.transform);
		curGamepadBindingUIComp = null;
	}


    public static bool IsHealthFlowerUIActive()
    {
        if (singleton == null)
        {
            return false;
        }
        if (singleton.curHealthFlowerUIComp != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shown without a fullscreen check; while a fullscreen panel is open it sits in the hidden
    /// assorted group instead.
    /// </summary>
    public static void ShowHealthFlowerUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.SpawnHealthFlowerUI();
        singleton.curHealthFlowerUIComp.ShowUI();
    }

    public static void HideHealthFlowerUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.curHealthFlowerUIComp.HideUI(singleton.gameObject, "HideHealthFlowerUIComplete");
    }

    public void HideHealthFlowerUIComplete()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.DespawnHealthFlowerUI();
    }

    /// <summary>
    /// Assorted group, so it disappears whenever UI is disabled or a fullscreen panel is open.
    /// </summary>
    private void SpawnHealthFlowerUI()
    {
        Transform uiTransform = SpawnUIInstance(healthFlowerUIName, false);   // IsFullscreenUI = false
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale = healthFlowerUIScale;
        uiTransform.localPosition = healthFlowerUIPos;
        uiTransform.localRotation = healthFlowerUIRot;
        curHealthFlowerUIComp = uiTransform.gameObject.GetComponent<HealthFlowerUIHandler>();
    }

    private void DespawnHealthFlowerUI()
    {
        if (!IsHealthFlowerUIActive())
        {
            return;
        }
        DespawnUIInstance(curHealthFlowerUIComp.transform);
        curHealthFlowerUIComp = null;
    }


    public static bool IsBitfoldUIActive()
    {
        if (singleton == null)
        {
            return false;
        }
        if (singleton.curBitfoldUIComp != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// UpdateDisplay runs right after ShowUI so the panel starts with current values; later changes
    /// reach it through UpdateBitfoldUI.
    /// </summary>
    public static void ShowBitfoldUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.SpawnBitfoldUI();
        singleton.curBitfoldUIComp.ShowUI();
		UpdateBitfoldUI();
    }

	/// <summary>
	/// Does nothing when no bitfold panel is out, so callers can refresh without checking first.
	/// </summary>
	public static void UpdateBitfoldUI()
	{
        if (singleton == null || singleton.curBitfoldUIComp == null)
        {
            return;
        }
        singleton.curBitfoldUIComp.UpdateDisplay();
	}

    public static void HideBitfoldUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.curBitfoldUIComp.HideUI(singleton.gameObject, "HideBitfoldUIComplete");
    }

    public void HideBitfoldUIComplete()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.DespawnBitfoldUI();
    }

    private void SpawnBitfoldUI()
    {
        Transform uiTransform = SpawnUIInstance(bitfoldUIName, false);   // IsFullscreenUI = false
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale = bitfoldUIScale;
        uiTransform.localPosition = bitfoldUIPos;
        uiTransform.localRotation = bitfoldUIRot;
        curBitfoldUIComp = uiTransform.gameObject.GetComponent<BitfoldUIHandler>();
    }

    private void DespawnBitfoldUI()
    {
        if (!IsBitfoldUIActive())
        {
            return;
        }
        DespawnUIInstance(curBitfoldUIComp.transform);
        curBitfoldUIComp = null;
    }


    public static bool IsPolaroidPopupUIActive()
    {
        if (singleton == null)
        {
            return false;
        }
        if (singleton.curPolaroidPopupUIComp != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An index with no active clue leaves any current popup untouched. An existing popup is
    /// despawned at once, skipping its hide animation, and replaced by a new one.
    /// </summary>
    public static void ShowPolaroidPopupUI(int activeClueIndex)
    {
        if (singleton == null)
        {
            return;
        }

		ClueManager.ClueState clueState = ClueManager.GetActiveClue(activeClueIndex);
		if(clueState == null) {
			return;
		}

		if(IsPolaroidPopupUIActive()) {
			singleton.DespawnPolaroidPopupUI();
		}
        singleton.SpawnPolaroidPopupUI();
        singleton.curPolaroidPopupUIComp.ShowUI();
        singleton.curPolaroidPopupUIComp.SetPolaroidDetails(clueState.clueName, clueState.shortDesc, clueState.imageName);


		// Stored after the popup is set up; DespawnPolaroidPopupUI resets it to -1.
		singleton.curPolaroidPopupActiveClueIndex = activeClueIndex;
    }

	/// <summary>
	/// Returns -1 whenever no popup is out, whatever the field holds.
	/// </summary>
	public static int GetPolaroidPopupUIActiveClueIndex()
	{
        if (singleton == null)
        {
            return -1;
        }
		if(IsPolaroidPopupUIActive()) {
			return singleton.curPolaroidPopupActiveClueIndex;
		} else {
			return -1;
		}
	}

    public static void HidePolaroidPopupUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.curPolaroidPopupUIComp.HideUI(singleton.gameObject, "HidePolaroidPopupUI_Complete");
    }

    /// <summary>
    /// Named by string in HidePolaroidPopupUI; despawning also resets the stored clue index.
    /// </summary>
    public void HidePolaroidPopupUI_Complete()
    {
        singleton.DespawnPolaroidPopupUI();
    }

    private void SpawnPolaroidPopupUI()
    {
        Transform uiTransform = SpawnUIInstance(polaroidPopupUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale = polaroidPopupUIScale;
        uiTransform.localPosition = polaroidPopupUIPos;
        uiTransform.localRotation = polaroidPopupUIRot;
        curPolaroidPopupUIComp = uiTransform.gameObject.GetComponent<PolaroidPopupUIHandler>();
    }

    private void DespawnPolaroidPopupUI()
    {
        if (!IsPolaroidPopupUIActive())
        {
            return;
        }
        DespawnUIInstance(curPolaroidPopupUIComp.transform);
        curPolaroidPopupUIComp = null;
		curPolaroidPopupActiveClueIndex = -1;
    }


    public static bool IsWatchUIActive()
    {
        if (singleton == null)
        {
            return false;
        }
        if (singleton.curWatchUIComp != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The target soul is handed to the handler before ShowUI is called.
    /// </summary>
    public static void ShowWatchUI(Soul targetSoul)
    {
        if (singleton == null)
        {
            return;
        }
        singleton.SpawnWatchUI();
        singleton.curWatchUIComp.SetTargetSoul(targetSoul);
        singleton.curWatchUIComp.ShowUI();
    }

    public static void HideWatchUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.curWatchUIComp.HideUI(singleton.gameObject, "HideWatchUIComplete");
    }

    public void HideWatchUIComplete()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.DespawnWatchUI();
    }

    private void SpawnWatchUI()
    {
        Transform uiTransform = SpawnUIInstance(watchUIName, false, false);   // IsFullscreen = false, isSpecial = false
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale = watchUIScale;
        uiTransform.localPosition = watchUIPos;
        uiTransform.localRotation = watchUIRot;
        curWatchUIComp = uiTransform.gameObject.GetComponent<WatchUIHandler>();
    }

    private void DespawnWatchUI()
    {
        if (!IsWatchUIActive())
        {
            return;
        }
        DespawnUIInstance(curWatchUIComp.transform);
        curWatchUIComp = null;
    }


    public static bool IsInteractionUIActive()
    {
        if (singleton == null)
        {
            return false;
        }
        if (singleton.curInteractionUIComp != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Private: callers reach the prompt through SetCurInteraction, which spawns it on demand.
    /// </summary>
    private static void ShowInteractionUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.SpawnInteractionUI();
        singleton.curInteractionUIComp.ShowUI();
    }

	/// <summary>
	/// Flags are checked in the order confirm, reload, shoot, and only the first true one counts;
	/// with none set, it asks about the plain interact prompt. For example, isReload and isShoot
	/// both true reports only DisplayingReload.
	/// </summary>
	public static bool IsCurInteraction(bool isConfirm = false, bool isReload = false, bool isShoot = false)
	{
		if(singleton == null || singleton.curInteractionUIComp == null) { 
			return false;
		}

		if(isConfirm) {
			if(singleton.curInteractionUIComp.DisplayingConfirm) {
				return true;
			}
		} else if(isReload) {
			if(singleton.curInteractionUIComp.DisplayingReload) {
				return true;
			}
		} else if(isShoot) {
			if(singleton.curInteractionUIComp.DisplayingShoot) {
				return true;
			}
		} else {
			if(singleton.curInteractionUIComp.DisplayingInteract) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With button prompts off, the prompt is despawned at once, without a hide animation. While a
	/// prompt is up, a reload or shoot request is refused if an interact or confirm prompt shows,
	/// and any request other than confirm or reload is refused while confirm shows; confirm is
	/// never refused. For example, with confirm showing, a plain interact call returns with nothing
	/// changed.
	/// </summary>
	public static void SetCurInteraction(string newInteraction, bool isConfirm = false, bool isReload = false, bool isShoot = false)
    {
		if(singleton == null) {
			return;
		}

		// No button prompts means no interaction UI
		if(!InputManager.ButtonPromptsEnabled) { 
			singleton.DespawnInteractionUI();	
			return;	
		}

		if(singleton.curInteractionUIComp != null) {
			// Interact and confirm cannot mix
			if(isReload || isShoot) {
				if(singleton.curInteractionUIComp.DisplayingInteract || singleton.curInteractionUIComp.DisplayingConfirm) {
					return;
				}
			}
			// hack - kust don't allow interaction prompts to override confirm
			if(!isConfirm && !isReload) {
				if(singleton.curInteractionUIComp.DisplayingConfirm) {
					return;
				}
			}
		}

        // Spawns the prompt on demand. All four prompt kinds share this one instance and are set
        // on it below.
        if (!IsInteractionUIActive())
        {
            ShowInteractionUI();
        }

		if(isConfirm) {
			singleton.curInteractionUIComp.SetConfirmPrompt(newInteraction);
		} else if(isReload) {
			singleton.curInteractionUIComp.SetReloadPrompt(newInteraction);
		} else if(isShoot) {
			singleton.curInteractionUIComp.SetShootPrompt(newInteraction);
		} else {
			singleton.curInteractionUIComp.SetInteractPrompt(newInteraction);
		}
    }

    /// <summary>
    /// This one checks the handler too, so it can be called when no prompt is out.
    /// </summary>
    public static void HideInteractionUI()
    {
        if (singleton == null)
        {
            return;
        }
		if(singleton.curInteractionUIComp == null) {
			return;
		}
        singleton.curInteractionUIComp.HideUI(singleton.gameObject, "HideInteractionUIComplete");
    }

    public void HideInteractionUIComplete()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.DespawnInteractionUI();
    }

    private void SpawnInteractionUI()
    {
        Transform uiTransform = SpawnUIInstance(interactionUIName, false, false);   // IsFullscreen = false, isSpecial = false
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale = interactionUIScale;
        uiTransform.localPosition = interactionUIPos;
        uiTransform.localRotation = interactionUIRot;
        curInteractionUIComp = uiTransform.gameObject.GetComponent<InteractionUIHandler>();
    }

    private void DespawnInteractionUI()
    {
        if (!IsInteractionUIActive())
        {
            return;
        }
        DespawnUIInstance(curInteractionUIComp.transform);
        curInteractionUIComp = null;
    }

    public static bool IsConfirmUIActive()
    {
        if (singleton == null)
        {
            return false;
        }
        if (singleton.curConfirmUIComp != null)
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// cancelMessage may be null. The confirm event is set after ShowUI has run.
	/// </summary>
	public static void ShowConfirmUI(GameObject confirmTarget, string confirmMessage, string confirmDesc, string cancelMessage = null)
    {
        if (singleton == null)
        {
            return;
        }
        singleton.SpawnConfirmUI();
        singleton.curConfirmUIComp.ShowUI();
        singleton.curConfirmUIComp.SetConfirmEvent(confirmTarget, confirmMessage, confirmDesc, cancelMessage);
    }

    public static void HideConfirmUI()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.curConfirmUIComp.HideUI(singleton.gameObject, "HideConfirmUIComplete");
    }

    /// <summary>
    /// HideFinished runs on the handler before the instance goes back to the pool.
    /// </summary>
    public void HideConfirmUIComplete()
    {
        if (singleton == null)
        {
            return;
        }
        singleton.curConfirmUIComp.HideFinished();
        singleton.DespawnConfirmUI();
    }

    private void SpawnConfirmUI()
    {
        Transform uiTransform = SpawnUIInstance(confirmUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale = confirmUIScale;
        uiTransform.localPosition = confirmUIPos;
        uiTransform.localRotation = confirmUIRot;
        curConfirmUIComp = uiTransform.gameObject.GetComponent<ConfirmUIHandler>();
    }

    private void DespawnConfirmUI()
    {
        if (!IsConfirmUIActive())
        {
            return;
        }
        DespawnUIInstance(curConfirmUIComp.transform);
        curConfirmUIComp = null;
    }

	/// <summary>
	/// Any running fade to black is returned to the pool first. postFadeTarget and postFadeMessage
	/// go straight to the handler's ShowUI, and the screen stays until DespawnFadeToBlack is
	/// called.
	/// </summary>
	public static void SpawnFadeToBlack(GameObject postFadeTarget = null, string postFadeMessage = "")
	{
        if (singleton == null)
        {
            return;
        }
		DespawnFadeToBlack();
        Transform uiTransform = singleton.SpawnUIInstance(fadeToBlackUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale		= fadeUIScale;
        uiTransform.localPosition	= fadeUIPos;
        uiTransform.localRotation	= fadeUIRot;
		// Have to do this step before SendMessage can be used
		singleton.curFadeToBlackComp = uiTransform.gameObject.GetComponent<FadeScreenHandler>();
		// Fade it in, leave it up afterwards, and trigger the post fade message
		singleton.curFadeToBlackComp.ShowUI(postFadeTarget, postFadeMessage);
		// Text is cleared after ShowUI, so this fade carries no labels.
		singleton.curFadeToBlackComp.ClearText();
	}

	public static void DespawnFadeToBlack()
	{
		if(singleton == null) {
			return;
		}
		if(!IsFadeToBlackActive()) {
			return;
		}
		singleton.DespawnUIInstance(singleton.curFadeToBlackComp.transform);
		singleton.curFadeToBlackComp = null;
	}

	public static bool IsFadeToBlackActive()
	{
		if(singleton == null) {
			return false;
		}	
		if(singleton.curFadeToBlackComp != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only spawns the screen and clears its text. Update calls ShowUI once the first frame is done
	/// and HasBeenShown is false, so a fade spawned later in play is also shown on the next Update.
	/// </summary>
	public static void SpawnFadeFromBlack()
	{
		if(singleton == null) {
			return;
		}
		// Can't have more than one
		DespawnFadeFromBlack();
        Transform uiTransform = singleton.SpawnUIInstance(fadeFromBlackUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale		= fadeUIScale;
        uiTransform.localPosition	= fadeUIPos;
        uiTransform.localRotation	= fadeUIRot;
		// Have to do this step before SendMessage can be used
		singleton.curFadeFromBlackComp = uiTransform.gameObject.GetComponent<FadeScreenHandler>();
		singleton.curFadeFromBlackComp.ClearText();
	}
    /// <summary>
    /// Named in Update's ShowUI call; returns the screen to the pool when the fade ends.
    /// </summary>
    public void FadeFromBlack_Complete()
    {
        DespawnFadeFromBlack();
    }

	public static void DespawnFadeFromBlack()
	{
		if(singleton == null) {
			return;
		}
		if(!IsFadeFromBlackActive()) {
			return;
		}
		singleton.DespawnUIInstance(singleton.curFadeFromBlackComp.transform);
		singleton.curFadeFromBlackComp = null;
	}

	public static bool IsFadeFromBlackActive()
	{
		if(singleton == null) {
			return false;
		}	
		if(singleton.curFadeFromBlackComp != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The zone name goes to ShowUI, then the two text slots are filled: slot 0 with the display
	/// name and slot 1 with ConstantsManager's delay string.
	/// </summary>
	public static void SpawnFadeToZone(string newZoneName, string posInNewZone = null)
	{
		if(singleton == null) {
			return;
		}
		DespawnFadeToZone();
        Transform uiTransform = singleton.SpawnUIInstance(fadeToZoneUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if (uiTransform == null)
        {
            return;
        }
		// Saved under a global persistence key before the fade starts; a null or empty value
		// leaves the previously stored position in place.
		if(!string.IsNullOrEmpty(posInNewZone)) {
			PersistenceManager.SetGlobalString("ZoneLoadPlayerStartPositionName", posInNewZone);
		}
        uiTransform.localScale		= fadeUIScale;
        uiTransform.localPosition	= fadeUIPos;
        uiTransform.localRotation	= fadeUIRot;
		// Have to do this step before SendMessage can be used
		singleton.curFadeToZoneComp = uiTransform.gameObject.GetComponent<FadeScreenHandler>();
		// Fade it in, leave it up afterwards, and trigger the post fade message
		singleton.curFadeToZoneComp.ShowUI(newZoneName);
		// Clear out the text
		singleton.curFadeToZoneComp.ClearText();
		// If there is an entry in nicerZoneNames that sets a different display name, use it
		string nicerZoneName = newZoneName;
		// For example, "Dump - Entrance" is shown as "The Dump", while a zone with no entry is
		// shown under its own name.
		if(singleton.nicerZoneNames.ContainsKey(newZoneName)) {
			nicerZoneName = singleton.nicerZoneNames[newZoneName];
		}
		singleton.curFadeToZoneComp.SetText(0, nicerZoneName);
		singleton.curFadeToZoneComp.SetText(1, ConstantsManager.GetDelayString());
	}

	public static void DespawnFadeToZone()
	{
		if(singleton == null) {
			return;
		}
		if(!IsFadeToZoneActive()) {
			return;
		}
		singleton.DespawnUIInstance(singleton.curFadeToZoneComp.transform);
		singleton.curFadeToZoneComp = null;
	}

	public static bool IsFadeToZoneActive()
	{
		if(singleton == null) {
			return false;
		}	
		if(singleton.curFadeToZoneComp != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Passes the current save slot to ShowUI and builds slot 0's label from it; for example, slot
	/// 2 gives "Loading Save Slot 2".
	/// </summary>
	public static void SpawnFadeToLoad()
	{
		if(singleton == null) {
			return;
		}
		DespawnFadeToLoad();
        Transform uiTransform = singleton.SpawnUIInstance(fadeToLoadUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale		= fadeUIScale;
        uiTransform.localPosition	= fadeUIPos;
        uiTransform.localRotation	= fadeUIRot;
		// Have to do this step before SendMessage can be used
		singleton.curFadeToLoadComp = uiTransform.gameObject.GetComponent<FadeScreenHandler>();
		// Fade it in, leave it up afterwards, and trigger the post fade message
		singleton.curFadeToLoadComp.ShowUI(PersistenceManager.CurSaveSlot);
		// Clear out the text
		singleton.curFadeToLoadComp.ClearText();
		singleton.curFadeToLoadComp.SetText(0, "Loading Save Slot " + PersistenceManager.CurSaveSlot);
		singleton.curFadeToLoadComp.SetText(1, ConstantsManager.GetDelayString());
	}

	public static void DespawnFadeToLoad()
	{
		if(singleton == null) {
			return;
		}
		if(!IsFadeToLoadActive()) {
			return;
		}
		singleton.DespawnUIInstance(singleton.curFadeToLoadComp.transform);
		singleton.curFadeToLoadComp = null;
	}

	public static bool IsFadeToLoadActive()
	{
		if(singleton == null) {
			return false;
		}	
		if(singleton.curFadeToLoadComp != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restarting while an indicator is shown returns the old one to the pool first. The indicator
	/// returns itself to the pool through SavingIndicator_Complete once its handler reports
	/// completion.
	/// </summary>
	public static void SpawnSavingIndicator()
	{
		if(singleton == null) {
			return;
		}
		DespawnSavingIndicator();
        Transform uiTransform = singleton.SpawnUIInstance(savingIndicatorUIName, false, true);   // IsFullscreen = false, isSpecial = true
        if (uiTransform == null)
        {
            return;
        }
        uiTransform.localScale		= savingIndicatorUIScale;
        uiTransform.localPosition	= savingIndicatorUIPos;
        uiTransform.localRotation	= savingIndicatorUIRot;
		singleton.curSavingIndicatorComp = uiTransform.gameObject.GetComponent<SavingIndicatorHandler>();
		singleton.curSavingIndicatorComp.ShowUI(singleton.gameObject, "SavingIndicator_Complete");
	}
	public void SavingIndicator_Complete()
	{
		DespawnSavingIndicator();
	}

	public static void DespawnSavingIndicator()
	{
		if(singleton == null) {
			return;
		}
		if(!IsSavingIndicatorActive()) {
			return;
		}
		singleton.DespawnUIInstance(singleton.curSavingIndicatorComp.transform);
		singleton.curSavingIndicatorComp = null;
	}

	public static bool IsSavingIndicatorActive()
	{
		if(singleton == null) {
			return false;
		}	
		if(singleton.curSavingIndicatorComp != null) {
			return true;
		}
		return false;
	}
	
    /// <summary>
    /// No-op when no reload panel is out; called from SpawnRevolverReloadUI once the handler has
    /// been found.
    /// </summary>
    private void SetRevolverBeingReloaded(RevolverTool newRevolver)
    {
        if (curRevolverReloadUIComp != null)
        {
			curRevolverReloadUIComp.SetRevolverBeingReloaded(newRevolver);
        }
    }

	private void RevolverReload_Initialize()
	{

	}
	
	/// <summary>
	/// These reload wrappers forward input to the open reload panel and drop it when none is open.
	/// </summary>
	public static void RevolverReload_NextCylinder()
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.NextChamber();
	}

	public static void RevolverReload_PrevCylinder()
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.PrevChamber();
	}

	public static void RevolverReload_UnloadChamber() 
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.UnloadChamber();
	}

	public static void RevolverReload_LoadChamber()
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.LoadChamber();
	}

	public static void RevolverReload_PrevBulletInHand() 
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.PrevBulletInHand();
	}

	public static void RevolverReload_NextBulletInHand() 
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.NextBulletInHand();
	}

	public static void RevolverReload_PullTrigger()
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.PullTrigger();
	}

	/// <summary>
	/// tiltPercent is forwarded unchanged; its range is up to the handler.
	/// </summary>
	public static void RevolverReload_TiltRevolver(float tiltPercent)
	{
		if(singleton == null) {
			return;
		}
		if(singleton.curRevolverReloadUIComp == null) {
			return;
		}
		singleton.curRevolverReloadUIComp.TiltRevolver(tiltPercent);
	}

	/// <summary>
	/// Projects a world point through the world camera into viewport space (0 to 1 across the
	/// screen), replaces the depth with zDepth and maps the point back through the UI camera. For
	/// example, a point at the centre of the world view gives viewport (0.5, 0.5), which becomes
	/// the point 200 units in front of the UI camera at its centre, whatever the world distance
	/// was. Returns zero without an instance.
	/// </summary>
	public static Vector3 WorldToUIPos(Vector3 worldPos, float zDepth = CameraAttachedZDepth)
    {
		if(singleton == null) {
			return Vector3.zero;
		}
        Vector3 retVal = singleton.mainWorldCamera.WorldToViewportPoint(worldPos);
        retVal.z = zDepth;
        retVal = singleton.mainUICamera.ViewportToWorldPoint(retVal);
		return retVal;
    }

    /// <summary>
    /// Keeps every camera-attached item (chat bubble, keyword bubble, arrow) pinned over its world
    /// object each frame. Items whose attached object is inactive or missing are skipped, not
    /// removed. Items whose target is destroyed or leaves the world camera's view are despawned
    /// at once.
    /// </summary>
    void UpdateChatBubbles()
    {
		// Without a world camera nothing is repositioned or culled, and items keep their last
		// positions.
		if(singleton.mainWorldCamera == null) {
			return;
		}

		/// Frustum culling experimental code - pretty complicated, but not recommended for a small number of things to check
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(singleton.mainWorldCamera);
		// nextNode is saved before the body because DespawnCameraAttached may unlink the current
		// node.
		var curNode = cameraAttached.First;
		while(curNode != null)
		{			
			var nextNode = curNode.Next;
			CameraAttached curBubble = curNode.Value;

			if(curBubble.attachedObj != null && curBubble.attachedObj.activeInHierarchy) {

				bool attachedObjectVisible = curBubble.stuckToObj != null;
				if(attachedObjectVisible && singleton.mainWorldCamera != null && planes.Length > 0) {
					// The test box is a 1-unit cube at the target's position, ignoring
					// offsetFromObj, so an item is despawned only once that cube lies wholly
					// outside the frustum.
					Bounds bounds = new Bounds(curBubble.stuckToObj.transform.position, Vector3.one);
					attachedObjectVisible = GeometryUtility.TestPlanesAABB(planes, bounds);
				}

				if(attachedObjectVisible) {
					// Recomputed every frame from the target's current position plus the offset,
					// so the item follows a moving target.
					curBubble.attachedObj.transform.localPosition = WorldToUIPos(curBubble.stuckToObj.transform.position + curBubble.offsetFromObj, CameraAttachedZDepth);
				} else {
					DespawnCameraAttached(curBubble.attachedObj);
				}
			}
			curNode = nextNode;
		}
    }

    /// <summary>
    /// The first placement uses whatever camera renders stuckToObj's layer, which need not be the
    /// world camera that UpdateChatBubbles uses afterwards; with no such camera, nothing is spawned
    /// and null is returned. Items go into the assorted group and are appended to the end of the
    /// list.
    /// </summary>
    private CameraAttached SpawnCameraAttached(GameObject stuckToObj, Vector3 offsetFromObj, string prefabName)
    {
		Camera theCamera = NGUITools.FindCameraForLayer(stuckToObj.layer);
		if(theCamera == null) {
			return null;
		}

        CameraAttached retVal = new CameraAttached();
        Transform tempTrans = singleton.SpawnUIInstance(prefabName, false);
        if (tempTrans == null)
        {
			return null;
        }
		retVal.attachedObj = tempTrans.gameObject;
        retVal.stuckToObj = stuckToObj;
        retVal.offsetFromObj = offsetFromObj;
		Vector3 tempPos = theCamera.WorldToViewportPoint(stuckToObj.transform.position + retVal.offsetFromObj);
        tempPos.z = CameraAttachedZDepth;

        tempPos = singleton.mainUICamera.ViewportToWorldPoint(tempPos);
        retVal.attachedObj.transform.localPosition = tempPos;

        cameraAttached.AddLast(retVal);

        return retVal;
    }

    /// <summary>
    /// Returns the first item in spawn order that follows stuckToObj, or null.
    /// </summary>
    private CameraAttached FindCameraAttachedTo(GameObject stuckToObj)
    {
        foreach (CameraAttached curCameraAttached in cameraAttached)
        {
            if (curCameraAttached.stuckToObj == stuckToObj)
            {
                return curCameraAttached;
            }
        }
        return null;
    }

	/// <summary>
	/// Unlinks every list entry holding this UI object, then returns the object to the pool even if
	/// no entry held it.
	/// </summary>
	public static void DespawnCameraAttached(GameObject bubbleToDespawn)
	{
		if(singleton == null) {
			return;
		}
        var curNode = singleton.cameraAttached.First;
        while (curNode != null)
        {
            var nextNode = curNode.Next;
            CameraAttached curBubble = curNode.Value;

            if (curBubble.attachedObj == bubbleToDespawn)
            {
                singleton.cameraAttached.Remove(curBubble);
            }
            curNode = nextNode;
        }
        singleton.DespawnUIInstance(bubbleToDespawn.transform);
    }

    /// <summary>
    /// isKeyword switches both the prefab and the flag passed to SetBubbleText. Returns the spawned
    /// UI object, the handle that HideChatBubble and DespawnCameraAttached expect. Returns null
    /// when no camera renders the target's layer or the prefab is missing.
    /// </summary>
    public static GameObject ShowChatBubble(GameObject stuckToObj, Vector3 offsetFromObj, string bubbleText, ChatBubbleHandler.BubbleFacing bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperLeft, bool isKeyword = false)
    {
		if(singleton == null) {
            return null;
		}
		string uiName = chatBubbleUIName;
		bool useKeywordBubble = false;
		if(isKeyword) {
			uiName = chatKeywordBubbleUIName;
			useKeywordBubble = true;
		}
        CameraAttached theBubble = singleton.SpawnCameraAttached(stuckToObj, offsetFromObj, uiName);
		if(theBubble == null) {
			return null;
		}
		theBubble.attachedObj.transform.localScale 	= chatBubbleUIScale;
        theBubble.attachedObj.transform.localRotation = chatBubbleUIRot;
		// Have to get the handler first, as calling SetActive can cause the object to never get its Init called.
		ChatBubbleHandler bubbleHandler = theBubble.attachedObj.GetComponent<ChatBubbleHandler>();
		bubbleHandler.SetBubbleText(bubbleText, bubbleFacing, useKeywordBubble);

        return theBubble.attachedObj;
    }

    /// <summary>
    /// Only starts ScaleToDespawn: the entry stays in the list and keeps following its target until
    /// DespawnCameraAttached removes it. Returns false when the object has no ChatBubbleHandler.
    /// </summary>
    public static bool HideChatBubble(GameObject bubbleToHide)
    {
        if (singleton == null)
        {
            return false;
        }

        ChatBubbleHandler bubbleHandler = bubbleToHide.GetComponent<ChatBubbleHandler>();
        if (bubbleHandler != null)
        {
            bubbleHandler.ScaleToDespawn();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Acts only on the first bubble that follows stuckToObj; other bubbles on the same object are
    /// left alone.
    /// </summary>
    public static bool HideChatBubbleAttachedTo(GameObject stuckToObj)
    {
        if (singleton == null)
        {
            return false;
        }

        CameraAttached ourRef = singleton.FindCameraAttachedTo(stuckToObj);
        if (ourRef == null)
        {
            return false;
        }

        ChatBubbleHandler bubbleHandler = ourRef.attachedObj.GetComponent<ChatBubbleHandler>();

        if (bubbleHandler != null)
        {
            bubbleHandler.ScaleToDespawn();
            return true;
        }

        return false;
    }

    // Will despawn all chat bubbles attached to an object. Returns true if at least one doesn't error during despawn.
    public static bool HideAllChatBubblesAttachedTo(GameObject stuckToObj)
    {
        if (singleton == null)
        {
            return false;
        }

        // Stays false when no bubble follows the object or none of them has a ChatBubbleHandler.
        bool retVal = false;
        for (var cameraBox = singleton.cameraAttached.First; cameraBox != null; cameraBox = cameraBox.Next)
        {
            if (cameraBox.Value.stuckToObj == stuckToObj)
            {
                ChatBubbleHandler bubbleHandler = cameraBox.Value.attachedObj.GetComponent<ChatBubbleHandler>();

                if (bubbleHandler != null)
                {
                    bubbleHandler.ScaleToDespawn();
                    retVal = true;
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// isUpArrow picks the up or down prefab. Arrows use the same world anchoring and culling as
    /// chat bubbles but get no text.
    /// </summary>
    public static GameObject ShowUpDownArrow(GameObject stuckToObj, Vector3 offsetFromObj, bool isUpArrow = true)
    {
		if(singleton == null) {
            return null;
		}
		string uiName = downArrowUIName;
		if(isUpArrow) {
			uiName = upArrowUIName;
		}
        CameraAttached theBubble = singleton.SpawnCameraAttached(stuckToObj, offsetFromObj, uiName);
		if(theBubble == null) {
			return null;
		}
		theBubble.attachedObj.transform.localScale 	= upDownArrowUIScale;
        theBubble.attachedObj.transform.localRotation = upDownArrowUIRot;

        return theBubble.attachedObj;
    }

    /// <summary>
    /// Arrows are hidden through ChatBubbleHandler too; an arrow without one makes this return
    /// false and leaves the arrow in place.
    /// </summary>
    public static bool HideUpDownArrow(GameObject arrowToHide)
    {
        if (singleton == null)
        {
            return false;
        }

        ChatBubbleHandler bubbleHandler = arrowToHide.GetComponent<ChatBubbleHandler>();
        if (bubbleHandler != null)
        {
            bubbleHandler.ScaleToDespawn();
            return true;
        }

        return false;
    }
}
