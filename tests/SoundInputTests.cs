/*
 * Exercises sound, music, UI helpers and input in the starting scene: one-shot sounds from the
 * Sounds pool, music track changes, chat bubbles and arrows from the UI pool, notebook and confirm
 * dialogs, keyboard, mouse and gamepad movement, key rebinding, the gamepad binding wizard and
 * button prompt labels. Tests set volumes and bindings through DebugConsole commands or
 * components, advance with Frames or Engine.Run, and then read pools, AudioSource state, camera
 * components and label text. Clip makes clips of a given length, Pad answers one wizard step, and
 * ButtonDisplay adds a wired button display to a component's object.
 */
using PathologicalGames;
using UnityEngine;
using Xunit;

public class SoundInputTests : GameTest
{
	static AudioClip Clip(string name, float seconds)
	{
		// One channel at 1000 samples per second, so the length is seconds*1000 samples: 0.5 s
		// gives 500 and 60 s gives 60000.
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	/// <summary>The starting scene; returns Emma.</summary>
	static GameObject Zone()
	{
		StartingScene();
		return PersistenceManager.PlayerSoul.gameObject;
	}

	[Fact]
	public void J32_Sound()
	{
		StartingScene();
		// The console reply echoes the new sound volume.
		Assert.Contains("0.5", DebugConsole.Execute("setsoundvolume 0.5"));
		AudioSource shot = AudioSourceEx.PlayClipAtPoint(Clip("example_sound", 0.5f), new Vector3(3f, 1f, 0f), 0.2f);
		// The expected volume is 0.975 times the 0.5 sound volume, that is 0.4875.
		Assert.Equal(0.975f * 0.5f, shot.volume, 3);
		Assert.Equal(new Vector3(3f, 1f, 0f), shot.transform.position);
		SpawnPool sounds = PoolManager.Pools["Sounds"];
		Assert.True(sounds.IsSpawned(shot.transform));
		// Within 1 s the 0.5 s clip has ended and its source is no longer spawned from the pool.
		Engine.Run(1f);
		Assert.False(sounds.IsSpawned(shot.transform));

		SoundManager manager = Object.FindObjectOfType<SoundManager>();
		manager.A_Moody_Walk_Music = Clip("moody", 60f);
		manager.Basement_Jazz_Music = Clip("jazz", 60f);
		SoundManager.PlayMusic(SoundManager.MusicTracks.A_Moody_Walk);
		Frames(1);
		Assert.Equal("moody", manager.audioSourceComp.clip.name);
		// The old clip stays during the change: at 0.25 s moody still plays at part volume, by
		// 0.75 s jazz is playing, and 1 s later it is at volume 1.
		SoundManager.PlayMusic(SoundManager.MusicTracks.Basement_Jazz);
		Engine.Run(0.25f);
		Assert.Equal("moody", manager.audioSourceComp.clip.name);
		Assert.InRange(manager.audioSourceComp.volume, 0.1f, 0.9f);
		Engine.Run(0.5f);
		Assert.Equal("jazz", manager.audioSourceComp.clip.name);
		Assert.True(manager.audioSourceComp.isPlaying);
		Engine.Run(1f);
		Assert.Equal(1f, manager.audioSourceComp.volume);

		DebugConsole.Execute("setmusicvolume 0.25");
		// Reloading the scene must keep both volumes that the console commands set.
		Application.LoadLevel(ConstantsManager.StartingSceneName);
		Frames(2);
		Assert.Equal(0.25f, SoundManager.MusicVolume);
		Assert.Equal(0.5f, SoundManager.SoundsVolume);
	}

	[Fact]
	public void AudioTweaks_ReadUnderACommaLocale()
	{
		// Building the scene inside UnderCommaLocale must still give a 0.975 volume factor and a
		// maxDistance of 500.
		UnderCommaLocale(StartingScene);
		AudioSource shot = AudioSourceEx.PlayClipAtPoint(Clip("example_sound", 0.5f), Vector3.zero, 0.2f);
		Assert.Equal(0.975f * SoundManager.SoundsVolume, shot.volume, 3);
		Assert.Equal(500f, shot.maxDistance);
	}

	[Fact]
	public void J33_UIHub()
	{
		Zone();
		// Runs 2 s after the load before touching the UI.
		Engine.Run(2f);
		GameObject sign = new GameObject("Sign");
		sign.transform.position = new Vector3(2f, 10f, 0f);
		GameObject bubble = GUIManager.ShowChatBubble(sign, Vector3.up, "hello there");
		Assert.Equal("hello there", bubble.GetComponent<ChatBubbleHandler>().textLabel.text);
		sign.transform.position = new Vector3(4f, 11f, 0f);
		Frames(1);
		Assert.True(bubble.activeInHierarchy);
		// The bubble follows its target. With the offset up and the sign at (4, 11), it sits at
		// the UI position of (4, 12, 0).
		Assert.Equal(GUIManager.WorldToUIPos(new Vector3(4f, 12f, 0f)), bubble.transform.localPosition);
		GameObject arrow = GUIManager.ShowUpDownArrow(sign, Vector3.up);
		Frames(1);
		SpawnPool ui = PoolManager.Pools["UI"];
		Assert.True(ui.IsSpawned(bubble.transform) && ui.IsSpawned(arrow.transform));
		// Destroying the target returns both the bubble and the arrow to the UI pool within two
		// frames.
		Object.Destroy(sign);
		Frames(2);
		Assert.False(ui.IsSpawned(bubble.transform));
		Assert.False(ui.IsSpawned(arrow.transform));

		// Opening notebook options enables the world camera's blur and hides the assorted UI
		// group. Hiding the notebook reverses both within 2 s.
		BlurEffect blur = GUIManager.MainWorldCamera.GetComponent<BlurEffect>();
		Assert.False(blur.enabled);
		GUIManager.ShowNotebookOptionsUI();
		Engine.Run(1f);
		Assert.True(blur.enabled);
		Assert.False(GUIManager.AssortedUIGroup.activeSelf);

		NotebookUIHandler notebook = Object.FindObjectOfType<NotebookUIHandler>();
		// Quitting to desktop goes through the confirm dialog. Confirming requests the quit and
		// closes the dialog.
		notebook.QuitToDesktop();
		Engine.Run(0.5f);
		Object.FindObjectOfType<ConfirmUIHandler>().Confirm();
		Engine.Run(1f);
		Assert.True(Application.quitRequested);
		Assert.False(GUIManager.IsConfirmUIActive());

		GUIManager.HideNotebookUI();
		Engine.Run(2f);
		Assert.False(blur.enabled);
		Assert.True(GUIManager.AssortedUIGroup.activeSelf);
	}

	[Fact]
	public void UpDownArrow_HidesWhenPlayerLeavesRegion()
	{
		Zone();
		Engine.Run(2f);
		GameObject stairs = new GameObject("Stairs");
		// The collider and the region are added while the object is inactive, so all its parts are
		// in place before it activates.
		stairs.SetActive(false);
		stairs.transform.position = new Vector3(0f, 1f, 0f);
		BoxCollider box = stairs.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 4f, 4f);
		stairs.AddComponent<UpDownTeleportRegion>().upTeleportTarget = Make<TeleportTarget>("Up", new Vector3(0f, 10f, 0f));
		stairs.SetActive(true);
		Frames(3);
		Transform arrow = null;
		// The arrow is found by name prefix among the assorted UI group's children. If several
		// match, the last one wins.
		foreach (Transform t in GUIManager.AssortedUIGroup.transform) if (t.name.StartsWith("Up Arrow")) arrow = t;
		SpawnPool ui = PoolManager.Pools["UI"];
		Assert.True(ui.IsSpawned(arrow));
		// Walking right for 1 s leaves the 2-wide region at x -1..1, and the arrow goes back to
		// the pool.
		Input.SetKey(KeyCode.D, true);
		Engine.Run(1f);
		Input.SetKey(KeyCode.D, false);
		Engine.Run(1f);
		Assert.False(ui.IsSpawned(arrow));
		GameObject sign = new GameObject("Sign");
		sign.transform.position = new Vector3(9f, 3f, 0f);
		// A request for another target hands back the same pooled arrow object.
		Assert.Same(arrow.gameObject, GUIManager.ShowUpDownArrow(sign, Vector3.up));
		// Moving the stairs away must not despawn the arrow, which now belongs to the sign.
		stairs.transform.position = new Vector3(-500f, 0f, 0f);
		Frames(2);
		Assert.True(ui.IsSpawned(arrow));
	}

	[Fact]
	public void ConfirmCancel_SendsCancelMessage()
	{
		StartingScene();
		GUIManager.ShowNotebookOptionsUI();
		Engine.Run(1f);
		NotebookUIHandler notebook = Object.FindObjectOfType<NotebookUIHandler>();
		notebook.QuitToTitle();
		ConfirmUIHandler confirm = Object.FindObjectOfType<ConfirmUIHandler>();
		// The dialog selects its cancel button first. Cancelling returns the selection to the
		// notebook's options button and closes the dialog.
		Assert.Equal(confirm.cancelButton, UICamera.selectedObject);
		confirm.Cancel();
		Engine.Run(1f);
		Assert.Equal(notebook.cluesToOptionsButton, UICamera.selectedObject);
		Assert.False(GUIManager.IsConfirmUIActive());
	}

	[Fact]
	public void J34_Input()
	{
		Transform emma = Zone().transform;
		// Marks gamepad buttons as bound, the state J35 reaches only through the binding wizard,
		// so the joystick axis below moves the player.
		InputManager.HasBoundGamepadButtons = true;
		float x = emma.position.x;
		Input.SetKey(KeyCode.D, true);
		Engine.Run(0.5f);
		Input.SetKey(KeyCode.D, false);
		Assert.True(emma.position.x > x + 1f);
		// Keyboard movement counts as mouse use. The joystick axis below turns it off again.
		Assert.True(InputManager.IsUsingMouse);

		Engine.Run(1f);
		x = emma.position.x;
		Input.SetAxis("Joy1 Axis 1", -1f);
		Engine.Run(1f);
		Input.SetAxis("Joy1 Axis 1", 0f);
		Assert.True(emma.position.x < x - 1f);
		Assert.False(InputManager.IsUsingMouse);

		Input.SetKey(KeyCode.A, true);
		// The aim point is 10 units right and 2 up from the player. After key and mouse input, the
		// aim x is above 0.9.
		Input.mousePosition = GUIManager.MainWorldCamera.WorldToScreenPoint(emma.position + new Vector3(10f, 2f, 0f));
		Frames(2);
		Input.SetKey(KeyCode.A, false);
		Assert.True(InputManager.IsUsingMouse);
		Assert.True(Screen.showCursor);
		Assert.True(InputManager.Aim.x > 0.9f);
		// After 5.5 s more, the cursor is hidden.
		Engine.Run(5.5f);
		Assert.False(Screen.showCursor);
	}

	static DesktopInputBindingUIHandler ButtonDisplay(Component owner)
	{
		DesktopInputBindingUIHandler display = owner.gameObject.AddComponent<DesktopInputBindingUIHandler>();
		global::StartingScene.Wire(display);
		return display;
	}

	/// <summary>Pushes a joystick button (or a stick half) for two frames, then waits out the binding wizard's cooldown.</summary>
	static void Pad(KeyCode button, string axis = null, float value = 0f)
	{
		// With no axis the key is held. With an axis, that axis is set instead; for example,
		// ("Joy1 Axis 1", -1f) pushes stick 1 left for two frames.
		if (axis == null) Input.SetKey(button, true); else Input.SetAxis(axis, value);
		Frames(2);
		if (axis == null) Input.SetKey(button, false); else Input.SetAxis(axis, 0f);
		Engine.Run(3.5f);
	}

	[Fact]
	public void J35_Rebinding()
	{
		Transform emma = Zone().transform;
		// A keybind field for Right with its own display. Its label first reads D.
		KeybindUIHandler field = Make<KeybindUIHandler>("Right Key");
		field.keyName = "Right";
		field.buttonDisplay = ButtonDisplay(field);
		Frames(2);
		Assert.Equal("D", field.buttonDisplay.buttonLabel.text);
		// After DetectKey, the next key pressed, L, becomes the Right binding: D no longer moves
		// the player and L does.
		field.DetectKey();
		Frames(1);
		Input.SetKey(KeyCode.L, true);
		Frames(2);
		Input.SetKey(KeyCode.L, false);
		Assert.Equal("L", field.buttonDisplay.buttonLabel.text);
		float x = emma.position.x;
		Input.SetKey(KeyCode.D, true);
		Engine.Run(0.5f);
		Input.SetKey(KeyCode.D, false);
		Assert.Equal(x, emma.position.x, 2);
		Input.SetKey(KeyCode.L, true);
		Engine.Run(0.5f);
		Input.SetKey(KeyCode.L, false);
		Assert.True(emma.position.x > x + 1f);

		// One frame of joystick input before any gamepad binding opens the gamepad binding UI.
		Input.SetAxis("Joy1 Axis 1", -1f);
		Frames(1);
		Input.SetAxis("Joy1 Axis 1", 0f);
		Assert.True(GUIManager.IsGamepadBindingUIActive());
		Engine.Run(12f);
		// Thirteen steps, four buttons and then nine stick or trigger halves, each answered by one
		// Pad call. The order decides the binding, so JoystickButton7 becomes the menu button
		// (Start) and Axis 6+ the right trigger.
		Pad(KeyCode.JoystickButton0);
		Pad(KeyCode.JoystickButton1);
		Pad(KeyCode.JoystickButton3);
		Pad(KeyCode.JoystickButton7);
		Pad(KeyCode.None, "Joy1 Axis 1", -1f);
		Pad(KeyCode.None, "Joy1 Axis 1", 1f);
		Pad(KeyCode.None, "Joy1 Axis 2", -1f);
		Pad(KeyCode.None, "Joy1 Axis 2", 1f);
		Pad(KeyCode.None, "Joy1 Axis 6", 1f);
		Pad(KeyCode.None, "Joy1 Axis 4", -1f);
		Pad(KeyCode.None, "Joy1 Axis 4", 1f);
		Pad(KeyCode.None, "Joy1 Axis 5", -1f);
		Pad(KeyCode.None, "Joy1 Axis 5", 1f);
		// The last press is made with axis 1 held at 1. Afterwards the wizard has closed, buttons
		// are bound, and the pad is read as Sony.
		Input.SetAxis("Joy1 Axis 1", 1f);
		Pad(KeyCode.JoystickButton0);
		Assert.True(InputManager.HasBoundGamepadButtons);
		Assert.False(GUIManager.IsGamepadBindingUIActive());
		Assert.Equal(InputManager.GamepadTypes.Sony, InputManager.GamepadType);
		Assert.Equal("JoystickButton7", cInput.GetText("Gamepad Menu", 1));
		Assert.Equal(InputManager.InputBindingButtonTypes.Start, InputManager.GetButtonTypeForInputBinding("JoystickButton7"));
		Assert.Equal(InputManager.InputBindingButtonTypes.RightTrigger, InputManager.GetButtonTypeForInputBinding("Joy1 Axis 6+"));
		Assert.Equal(InputManager.InputBindingButtonTypes.RightStick, InputManager.GetButtonTypeForInputBinding("Joy1 Axis 5+"));
	}

	[Fact]
	public void SpecificButton_GeneralButtonOutranksGamepadButton()
	{
		StartingScene();
		DesktopInputSpecificButton prompt = Make<DesktopInputSpecificButton>("Jump Prompt");
		// Both a general key and a gamepad button are set. The label shows the general one, Space.
		prompt.generalButton = "Space";
		prompt.gamepadButton = InputManager.InputBindingButtonTypes.A;
		prompt.buttonVisRef = ButtonDisplay(prompt);
		Frames(2);
		Assert.Equal("Space", prompt.buttonVisRef.buttonLabel.text);
	}

	[Fact]
	public void SpecificBind_ForcedKeyboardShowsMoveKey()
	{
		StartingScene();
		DesktopInputSpecificBind move = Make<DesktopInputSpecificBind>("Move Prompt");
		move.bindToShow = DesktopInputSpecificBind.Binds.Move;
		// forceKBM makes the display show keyboard even though the mouse is not in use, and Move
		// is labelled A.
		move.forceKBM = true;
		move.buttonVisRef = ButtonDisplay(move);
		Frames(1);
		Assert.False(InputManager.IsUsingMouse);
		Assert.True(move.buttonVisRef.IsKBM);
		Assert.Equal("A", move.buttonVisRef.buttonLabel.text);
	}
}
