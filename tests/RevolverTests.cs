/*
 * Drives the revolver Emma holds: aiming, firing each chamber, reloading by keyboard, mouse and
 * gamepad, every ammo type and the reactions of shot targets. Scene rebuilds the starting scene
 * without the side-scrolling path and walk camera, so Emma walks along world z. It also unlocks
 * Thud, puts a world camera off to her side and aims the mouse ahead of her. Wall re-aims the
 * mouse and places a box in front of her, Reaction hangs a hidden object on a target that appears
 * once the target is shot, and Fire loads the current chamber and clicks. Most checks therefore
 * run as: build a target, fire, advance frames, inspect.
 */
using System;
using PathologicalGames;
using UnityEngine;
using Xunit;
using Ammo = BulletManager.AmmoType;
using Object = UnityEngine.Object;

public class RevolverTests : GameTest
{
	[Fact]
	public void J13_Revolver()
	{
		RevolverTool revolver = Scene();
		// A second Franky named Mook, five units ahead. After the reload, its animator is expected
		// in the Surprised state.
		GameObject mook = global::StartingScene.Franky(new Vector3(0f, 0f, 5f));
		mook.name = "Mook";
		DebugConsole.Execute("gangstah");
		// With the gangstah flag set, the first click only raises the gun, and its local z
		// rotation reads 90°.
		Press(KeyCode.Mouse0);
		Assert.True(Emma().IsAiming);
		Assert.Equal(90f, revolver.transform.localRotation.eulerAngles.z, 1);
		// Each shot turns the current chamber into FiredThud and advances CurFunction modulo 4.
		// After the fourth shot CurFunction wraps to 0 and that interaction check becomes true.
		for (int i = 0; i < 4; i++)
		{
			Press(KeyCode.Mouse0);
			Assert.Equal(Ammo.FiredThud, revolver.GetChamberContents(i));
			Assert.Equal((i + 1) % 4, revolver.CurFunction);
			Assert.Equal(i == 3, GUIManager.IsCurInteraction(false, true, false));
		}
		Assert.Equal(4, Object.FindObjectsOfType<ThudBulletAI>().Length);
		// Holding R for half a second reloads chamber 0 with Thud and clears that interaction.
		Input.SetKey(KeyCode.R, true);
		Engine.Run(0.5f);
		Input.SetKey(KeyCode.R, false);
		Frames(2);
		Assert.Equal(Ammo.Thud, revolver.GetChamberContents(0));
		Assert.False(GUIManager.IsCurInteraction(false, true, false));
		Assert.True(mook.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Surprised"));
		// With unlimitedammo a shot leaves chamber 0 loaded.
		DebugConsole.Execute("unlimitedammo");
		Press(KeyCode.Mouse0);
		Assert.Equal(Ammo.Thud, revolver.GetChamberContents(0));
	}

	[Fact]
	public void J14_ReloadUI()
	{
		// Stored before the scene loads so the game starts with gamepad buttons marked as bound,
		// which the gamepad steps below use.
		PlayerPrefs.SetInt("HasBoundGamepadButtons", 1);
		RevolverTool revolver = Scene();
		BulletManager.UnlockAmmoType(Ammo.Gum);
		Press(KeyCode.R);
		RevolverReloadUIHandler ui = Object.FindObjectOfType<RevolverReloadUIHandler>();
		// The next arrow makes Gum the bullet in hand, and two clicks on slot 0 leave Gum loaded
		// there.
		Click(ui.bulletToLoadArrows.transform.Find("nextBulletArrow").gameObject);
		Assert.Equal((int)Ammo.Gum, PersistenceManager.GetGlobalFlag("BulletTypeInHand"));
		Click(ui.chamberSlotObjs[0]);
		Click(ui.chamberSlotObjs[0]);
		Assert.Equal(Ammo.Gum, revolver.GetChamberContents(0));
		Click(ui.bulletToLoadArrows.transform.Find("prevBulletArrow").gameObject);
		Press(KeyCode.R);
		Engine.Run(1f);
		// The gamepad button reopens the reload UI after R closed it.
		Press(KeyCode.Joystick1Button3);
		Assert.True(GUIManager.IsRevolverReloadUIActive());
		// On the gamepad, Joy1 Axis 5 at +1 empties the chamber and at -1 loads it, Joy1 Axis 4
		// picks Gum again after the prev arrow, and Joy1 Axis 1 at -1 moves to chamber 1.
		Stick("Joy1 Axis 5", 1f);
		Assert.Equal(Ammo.Empty, revolver.GetChamberContents(0));
		Stick("Joy1 Axis 4", 1f);
		Assert.Equal((int)Ammo.Gum, PersistenceManager.GetGlobalFlag("BulletTypeInHand"));
		Stick("Joy1 Axis 5", -1f);
		Assert.Equal(Ammo.Gum, revolver.GetChamberContents(0));
		Stick("Joy1 Axis 1", -1f);
		Assert.Equal(1, revolver.CurFunction);
		Press(KeyCode.Escape);
		Engine.Run(1f);
		Assert.False(GUIManager.IsRevolverReloadUIActive());
		Press(KeyCode.Joystick1Button3);
		// Reopening spawns a Gum bullet box for the UI under this instance name.
		Assert.NotNull(GameObject.Find("Gum Bullet Box For UI001"));
	}

	[Fact]
	public void J15_AmmoTypes()
	{
		RevolverTool revolver = Scene();
		SideScrollingPlayerAI emma = Emma();
		// An acid turret six units above Emma points straight down; within 30 frames her health
		// drops to 3.
		ShootLogic turret = Make<ShootLogic>("Acid Over Emma", new Vector3(0f, 6f, 0f));
		turret.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		turret.ammoType = Ammo.Acid;
		turret.isNormalBullet = false;
		Frames(30);
		Assert.Equal(3, emma.soulComp.CurHealth);
		Object.Destroy(turret.gameObject);
		// The turret is removed and four seconds pass before the revolver is drawn.
		Engine.Run(4f);
		Press(KeyCode.Mouse0);
		// A thud at a wall 10 ahead shows the reaction, and the bullet is gone within ten frames.
		GameObject hit = Reaction(Wall(10f));
		Fire(revolver, Ammo.Thud);
		Frames(10);
		Assert.True(hit.activeSelf);
		Assert.Null(Live<ThudBulletAI>());
		ClearWalls();

		Wall(10f, false, null, 11f);
		// The wall is 1 deep at +10, so its near face is at +9.5. Holding the trigger with Grapple
		// pulls Emma to between 1 and 9 units short of it by frame 16, and to within 1 unit 40
		// frames later.
		float wall = emma.transform.position.z + 9.5f;
		Input.SetKey(KeyCode.Mouse0, true);
		revolver.LoadChamber(revolver.CurFunction, Ammo.Grapple);
		Frames(16);
		Assert.InRange(emma.transform.position.z, wall - 9f, wall - 1f);
		Frames(40);
		GrappleBulletAI grapple = Live<GrappleBulletAI>();
		Assert.InRange(grapple.transform.position.z, wall - 0.5f, wall);
		Assert.InRange(emma.transform.position.z, wall - 1f, wall);
		Engine.Run(1f);
		// After a second she hangs less than 3 units below the grapple, held by its teleport
		// target. Releasing removes the grapple and she rises above her hanging height.
		Assert.InRange(emma.transform.position.y, grapple.transform.position.y - 3f, grapple.transform.position.y);
		Assert.Same(grapple.grappleTeleportTarget, emma.movementComp.GetCurTeleport());
		float hanging = emma.transform.position.y;
		Input.SetKey(KeyCode.Mouse0, false);
		Frames(2);
		Assert.Null(Live<GrappleBulletAI>());
		Assert.True(emma.transform.position.y > hanging);
		ClearWalls();

		Wall(10f, false);
		Fire(revolver, Ammo.Gum);
		Frames(20);
		// Gum stops where it hits, opens its slow zones and deactivates within five seconds.
		GumBulletAI gum = Live<GumBulletAI>();
		Vector3 stuck = gum.transform.position;
		Frames(20);
		Assert.Equal(stuck, gum.transform.position);
		Assert.True(gum.slowZonesGroup.activeSelf);
		Engine.Run(5f);
		Assert.False(gum.gameObject.activeSelf);
		ClearWalls();

		// Holding with Bubble for 30 frames releases more than three bubbles, all above y = 4 a
		// second later.
		revolver.LoadChamber(revolver.CurFunction, Ammo.Bubble);
		Input.SetKey(KeyCode.Mouse0, true);
		Frames(30);
		Input.SetKey(KeyCode.Mouse0, false);
		Frames(1);
		Engine.Run(1f);
		BubbleBulletAI[] bubbles = Object.FindObjectsOfType<BubbleBulletAI>();
		Assert.True(bubbles.Length > 3);
		Assert.All(bubbles, b => Assert.True(b.transform.position.y > 4f));

		Wall(10f, false);
		Fire(revolver, Ammo.Catnip);
		Frames(20);
		CatnipBulletAI catnip = Live<CatnipBulletAI>();
		stuck = catnip.transform.position;
		Frames(20);
		Assert.Equal(stuck, catnip.transform.position);
		ClearWalls();

		IgniteWhenShot candle = Wall(10f).gameObject.AddComponent<IgniteWhenShot>();
		candle.igniteSound = Clip("ignite");
		// The IgniteWhenShot is the wall's only shot behavior. IsIgnited is forced false after a
		// frame so the candle starts unlit.
		candle.GetComponent<GunTarget>().whenShotBehaviors = new WhenShot[] { candle };
		Frames(1);
		candle.IsIgnited = false;
		revolver.LoadChamber(revolver.CurFunction, Ammo.Torch);
		// Holding with Torch attaches it to the barrel. Releasing detaches it, and within 20
		// frames the candle is lit.
		Input.SetKey(KeyCode.Mouse0, true);
		Frames(5);
		Assert.True(revolver.isTorchAttachedToBarrel);
		Input.SetKey(KeyCode.Mouse0, false);
		Frames(20);
		Assert.False(revolver.isTorchAttachedToBarrel);
		Assert.True(candle.IsIgnited);
		ClearWalls();

		hit = Reaction(Wall(9f));
		float before = emma.transform.position.z;
		// Knockback shows the reaction on the click's own frames and pushes Emma more than a unit
		// back along z within ten frames.
		Fire(revolver, Ammo.Knockback);
		Assert.True(hit.activeSelf);
		Frames(10);
		Assert.True(emma.transform.position.z < before - 1f);

		// Acid falling from y = 10 hits the target below at y = 2. The explosive turret's blast
		// reaches the target one unit beside it but not the lamp thirty units ahead.
		ShootLogic acid = Make<ShootLogic>("Acid Turret", new Vector3(30f, 10f, 0f));
		acid.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		acid.ammoType = Ammo.Acid;
		acid.isNormalBullet = false;
		GunTarget below = Make<GunTarget>("Below", new Vector3(30f, 2f, 0f));
		below.gameObject.AddComponent<BoxCollider>();
		hit = Reaction(below);
		turret = Make<ShootLogic>("Explosive Turret", new Vector3(40f, 2f, 0f));
		turret.ammoType = Ammo.Explosive;
		GunTarget near = Make<GunTarget>("Near", new Vector3(41f, 2f, 0f));
		near.gameObject.AddComponent<BoxCollider>();
		GameObject blown = Reaction(near);
		GunTarget lamp = Make<GunTarget>("Lamp", new Vector3(40f, 2f, 30f));
		lamp.gameObject.AddComponent<BoxCollider>();
		GameObject lit = Reaction(lamp);
		Frames(30);
		Assert.True(hit.activeSelf);
		Assert.True(blown.activeSelf);
		Assert.False(lit.activeSelf);
	}

	[Fact]
	public void J16_ShotReactions()
	{
		RevolverTool revolver = Scene();
		Press(KeyCode.Mouse0);
		// A StoneTarget wall carries BreakWhenShot and DisappearWhenShot as its two shot
		// behaviors, and a ShootableSwitch watches the breakable.
		StoneTarget stone = Wall(10f, true, typeof(StoneTarget)) as StoneTarget;
		BreakWhenShot breaks = stone.gameObject.AddComponent<BreakWhenShot>();
		breaks.breakSound = Clip("break");
		breaks.brokenObjects = new[] { new GameObject("Broken") };
		DisappearWhenShot disappear = stone.gameObject.AddComponent<DisappearWhenShot>();
		disappear.objectsToHide = new[] { new GameObject("Jar") };
		stone.whenShotBehaviors = new WhenShot[] { breaks, disappear };
		ShootableSwitch lever = Make<ShootableSwitch>("Shootable Switch");
		lever.shootableObj = breaks;
		Frames(2);
		// Before any shot the switch is on and the broken pieces are hidden, and a grapple shot
		// changes neither. A thud breaks the wall, turns the switch off and hides the jar, which
		// returns after six seconds.
		Assert.True(lever.SwitchState);
		Assert.False(breaks.brokenObjects[0].activeSelf);
		Fire(revolver, Ammo.Grapple);
		Frames(10);
		Assert.True(lever.SwitchState);
		Fire(revolver, Ammo.Thud);
		Frames(10);
		Assert.True(breaks.brokenObjects[0].activeSelf);
		Assert.False(lever.SwitchState);
		Assert.False(disappear.objectsToHide[0].activeSelf);
		Engine.Run(6f);
		Assert.True(disappear.objectsToHide[0].activeSelf);
	}

	[Fact]
	public void LoadingAChamberPlaysTheLoadSound()
	{
		RevolverTool revolver = Scene();
		// The sounds are set on the pooled prefab, so the UI instance spawned by
		// ShowRevolverReloadUI carries them.
		RevolverReloadUIHandler prefab = PoolManager.Pools["UI"].prefabs["Revolver Reload UI"].GetComponent<RevolverReloadUIHandler>();
		prefab.loadChamberSound = Clip("load");
		prefab.unloadChamberSound = Clip("unload");
		// Chamber 0 is emptied first, so loading through the GUI puts the Thud in hand into it and
		// plays the "load" clip.
		revolver.LoadChamber(0, Ammo.Empty);
		GUIManager.ShowRevolverReloadUI(revolver);
		GUIManager.RevolverReload_LoadChamber();
		Assert.Equal(Ammo.Thud, revolver.GetChamberContents(0));
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name == "load");
	}

	[Fact]
	public void ReloadUI_ClosesWithNoRevolverSet()
	{
		Scene();
		Press(KeyCode.R);
		// The handler loses its revolver while open, and Escape must still close it without an
		// exception.
		Object.FindObjectOfType<RevolverReloadUIHandler>().SetRevolverBeingReloaded(null);
		Press(KeyCode.Escape);
		Engine.Run(1f);
		Assert.Empty(Engine.exceptions);
		Assert.False(GUIManager.IsRevolverReloadUIActive());
	}

	[Fact]
	public void GrappleWithNoBulletToSpawnFiresNothing()
	{
		// Scene(false) clears the Grapple prefab name, so the shot marks the chamber FiredGrapple
		// but spawns no grapple bullet.
		RevolverTool revolver = Scene(false);
		Press(KeyCode.Mouse0);
		Fire(revolver, Ammo.Grapple);
		Assert.Equal(Ammo.FiredGrapple, revolver.GetChamberContents(0));
		Assert.Null(Live<GrappleBulletAI>());
	}

	[Fact]
	public void TurretFiresTorchWhileEmmaHoldsOne()
	{
		RevolverTool revolver = Scene();
		Press(KeyCode.Mouse0);
		// Emma holds a torch on the barrel while a torch turret fires, and both torches exist at
		// once.
		revolver.LoadChamber(0, Ammo.Torch);
		Input.SetKey(KeyCode.Mouse0, true);
		Frames(2);
		ShootLogic turret = Make<ShootLogic>("Torch Turret", new Vector3(30f, 2f, 0f));
		turret.ammoType = Ammo.Torch;
		Frames(5);
		Input.SetKey(KeyCode.Mouse0, false);
		Frames(5);
		Assert.Equal(2, Object.FindObjectsOfType<TorchBulletAI>().Length);
	}

	[Fact]
	public void BulletWithItsOwnCollider_HitsTheWall()
	{
		RevolverTool revolver = Scene();
		// Giving the pooled Thud prefab its own collider must not stop its shot reaching the wall.
		PoolManager.Pools["Bullets"].prefabs["Thud Bullet"].gameObject.AddComponent<BoxCollider>();
		Press(KeyCode.Mouse0);
		GameObject hit = Reaction(Wall(10f));
		Fire(revolver, Ammo.Thud);
		Frames(10);
		Assert.True(hit.activeSelf);
	}

	/// <summary>The starting scene walked along world z (no side-scrolling path or walk camera), Thud unlocked,
	/// a world camera looking along -x and the mouse ahead of Emma.</summary>
	RevolverTool Scene(bool grappleBullet = true)
	{
		Engine.RegisterScene(ConstantsManager.StartingSceneName, () => {
			global::StartingScene.Build();
			// Path and Walk Camera are removed inside the builder, before the level finishes
			// loading, which leaves Emma walking along z.
			Object.DestroyImmediate(GameObject.Find("Path"));
			Object.DestroyImmediate(GameObject.Find("Walk Camera"));
			if (!grappleBullet) Object.FindObjectOfType<BulletManager>().bulletPrefabNames[(int)Ammo.Grapple] = null;
			Floor();
		});
		Application.LoadLevel(ConstantsManager.StartingSceneName);
		BulletManager.UnlockAmmoType(Ammo.Thud);
		Frames(2);
		// The camera at x = 30 is turned -90° about y to look along -x at Emma's walking line; Aim
		// projects through it.
		GUIManager.MainWorldCamera = Make<Camera>("World Camera", new Vector3(30f, 5f, 0f));
		GUIManager.MainWorldCamera.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		Aim(new Vector3(0f, 2f, 10f));
		// The cast expects the tool in Emma's hand to be the revolver.
		return (RevolverTool)Emma().ToolInHand;
	}

	/// <summary>Ground along Emma's walking line (her forward, world z, with no side-scrolling region).</summary>
	static void Floor()
	{
		GameObject floor = new GameObject("Long Floor");
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		// The floor is 200 units long along z, centred on the origin, with its top at y = 0.
		floor.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 200f);
	}

	static SideScrollingPlayerAI Emma() { return GameObject.Find("Emma").GetComponent<SideScrollingPlayerAI>(); }

	/// <summary>Puts the mouse over the world point at this offset from Emma.</summary>
	static void Aim(Vector3 offset)
	{
		Input.mousePosition = GUIManager.MainWorldCamera.WorldToScreenPoint(Emma().transform.position + offset);
	}

	/// <summary>Removes the walls.</summary>
	static void ClearWalls()
	{
		// Walls are matched by name, so only boxes made by Wall are removed. Destroy takes effect
		// at frame end, so an extra frame runs.
		foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) if (box.name == "Wall") Object.Destroy(box.gameObject);
		Frames(1);
	}

	/// <summary>A box this far ahead of Emma at this height (the barrel's by default), the mouse aiming at it; a gun target unless plain.</summary>
	static GunTarget Wall(float distance, bool target = true, Type type = null, float height = 2f)
	{
		// The mouse is aimed and a frame passes before the wall exists.
		Aim(new Vector3(0f, height, distance));
		Frames(1);
		GameObject wall = new GameObject("Wall");
		wall.transform.position = Emma().transform.position + new Vector3(0f, height, distance);
		// The box is 8 wide, 12 tall and 1 deep, so its near face lies half a unit short of
		// distance.
		wall.AddComponent<BoxCollider>().size = new Vector3(8f, 12f, 1f);
		// type allows a GunTarget subclass such as StoneTarget. When target is false the wall is a
		// plain collider and null is returned.
		return target ? (GunTarget)wall.AddComponent(type ?? typeof(GunTarget)) : null;
	}

	/// <summary>An EnableWhenShot on the target that shows a hidden object.</summary>
	static GameObject Reaction(GunTarget target)
	{
		EnableWhenShot enable = target.gameObject.AddComponent<EnableWhenShot>();
		GameObject shown = new GameObject("Shown");
		shown.SetActive(false);
		enable.affectedObjects = new[] { shown };
		// Replaces any earlier list, so the EnableWhenShot becomes the target's only reaction.
		target.whenShotBehaviors = new WhenShot[] { enable };
		return shown;
	}

	/// <summary>Loads the current chamber with the ammo and clicks.</summary>
	static void Fire(RevolverTool revolver, Ammo type)
	{
		revolver.LoadChamber(revolver.CurFunction, type);
		Press(KeyCode.Mouse0);
	}

	/// <summary>Pushes a gamepad axis fully for a frame and lets it go.</summary>
	static void Stick(string axis, float value)
	{
		Input.SetAxis(axis, value);
		Frames(1);
		Input.SetAxis(axis, 0f);
		Frames(1);
	}

	/// <summary>
	/// One second of mono samples at 44100 Hz; only the clip's name is checked.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false, false); }

	/// <summary>
	/// Returns null when no active T exists, which the tests use to see that a bullet is gone.
	/// </summary>
	static T Live<T>() where T : Component { return Object.FindObjectOfType<T>(); }
}
