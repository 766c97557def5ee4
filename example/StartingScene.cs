/*
 * Builds the starting scene entirely in code: Register hands Build to the engine under the
 * starting scene name, and Build creates the managers, the UI camera and its pools, the other
 * pools, the bullets, the floor, two trigger regions, Emma and Franky, in that order. Later steps
 * look up objects made by earlier ones by name or by type, so the order in Build matters. Prefab
 * makes inactive pooled objects, and Wire uses reflection to fill their components' public widget
 * fields with children named after the fields. Walker builds an inactive character whose movement,
 * soul and AI point at each other; Player and Franky then add the rest and activate it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The host's part of a scene: what a scene of the game holds at start, built in code. The
/// managers, the NGUI camera with its groups, the pools with their prefabs (plain objects carrying
/// the game's own components), the player "Emma" with her revolver, Franky and a floor.
/// </summary>
public static class StartingScene
{
	/// <summary>
	/// Read in step with UIHandlers: UI() pairs UIPrefabs[i] with UIHandlers[i], so both arrays
	/// must keep the same length and order, 20 entries each.
	/// </summary>
	static readonly string[] UIPrefabs = {
		"Fade To Black", "Fade From Black", "Fade To Zone", "Fade To Load", "Saving Indicator", "Chat Bubble",
		"Chat Keyword Bubble", "Up Arrow", "Down Arrow", "Revolver Reload UI", "Notebook UI", "Health Flower UI",
		"Gamepad Binding UI", "Bitfold UI", "Polaroid Popup UI", "Watch UI", "Interaction UI", "Confirm UI",
		"Health Flower Petal UI", "Health Flower Petal Piece UI",
	};
	/// <summary>
	/// The handler added to the prefab of the same index; a type may repeat, as the four fade
	/// prefabs all get FadeScreenHandler and both petal prefabs get HealthFlowerPetalUIHandler.
	/// </summary>
	static readonly Type[] UIHandlers = {
		typeof(FadeScreenHandler), typeof(FadeScreenHandler), typeof(FadeScreenHandler), typeof(FadeScreenHandler), typeof(SavingIndicatorHandler), typeof(ChatBubbleHandler),
		typeof(ChatBubbleHandler), typeof(ChatBubbleArrowUIHandler), typeof(ChatBubbleArrowUIHandler), typeof(RevolverReloadUIHandler), typeof(NotebookUIHandler), typeof(HealthFlowerUIHandler),
		typeof(GamepadBindPromptUIHandler), typeof(BitfoldUIHandler), typeof(PolaroidPopupUIHandler), typeof(WatchUIHandler), typeof(InteractionUIHandler), typeof(ConfirmUIHandler),
		typeof(HealthFlowerPetalUIHandler), typeof(HealthFlowerPetalUIHandler),
	};

	/// <summary>The parts a player presses, by UI prefab: "part Method", the part being the child wired for the handler's
	/// field of that name (or a new child of the prefab); "holder/part" puts it under the child wired as holder, so it shows
	/// and hides with it. A click sends Method to the prefab's handler (a polaroid's to itself).
	/// Each part has a cell of its own on one grid, so none covers another on the screen.</summary>
	static readonly string[][] UIButtons = {
		new[] { "Revolver Reload UI", "chamberSlotObjs0 LoadUnloadFirstChamber", "chamberSlotObjs1 LoadUnloadSecondChamber", "chamberSlotObjs2 LoadUnloadThirdChamber", "chamberSlotObjs3 LoadUnloadFourthChamber",
			"bulletToLoadArrows/prevBulletArrow PrevBulletInHand", "bulletToLoadArrows/nextBulletArrow NextBulletInHand" },
		new[] { "Confirm UI", "cancelButton Cancel", "confirmButton Confirm" },
		new[] { "Notebook UI", "optionsLeftPage/qualitySettingPrevButton PrevQualitySetting", "optionsLeftPage/qualitySettingNextButton NextQualitySetting",
			"optionsLeftPage/resolutionPrevButton PrevResolution", "optionsLeftPage/resolutionNextButton NextResolution", "optionsLeftPage/windowedOffToggle ToggleWindowedMode",
			"optionsLeftPage/windowedOnToggle ToggleWindowedMode", "optionsLeftPage/applyGraphicsSettingsButton ApplySettings", "optionsLeftPage/cancelGraphicsSettingsButton CancelSettings",
			"optionsLeftPage/soundVolumePrevButton PrevSoundVolume", "optionsLeftPage/soundVolumeNextButton NextSoundVolume", "optionsLeftPage/musicVolumePrevButton PrevMusicVolume",
			"optionsLeftPage/musicVolumeNextButton NextMusicVolume", "optionsLeftPage/tutorialsOffToggle ToggleTutorials", "optionsLeftPage/tutorialsOnToggle ToggleTutorials",
			"optionsLeftPage/buttonPromptsOffToggle ToggleButtonPrompts", "optionsLeftPage/buttonPromptsOnToggle ToggleButtonPrompts",
			"optionsRightPage/gamepadBindingButton StartGamepadBinding", "optionsRightPage/optionsToCluesButton SwitchToCluesPage", "optionsRightPage/quitToDesktopButton QuitToDesktop",
			"optionsRightPage/quitToTitleButton QuitToTitle", "saveSlotsRightPage/saveSlot1Button LoadSaveSlot1", "saveSlotsRightPage/clearSaveSlot1Button ClearSaveSlot1",
			"saveSlotsRightPage/saveSlot2Button LoadSaveSlot2", "saveSlotsRightPage/clearSaveSlot2Button ClearSaveSlot2", "saveSlotsRightPage/saveSlot3Button LoadSaveSlot3",
			"saveSlotsRightPage/clearSaveSlot3Button ClearSaveSlot3", "cluesLeftPage/cluePolaroids0 OnPolaroidClicked", "cluesLeftPage/cluePolaroids1 OnPolaroidClicked",
			"cluesLeftPage/cluePolaroids2 OnPolaroidClicked", "cluesLeftPage/cluePolaroids3 OnPolaroidClicked", "cluesLeftPage/cluePolaroids4 OnPolaroidClicked",
			"cluesLeftPage/cluePolaroids5 OnPolaroidClicked", "cluesLeftPage/prevCluePageButton PrevCluePageClicked", "cluesLeftPage/nextCluePageButton NextCluePageClicked",
			"cluesRightPage/selectedClueAskButton AskAboutClueClicked", "cluesRightPage/selectedClueCancelButton CancelClueClicked", "cluesLeftPage/cluesToOptionsButton SwitchToOptionsPage" },
	};

	/// <summary>
	/// Program calls this before loading the starting scene, so Build is what is registered under
	/// that scene name when the load happens.
	/// </summary>
	public static void Register() { Engine.RegisterScene(ConstantsManager.StartingSceneName, Build); }

	public static void Build()
	{
		// Managers must come first because Bullets finds the BulletManager with FindObjectOfType,
		// and UI must precede Bullets because Bullets looks up the "UI Pool" object that UI
		// creates.
		Managers();
		UI();
		Pools();
		Bullets();
		// The floor box is centred at y = -0.5 and is 1 high, so its top lies at y = 0, where the
		// characters' feet start; at 200 wide it spans x from -100 to 100.
		GameObject floor = new GameObject("Floor");
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 20f);
		// Both regions are 200 wide and centred at the origin like the floor, so they cover the
		// same stretch of path.
		Region<SideScrollingRegion>("Path");
		// Region returns the added component, so its field is set in place; the camera name is the
		// one Pools gives the side-scrolling camera prefab.
		Region<SideScrollingWalkCameraRegion>("Walk Camera").cameraName = CameraManager.SideScrollingCameraName;
		Player(Vector3.zero);
		Franky(new Vector3(-2f, 0f, 0f));
	}

	/// <summary>A trigger region over the whole path along +x.</summary>
	static T Region<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// Unity's default raycasts skip the Ignore Raycast layer, so rays pass through these large
		// triggers.
		go.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(200f, 40f, 4f);
		return go.AddComponent<T>();
	}

	public static void Managers()
	{
		// Each manager lives on its own child object named after its type (see Add); only the
		// sound manager is built by hand, since it needs an AudioSource and pool names.
		GameObject managers = new GameObject("Managers");
		Add<ConstantsManager>(managers);
		Add<PersistenceManager>(managers);
		Add<InputManager>(managers);
		GameObject sound = new GameObject("Sound Manager");
		sound.transform.parent = managers.transform;
		SoundManager soundManager = sound.AddComponent<SoundManager>();
		soundManager.audioSourceComp = sound.AddComponent<AudioSource>();
		// These two names must match the "Sounds" pool and its "Generic Sound" prefab that Pools
		// creates.
		soundManager.genericSoundPoolName = "Sounds";
		soundManager.genericSoundPrefabName = "Generic Sound";
		Add<ShortLivedManager>(managers);
		Add<BulletManager>(managers);
		Add<CameraManager>(managers);
		Add<ClueManager>(managers);
		Add<DialogManager>(managers);
		Add<ScheduleManager>(managers);
		Add<ZoneChunkManager>(managers);
		Add<PerformanceManager>(managers);
		Add<DebugConsoleCommands>(managers);
		Add<GUIManager>(managers);
	}

	static T Add<T>(GameObject parent) where T : Component
	{
		// The child is named after the component type, so a ClueManager sits on a child called
		// "ClueManager".
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	/// <summary>The NGUI camera (720 units high, as the game places its UI in pixels) with its Fullscreen, Special and
	/// Assorted groups, the UI pool, and the parts a player presses.</summary>
	public static void UI()
	{
		GameObject uiRoot = new GameObject("UI Root");
		uiRoot.layer = LayerMask.NameToLayer("NGUI");
		Camera uiCamera = uiRoot.AddComponent<Camera>();
		// The camera renders only the NGUI layer, the layer that the groups and the pressable
		// parts are put on.
		uiCamera.cullingMask = 1 << uiRoot.layer;
		uiCamera.orthographic = true;
		// An orthographic size is half the visible height: 360 gives 720 units, one unit per pixel
		// on a 720-pixel-high screen.
		uiCamera.orthographicSize = 360f;
		// A camera with a higher depth draws later, so the UI lands over cameras of lower depth.
		uiCamera.depth = 1;
		uiRoot.AddComponent<UICamera>();
		foreach (string group in new[] { "Fullscreen", "Special", "Assorted" })
		{
			GameObject g = new GameObject(group);
			g.transform.parent = uiRoot.transform;
			g.layer = uiRoot.layer;
		}
		SpawnPool ui = Pool("UI");
		// Prefab wires each handler's widget fields with named children; the button loop below
		// finds those children by name.
		for (int i = 0; i < UIPrefabs.Length; i++)
		{
			GameObject prefab = Prefab(ui, UIPrefabs[i], UIHandlers[i]);
			// Arrows are chat bubbles too: GUIManager hides them through their ChatBubbleHandler.
			if (UIHandlers[i] == typeof(ChatBubbleArrowUIHandler)) Wire(prefab.AddComponent<ChatBubbleHandler>());
			// Runs after an arrow has been given its ChatBubbleHandler, because RootScaleTween
			// hands its tween to that component.
			if (UIHandlers[i] == typeof(ChatBubbleHandler) || UIHandlers[i] == typeof(ChatBubbleArrowUIHandler)) RootScaleTween(prefab);
		}
		// A keyword bubble can be pressed as a whole: it gets a 60 by 30 box on its root and an
		// echo component pointed at the bubble's own handler.
		GameObject keyword = ui.prefabs["Chat Keyword Bubble"].gameObject;
		keyword.AddComponent<ChatBubbleEcho>().bubbleHandler = keyword.GetComponent<ChatBubbleHandler>();
		Pressable(keyword, new Vector3(60f, 30f, 1f));
		// The cell count runs across the parts of all prefabs rather than restarting per prefab;
		// the grid has eight columns 60 apart from x = -210 to 210 and rows 60 apart going down
		// from y = 150. For cell 10, 10 % 8 = 2 gives x = 2 * 60 - 210 = -90, and 10 / 8 = 1 gives
		// y = 150 - 60 = 90.
		int cell = 0;
		foreach (string[] buttons in UIButtons)
		{
			Transform prefab = ui.prefabs[buttons[0]];
			for (int i = 1; i < buttons.Length; i++, cell++)
			{
				// An entry such as "bulletToLoadArrows/prevBulletArrow PrevBulletInHand" splits
				// into the path and the method name; with no slash in the path, the holder is the
				// prefab itself.
				string[] partAndMethod = buttons[i].Split(' ');
				string[] path = partAndMethod[0].Split('/');
				Transform holder = path.Length > 1 ? prefab.Find(path[0]) : prefab;
				// Transform.Find with a plain name searches only direct children, which is where
				// Wire put the field children (an array field named chamberSlotObjs yields
				// chamberSlotObjs0, chamberSlotObjs1 and so on); a name with no such child gets a
				// new empty child under the holder.
				Transform part = prefab.Find(path[path.Length - 1]) ?? (Transform)Child(holder, path[path.Length - 1], typeof(Transform));
				// Reparenting under the holder makes the part show and hide with it; when the
				// holder is the prefab, the part stays where it is.
				part.parent = holder;
				// The position is local to the holder and places the part in its grid cell at z =
				// 10.
				part.localPosition = new Vector3(cell % 8 * 60f - 210f, 150f - cell / 8 * 60f, 10f);
				Pressable(part.gameObject, new Vector3(50f, 50f, 1f));
				UIButtonMessage message = part.gameObject.AddComponent<UIButtonMessage>();
				// Polaroid parts carry their own handler, so their click goes to themselves; every
				// other part messages the prefab root, where the prefab's handler sits.
				message.target = part.GetComponent<PolaroidUIHandler>() != null ? part.gameObject : prefab.gameObject;
				message.functionName = partAndMethod[1];
			}
		}
	}

	/// <summary>What the UI camera's pointer and keys reach: a trigger box on the NGUI layer, with key navigation.</summary>
	static void Pressable(GameObject go, Vector3 size)
	{
		// The box sits on the layer the UI camera renders and is a trigger, so it takes no part in
		// physical collisions.
		go.layer = LayerMask.NameToLayer("NGUI");
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		go.AddComponent<UIKeyNavigation>();
	}

	/// <summary>Bubbles and arrows spawn at zero scale and grow by a scale tween on their own root.</summary>
	static void RootScaleTween(GameObject prefab)
	{
		TweenScale tween = prefab.AddComponent<TweenScale>();
		// The tween starts from zero scale and is left disabled, so it does not run until
		// something enables it.
		tween.from = Vector3.zero;
		tween.enabled = false;
		prefab.GetComponent<ChatBubbleHandler>().bubbleScaleTween = tween;
		ChatBubbleArrowUIHandler arrow = prefab.GetComponent<ChatBubbleArrowUIHandler>();
		// An arrow's own handler and its ChatBubbleHandler share this one tween.
		if (arrow != null) arrow.scaleTween = tween;
	}

	public static void Pools()
	{
		// The despawn pool name equals the pool this prefab is registered in, and the prefab name
		// equals SoundManager.genericSoundPrefabName set in Managers.
		Prefab(Pool("Sounds"), "Generic Sound", typeof(AudioSource), typeof(AutoDespawnAudioSource)).GetComponent<AutoDespawnAudioSource>().spawnPoolName = "Sounds";
		SpawnPool shortLived = Pool("Short Lived");
		foreach (GameObject pickup in new[] { Prefab(shortLived, "Bit", typeof(BoxCollider), typeof(Rigidbody), typeof(Bit)), Prefab(shortLived, "Health Flower", typeof(BoxCollider), typeof(Rigidbody), typeof(HealthFlower)) })
		{
			// The collider and body come from the same Prefab call; the AutoPickup looked up here
			// has to be the Bit or HealthFlower component, the only other component added.
			pickup.GetComponent<AutoPickup>().pickupCollider = pickup.GetComponent<BoxCollider>();
			pickup.GetComponent<AutoPickup>().pickupBody = pickup.GetComponent<Rigidbody>();
		}
		Prefab(shortLived, "Temporary Teleport Target", typeof(TemporaryTeleportTarget));
		SpawnPool cameras = Pool("Cameras");
		GameObject cam = Prefab(cameras, CameraManager.SideScrollingCameraName, typeof(Camera), typeof(BlurEffect), typeof(SideScrollingWalkCamera));
		// The blur starts disabled, and the walk camera is handed that same component.
		cam.GetComponent<BlurEffect>().enabled = false;
		cam.GetComponent<SideScrollingWalkCamera>().blurEffectComp = cam.GetComponent<BlurEffect>();
		foreach (string name in new[] { CameraManager.TemporaryCinematicCameraName, CameraManager.RevealCinematicCameraName })
			Prefab(cameras, name, typeof(Camera), typeof(CinematicCamera), typeof(TimedCinematicCamera)).GetComponent<TimedCinematicCamera>().spawnPoolName = "Cameras";
		// The revolver prefab goes into the "Tools" pool, the pool name Player gives her animation
		// for tools.
		Prefab(Pool("Tools"), "Wobbly MK23", typeof(RevolverTool)).GetComponent<RevolverTool>().revolverType = BulletManager.RevolverType.WobblyMK23;
		SpawnPool outfits = Pool("Outfits Gendered");
		// Outfit prefabs carry no components; both outfit pool names match the ones Player sets on
		// her animation.
		Prefab(outfits, "belted_white_top_female");
		Prefab(outfits, "coat_open_female");
		SpawnPool nongendered = Pool("Outfits Nongendered");
		Prefab(nongendered, "eye");
		Prefab(nongendered, "hat_fedora_brown");
		Pool("Tool Effects");
		Pool("Generic Lights");
		Pool("Environment Effects");
		Prefab(Pool("Trails"), "Trail Box", typeof(Renderer), typeof(TrailSegment));
	}

	/// <summary>
	/// Entry i belongs to AmmoType i + 1 and lines up with the handlers and ais arrays in Bullets;
	/// each name also builds prefab names, so "Gum" gives "Gum Bullet", "Gum Bullet For UI" and
	/// "Gum Bullet Box For UI".
	/// </summary>
	static readonly string[] AmmoNames = { "Thud", "Knockback", "Grapple", "Gum", "Bubble", "Torch", "Catnip" };

	/// <summary>The bullet handlers on BulletManager (one per AmmoType index), the bullet prefabs and their UI icons.</summary>
	public static void Bullets()
	{
		// The manager is found by type, so Managers must already have run.
		BulletManager manager = UnityEngine.Object.FindObjectOfType<BulletManager>();
		Type[] handlers = { typeof(ThudBulletHandler), typeof(KnockbackBulletHandler), typeof(GrappleBulletHandler), typeof(GumBulletHandler),
			typeof(BubbleBulletHandler), typeof(TorchBulletHandler), typeof(CatnipBulletHandler) };
		// Knockback has no AI type, so it gets a handler and UI icons but no bullet prefab.
		Type[] ais = { typeof(ThudBulletAI), null, typeof(GrappleBulletAI), typeof(GumBulletAI), typeof(BubbleBulletAI), typeof(TorchBulletAI), typeof(CatnipBulletAI) };
		// "UI Pool" is the object that Pool("UI") made in UI().
		SpawnPool bullets = Pool("Bullets"), ui = GameObject.Find("UI Pool").GetComponent<SpawnPool>();
		// Fills BulletHandlers for every index below NumTypes: Thud through Catnip take handlers[i
		// - 1], Explosive gets ExplosiveHandler and any other index gets an EmptyBulletHandler;
		// the array must already hold NumTypes entries.
		for (int i = 0; i < (int)BulletManager.AmmoType.NumTypes; i++)
			manager.BulletHandlers[i] = (BulletHandler)manager.gameObject.AddComponent(i >= (int)BulletManager.AmmoType.Thud && i <= (int)BulletManager.AmmoType.Catnip ? handlers[i - 1]
				: i == (int)BulletManager.AmmoType.Explosive ? typeof(ExplosiveHandler) : typeof(EmptyBulletHandler));
		for (int i = 0; i < AmmoNames.Length; i++)
		{
			Prefab(ui, AmmoNames[i] + " Bullet For UI");
			Prefab(ui, AmmoNames[i] + " Bullet Box For UI");
			// The cast turns the name's index into its ammo type, so "Grapple", entry 2, becomes
			// AmmoType value 3.
			if (ais[i] != null) Bullet(bullets, manager, (BulletManager.AmmoType)(i + 1), AmmoNames[i] + " Bullet", ais[i]);
		}
		// Acid and Explosive are not in AmmoNames, so they get bullet prefabs here but no UI
		// icons.
		Bullet(bullets, manager, BulletManager.AmmoType.Acid, "Acid Drop", typeof(AcidDropAI));
		Bullet(bullets, manager, BulletManager.AmmoType.Explosive, "Explosive", typeof(ExplosiveAI));
	}

	static void Bullet(SpawnPool pool, BulletManager manager, BulletManager.AmmoType type, string name, Type ai)
	{
		GameObject go = Prefab(pool, name, typeof(Rigidbody), typeof(MoveSpeedAffectingRegionListener), ai);
		BaseBulletAI bullet = go.GetComponent<BaseBulletAI>();
		bullet.spawnPoolName = "Bullets";
		bullet.moveSpeedRegions = go.GetComponent<MoveSpeedAffectingRegionListener>();
		// A kinematic body is not moved by gravity or forces.
		go.GetComponent<Rigidbody>().isKinematic = true;
		if (bullet is GumBulletAI)
		{
			((GumBulletAI)bullet).rigidBody = go.GetComponent<Rigidbody>();
			// A gum bullet gets a 6 by 4 by 4 trigger slow zone under its slowZonesGroup object,
			// with resistance vector (0.5, 0), which echoes "MovementWithinGum" to the bullet
			// object.
			GameObject zone = new GameObject("Slow Zone");
			zone.transform.parent = ((GumBulletAI)bullet).slowZonesGroup.transform;
			BoxCollider zoneBox = zone.AddComponent<BoxCollider>();
			zoneBox.isTrigger = true;
			zoneBox.size = new Vector3(6f, 4f, 4f);
			MoveSpeedAffectingRegion slow = zone.AddComponent<MoveSpeedAffectingRegion>();
			slow.moveResistivePercentage = new Vector2(0.5f, 0f);
			slow.movementEchoTarget = go;
			slow.movementEchoMessage = "MovementWithinGum";
		}
		if (bullet is CatnipBulletAI) ((CatnipBulletAI)bullet).rigidBody = go.GetComponent<Rigidbody>();
		// An explosion stays where it goes off, for a moment.
		if (bullet is ExplosiveAI) { bullet.BulletSpeed = 0f; bullet.TimeToDespawn = 0.5f; }
		if (bullet is GrappleBulletAI)
		{
			// The teleport target rides along as a child of the grapple bullet.
			GameObject target = new GameObject("Grapple Teleport Target");
			target.transform.parent = go.transform;
			TeleportTarget pull = target.AddComponent<TeleportTarget>();
			// GrappleBulletAI sets the speed by distance: Emma is pulled along the rope.
			pull.teleportTime = 0f;
			pull.teleportType = TeleportTarget.TeleportType.Fly;
			((GrappleBulletAI)bullet).grappleTeleportTarget = pull;
		}
		// Records the prefab name for this ammo type; it is the same string the prefab was given,
		// so a lookup by that name lands on it.
		manager.bulletPrefabNames[(int)type] = name;
	}

	/// <summary>A trigger hit box on the Shooting layer that hands a character's shots to its AI.</summary>
	static void HitBox(GameObject character, SideScrollingAI ai, Vector3 size)
	{
		GameObject go = new GameObject(character.name + " Hit Box");
		go.transform.parent = character.transform;
		// Centring at half the box height puts the box's bottom at the character's origin: for
		// Emma's 2-high box the centre is at y = 1 and the box spans 0 to 2.
		go.transform.localPosition = new Vector3(0f, size.y * 0.5f, 0f);
		go.layer = LayerMask.NameToLayer("Shooting");
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		SideScrollingAIWhenShot whenShot = go.AddComponent<SideScrollingAIWhenShot>();
		whenShot.aiComp = ai;
		GunTarget target = go.AddComponent<GunTarget>();
		target.targetObject = character;
		// The GunTarget names the character itself as the target, and its one when-shot behaviour
		// is tied to the AI.
		target.whenShotBehaviors = new WhenShot[] { whenShot };
	}

	public static SpawnPool Pool(string name)
	{
		// The object is named name + " Pool" while poolName keeps the bare name; Bullets relies on
		// this to find "UI Pool".
		GameObject go = new GameObject(name + " Pool");
		SpawnPool pool = go.AddComponent<SpawnPool>();
		pool.poolName = name;
		return pool;
	}

	/// <summary>An inactive prefab carrying the given components, its widget fields filled with children.</summary>
	public static GameObject Prefab(SpawnPool pool, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// The object is deactivated before any component is added, so Unity runs none of their
		// Awake methods while the prefab sits in the pool; each component is wired as soon as it
		// is added.
		go.SetActive(false);
		foreach (Type t in components) Wire(go.AddComponent(t));
		pool.AddPrefab(go);
		return go;
	}

	/// <summary>
	/// Types are matched exactly by Array.IndexOf, so a subclass of a listed type is not a widget
	/// unless Wire's handler rule takes it.
	/// </summary>
	static readonly Type[] WidgetTypes = { typeof(GameObject), typeof(Transform), typeof(UILabel), typeof(UISprite), typeof(UIPanel), typeof(UIButton), typeof(UITweener), typeof(TweenScale), typeof(TweenPosition) };

	/// <summary>Fills a component's empty public widget fields (labels, sprites, panels, tweens, child
	/// objects, and the game's own UI handlers) with children named after the fields.</summary>
	public static void Wire(Component c)
	{
		// Only public instance fields are examined; non-public fields are left as they are.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			// A field also counts when its type is a MonoBehaviour from the game's assembly (the
			// one holding GUIManager) whose name ends in "UIHandler".
			bool handler = typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly == typeof(GUIManager).Assembly && t.Name.EndsWith("UIHandler");
			if (Array.IndexOf(WidgetTypes, t) < 0 && !handler) continue;
			if (f.FieldType.IsArray)
			{
				Array a = (Array)f.GetValue(c);
				// A null or empty array is replaced by a new one with 4 slots, or 6 for
				// PolaroidUIHandler; an array that already has slots keeps its length.
				if (a == null || a.Length == 0) { a = Array.CreateInstance(t, t == typeof(PolaroidUIHandler) ? 6 : 4); f.SetValue(c, a); }
				// Each empty slot gets a child named after the field plus its index, such as
				// chamberSlotObjs0; the cast to UnityEngine.Object also counts destroyed objects
				// as empty, because Unity's bool conversion is false for them, while filled slots
				// are kept.
				for (int i = 0; i < a.Length; i++)
					if (a.GetValue(i) == null || !(UnityEngine.Object)a.GetValue(i)) a.SetValue(Child(c, f.Name + i, t), i);
			}
			else if (f.GetValue(c) == null || !(UnityEngine.Object)f.GetValue(c)) f.SetValue(c, Child(c, f.Name, t));
		}
	}

	static object Child(Component parent, string name, Type t)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		// GameObject and Transform fields take the new object itself, with nothing added to it.
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		// A UITweener field gets a TweenScale.
		if (t == typeof(UITweener)) t = typeof(TweenScale);
		Component c = go.AddComponent(t);
		// Tweens start disabled, so none plays on its own.
		if (c is UITweener) ((UITweener)c).enabled = false;
		// Other new MonoBehaviours are wired in turn, so nested handlers get children of their
		// own.
		if (c is MonoBehaviour && !(c is UITweener)) Wire(c);
		return c;
	}

	static Animator Animator(GameObject go)
	{
		Animator anim = go.AddComponent<Animator>();
		// Two layers, "Base Layer" and "Blink", and nine states named "Base Layer.<state>"; only
		// Idle passes "Idle" as the second argument, and the rest pass an empty string.
		anim.AddLayer("Base Layer");
		anim.AddLayer("Blink");
		foreach (string state in new[] { "Idle", "Run", "Jump", "Fall", "Land", "Surprised", "Dying", "Dead", "DeadEnd" })
			anim.AddState("Base Layer." + state, state == "Idle" ? "Idle" : "", 1f);
		return anim;
	}

	/// <summary>An inactive walking character on a character controller of the given height, its movement,
	/// soul and AI wired to each other; the caller adds the rest and activates it.</summary>
	public static GameObject Walker<TSoul, TAI>(string name, Vector3 position, float height) where TSoul : WalkSoul where TAI : SideScrollingWalkAI
	{
		GameObject go = new GameObject(name);
		// The object stays inactive so that all the cross-references below are set before any
		// component's Awake or OnEnable runs; the caller activates it when it is done.
		go.SetActive(false);
		go.transform.position = position;
		go.layer = LayerMask.NameToLayer("Characters");
		CharacterController controller = go.AddComponent<CharacterController>();
		controller.height = height;
		// Centring at half the height puts the capsule's bottom at the object's origin, so a
		// height of 2 gives a centre at y = 1.
		controller.center = new Vector3(0f, height * 0.5f, 0f);
		SideScrollingWalkMovement movement = go.AddComponent<SideScrollingWalkMovement>();
		TSoul soul = go.AddComponent<TSoul>();
		TAI ai = go.AddComponent<TAI>();
		movement.controllerComp = controller;
		movement.sideScrollSoulComp = soul;
		soul.movementComp = movement;
		soul.aiComp = ai;
		ai.soulComp = soul;
		ai.movementComp = movement;
		return go;
	}

	/// <summary>The player, Emma: a walking soul on a character controller, her animation and aiming hand,
	/// the interaction listener and her crumb trail; the revolver comes from the Tools pool.</summary>
	public static GameObject Player(Vector3 position)
	{
		GameObject go = Walker<PlayerSoul, SideScrollingPlayerAI>("Emma", position, 2f);
		PlayerSoul soul = go.GetComponent<PlayerSoul>();
		soul.Gender = Soul.GenderType.Female;
		soul.MaxHealth = 4;
		SideScrollingPlayerAI ai = go.GetComponent<SideScrollingPlayerAI>();
		SideScrollingWalkAimingHandAnimation hand = go.AddComponent<SideScrollingWalkAimingHandAnimation>();
		SideScrollingPlayerAnimation anim = go.AddComponent<SideScrollingPlayerAnimation>();
		InteractionListener listener = go.AddComponent<InteractionListener>();
		go.AddComponent<BreadCrumbTrail>();
		go.AddComponent<MoveSpeedAffectingRegionListener>();
		go.AddComponent<CameraController>();
		SideScrollingAIWhenShot whenShot = go.AddComponent<SideScrollingAIWhenShot>();
		whenShot.aiComp = ai;
		// Emma is a gun target twice, on her root and on the hit box HitBox adds, and both are
		// tied to her AI.
		go.AddComponent<GunTarget>().whenShotBehaviors = new WhenShot[] { whenShot };
		HitBox(go, ai, new Vector3(1f, 2f, 1f));
		soul.handComp = hand;
		ai.interactionListenerComp = listener;
		hand.moveComp = soul.movementComp;
		hand.aiComp = ai;
		// The active hand is a new empty child of Emma.
		hand.activeHandObj = new GameObject("Hand");
		hand.activeHandObj.transform.parent = go.transform;
		anim.soulComp = soul;
		anim.animatorObj = Animator(go);
		// These pool names match the ones Pools creates.
		anim.toolSpawnPoolName = "Tools";
		anim.outfitGenderedSpawnPoolName = "Outfits Gendered";
		anim.outfitNongenderedSpawnPoolName = "Outfits Nongendered";
		// Each mount point is a new child Transform, set by reflection on the public field of that
		// name.
		foreach (string mount in new[] { "bodyMountPoint", "leftEyeMountPoint", "rightEyeMountPoint", "hatMountPoint", "decorationMountPoint", "toolMountPoint" })
			typeof(SideScrollingPlayerAnimation).GetField(mount).SetValue(anim, Child(anim, mount, typeof(Transform)));
		// Activated only after every field is set.
		go.SetActive(true);
		return go;
	}

	/// <summary>Franky: a walking soul whose AI follows the player and listens for catnip and bubbles.</summary>
	public static GameObject Franky(Vector3 position)
	{
		// Franky is 1 high, half Emma's height, and his hit box is a 1 by 1 by 1 cube to match.
		GameObject go = Walker<FrankySoul, SideScrollingFrankyAI>("Franky", position, 1f);
		FrankySoul soul = go.GetComponent<FrankySoul>();
		SideScrollingFrankyAI ai = go.GetComponent<SideScrollingFrankyAI>();
		SideScrollingWalkAnimation anim = go.AddComponent<SideScrollingWalkAnimation>();
		FrankyInteractionListener listener = go.AddComponent<FrankyInteractionListener>();
		HitBox(go, ai, new Vector3(1f, 1f, 1f));
		soul.animationComp = anim;
		ai.interactionListenerComp = listener;
		anim.soulComp = soul;
		anim.animatorObj = Animator(go);
		// Activated after all his links are set, as Walker requires.
		go.SetActive(true);
		return go;
	}
}
