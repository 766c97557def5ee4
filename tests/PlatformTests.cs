/*
 * Covers the platform-facing parts of the game: debug console commands, Steam stats and
 * achievements, the epilogue vignettes, the web-player anti-piracy check, performance and quality
 * settings, the inventory, the iTween samples and the mock Debug log. Scenes are registered with
 * Engine.RegisterScene and loaded through Application.LoadLevel, then given frames before the
 * assertions. Steam tests mark the API licensed with SetLicensedForTest before building the Steam
 * object through Steam(), which adds both Steam components while the object is inactive.
 */
#define DEBUG_LEVEL_LOG
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
	/// <summary>The starting scene with a start position named "Shopping District" at x = 10.</summary>
	static void SceneWithStartPosition()
	{
		// Replaces the starting scene's builder so the scene also holds a CharacterStartPosition
		// named "Shopping District" at x = 10, which the teleport commands list and move to.
		Engine.RegisterScene(ConstantsManager.StartingSceneName, () => {
			global::StartingScene.Build();
			Make<CharacterStartPosition>("Shopping District", new Vector3(10f, 0f, 0f));
		});
		Application.LoadLevel(ConstantsManager.StartingSceneName);
		Frames(2);
	}

	[Fact]
	public void J36_DebugConsole()
	{
		SceneWithStartPosition();
		// A command missing its arguments answers with syntax help and leaves HasCheated at 0. A
		// command naming an unknown item sets it to 1.
		Assert.StartsWith("syntax", DebugConsole.Execute("giveitem"));
		Assert.Equal(0, PersistenceManager.GetGlobalFlag("HasCheated"));
		Assert.Contains("unknown item", DebugConsole.Execute("giveitem banana"));
		Assert.Equal(1, PersistenceManager.GetGlobalFlag("HasCheated"));
		DebugConsole.Execute("giveitem bubbles");
		Assert.True(BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Bubble));
		// The argument 2 selects the second petal piece upgrade.
		DebugConsole.Execute("giveitem heartpiece 2");
		Assert.True(ConstantsManager.IsUpgradeUnlocked(ConstantsManager.UpgradeTypes.PetalPiece2));
		// Each of these commands sets a global flag of the same name to 1. Afterwards iddqd leaves
		// invulnerable at 0.
		foreach (string flag in new[] { "unlimitedammo", "invulnerable", "noclip", "gangstah" })
		{
			DebugConsole.Execute(flag);
			Assert.Equal(1, PersistenceManager.GetGlobalFlag(flag));
		}
		DebugConsole.Execute("iddqd");
		Assert.Equal(0, PersistenceManager.GetGlobalFlag("invulnerable"));
		// With no argument, teleport lists the start positions. tele 1 picks one by number and
		// moves the player soul to x = 10, the only start position here.
		Assert.Contains("Shopping District", DebugConsole.Execute("teleport"));
		Assert.StartsWith("teleporting", DebugConsole.Execute("tele 1"));
		Assert.Equal(10f, PersistenceManager.PlayerSoul.transform.position.x);
		Assert.StartsWith("error", DebugConsole.Execute("teleport nowhere"));
		Assert.Contains("is invalid", DebugConsole.Execute("debug nosuchflag"));
		DebugConsole.Execute("skipintro");
		Assert.Equal(1, PersistenceManager.GetGlobalFlag("HasUsedToilet"));
		Assert.True(BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Thud));
		// Flag names ignore case: Doors is read back as doors, and clearsavedflags resets it to 0.
		DebugConsole.Execute("setglobalflag Doors 3");
		Assert.Equal(3, PersistenceManager.GetGlobalFlag("doors"));
		DebugConsole.Execute("clearsavedflags");
		Assert.Equal(0, PersistenceManager.GetGlobalFlag("doors"));
		// The flag is set by hand so resetbindings has something to clear.
		InputManager.HasBoundGamepadButtons = true;
		DebugConsole.Execute("resetbindings");
		Assert.False(InputManager.HasBoundGamepadButtons);
		// Without a name, loadzone answers with syntax help. With the registered Depot, the level
		// changes within five simulated seconds.
		Assert.StartsWith("syntax", DebugConsole.Execute("loadzone"));
		Engine.RegisterScene("Depot", global::StartingScene.Build);
		DebugConsole.Execute("loadzone Depot");
		Engine.Run(5f);
		Assert.Equal("Depot", Application.loadedLevelName);
		DebugConsole.Execute("quit");
		Assert.True(Application.quitRequested);
	}

	/// <summary>The Steam object of the game: SteamManager with SteamStatsAndAchievements.</summary>
	static GameObject Steam()
	{
		GameObject go = new GameObject("Steam");
		go.SetActive(false);
		// Both components are added while the object is inactive, so neither wakes before the
		// other exists.
		go.AddComponent<SteamManager>();
		go.AddComponent<SteamStatsAndAchievements>();
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void J37_Steam()
	{
		// Before SetLicensedForTest the API counts as unlicensed. Within one frame the game
		// requests quit, SteamManager stays uninitialized and the Steam object is destroyed, which
		// Unity's overloaded == reports as null.
		GameObject unlicensed = Steam();
		Frames(1);
		Assert.True(Application.quitRequested);
		Assert.False(SteamManager.IsInitialized);
		Assert.True(unlicensed == null);

		Steamworks.SteamAPI.SetLicensedForTest(true);
		StartingScene();
		Steam();
		GunTarget target = GameObject.Find("Franky Hit Box").GetComponent<GunTarget>();
		// A Thud pickup at x = 1 whose 4×4×2 trigger encloses Emma; pressing E there awards
		// ThudsFound.
		GameObject pickup = new GameObject("Revolver Pickup");
		pickup.SetActive(false);
		pickup.transform.position = new Vector3(1f, 0f, 0f);
		BoxCollider box = pickup.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 4f, 2f);
		pickup.AddComponent<PickupBulletsInteraction>().ammoType = BulletManager.AmmoType.Thud;
		pickup.SetActive(true);
		Frames(3);
		Assert.True(SteamManager.IsInitialized);

		Press(KeyCode.E);
		// One hit on Franky's hit box from the player soul makes TimesShotFranky 1. Holding D for
		// a second walks far enough for MilesWalked to rise above zero.
		target.HitTarget(PersistenceManager.PlayerSoul.gameObject, Vector3.left, BulletManager.AmmoType.Thud);
		Input.SetKey(KeyCode.D, true);
		Engine.Run(1f);
		Input.SetKey(KeyCode.D, false);
		Frames(2);
		bool achieved;
		Steamworks.SteamUserStats.GetAchievement("ThudsFound", out achieved);
		Assert.True(achieved);
		int shots;
		float miles;
		Steamworks.SteamUserStats.GetStat("TimesShotFranky", out shots);
		Steamworks.SteamUserStats.GetStat("MilesWalked", out miles);
		Assert.Equal(1, shots);
		Assert.True(miles > 0f);

		// Bubbles granted through the console leave BubblesFound unset.
		DebugConsole.Execute("giveitem bubbles");
		Frames(2);
		Steamworks.SteamUserStats.GetAchievement("BubblesFound", out achieved);
		Assert.False(achieved);
	}

	[Fact]
	public void Steam_ResetAchievementsCommandClearsUnlocked()
	{
		Steamworks.SteamAPI.SetLicensedForTest(true);
		StartingScene();
		Steam();
		Frames(3);
		// An achievement awarded directly is cleared again by resetachievements.
		SteamStatsAndAchievements.AwardAchievement(SteamStatsAndAchievements.AchievementName.ThudsFound);
		bool achieved;
		Steamworks.SteamUserStats.GetAchievement("ThudsFound", out achieved);
		Assert.True(achieved);
		DebugConsole.Execute("resetachievements");
		Steamworks.SteamUserStats.GetAchievement("ThudsFound", out achieved);
		Assert.False(achieved);
	}

	[Fact]
	public void J38_Epilogue()
	{
		Steamworks.SteamAPI.SetLicensedForTest(true);
		// The epilogue ends by loading Title Screen, so a minimal scene is registered under that
		// name.
		Engine.RegisterScene("Title Screen", () => new GameObject("Title"));
		StartingScene();
		Steam();
		GameObject go = new GameObject("Epilogue");
		go.SetActive(false);
		EpilogueSequence epilogue = go.AddComponent<EpilogueSequence>();
		epilogue.vignetteDelays = new float[] { 3f, 3f, 3f };
		epilogue.vignetteCameras = new GameObject[3];
		epilogue.vignetteGroups = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			epilogue.vignetteCameras[i] = Make<Camera>("Vignette Camera " + i).gameObject;
			EpilogueSequenceAchievement ending = Make<EpilogueSequenceAchievement>("Vignette " + i);
			// Vignette i unlocks JonesEnding_1 + i, which relies on the three ending values being
			// consecutive in the enum.
			ending.achievementToUnlock = SteamStatsAndAchievements.AchievementName.JonesEnding_1 + i;
			epilogue.vignetteGroups[i] = ending.gameObject;
		}
		go.SetActive(true);
		Frames(1);
		// One frame in, the first camera is still off. By 2.1 s JonesEnding_1 is awarded, and by
		// 3.1 s camera 1 is current.
		Assert.False(epilogue.vignetteCameras[0].activeSelf);
		Engine.Run(2.1f);
		bool achieved;
		Steamworks.SteamUserStats.GetAchievement("JonesEnding_1", out achieved);
		Assert.True(achieved);
		Engine.Run(1f);
		Assert.Same(epilogue.vignetteCameras[1], CameraManager.GetCurrentCamera());
		// A Space press right after camera 1 becomes current doesn't advance. A second later it
		// switches to camera 2 and hides the first vignette group. On the last vignette it loads
		// Title Screen.
		Press(KeyCode.Space);
		Assert.Same(epilogue.vignetteCameras[1], CameraManager.GetCurrentCamera());
		Engine.Run(1f);
		Press(KeyCode.Space);
		Assert.Same(epilogue.vignetteCameras[2], CameraManager.GetCurrentCamera());
		Assert.False(epilogue.vignetteGroups[0].activeSelf);
		Engine.Run(1f);
		Press(KeyCode.Space);
		Assert.Equal("Title Screen", Application.loadedLevelName);
	}

	static AntiPiracy Check(string url)
	{
		// The URL is set before activation, and one frame lets the component act on it. The check
		// has one permitted host and one bounce address.
		Application.absoluteURL = url;
		GameObject go = new GameObject("Anti Piracy");
		go.SetActive(false);
		AntiPiracy check = go.AddComponent<AntiPiracy>();
		check.m_permittedRemoteHosts = new string[] { "http://games.test/" };
		check.m_bounceToURL = "http://games.test/play";
		go.SetActive(true);
		Frames(1);
		return check;
	}

	[Fact]
	public void J39_AntiPiracy()
	{
		// Off the web player nothing happens even for a foreign host. On WindowsWebPlayer a
		// foreign host opens the bounce URL, and a permitted host evaluates one script instead.
		// The lists accumulate across checks, so the URL count stays at one.
		Check("http://copies.test/game.unity3d");
		Assert.Empty(Application.openedURLs);
		Assert.Empty(Application.evaluatedScripts);
		Application.SetPlatformForTest(RuntimePlatform.WindowsWebPlayer);
		Check("http://copies.test/game.unity3d");
		Assert.Single(Application.openedURLs);
		Assert.Empty(Application.evaluatedScripts);
		Check("http://games.test/game.unity3d");
		Assert.Single(Application.openedURLs);
		Assert.Single(Application.evaluatedScripts);
	}

	[Fact]
	public void J40_Performance()
	{
		StartingScene();
		Engine.Run(1f);
		// One simulated second averages about 60 frames per second, and the render path starts at
		// UsePlayerSettings.
		Assert.InRange(PerformanceManager.AverageFPS, 59f, 61f);
		Assert.Equal(RenderingPath.UsePlayerSettings, PerformanceManager.RenderPath);
		GUIManager.ShowNotebookOptionsUI();
		Frames(2);
		NotebookUIHandler notebook = Object.FindObjectOfType<NotebookUIHandler>();
		// Stepping quality down twice, applying and confirming the dialog leaves quality level 1.
		notebook.PrevQualitySetting();
		notebook.PrevQualitySetting();
		notebook.ApplySettings();
		Frames(2);
		Object.FindObjectOfType<ConfirmUIHandler>().Confirm();
		Frames(2);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Camera vignette = Make<Camera>("Cinematic Camera");
		// A cinematic camera added after that change is set to Forward rendering.
		CameraManager.AddCinematicCamera(vignette.gameObject, vignette.gameObject);
		Assert.Equal(RenderingPath.Forward, vignette.renderingPath);
	}

	[Fact]
	public void J41_Inventory()
	{
		GameObject go = new GameObject("Satchel");
		go.SetActive(false);
		Inventory inventory = go.AddComponent<Inventory>();
		// Duplicates in the default contents add up to two keys and one map. Names are
		// case-sensitive, so "Key" counts 0.
		inventory.defaultInventoryContents = new string[] { "key", "map", "key" };
		go.SetActive(true);
		Assert.Equal(2, inventory.HasItem("key"));
		Assert.Equal(1, inventory.HasItem("map"));
		Assert.Equal(0, inventory.HasItem("Key"));
		// AddItem takes a count that defaults to one. ClearItem removes every key at once.
		inventory.AddItem("map", 2);
		inventory.AddItem("coin");
		Assert.Equal(3, inventory.HasItem("map"));
		Assert.Equal(1, inventory.HasItem("coin"));
		inventory.ClearItem("key");
		Assert.Equal(0, inventory.HasItem("key"));
	}

	[Fact]
	public void J42_iTweenSamples()
	{
		Transform mover = Make<MoveSample>("Mover").transform;
		Transform turner = Make<RotateSample>("Turner").transform;
		Make<SampleInfo>("Info");
		// The samples take the mover to x ≈ 2 by 1.15 s and back to ≈ 0 by 2.3 s, and turn the
		// turner to 90° about x by 1.5 s.
		Engine.Run(1.15f);
		Assert.Equal(2f, mover.position.x, 1);
		Engine.Run(0.35f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(90f, 0f, 0f), turner.rotation) < 1f);
		Engine.Run(0.8f);
		Assert.Equal(0f, mover.position.x, 1);
		Assert.Empty(Application.openedURLs);
		// Pressing the sample info's link button opens exactly one URL.
		GUILayout.Press("http://itween.pixelplacement.com");
		Frames(1);
		Assert.Single(Application.openedURLs);
	}

	[Fact]
	public void J43_UnityMockDebug()
	{
		List<string> lines = new List<string>();
		// The mock's Log, LogWarning and LogError reach Debug.logged as Log, Warning and Error.
		// The listener is removed in finally so later tests don't collect lines.
		System.Action<string, LogType> listen = (text, type) => lines.Add(type + " " + text);
		Debug.logged += listen;
		try
		{
			UnityMock.Debug.Log("one");
			UnityMock.Debug.LogWarning("two");
			UnityMock.Debug.LogError("three", null);
		}
		finally
		{
			Debug.logged -= listen;
		}
		Assert.Equal(new[] { "Log one", "Warning two", "Error three" }, lines);
	}

	[Fact]
	public void TeleportMatchesNameInAnyCase()
	{
		SceneWithStartPosition();
		// Start position names match regardless of case.
		Assert.StartsWith("teleporting", DebugConsole.Execute("teleport sHopPing dIstricT"));
		Assert.Equal(10f, PersistenceManager.PlayerSoul.transform.position.x);
	}
}
