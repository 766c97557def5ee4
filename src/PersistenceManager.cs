/*
 * Keeps one in-memory save record for the selected slot and moves it between the running scene and
 * PlayerPrefs. Awake restores the debug toggles and the chosen slot, then loads that slot. Update
 * fills the record from the live player while it is still invalid, performs any pending quick-save
 * rewrite and counts down delayed loads. SaveSlot and LoadSlot write and parse a
 * semicolon-separated string, and when loading, a slot's quick-save key takes precedence over its
 * main key. Static accessors expose the stored values, lowercased integer and string flags, plot
 * progress and per-object states, all through the single instance, and return defaults when there
 * is none.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

public class PersistenceManager : MonoBehaviour {
	/// <summary>
	/// Prefix for the PlayerPrefs integer that stores each debug toggle; the enum name is appended,
	/// giving keys such as DebugState_HideUI.
	/// </summary>
	private const string DebugStateHeader											= "DebugState_";
	/// <summary>
	/// PlayerPrefs key holding the selected slot number, so the choice persists across runs.
	/// </summary>
	private const string CurSaveSlotKey												= "CurSaveSlot";
	/// <summary>
	/// The main save key is this plus the slot number, e.g. SaveSlot2; a quick save appends
	/// QuickSaveFooter, giving SaveSlot2_Quick.
	/// </summary>
	private const string SaveSlotHeader												= "SaveSlot";
	private const string QuickSaveFooter											= "_Quick";
	/// <summary>
	/// Valid slot numbers run from 1 up to this value; SetSaveSlot rejects anything else.
	/// </summary>
	private const int NumSaveSlots													= 3;
	/// <summary>
	/// Written as the first field of every save string. LoadSlot rejects anything above this
	/// value.
	/// </summary>
	private const int SaveDataVersion												= 3;
	
	/// <summary>
	/// Set by the first instance to run Awake; every static member reads through it and returns a
	/// default while it is null.
	/// </summary>
	private static PersistenceManager singleton										= null;
	
	
	/// <summary>
	/// In-memory copy of one save. SaveSlot writes its fields in a fixed order and LoadSlot reads
	/// them back in the same order, gating later fields on the stored version, so adding a field
	/// means changing both in step.
	/// </summary>
	private class SaveData {
		/// <summary>
		/// Stays false until the record is parsed from a stored string or filled from the live
		/// scene; SaveSlot refuses to write while it is false.
		/// </summary>
		public bool isSaveDataValid													= false;
		
		public double curBoxianNumericalTime										= 0.0;
		public int curBoxianDay														= 1;
		
		public string playerCurScene												= null;
		public Vector3 playerCurPos													= Vector3.zero;
		public Quaternion playerCurRot												= Quaternion.identity;
		public int playerCurHealth													= 0;
		
		public int numOwnedBits														= 0;
		
		public int wobblyMK23CurChamber												= 0;
		public BulletManager.AmmoType[] wobblyMK23ChamberContents					= null;
		
		public Dictionary<string, int> numericalFlags								= new Dictionary<string, int>();
		public Dictionary<string, string> stringFlags								= new Dictionary<string, string>();
	}
	
	public enum DebugState {
		RandomOutfits,
		VisRegions,
		HideUI,
		/// <summary>
		/// Count of real toggles, used to size debugStates; it and any member after it, such as
		/// Invalid, has no stored state and reads as false.
		/// </summary>
		NumStates,
		Invalid,
	}
	
	
	/// <summary>
	/// Reads a toggle from the array filled in Awake. With no instance, or an index past the array
	/// such as Invalid, it returns false.
	/// </summary>
	public static bool GetDebugState(DebugState debugToggle) {
		if (singleton == null) {
			return false;
		}
		if (((int)debugToggle) < singleton.debugStates.Length) {
			return singleton.debugStates[(int)debugToggle];
		}
		return false;
	}
	/// <summary>
	/// Updates the in-memory toggle and persists it as 1 or 0 so Awake restores it next run;
	/// out-of-range toggles are ignored and nothing is written.
	/// </summary>
	public static void SetDebugState(DebugState debugToggle, bool value) {
		if (singleton == null) {
			return;
		}
		
		if (((int)debugToggle) < singleton.debugStates.Length) {
			singleton.debugStates[(int)debugToggle] = value;
			int intValue = 0;
			if (value) {
				intValue = 1;
			}
			PlayerPrefs.SetInt((DebugStateHeader + debugToggle.ToString()), intValue);
		}
	}
	
	
	/// <summary>
	/// One entry per DebugState below NumStates, indexed by the enum's integer value.
	/// </summary>
	private bool[] debugStates;
	
	/// <summary>
	/// Seconds left before a delayed Load; 0 means no load is pending.
	/// </summary>
	private float countdownToLoad;
	
	private int curSaveSlot														= 1;
	/// <summary>
	/// Slot number whose quick save Update rewrites on its next frame; 0 means none is pending.
	/// </summary>
	private int shouldReplaceQuickSaveSlot;
	
	/// <summary>
	/// Never null after Awake; Load swaps in a freshly parsed record.
	/// </summary>
	private SaveData curSaveData;
	
	/// <summary>
	/// Assigned only in Awake. While playerSoul is null, UpdateCurSaveData does nothing, so the
	/// record cannot become valid from the scene.
	/// </summary>
	private PlayerSoul playerSoul;
	private FrankySoul frankySoul;
	
	
	public static int CurSaveSlot {
		get {
			if (singleton == null) {
				return 0;
			}
			return singleton.curSaveSlot;
		}
	}
	
	public static bool IsSaveDataValid {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return false;
			}
			return singleton.curSaveData.isSaveDataValid;
		}
	}
	/// <summary>
	/// Buckets the stored fraction of the day into quarters: below 0.25 is Morning, below 0.5 Noon,
	/// below 0.75 Evening, and anything else Night. For example, 0.6 gives Evening.
	/// </summary>
	public static ConstantsManager.BoxianQuarters SavedBoxianTime {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return ConstantsManager.BoxianQuarters.None;
			}
			
			if (singleton.curSaveData.curBoxianNumericalTime < 0.25) {
				return ConstantsManager.BoxianQuarters.Morning;
			} else if (singleton.curSaveData.curBoxianNumericalTime < 0.5) {
				return ConstantsManager.BoxianQuarters.Noon;
			} else if (singleton.curSaveData.curBoxianNumericalTime < 0.75) {
				return ConstantsManager.BoxianQuarters.Evening;
			}
			return ConstantsManager.BoxianQuarters.Night;
		}
	}
	public static double SavedBoxianNumericalTime {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return 0.0;
			}
			return singleton.curSaveData.curBoxianNumericalTime;
		}
	}
	public static int SavedBoxianDay {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return 0;
			}
			return singleton.curSaveData.curBoxianDay;
		}
	}
	
	/// <summary>
	/// An empty or missing scene name, as in a fresh record, maps to the starting scene, while
	/// having no instance yields null.
	/// </summary>
	public static string SavedPlayerScene {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return null;
			}
			if (string.IsNullOrEmpty(singleton.curSaveData.playerCurScene)) {
				return ConstantsManager.StartingSceneName;
			}
			return singleton.curSaveData.playerCurScene;
		}
	}
	public static Vector3 SavedPlayerPos {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return Vector3.zero;
			}
			return singleton.curSaveData.playerCurPos;
		}
	}
	public static Quaternion SavedPlayerRot {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return Quaternion.identity;
			}
			return singleton.curSaveData.playerCurRot;
		}
	}
	public static int SavedPlayerCurHealth {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return 0;
			}
			return singleton.curSaveData.playerCurHealth;
		}
	}
	public static int SavedNumOwnedBits {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return 0;
			}
			return singleton.curSaveData.numOwnedBits;
		}
	}
	
	/// <summary>
	/// Null when no chambers were stored or captured; SavedWobblyMK23CurChamber only carries a
	/// stored value when this is non-null.
	/// </summary>
	public static BulletManager.AmmoType[] SavedWobblyMK23ChamberContents {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return null;
			}
			return singleton.curSaveData.wobblyMK23ChamberContents;
		}
	}
	public static int SavedWobblyMK23CurChamber {
		get {
			if ((singleton == null) || (singleton.curSaveData == null)) {
				return 0;
			}
			return singleton.curSaveData.wobblyMK23CurChamber;
		}
	}
	
	public static PlayerSoul PlayerSoul {
		get {
			if (singleton == null) {
				return null;
			}
			return singleton.playerSoul;
		}
	}
	public static FrankySoul FrankySoul {
		get {
			if (singleton == null) {
				return null;
			}
			return singleton.frankySoul;
		}
	}
	
	
	/// <summary>
	/// Added to the live position each time it is captured, so the stored y is 0.1 above the
	/// player's transform.
	/// </summary>
	private Vector3 PlayerPosBump												= new Vector3(0.0f, 0.1f, 0.0f);
	
	
	/// <summary>
	/// Keeps only the first instance; a later duplicate destroys its own GameObject before touching
	/// any shared state.
	/// </summary>
	private void Awake() {
		if ((singleton != null) && (singleton != this)) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(gameObject);
			return;
		}
		singleton = this;
		debugStates = new bool[(int)DebugState.NumStates];
		// Enum.GetValues lists members in ascending value order, so the loop stops at NumStates
		// and never reads keys for NumStates or Invalid. Missing keys default to false.
		foreach (DebugState state in System.Enum.GetValues(typeof(DebugState))) {
			if (((int)state) >= (int)DebugState.NumStates) {
				break;
			}
			bool value = false;
			if (PlayerPrefs.HasKey(DebugStateHeader + state.ToString())) {
				value = PlayerPrefs.GetInt(DebugStateHeader + state.ToString()) > 0 ? true : false;
			}
			debugStates[(int)state] = value;
		}
		
		// Seeds slot 1 on first run so the following GetInt always reads a stored value.
		if (!PlayerPrefs.HasKey(CurSaveSlotKey)) {
			PlayerPrefs.SetInt(CurSaveSlotKey, 1);
		}
		curSaveSlot = PlayerPrefs.GetInt(CurSaveSlotKey);
		
		// LoadSlot returns null on unparseable or newer-version data, while an empty slot yields
		// an invalid record instead. Either way the result is an invalid record that Update fills
		// from the scene.
		curSaveData = LoadSlot(curSaveSlot);
		if (curSaveData == null) {
			curSaveData = new SaveData();
		}
		
		playerSoul = FindObjectOfType<PlayerSoul>();
		frankySoul = FindObjectOfType<FrankySoul>();
	}
	
	private void Start() {
		// Register debug commands
		DebugConsole.RegisterCommand("setsaveslot", DBC_SetSaveSlot);
		
		DebugConsole.RegisterCommand("clearquick", DBC_ClearQuickSave);
		DebugConsole.RegisterCommand("clearquicksave", DBC_ClearQuickSave);
		DebugConsole.RegisterCommand("clearsave", DBC_ClearSave);
		DebugConsole.RegisterCommand("load", DBC_Load);
		DebugConsole.RegisterCommand("loadgame", DBC_Load);
		DebugConsole.RegisterCommand("save", DBC_Save);
		DebugConsole.RegisterCommand("savegame", DBC_Save);
		
		DebugConsole.RegisterCommand("setglobalflag", DBC_SetGlobalFlag);
		DebugConsole.RegisterCommand("setglobalint", DBC_SetGlobalFlag);
		DebugConsole.RegisterCommand("setglobalstring", DBC_SetGlobalString);
		
		DebugConsole.RegisterCommand("getflags", DBC_GetFlags);
		DebugConsole.RegisterCommand("showflags", DBC_GetFlags);
	}
	/// <summary>
	/// Order matters here: the record is refreshed before any pending quick-save rewrite, and the
	/// delayed load runs last.
	/// </summary>
	private void Update() {
		// Captures the live player every frame until that succeeds once. After that, the record
		// changes only through SaveSlot, Load or the flag setters.
		if ((curSaveData != null) && !curSaveData.isSaveDataValid) {
			UpdateCurSaveData();
		}
		
		if (shouldReplaceQuickSaveSlot > 0) {
			SaveSlot(curSaveData, shouldReplaceQuickSaveSlot, true);
			shouldReplaceQuickSaveSlot = 0;
		}
		
		// Counts down in scaled time. For example, DelayedLoad(2) at 60 frames per second reaches
		// zero after about 120 frames and then loads the current slot with a scene change.
		if (countdownToLoad > 0.0f) {
			float deltaTime = Time.deltaTime;
			countdownToLoad -= deltaTime;
			if (countdownToLoad <= 0.0f) {
				countdownToLoad = 0.0f;
				Load();
			}
		}
	}
	
	/// <summary>
	/// Accepts only 1 to NumSaveSlots and persists the choice. It does not load the new slot, so
	/// curSaveData keeps the old slot's data until Load runs.
	/// </summary>
	public static bool SetSaveSlot(int newSlot) {
		if (singleton == null) {
			return false;
		}
		if ((newSlot <= NumSaveSlots) && (newSlot > 0)) {
			singleton.curSaveSlot = newSlot;
			PlayerPrefs.SetInt(CurSaveSlotKey, singleton.curSaveSlot);
			return true;
		}
		return false;
	}
	/// <summary>
	/// A full save shows the saving indicator and, once the write succeeds, deletes the slot's
	/// quick save, so the next LoadSlot reads the main key instead of the quick key it would
	/// otherwise prefer.
	/// </summary>
	public static bool Save(bool isQuickSave) {
		if (singleton == null) {
			return false;
		}
		
		if (!isQuickSave) {
			GUIManager.SpawnSavingIndicator();
		}
		if (singleton.SaveSlot(singleton.curSaveData, singleton.curSaveSlot, isQuickSave)) {
			if (!isQuickSave) {
				ClearQuickSave();
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Only arms the countdown that Update consumes; calling it again restarts the countdown with
	/// the new delay.
	/// </summary>
	public static void DelayedLoad(float delayTime) {
		if (singleton == null) {
			return;
		}
		singleton.countdownToLoad = delayTime;
	}
	/// <summary>
	/// Returns false only when LoadSlot rejects the stored string. An empty slot still returns true
	/// with an invalid record, which Update then refills from the live scene.
	/// </summary>
	public static bool Load(bool shouldSceneChange = true) {
		if (singleton == null) {
			return false;
		}
		SaveData loadedData = singleton.LoadSlot(singleton.curSaveSlot);
		if (loadedData != null) {
			singleton.curSaveData = loadedData;
			singleton.shouldReplaceQuickSaveSlot = 0;
			if (shouldSceneChange) {
				GUIManager.SpawnFadeToLoad();
			}
			return true;
		}
		return false;
	}
	public static void ClearQuickSave() {
		if (singleton == null) {
			return;
		}
		singleton.ClearQuickSlot(singleton.curSaveSlot);
	}
	/// <summary>
	/// Deletes only the main key; a quick save for the slot survives, and LoadSlot will still
	/// prefer it.
	/// </summary>
	public static void ClearSave() {
		if (singleton == null) {
			return;
		}
		singleton.ClearSlot(singleton.curSaveSlot);
	}
	
	/// <summary>
	/// Parses the stored string field by field with a running index. The ';'-separated fields are:
	/// version, day fraction, day, scene, position x,y,z, rotation x,y,z,w, health, a placeholder,
	/// bits (version 3 and later), and a chamber count (version 2 and later) followed, when above
	/// zero, by the ammo list and current chamber. Numerical and string flags come last as
	/// ','-joined key=value pairs.
	/// </summary>
	private SaveData LoadSlot(int saveSlot) {
		SaveData loadedData = new SaveData();
		bool isQuickSave = false;
		
		string saveDataString = null;
		string saveSlotString = SaveSlotHeader + saveSlot + QuickSaveFooter;
		if (PlayerPrefs.HasKey(saveSlotString)) {
			saveDataString = PlayerPrefs.GetString(saveSlotString);
			isQuickSave = true;
		} else {
			saveSlotString = SaveSlotHeader + saveSlot;
			saveDataString = PlayerPrefs.GetString(saveSlotString);
		}
		
		// A missing key reads as an empty string, which skips parsing and returns a record still
		// marked invalid.
		if (!string.IsNullOrEmpty(saveDataString)) {
			string[] dataStrings = saveDataString.Split(';');
			try {
				int dataStringsIndex = 0;
				DebugConsole.Log("Loading " + (saveSlotString + "'s data elements..."));
				// Any index past the end or unparseable number throws and is caught below, which
				// rejects the whole slot.
				int dataVersion = System.Convert.ToInt32(dataStrings[dataStringsIndex++]);
				if (dataVersion > SaveDataVersion) {
					DebugConsole.LogError("Error: Save Slot " + saveSlot + " appears to contain save data from the future. Find Marty McFly.");
					return null;
				}
				
				loadedData.curBoxianNumericalTime = System.Convert.ToSingle(dataStrings[dataStringsIndex++], CultureInfo.InvariantCulture);
				loadedData.curBoxianDay = System.Convert.ToInt32(dataStrings[dataStringsIndex++]);
				loadedData.playerCurScene = dataStrings[dataStringsIndex++];
				
				string[] posStrings = dataStrings[dataStringsIndex++].Split(',');
				loadedData.playerCurPos = new Vector3(System.Convert.ToSingle(posStrings[0], CultureInfo.InvariantCulture),
													  System.Convert.ToSingle(posStrings[1], CultureInfo.InvariantCulture),
													  System.Convert.ToSingle(posStrings[2], CultureInfo.InvariantCulture) );
				string[] rotStrings = dataStrings[dataStringsIndex++].Split(',');
				loadedData.playerCurRot = new Quaternion(System.Convert.ToSingle(rotStrings[0], CultureInfo.InvariantCulture),
														System.Convert.ToSingle(rotStrings[1], CultureInfo.InvariantCulture),
														System.Convert.ToSingle(rotStrings[2], CultureInfo.InvariantCulture),
														System.Convert.ToSingle(rotStrings[3], CultureInfo.InvariantCulture) );
				
				loadedData.playerCurHealth = System.Convert.ToInt32(dataStrings[dataStringsIndex++]);
				// Skips the field that SaveSlot always writes as 0, keeping later positions
				// aligned.
				dataStringsIndex++;
				
				// added in v3.0
				if (dataVersion >= 3) {
					loadedData.numOwnedBits = System.Convert.ToInt32(dataStrings[dataStringsIndex++]);
				}
				
				// added in v2.0
				if (dataVersion >= 2) {
					// A count of 0 means SaveSlot wrote neither the ammo list nor the current
					// chamber, so neither is read.
					int numChambers = System.Convert.ToInt32(dataStrings[dataStringsIndex++]);
					if (numChambers > 0) {
						loadedData.wobblyMK23ChamberContents = new BulletManager.AmmoType[numChambers];
						string[] ammoTypeStrings = dataStrings[dataStringsIndex++].Split(',');
						// Listing more ammo types than the count throws on the array write and
						// rejects the slot; listing fewer leaves the remaining chambers at the
						// enum's default.
						for (int i = 0; i < ammoTypeStrings.Length; i++) {
							loadedData.wobblyMK23ChamberContents[i] = (BulletManager.AmmoType)System.Convert.ToInt32(ammoTypeStrings[i]);
						}
						loadedData.wobblyMK23CurChamber = System.Convert.ToInt32(dataStrings[dataStringsIndex++]);
					}
				}
				
				// support for arbitrary flags
				if (dataStringsIndex < dataStrings.Length) {
					// An empty flags field, as written for a record with no numerical flags, is
					// skipped while still advancing the index, so the string flags field is read
					// next.
					if (!string.IsNullOrEmpty(dataStrings[dataStringsIndex])) {
						DebugConsole.Log("Loading " + (saveSlotString + "'s numerical flags..."));
						string[] flagStrings = dataStrings[dataStringsIndex++].Split(',');
						if (flagStrings != null) {
							for (int i = 0; i < flagStrings.Length; i++) {
								if (!string.IsNullOrEmpty(flagStrings[i])) {
									// Each entry is key=value. An entry without '=' throws on
									// aFlag[1] and rejects the slot, and pairs with an empty key
									// or value are dropped. Because SaveSlot writes keys and
									// values unescaped, they must not contain ';', ',' or '='.
									string[] aFlag = flagStrings[i].Split('=');
									if (!string.IsNullOrEmpty(aFlag[0]) && !string.IsNullOrEmpty(aFlag[1])) {
										loadedData.numericalFlags[aFlag[0]] = System.Convert.ToInt32(aFlag[1]);
									}
								}
							}
						}
					} else {
						DebugConsole.Log((saveSlotString + " has no numerical flags, continuing..."));
						dataStringsIndex++;
					}
				}
				if (dataStringsIndex < dataStrings.Length) {
					if (!string.IsNullOrEmpty(dataStrings[dataStringsIndex])) {
						DebugConsole.Log("Loading " + (saveSlotString + "'s string flags..."));
						string[] flagStrings = dataStrings[dataStringsIndex++].Split(',');
						if (flagStrings != null) {
							for (int i = 0; i < flagStrings.Length; i++) {
								if (!string.IsNullOrEmpty(flagStrings[i])) {
									string[] aFlag = flagStrings[i].Split('=');
									if (!string.IsNullOrEmpty(aFlag[0]) && !string.IsNullOrEmpty(aFlag[1])) {
										loadedData.stringFlags[aFlag[0]] = aFlag[1];
									}
								}
							}
						}
					} else {
						DebugConsole.Log((saveSlotString + " has no string flags, continuing..."));
						dataStringsIndex++;
					}
				}
				DebugConsole.Log("Finished loading " + saveSlotString + ".");
				
				// Clear debug states from a "real" save file
				if (!isQuickSave) {
					loadedData.numericalFlags.Remove("invulnerable");
					loadedData.numericalFlags.Remove("unlimitedammo");
					loadedData.numericalFlags.Remove("noclip");
					loadedData.numericalFlags.Remove("gangstah");
				}
				
				loadedData.isSaveDataValid = true;
			} catch {
				DebugConsole.LogError("Error: Save Slot " + saveSlot + " contains invalid or unknown data. Saving is temporarily disabled.");
				return null;
			}
		}
		
		// loadedData is never null at this point, so every quick-save load schedules a rewrite in
		// Update. Load cancels it: the next scene's manager rewrites it, while a rewrite here would
		// store this scene's live values over the loaded ones.
		if (isQuickSave && loadedData != null) {
			shouldReplaceQuickSaveSlot = saveSlot;
		}
		return loadedData;
	}
	/// <summary>
	/// Writes the record under the main or quick key for targetSlot. It first refreshes curSaveData
	/// from the live scene, and every call here passes curSaveData, so the written values are
	/// current.
	/// </summary>
	private bool SaveSlot(SaveData dataToSave, int targetSlot, bool isQuickSave) {
		UpdateCurSaveData(); // Update with what's current
		
		if (dataToSave == null) {
			return false;
		}
		if (!dataToSave.isSaveDataValid) {
			DebugConsole.LogError("Error: Current save data is still invalid, and at default values. Save skipped.");
			return false;
		}
		
		string saveDataString = string.Empty;
		// Example with no chambers and one flag: 3;0.3;2;Town;1,0.6,2;0,0,0,1;5;0;12;0;door=1,;
		// which ends with the empty string-flags field, since that field has no closing ';'.
		saveDataString += (SaveDataVersion + ";");
		
		saveDataString += (dataToSave.curBoxianNumericalTime.ToString(CultureInfo.InvariantCulture) + ";");
		saveDataString += (dataToSave.curBoxianDay + ";");
		saveDataString += (dataToSave.playerCurScene + ";");
		saveDataString += string.Format(CultureInfo.InvariantCulture, "{0},{1},{2};", dataToSave.playerCurPos.x, dataToSave.playerCurPos.y, dataToSave.playerCurPos.z);
		saveDataString += string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3};", dataToSave.playerCurRot.x, dataToSave.playerCurRot.y, dataToSave.playerCurRot.z, dataToSave.playerCurRot.w);
		saveDataString += (dataToSave.playerCurHealth + ";");
		saveDataString += (0 + ";");
		
		// added in v3.0
		saveDataString += (dataToSave.numOwnedBits + ";");
		
		// The count is written even when it is 0, because the loader reads it for every version 2
		// or later string.
		int curNumChambers = 0;
		if (dataToSave.wobblyMK23ChamberContents != null) {
			curNumChambers = dataToSave.wobblyMK23ChamberContents.Length;
		}
		saveDataString += (curNumChambers + ";");
		
		// added in v2.0
		if (curNumChambers > 0) {
			string ammoTypesString = string.Empty + (int)dataToSave.wobblyMK23ChamberContents[0];
			for (int i = 1; i < curNumChambers; i++) {
				ammoTypesString += ("," + (int)dataToSave.wobblyMK23ChamberContents[i]);
			}
			saveDataString += (ammoTypesString + ";");
			saveDataString += (dataToSave.wobblyMK23CurChamber + ";");
		}
		
		// numerical flags
		foreach (KeyValuePair<string, int> aFlag in dataToSave.numericalFlags) {
			saveDataString += (aFlag.Key + "=" + aFlag.Value + ",");
		}
		// Closes the numerical flags field even when it is empty, leaving an empty field that the
		// loader steps over.
		saveDataString += ";";
		// string flags
		foreach (KeyValuePair<string, string> aFlag in dataToSave.stringFlags) {
			saveDataString += (aFlag.Key + "=" + aFlag.Value + ",");
		}
		
		// Quick saves use a separate key so that a later full save can discard them through
		// ClearQuickSlot.
		string targetSlotString = (SaveSlotHeader + targetSlot);
		if (isQuickSave) {
			targetSlotString += QuickSaveFooter;
		}
		PlayerPrefs.SetString(targetSlotString, saveDataString);
		return true;
	}
	private bool ClearSlot(int targetSlot) {
		string targetSlotString = SaveSlotHeader + targetSlot;
		PlayerPrefs.DeleteKey(targetSlotString);
		return true;
	}
	private void ClearQuickSlot(int targetSlot) {
		string targetSlotString = SaveSlotHeader + targetSlot + QuickSaveFooter;
		PlayerPrefs.DeleteKey(targetSlotString);
	}
	
	/// <summary>
	/// Copies time, day, scene, bumped position, rotation, health and bits from the running game
	/// into curSaveData and marks it valid. Chamber data is replaced only while a WobblyMK23
	/// revolver is in hand; otherwise the previous chamber values are kept.
	/// </summary>
	private void UpdateCurSaveData() {
		if (playerSoul == null) {
			return;
		}
		
		if (curSaveData == null) {
			return;
		}
		
		curSaveData.curBoxianNumericalTime = ConstantsManager.CurBoxianNumericalTime;
		curSaveData.curBoxianDay = ConstantsManager.CurBoxianDay;
		curSaveData.playerCurScene = Application.loadedLevelName;
		curSaveData.playerCurPos = playerSoul.gameObject.transform.position + PlayerPosBump;
		curSaveData.playerCurRot = playerSoul.gameObject.transform.rotation;
		curSaveData.playerCurHealth = playerSoul.CurHealth;
		curSaveData.numOwnedBits = ConstantsManager.NumOwnedBits;
		
		RevolverTool curRevolver = playerSoul.aiComp.ToolInHand as RevolverTool;
		if ((curRevolver != null) && (curRevolver.revolverType == BulletManager.RevolverType.WobblyMK23)) {
			curSaveData.wobblyMK23ChamberContents = new BulletManager.AmmoType[curRevolver.NumFunctions];
			for (int i = 0; i < curSaveData.wobblyMK23ChamberContents.Length; i++) {
				curSaveData.wobblyMK23ChamberContents[i] = curRevolver.GetChamberContents(i);
			}
			curSaveData.wobblyMK23CurChamber = curRevolver.CurFunction;
		}
		
		curSaveData.isSaveDataValid = true;
	}
	
	
	/// <summary>
	/// Keys are lowercased here and in every other flag accessor, so MainPlotProgress and
	/// mainplotprogress name the same entry. Changes stay in memory until the next SaveSlot.
	/// </summary>
	public static void SetGlobalFlag(string flagKey, int flagValue) {
		if (singleton == null) {
			return;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		singleton.curSaveData.numericalFlags[flagKey] = flagValue;
	}
	public static void ClearGlobalFlag(string flagKey) {
		if (singleton == null) {
			return;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		if (singleton.curSaveData.numericalFlags.ContainsKey(flagKey)) {
			singleton.curSaveData.numericalFlags.Remove(flagKey);
		}
	}
	public static void SetGlobalString(string flagKey, string flagValue) {
		if (singleton == null) {
			return;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		singleton.curSaveData.stringFlags[flagKey] = flagValue;
	}
	public static void ClearGlobalString(string flagKey) {
		if (singleton == null) {
			return;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		if (singleton.curSaveData.stringFlags.ContainsKey(flagKey)) {
			singleton.curSaveData.stringFlags.Remove(flagKey);
		}
	}
	
	/// <summary>
	/// A missing key yields 0, the same as a stored 0; GlobalFlagExists tells the two apart.
	/// </summary>
	public static int GetGlobalFlag(string flagKey) {
		if (singleton == null) {
			return 0;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return 0;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		int flagValue = 0;
		singleton.curSaveData.numericalFlags.TryGetValue(flagKey, out flagValue);
		
		return flagValue;
	}
	/// <summary>
	/// Returns null both for a missing key and for a stored null value.
	/// </summary>
	public static string GetGlobalString(string flagKey) {
		if (singleton == null) {
			return null;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return null;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		string flagValue = null;
		singleton.curSaveData.stringFlags.TryGetValue(flagKey, out flagValue);
		
		return flagValue;
	}
	
	public static bool GlobalStringExists(string flagKey) {
		if (singleton == null) {
			return false;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return false;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		return singleton.curSaveData.stringFlags.ContainsKey(flagKey);
	}
	public static bool GlobalFlagExists(string flagKey) {
		if (singleton == null) {
			return false;
		}
		if (string.IsNullOrEmpty(flagKey)) {
			return false;
		}
		flagKey = flagKey.ToLowerInvariant();
		
		return singleton.curSaveData.numericalFlags.ContainsKey(flagKey);
	}
	
	/// <summary>
	/// Replaces both dictionaries with empty ones in memory only; stored saves change only when
	/// SaveSlot next writes the emptied record.
	/// </summary>
	public static void ClearFlags() {
		if (singleton == null) {
			return;
		}
		
		singleton.curSaveData.numericalFlags = new Dictionary<string, int>();
		singleton.curSaveData.stringFlags = new Dictionary<string, string>();
	}
	
	public static int GetMainPlotProgress() {
		return GetGlobalFlag("MainPlotProgress");
	}
	/// <summary>
	/// Progress only moves forward. With 3 stored, Torch (4) is written while Thud (1) is ignored,
	/// and ammo types outside the list map to 0 and never change it.
	/// </summary>
	public static void SetMainPlotProgress(BulletManager.AmmoType newProgress) {
		int newProgressFlag = AmmoTypeToPlotProgress(newProgress);
		int curProgressFlag = GetGlobalFlag("MainPlotProgress");
		if (newProgressFlag > curProgressFlag) {
			SetGlobalFlag("MainPlotProgress", newProgressFlag);
		}
	}
	public static int AmmoTypeToPlotProgress(BulletManager.AmmoType targetAmmoType) {
		int progressValue = 0;
		if (targetAmmoType == BulletManager.AmmoType.Thud) {
			progressValue = 1;
		} else if (targetAmmoType == BulletManager.AmmoType.Bubble) {
			progressValue = 2;
		} else if (targetAmmoType == BulletManager.AmmoType.Grapple) {
			progressValue = 3;
		} else if (targetAmmoType == BulletManager.AmmoType.Torch) {
			progressValue = 4;
		} else if (targetAmmoType == BulletManager.AmmoType.Knockback) {
			progressValue = 5;
		} else if (targetAmmoType == BulletManager.AmmoType.Gum) {
			progressValue = 6;
		}
		return progressValue;
	}
	
	/// <summary>
	/// Builds a key from the object's name followed by each ancestor's name up to the root, so Door
	/// under House under Level gives state_Door_House_Level. Objects whose own and ancestor names
	/// match share one key.
	/// </summary>
	private string GetObjectStateName(GameObject obj) {
		if (obj == null) {
			return null;
		}
		
		string objectState = "state_" + obj.name;
		for (Transform curObj = obj.transform.parent; curObj != null; curObj = curObj.parent) {
			objectState += ("_" + curObj.gameObject.name);
		}
		
		return objectState;
	}
	/// <summary>
	/// stateType is appended with no separator, so Door's key with Open becomes
	/// state_Door_House_LevelOpen, stored lowercased as a numerical flag.
	/// </summary>
	public static void SetObjectState(GameObject obj, int state, string stateType = null) {
		if (singleton == null) {
			return;
		}
		string objectState = singleton.GetObjectStateName(obj);
		if (!string.IsNullOrEmpty(stateType)) {
			objectState += stateType;
		}
		if (!string.IsNullOrEmpty(objectState)) {
			SetGlobalFlag(objectState, state);
		}
	}
	/// <summary>
	/// Returns false and leaves state at 0 when nothing is stored, so callers can tell an absent
	/// state from a stored 0.
	/// </summary>
	public static bool TryGetObjectState(GameObject obj, out int state, string stateType = null) {
		state = 0;
		if (singleton == null) {
			return false;
		}
		if (obj == null) {
			return false;
		}
		
		string objectState = singleton.GetObjectStateName(obj);
		if (!string.IsNullOrEmpty(stateType)) {
			objectState += stateType;
		}
		if (!string.IsNullOrEmpty(objectState) && GlobalFlagExists(objectState)) {
			state = GetGlobalFlag(objectState);
			return true;
		}
		return false;
	}
	
	#region Debug commands
	
	/// <summary>
	/// Console handlers read their first argument at index 1; a non-numeric slot number throws
	/// FormatException from Convert.ToInt32.
	/// </summary>
	public object DBC_SetSaveSlot(params string[] args) {
		if (args.Length < 2) {
			return ("syntax: setsaveslot <1-" + NumSaveSlots + ">");
		}
		int newSaveSlot = System.Convert.ToInt32(args[1]);
		if (SetSaveSlot(newSaveSlot)) {
			return ("new save slot: " + newSaveSlot);
		} else {
			return ("failed to change save slot");
		}
	}
	/// <summary>
	/// If SetSaveSlot rejects the number, the load runs on the slot already selected, and that slot
	/// is what the reply reports.
	/// </summary>
	public object DBC_Load(params string[] args) {
		string resultString = string.Empty;
		if (args.Length > 1) {
			int newSaveSlot = System.Convert.ToInt32(args[1]);
			SetSaveSlot(newSaveSlot);
			resultString = "changed to save slot " + newSaveSlot + " - ";
		}
		Load();
		return (resultString + "loading slot " + curSaveSlot);
	}
	public object DBC_ClearQuickSave(params string[] args) {
		string resultString = string.Empty;
		if (args.Length > 1) {
			int newSaveSlot = System.Convert.ToInt32(args[1]);
			SetSaveSlot(newSaveSlot);
			resultString = "changed to save slot " + newSaveSlot + " - ";
		}
		
		ClearQuickSave();
		return (resultString + "cleared quick save on slot " + curSaveSlot);
	}
	public object DBC_ClearSave(params string[] args) {
		string resultString = string.Empty;
		if (args.Length > 1) {
			int newSaveSlot = System.Convert.ToInt32(args[1]);
			SetSaveSlot(newSaveSlot);
			resultString = "changed to save slot " + newSaveSlot + " - ";
		}
		
		// Clears the quick key as well, since ClearSave alone leaves it for LoadSlot to find.
		ClearQuickSave();
		ClearSave();
		return (resultString + "cleared save on slot " + curSaveSlot);
	}
	/// <summary>
	/// Always a full save, so a successful save also discards the slot's quick save.
	/// </summary>
	public object DBC_Save(params string[] args) {
		string resultString = string.Empty;
		if (args.Length > 1) {
			int newSaveSlot = System.Convert.ToInt32(args[1]);
			SetSaveSlot(newSaveSlot);
			resultString = "changed to save slot " + newSaveSlot + " - ";
		}
		
		bool didSave = Save(false);
		if (didSave) {
			return (resultString + "saved to slot " + curSaveSlot);
		}
		return (resultString + "save failed");
	}
	
	public object DBC_SetGlobalFlag(params string[] args) {
		if (args.Length < 3) {
			return ("syntax: setglobalflag <flagname> <integer>");
		}
		
		int flagValue = System.Convert.ToInt32(args[2]);
		SetGlobalFlag(args[1], flagValue);
		return ("set flag '" + args[1] + "' to '" + flagValue + "'");
	}
	/// <summary>
	/// Arguments after the flag name are joined with single spaces, so setglobalstring mood very
	/// calm stores 'very calm'.
	/// </summary>
	public object DBC_SetGlobalString(params string[] args) {
		if (args.Length < 3) {
			return ("syntax: setglobalstring <flagname> <string>");
		}
		
		string flagValue = args[2];
		for (int i = 3; i < args.Length; i++) {
			flagValue += (" " + args[i]);
		}
		SetGlobalString(args[1], flagValue);
		return ("set flag '" + args[1] + "' to '" + flagValue + "'");
	}
	/// <summary>
	/// Writes every pair to the console log and returns only a closing line as the command's
	/// result.
	/// </summary>
	public object DBC_GetFlags(params string[] args) {
		DebugConsole.Log("Global Flags:\n");
		foreach (KeyValuePair<string, int> kvp in curSaveData.numericalFlags) {
			DebugConsole.Log(kvp.Key + " = " + kvp.Value);
		}
		DebugConsole.Log("Global Strings:\n");
		foreach (KeyValuePair<string, string> kvp in curSaveData.stringFlags) {
			DebugConsole.Log(kvp.Key + " = " + kvp.Value);
		}
		return "end of flags";
	}
	
	#endregion
}
