/*
 * Tests the player and world actors in the starting scene: walking and jumping, chained teleport
 * targets, damage and health pickups, camera regions, Franky and catnip, mooks, a flying pest,
 * shot knockback, a bread-crumb follower, tool wearing and camera recovery. Zone registers and
 * loads the starting scene and returns the player. Helpers build the extra pieces in code, such as
 * teleport chains, shootable mooks and a catnip bullet from a prefab added to the Bullets pool.
 * Each test drives input with Input.SetKey, advances with Frames or Engine.Run, and asserts
 * positions, states, pool membership and Engine.exceptions.
 */
using PathologicalGames;
using UnityEngine;
using Xunit;

public class WorldActorTests : GameTest
{
	/// <summary>The starting scene; returns Emma.</summary>
	static GameObject Zone()
	{
		global::StartingScene.Register();
		Application.LoadLevel(ConstantsManager.StartingSceneName);
		// Two frames after LoadLevel, the player is found by type.
		Frames(2);
		return Object.FindObjectOfType<PlayerSoul>().gameObject;
	}

	[Fact]
	public void J07_Movement()
	{
		GameObject emma = Zone();
		WalkSoul soul = emma.GetComponent<WalkSoul>();
		Input.SetKey(KeyCode.D, true);
		// Thirty frames of D move the player past x 0.5 while it stays on the floor at y 0.
		Frames(30);
		Input.SetKey(KeyCode.D, false);
		Assert.True(emma.transform.position.x > 0.5f);
		Assert.Equal(0f, emma.transform.position.y, 2);
		// Space is held and never released. After 20 frames the player is mid-jump above y 2, and
		// 100 frames later it is grounded at y 0 again.
		Input.SetKey(KeyCode.Space, true);
		Frames(20);
		Assert.True(soul.IsJumping);
		Assert.True(emma.transform.position.y > 2f);
		Frames(100);
		Assert.False(soul.IsJumping);
		Assert.True(soul.IsGrounded);
		Assert.Equal(0f, emma.transform.position.y, 2);
	}

	static TeleportTarget Target(TeleportTarget.TeleportType type, Vector3 position, TeleportTarget previous)
	{
		// Each target is named after its type and takes 0.3 s. It becomes the nextTarget of the
		// one passed in, so a chain is built by passing the last target back in.
		TeleportTarget target = Make<TeleportTarget>(type + " Target", position);
		target.teleportType = type;
		target.teleportTime = 0.3f;
		if (previous != null) previous.nextTarget = target;
		return target;
	}

	[Fact]
	public void J08_Teleports()
	{
		GameObject emma = Zone();
		UpDownTeleportRegion stairs = Region<UpDownTeleportRegion>("Stairs", new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f));
		TeleportTarget first = Target(TeleportTarget.TeleportType.Hard, new Vector3(2f, 0f, 0f), null);
		TeleportTarget t = Target(TeleportTarget.TeleportType.Walk, new Vector3(4f, 0f, 0f), first);
		t = Target(TeleportTarget.TeleportType.Climb, new Vector3(4f, 3f, 0f), t);
		t = Target(TeleportTarget.TeleportType.Fly, new Vector3(6f, 3f, 0f), t);
		t = Target(TeleportTarget.TeleportType.Jump, new Vector3(8f, 0f, 0f), t);
		t = Target(TeleportTarget.TeleportType.Unique, new Vector3(9f, 0f, 0f), t);
		t.uniqueTeleportType = "Run";
		// The chain ends in a temporary Walk target at x 10. It is inactive once the chain has
		// run.
		TeleportTarget last = ShortLivedManager.SpawnTemporaryTeleportTarget(new Vector3(10f, 0f, 0f), Quaternion.identity, TeleportTarget.TeleportType.Walk, 0.3f, t);
		stairs.upTeleportTarget = first;
		Frames(2);
		// Holding W for two frames inside the stairs starts the chain at the Hard target. After
		// 150 frames no teleport is active and the player is exactly at (10, 0, 0).
		Input.SetKey(KeyCode.W, true);
		Frames(2);
		Input.SetKey(KeyCode.W, false);
		Frames(150);
		Assert.Null(emma.GetComponent<SideScrollingMovement>().GetCurTeleport());
		Assert.Equal(new Vector3(10f, 0f, 0f), emma.transform.position);
		Assert.False(last.gameObject.activeSelf);
	}

	/// <summary>What makes a character shootable: a gun target handing its shots to the AI.</summary>
	static void Shootable(GameObject character)
	{
		SideScrollingAIWhenShot whenShot = character.AddComponent<SideScrollingAIWhenShot>();
		// aiComp is read from the object, so the character's SideScrollingAI must be added before
		// this call.
		whenShot.aiComp = character.GetComponent<SideScrollingAI>();
		character.AddComponent<GunTarget>().whenShotBehaviors = new WhenShot[] { whenShot };
	}

	[Fact]
	public void J09_Health()
	{
		GameObject emma = Zone();
		PlayerSoul soul = emma.GetComponent<PlayerSoul>();
		// With 1 s of immunity, walking through the spikes at x 2.5..3.5 costs one health and
		// leaves the player left of x 2.
		soul.postDamageImmunityLength = 1f;
		int health = soul.CurHealth;
		DamageRegion spikes = Region<DamageRegion>("Spikes", new Vector3(3f, 1f, 0f), new Vector3(1f, 2f, 4f));
		Input.SetKey(KeyCode.D, true);
		Frames(60);
		Input.SetKey(KeyCode.D, false);
		Assert.Equal(health - 1, soul.CurHealth);
		Assert.True(emma.transform.position.x < 2f);
		// The starting scene's flower prefab lacks the collider and body references AutoPickup pulls with.
		HealthFlower flowerPrefab = PoolManager.Pools["Short Lived"].prefabs["Health Flower"].GetComponent<HealthFlower>();
		flowerPrefab.pickupCollider = flowerPrefab.GetComponent<BoxCollider>();
		flowerPrefab.pickupBody = flowerPrefab.gameObject.AddComponent<Rigidbody>();
		// The flower appears one unit above the player and lives 0.5 s. Within 45 frames the
		// health is back and the flower is inactive.
		GameObject flower = ShortLivedManager.SpawnHealthFlower();
		flower.transform.position = emma.transform.position + Vector3.up;
		flower.GetComponent<HealthFlower>().maxLifetime = 0.5f;
		Frames(45);
		Assert.Equal(health, soul.CurHealth);
		Assert.False(flower.activeSelf);
		// With no immunity and spikes 400 wide, the player dies. Within 3 s a different PlayerSoul
		// with health above 0 exists.
		soul.postDamageImmunityLength = 0f;
		spikes.GetComponent<BoxCollider>().size = new Vector3(400f, 10f, 10f);
		Engine.Run(3f);
		PlayerSoul reborn = Object.FindObjectOfType<PlayerSoul>();
		Assert.NotSame(soul, reborn);
		Assert.True(reborn.CurHealth > 0);
	}

	[Fact]
	public void J10_Cameras()
	{
		GameObject emma = Zone();
		GameObject walkCamera = CameraManager.GetCurrentCamera();
		Assert.Same(walkCamera.GetComponent<Camera>(), GUIManager.MainWorldCamera);
		// Adds an Alley Camera prefab to the Cameras pool. The region at x 3..7 names it.
		global::StartingScene.Prefab(PoolManager.Pools["Cameras"], "Alley Camera", typeof(Camera));
		Region<CameraRegion>("Alley", new Vector3(5f, 1f, 0f), new Vector3(4f, 4f, 4f)).cameraName = "Alley Camera";
		Input.SetKey(KeyCode.D, true);
		// Inside the region, the alley camera is current and is the main world camera, and the
		// walk camera is off. After 40 more frames of walking the walk camera is current again, on
		// the player's x.
		Frames(50);
		Assert.Equal("Alley Camera", CameraManager.GetCurrentCamera().name);
		Assert.Same(CameraManager.GetCurrentCamera().GetComponent<Camera>(), GUIManager.MainWorldCamera);
		Assert.False(walkCamera.activeSelf);
		Frames(40);
		Assert.Same(walkCamera, CameraManager.GetCurrentCamera());
		Assert.Equal(emma.transform.position.x, walkCamera.transform.position.x, 2);
	}

	/// <summary>A catnip bullet dropped onto the floor, as the revolver's catnip shot leaves it.</summary>
	static GameObject Catnip(Vector3 position)
	{
		SpawnPool bullets = PoolManager.Pools["Bullets"];
		// The bullet AI and the speed listener are wired to each other and to the pool name before
		// the bullet spawns.
		GameObject prefab = global::StartingScene.Prefab(bullets, "Catnip", typeof(CatnipBulletAI), typeof(MoveSpeedAffectingRegionListener));
		prefab.GetComponent<CatnipBulletAI>().moveSpeedRegions = prefab.GetComponent<MoveSpeedAffectingRegionListener>();
		prefab.GetComponent<CatnipBulletAI>().spawnPoolName = "Bullets";
		return bullets.Spawn("Catnip", position, Quaternion.LookRotation(Vector3.down)).gameObject;
	}

	[Fact]
	public void J11_Franky()
	{
		GameObject emma = Zone();
		GameObject franky = Object.FindObjectOfType<FrankySoul>().gameObject;
		GameObject catnip = Catnip(new Vector3(4f, 1f, 0f));
		Input.SetKey(KeyCode.D, true);
		// After 180 frames walking right past the catnip at x 4 and 240 idle frames, Franky holds
		// no catnip, the catnip is inactive, and Franky is within 8 units of the player beyond x
		// 12.
		Frames(180);
		Input.SetKey(KeyCode.D, false);
		Frames(240);
		Assert.Null(franky.GetComponent<FrankyInteractionListener>().MostImportantCatnip);
		Assert.False(catnip.activeSelf);
		Assert.True(emma.transform.position.x > 12f);
		Assert.InRange(franky.transform.position.x, emma.transform.position.x - 8f, emma.transform.position.x + 8f);
	}

	/// <summary>A patrolling mook: a walking soul on a character controller that can be shot.</summary>
	static GameObject Mook(Vector3 position)
	{
		GameObject go = global::StartingScene.Walker<WalkSoul, SideScrollingMookAI>("Mook", position, 2f);
		// Shootable runs before SetActive(true), so the gun target and handler exist when the mook
		// activates.
		Shootable(go);
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void J12_Npcs()
	{
		GameObject emma = Zone();
		GameObject mook = Mook(new Vector3(8f, 0f, 0f));
		WalkSoul soul = mook.GetComponent<WalkSoul>();
		Frames(60);
		// Starting at x 8, within 60 frames the mook is running and is left of x 5.
		Assert.True(soul.IsRunning);
		Assert.True(mook.transform.position.x < 5f);
		float x = mook.transform.position.x;
		// A Thud hit along Vector3.right * 70 leaves health 1 and, within 10 frames, throws the
		// mook over 2 units right and above y 1.
		mook.GetComponent<GunTarget>().HitTarget(emma, Vector3.right * 70f, BulletManager.AmmoType.Thud);
		Frames(10);
		Assert.Equal(1, soul.CurHealth);
		Assert.True(mook.transform.position.x > x + 2f);
		Assert.True(mook.transform.position.y > 1f);
	}

	[Fact]
	public void FlyingPest_BouncesOffAWallWhileWandering()
	{
		Zone();
		GameObject pest = new GameObject("Pest");
		// Built inactive so that every reference is set before it activates.
		pest.SetActive(false);
		pest.transform.position = new Vector3(0f, 4f, 0f);
		CharacterController controller = pest.AddComponent<CharacterController>();
		SideScrollingFlyMovement movement = pest.AddComponent<SideScrollingFlyMovement>();
		FlySoul soul = pest.AddComponent<FlySoul>();
		SideScrollingFlyingPestAI ai = pest.AddComponent<SideScrollingFlyingPestAI>();
		movement.controllerComp = controller;
		movement.sideScrollSoulComp = soul;
		ai.soulComp = soul;
		ai.movementComp = movement;
		// It heads right. The wall at x 5.5..6.5 must turn it, since after 4 s it is back left of
		// x 2.
		ai.movementDir = new Vector2(1f, 0f);
		ai.movementWanderRange = new Vector2(-1f, 1f);
		ai.movementWanderTime = new Vector2(10f, 10f);
		pest.SetActive(true);
		Make<BoxCollider>("Wall", new Vector3(6f, 4f, 0f)).size = new Vector3(1f, 20f, 20f);
		Engine.Run(4f);
		Assert.True(pest.transform.position.x < 2f);
	}

	[Fact]
	public void ShotBounce_LeavesAt45Degrees()
	{
		Zone();
		GameObject mook = Mook(new Vector3(8f, 0f, 0f));
		Frames(2);
		// A hit with no shooter. Right after it the side velocity has equal x and y, a 45 degree
		// launch.
		mook.GetComponent<GunTarget>().HitTarget(null, Vector3.right * 70f, BulletManager.AmmoType.Thud);
		Vector2 velocity = mook.GetComponent<SideScrollingMovement>().GetSideVelocity();
		Assert.Equal(velocity.y, velocity.x, 3);
	}

	[Fact]
	public void LateCrumbFollower_FollowsTheTrail()
	{
		GameObject emma = Zone();
		Frames(60);
		// The follower is added after 60 frames of play and tracks the player's trail 0.2 s
		// behind.
		BreadCrumbFollower follower = Make<BreadCrumbFollower>("Balloon", new Vector3(0f, 5f, 0f));
		follower.trailToFollow = emma.GetComponent<BreadCrumbTrail>();
		follower.timeToFollowAt = 0.2f;
		Input.SetKey(KeyCode.D, true);
		Frames(60);
		// After 60 frames of walking it is on the ground at y 0, past x 1 and at least 1 unit
		// behind the player.
		Assert.Equal(0f, follower.transform.position.y);
		Assert.InRange(follower.transform.position.x, 1f, emma.transform.position.x - 1f);
	}

	[Fact]
	public void PlayerWithoutRevolver_KeepsControl()
	{
		GameObject emma = Zone();
		SideScrollingPlayerAnimation anim = emma.GetComponent<SideScrollingPlayerAnimation>();
		// No tool in hand: holding D and R must throw nothing and must still move the player.
		anim.WearTool(null);
		Input.SetKey(KeyCode.D, true);
		Input.SetKey(KeyCode.R, true);
		Frames(30);
		Assert.Empty(Engine.exceptions);
		Assert.True(emma.transform.position.x > 0.5f);
		// A plain BaseTool named Ruckus becomes the AI's ToolInHand, and a save with it returns
		// true.
		global::StartingScene.Prefab(PoolManager.Pools["Tools"], "Ruckus", typeof(BaseTool));
		anim.WearTool("Ruckus");
		Frames(30);
		Assert.Empty(Engine.exceptions);
		Assert.Same(anim.MountedTool.GetComponent<BaseTool>(), emma.GetComponent<SideScrollingPlayerAI>().ToolInHand);
		Assert.True(emma.transform.position.x > 1.5f);
		Assert.True(PersistenceManager.Save(false));
	}

	[Fact]
	public void OutfitAnimation_WearsAToolNamedLaterAndNone()
	{
		Zone();
		GameObject mook = global::StartingScene.Walker<WalkSoul, SideScrollingMookAI>("Mook", new Vector3(8f, 0f, 0f), 2f);
		SideScrollingRandomMookAnimation anim = mook.AddComponent<SideScrollingRandomMookAnimation>();
		anim.soulComp = mook.GetComponent<WalkSoul>();
		// Every outfit name list is empty, so only WearTool decides what is mounted.
		anim.toolNames = anim.eyeNames = anim.hatNames = anim.bodyNames = anim.coatNames = anim.decorationNames = new string[0];
		anim.toolSpawnPoolName = "Tools";
		anim.toolMountPoint = mook.transform;
		mook.SetActive(true);
		Frames(2);
		// A name that is not in toolNames still mounts and becomes the mook AI's ToolInHand.
		anim.WearTool("Wobbly MK23");
		Assert.Same(anim.MountedTool.GetComponent<BaseTool>(), mook.GetComponent<SideScrollingMookAI>().ToolInHand);
		System.IO.TextWriter stdout = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		// Console output is captured around WearTool(null) to show that it writes nothing.
		System.Console.SetOut(log);
		anim.WearTool(null);
		// Restored before the asserts, so a failing assert cannot leave Console redirected.
		System.Console.SetOut(stdout);
		Assert.Null(anim.MountedTool);
		Assert.Equal("", log.ToString());
	}

	[Fact]
	public void SharedCamera_RespawnsAfterDestroyed()
	{
		Zone();
		// The current camera is destroyed at once. A walk camera region naming the shared camera
		// must bring one back within two frames, without exceptions.
		Object.DestroyImmediate(CameraManager.GetCurrentCamera());
		Region<SideScrollingWalkCameraRegion>("Back Room", new Vector3(0f, 10f, 0f), new Vector3(20f, 40f, 4f)).cameraName = CameraManager.SideScrollingCameraName;
		Frames(2);
		Assert.Empty(Engine.exceptions);
		Assert.NotNull(CameraManager.GetCurrentCamera());
	}

	[Fact]
	public void CameraFacing_WaitsForAWorldCamera()
	{
		StartingScene();
		// A CameraFacing made in the starting scene must not throw during its first two frames.
		Make<CameraFacing>("Sign");
		Frames(2);
		Assert.Empty(Engine.exceptions);
	}
}
