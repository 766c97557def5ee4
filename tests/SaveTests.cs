/*
 * Drives save and load through whole game runs. Each test registers scenes built from the starting
 * scene plus extra pieces, loads one, changes player, flag or object state, then saves by trigger,
 * console command or PersistenceManager and checks what PlayerPrefs holds and what comes back.
 * NextRun quits and resets the engine and sets persistentDataPath back to prefsDir, so a second
 * run reads the prefs the first run wrote. Player and Revolver look the live objects up on each
 * access, so they follow a player that a load or death has replaced.
 */
using System.IO;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	/// <summary>
	/// Looked up on every access rather than cached, because loads and deaths in these tests can
	/// replace the PlayerSoul (one test asserts NotSame after a load).
	/// </summary>
	static PlayerSoul Player { get { return Object.FindObjectOfType<PlayerSoul>(); } }
	/// <summary>
	/// Direct cast: a null ToolInHand gives null, and any other tool type throws
	/// InvalidCastException. It is read only in J04_SaveSlots.
	/// </summary>
	static RevolverTool Revolver { get { return (RevolverTool)Player.aiComp.ToolInHand; } }

	/// <summary>Registers a scene built as the starting scene plus extra pieces.</summary>
	static void Register(string name, System.Action extra = null)
	{
		// The starting scene is built first and the extras after it, so extras can find objects it
		// creates, as the Lantern test does with "Tools Pool".
		Engine.RegisterScene(name, () => {
			global::StartingScene.Build();
			if (extra != null) extra();
		});
	}

	static void Load(string name)
	{
		Application.LoadLevel(name);
		// Waits two frames after the load request, so callers can read Player or the loaded level
		// name as soon as Load returns.
		Frames(2);
	}

	/// <summary>The application quits and starts again on the same prefs folder, in the starting scene.</summary>
	void NextRun()
	{
		// Quit followed by Reset stands for a restart of the application. The prefs path is set
		// after the reset and before the load, so the new run reads the same folder.
		Engine.Quit();
		Engine.Reset();
		Application.persistentDataPath = prefsDir;
		// Registers the starting scene again with no extras, so pieces added by a test's first
		// Register call are not part of the second run.
		Register(ConstantsManager.StartingSceneName);
		Load(ConstantsManager.StartingSceneName);
	}

	static T Trigger<T>(string name, float x) where T : Component
	{
		// The box spans x-1..x+1 and y 0..2, so a player placed at (x, 0, 0) stands inside it. For
		// example, x 5 covers 4..6, and x 1 covers 0..2, which includes 1.5.
		return Region<T>(name, new Vector3(x, 1f, 0f), new Vector3(2f, 2f, 2f));
	}

	/// <summary>The title screen: managers and UI, the splash over the "press any key" prompt, the case notes.</summary>
	static void TitleScreen()
	{
		global::StartingScene.Managers();
		global::StartingScene.UI();
		global::StartingScene.Pools();
		// The any-key detector gets its own panel, a button display wired like the others, and a
		// binding viz pointed at that display. J02 reads buttonVis.IsKBM after a key press.
		TitleScreenAnyKeyDetector anyKey = Make<TitleScreenAnyKeyDetector>("Any Key");
		anyKey.anyKeyPanel = anyKey.gameObject.AddComponent<UIPanel>();
		anyKey.buttonVis = Make<DesktopInputBindingUIHandler>("Button", Vector3.zero, anyKey.transform);
		global::StartingScene.Wire(anyKey.buttonVis);
		anyKey.buttonDetector = anyKey.gameObject.AddComponent<InputBindingDebugViz>();
		anyKey.buttonDetector.buttonVisRef = anyKey.buttonVis;
		TitleScreenTextDrifter drifter = anyKey.gameObject.AddComponent<TitleScreenTextDrifter>();
		// Upward drift at speed 10. J02 checks that the detector's y is above 0 after 20 frames.
		drifter.driftDir = Vector3.up;
		drifter.driftSpeed = 10f;
		TitleScreenSplashFader splash = Make<TitleScreenSplashFader>("Splash");
		splash.panelToFade = splash.gameObject.AddComponent<UIPanel>();
		splash.activateAfterFade = anyKey.gameObject;
		// The Case Notes object exists only so that J02 can assert GameObject.Find no longer finds
		// it after a key press.
		Make<TitleScreenCaseNotesHider>("Case Notes Hider").caseNotesObj = new GameObject("Case Notes");
	}

	[Fact]
	public void J02_TitleScreen()
	{
		// Boot loads Credits at once, and Credits loads Title Screen on any key. The test walks
		// this chain.
		Engine.RegisterScene("Boot", () => Make<LoadSceneImmediately>("Boot").sceneToLoad = "Credits");
		Engine.RegisterScene("Credits", () => {
			global::StartingScene.Managers();
			global::StartingScene.UI();
			Make<LoadSceneOnAnyKey>("Credits").sceneToLoad = "Title Screen";
		});
		Engine.RegisterScene("Title Screen", TitleScreen);
		Load("Boot");
		Assert.Equal("Credits", Application.loadedLevelName);
		Press(KeyCode.Return);
		// Return starts a zone fade rather than an instant switch, so the level name changes only
		// after Engine.Run(1.5f).
		Assert.True(GUIManager.IsFadeToZoneActive());
		Engine.Run(1.5f);
		Assert.Equal("Title Screen", Application.loadedLevelName);
		TitleScreenSplashFader splash = Object.FindObjectOfType<TitleScreenSplashFader>();
		Frames(10);
		// Ten frames in, the splash fade has begun but has not ended: alpha lies between 0.5 and
		// 0.999.
		Assert.InRange(splash.panelToFade.alpha, 0.5f, 0.999f);
		Press(KeyCode.Space);
		Assert.False(splash.gameObject.activeSelf);
		TitleScreenAnyKeyDetector anyKey = Object.FindObjectOfType<TitleScreenAnyKeyDetector>();
		Frames(20);
		// A is a keyboard key. After it, the display reports keyboard and mouse, the notebook
		// opens on the save-slot page, and the case notes are gone.
		Press(KeyCode.A);
		Frames(2);
		Assert.True(anyKey.buttonVis.IsKBM);
		Assert.True(GUIManager.IsNotebookUIActive());
		Assert.True(Object.FindObjectOfType<NotebookUIHandler>().saveSlotsRightPage.gameObject.activeInHierarchy);
		Assert.Null(GameObject.Find("Case Notes"));
		Assert.True(anyKey.transform.position.y > 0f);
	}

	[Fact]
	public void J03_ZoneChange()
	{
		Register(ConstantsManager.StartingSceneName, () => {
			// Standing in this region at x 5 leads to Zone B, where the East Door start position
			// puts the player at x -6.
			FadeToLevelLoadRegion region = Trigger<FadeToLevelLoadRegion>("To Zone B", 5f);
			region.sceneNameToLoad = "Zone B";
			region.spawnPositionToUse = "East Door";
		});
		Register("Zone B", () => Make<CharacterStartPosition>("East Door", new Vector3(-6f, 0f, 0f)));
		Load(ConstantsManager.StartingSceneName);
		// Set before the zone change, to show that flags carry across it.
		PersistenceManager.SetGlobalFlag("Visited", 1);
		Player.transform.position = new Vector3(5f, 0f, 0f);
		Frames(3);
		Assert.True(GUIManager.IsFadeToZoneActive());
		Engine.Run(1.5f);
		Assert.Equal("Zone B", Application.loadedLevelName);
		Assert.Equal(-6f, Player.transform.position.x, 2);
		Assert.Equal(1, PersistenceManager.GetGlobalFlag("Visited"));
		// The zone change writes a quick save. Its string starts with "3;0.000" and holds the new
		// scene and spawn x as ";Zone B;-6,".
		Assert.StartsWith("3;0.000", PlayerPrefs.GetString("SaveSlot1_Quick"));
		Assert.Contains(";Zone B;-6,", PlayerPrefs.GetString("SaveSlot1_Quick"));
	}

	[Fact]
	public void J04_SaveSlots()
	{
		// With isQuickSave false, the altar writes the full slot key SaveSlot1 and shows the
		// saving indicator for under 1.5 s.
		Register(ConstantsManager.StartingSceneName, () => Trigger<SaveInteraction>("Altar", 1f).isQuickSave = false);
		Load(ConstantsManager.StartingSceneName);
		Player.CurHealth = 3;
		ConstantsManager.NumOwnedBits = 42;
		PersistenceManager.SetGlobalFlag("Door", 7);
		Revolver.LoadChamber(2, BulletManager.AmmoType.Bubble);
		Revolver.SetToolFunction(2);
		Press(KeyCode.JoystickButton1);
		Assert.True(PlayerPrefs.HasKey("SaveSlot1"));
		Assert.True(GUIManager.IsSavingIndicatorActive());
		Engine.Run(1.5f);
		Assert.False(GUIManager.IsSavingIndicatorActive());
		Object.FindObjectOfType<SaveInteraction>().isQuickSave = true;
		Player.transform.position = new Vector3(1.5f, 0f, 0f);
		Player.CurHealth = 1;
		// Now that isQuickSave is true, the same press stores health 1 and x 1.5 as a quick save,
		// with no saving indicator.
		Press(KeyCode.JoystickButton1);
		Assert.False(GUIManager.IsSavingIndicatorActive());

		// The next run restores the quick save: position and health come from it, and bits, ammo,
		// tool function and flag match both saves.
		NextRun();
		Assert.Equal(1.5f, Player.transform.position.x, 2);
		Assert.Equal(1, Player.CurHealth);
		Assert.Equal(42, ConstantsManager.NumOwnedBits);
		Assert.Equal(BulletManager.AmmoType.Bubble, Revolver.GetChamberContents(2));
		Assert.Equal(2, Revolver.CurFunction);
		// The flag was set as "Door" and is read as "door", so flag lookups ignore case.
		Assert.Equal(7, PersistenceManager.GetGlobalFlag("door"));
		// At health 0 the full slot save comes back (x 0, health 3), and the quick-save key is
		// deleted.
		Player.CurHealth = 0;
		Engine.Run(1.5f);
		Assert.Equal(0f, Player.transform.position.x, 2);
		Assert.Equal(3, Player.CurHealth);
		Assert.False(PlayerPrefs.HasKey("SaveSlot1_Quick"));

		GUIManager.ShowNotebookSaveSlotsUI();
		// Slot 2 has no save. Loading it makes slot 2 current and leaves the door flag at 0.
		Object.FindObjectOfType<NotebookUIHandler>().LoadSaveSlot2();
		Engine.Run(2.5f);
		Assert.Equal(2, PersistenceManager.CurSaveSlot);
		Assert.Equal(0, PersistenceManager.GetGlobalFlag("door"));
		// The reply shows that clearsave 1 switches back to slot 1 before it deletes that slot's
		// key.
		Assert.Equal("changed to save slot 1 - cleared save on slot 1", DebugConsole.Execute("clearsave 1"));
		Assert.False(PlayerPrefs.HasKey("SaveSlot1"));
	}

	[Fact]
	public void SavesAreFoundFromAnotherStartFolder()
	{
		// The working directory and XDG_DATA_HOME are process-wide, so finally restores both
		// whatever the asserts do.
		string cwd = Directory.GetCurrentDirectory();
		// Points at a folder that does not exist yet.
		System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(prefsDir, "not yet made"));
		try
		{
			Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(prefsDir, "a")).FullName);
			// Clearing persistentDataPath lets it be worked out again for each working directory.
			// The save made from folder a must still be found from folder b, so the prefs location
			// cannot depend on the working directory.
			Application.persistentDataPath = null;
			Register(ConstantsManager.StartingSceneName);
			Load(ConstantsManager.StartingSceneName);
			PersistenceManager.Save(false);
			Engine.Quit();
			Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(prefsDir, "b")).FullName);
			Application.persistentDataPath = null;
			Assert.True(PlayerPrefs.HasKey("SaveSlot1"));
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
		}
	}

	[Fact]
	public void J05_FlagsAndObjectState()
	{
		Register(ConstantsManager.StartingSceneName, () => {
			// The switch sits under a Room parent with stateIsSaved set, so its SwitchState must
			// come back after the load.
			Make<Switch>("Lever", Vector3.zero, new GameObject("Room").transform).stateIsSaved = true;
			// Entered at x 5 and then left. As a one-shot region it must stay gone after the load:
			// Find("Once") returns null.
			Trigger<PlayerSensitiveRegion>("Once", 5f).oneShot = true;
		});
		Load(ConstantsManager.StartingSceneName);
		DebugConsole.Execute("setglobalflag Quest 3");
		DebugConsole.Execute("setglobalstring Suspect Mister Button");
		// Two plot steps, Bubble then Thud, read back as progress 2.
		PersistenceManager.SetMainPlotProgress(BulletManager.AmmoType.Bubble);
		PersistenceManager.SetMainPlotProgress(BulletManager.AmmoType.Thud);
		Object.FindObjectOfType<Switch>().SwitchState = true;
		Player.transform.position = new Vector3(5f, 0f, 0f);
		Frames(3);
		Player.transform.position = Vector3.zero;
		Frames(3);
		Assert.Equal("saved to slot 1", DebugConsole.Execute("save"));
		// Clearing flags before the load shows that the values come from the save and not from
		// memory.
		PersistenceManager.ClearFlags();
		DebugConsole.Execute("load");
		Engine.Run(1.5f);
		// Lower-case names read back both the flag and the string, so both lookups ignore case.
		Assert.Equal(3, PersistenceManager.GetGlobalFlag("quest"));
		Assert.Equal("Mister Button", PersistenceManager.GetGlobalString("suspect"));
		Assert.Equal(2, PersistenceManager.GetMainPlotProgress());
		Assert.True(Object.FindObjectOfType<Switch>().SwitchState);
		Assert.Null(GameObject.Find("Once"));
	}

	[Fact]
	public void J06_DebugToggles()
	{
		Register(ConstantsManager.StartingSceneName);
		Load(ConstantsManager.StartingSceneName);
		// In the bare debug listing, visregions follows a line break.
		Assert.Contains("\nvisregions", DebugConsole.Execute("debug"));
		Assert.Equal("new state for 'VisRegions': True", DebugConsole.Execute("debug visregions"));
		// The toggle survives a restart, because it is kept in PlayerPrefs as
		// DebugState_VisRegions. "debug reset" writes 0 there.
		NextRun();
		Assert.True(PersistenceManager.GetDebugState(PersistenceManager.DebugState.VisRegions));
		DebugConsole.Execute("debug reset");
		Assert.False(PersistenceManager.GetDebugState(PersistenceManager.DebugState.VisRegions));
		Assert.Equal(0, PlayerPrefs.GetInt("DebugState_VisRegions"));
	}

	[Fact]
	public void LoadRestoresTheQuickSaveNotTheLiveScene()
	{
		Register(ConstantsManager.StartingSceneName);
		Load(ConstantsManager.StartingSceneName);
		Player.CurHealth = 3;
		ConstantsManager.NumOwnedBits = 42;
		// The quick save holds health 3 and 42 bits. The console load must undo the changes made
		// after it.
		PersistenceManager.Save(true);
		Player.CurHealth = 1;
		ConstantsManager.NumOwnedBits = 0;
		DebugConsole.Execute("load");
		Engine.Run(1.5f);
		Assert.Equal(3, Player.CurHealth);
		Assert.Equal(42, ConstantsManager.NumOwnedBits);
	}

	[Fact]
	public void LoadingASaveFromAnUnknownSceneStartsInTheStartingScene()
	{
		// Old Zone is registered only in the first run, so after NextRun the save names a scene
		// the new run does not know.
		Register("Old Zone");
		Load("Old Zone");
		Assert.Equal("saved to slot 1", DebugConsole.Execute("save"));
		NextRun();
		PlayerSoul before = Player;
		GUIManager.ShowNotebookSaveSlotsUI();
		Object.FindObjectOfType<NotebookUIHandler>().LoadSaveSlot1();
		// The load falls back to the starting scene and builds a new PlayerSoul.
		Engine.Run(2.5f);
		Assert.Equal(ConstantsManager.StartingSceneName, Application.loadedLevelName);
		Assert.NotSame(before, Player);
	}

	[Fact]
	public void Saves_WithAPlainToolInHandAndUnderACommaLocale()
	{
		// Adds a Lantern prefab that carries only BaseTool to the Tools Pool, so the player can
		// hold a tool that is not a RevolverTool.
		Register(ConstantsManager.StartingSceneName, () => global::StartingScene.Prefab(GameObject.Find("Tools Pool").GetComponent<SpawnPool>(), "Lantern", typeof(BaseTool)));
		Load(ConstantsManager.StartingSceneName);
		Player.GetComponent<SideScrollingPlayerAnimation>().WearTool("Lantern");
		Frames(2);
		Assert.Equal("saved to slot 1", DebugConsole.Execute("save"));
		// Saving with that tool in hand must raise no exception.
		Assert.Empty(Engine.exceptions);

		// Inside UnderCommaLocale, an x of 1.5 must survive a save and a restart unchanged.
		UnderCommaLocale(() =>
		{
			Player.transform.position = new Vector3(1.5f, 0f, 0f);
			Assert.Equal("saved to slot 1", DebugConsole.Execute("save"));
			NextRun();
			Assert.Equal(1.5f, Player.transform.position.x, 2);
		});
	}
}
