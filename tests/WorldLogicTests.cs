/*
 * Builds small scenes into the starting scene and checks the world logic in them: switches and
 * logic gates, doors and sequences, flag-driven enabling, platform spawners, player regions,
 * pooled helpers and zone chunks. Each test moves the object named "Emma" or a camera box with
 * Walk or MoveTo, advances time with Frames or Engine.Run, and then asserts on switch states,
 * active flags, spawned objects or saved flags. Scene registers the test's build step before
 * loading the level, so the pieces are made inside the scene. Tests and helpers find objects by
 * name, so the names given to Make must match the later Find calls.
 */
using System;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class WorldLogicTests : GameTest
{
	[Fact]
	public void J26_SwitchesAndGates()
	{
		Scene(() =>
		{
			FloorSwitch plate = Plate(5f);
			Switch lever = Make<Switch>("Lever");
			// The lever is marked as saved so that the save and load at the end of this test have
			// a state to restore.
			lever.stateIsSaved = true;
			Make<SwitchAndGate>("And").parentSwitches = new Switch[] { plate, lever };
			Make<SwitchNotGate>("Not").parentSwitch = plate;
		});
		// The lever is on, so And follows the plate: pressed at x=5 gives And true and Not false,
		// and leaving to x=0 reverses both.
		Switch and = Find<Switch>("And"), not = Find<Switch>("Not");
		Find<Switch>("Lever").SwitchState = true;
		Walk(5f);
		Assert.True(and.SwitchState);
		Assert.False(not.SwitchState);
		Walk(0f);
		Assert.False(and.SwitchState);
		Assert.True(not.SwitchState);

		// The lever is turned off after the save, so it only reads true again if Load restores it;
		// the three seconds give the load time to finish.
		Assert.True(PersistenceManager.Save(false));
		Find<Switch>("Lever").SwitchState = false;
		Frames(2);
		Assert.True(PersistenceManager.Load());
		Engine.Run(3f);
		Assert.True(Find<Switch>("Lever").SwitchState);
	}

	[Fact]
	public void J27_Logic()
	{
		// These are assigned inside the build lambda, which runs later when the scene loads, so
		// they are declared out here.
		SlidingDoorLogic door = null;
		Switch[] lights = null;
		Scene(() =>
		{
			FloorSwitch plate = Plate(5f);
			door = Make<SlidingDoorLogic>("Door", new Vector3(10f, 0f, 0f));
			door.parentSwitch = plate;
			door.doorMeshObj = Make<BoxCollider>("Door Mesh", new Vector3(10f, 0f, 0f), door.transform).gameObject;
			door.doorBlockerObj = Make<BoxCollider>("Door Blocker", new Vector3(10f, 0f, 0f), door.transform).gameObject;
			SequenceLogic sequence = Make<SequenceLogic>("Sequence");
			sequence.parentSwitch = plate;
			sequence.switchLoopTime = 3f;
			lights = new[] { Make<Switch>("Light 1"), Make<Switch>("Light 2"), Make<Switch>("Light 3") };
			sequence.switchSet = lights;
		});
		// Forty frames with nobody on the plate: the door must stay shut with its blocker active,
		// and no light may come on.
		Frames(40);
		Assert.False(door.IsOpen);
		Assert.True(door.doorBlockerObj.activeSelf);
		Assert.DoesNotContain(lights, s => s.SwitchState);

		Walk(5f);
		// After 0.6 s on the plate the door is open, its blocker is off and the mesh sits at local
		// y 9.5.
		Engine.Run(0.6f);
		Assert.True(door.IsOpen);
		Assert.False(door.doorBlockerObj.activeSelf);
		Assert.Equal(9.5f, door.doorMeshObj.transform.localPosition.y, 3);
		// Sampled once per second for three seconds: each sample must have exactly one light lit,
		// and the three samples must name three different lights.
		int[] lit = new int[3];
		for (int i = 0; i < lit.Length; i++)
		{
			Assert.Single(lights, s => s.SwitchState);
			lit[i] = Array.FindIndex(lights, s => s.SwitchState);
			Engine.Run(1f);
		}
		Assert.Equal(3, new System.Collections.Generic.HashSet<int>(lit).Count);
	}

	[Fact]
	public void FloorSwitch_WithoutMeshPressesAndReleases()
	{
		FloorSwitch plate = null;
		// The plate has no mesh object, yet it must still press, and release within one second of
		// Emma leaving the sensor.
		Scene(() => (plate = Plate(5f)).switchMeshObj = null);
		Walk(5f);
		Assert.True(plate.SwitchState);
		Walk(0f);
		Engine.Run(1f);
		Assert.False(plate.SwitchState);
	}

	[Fact]
	public void J28_ConditionalEnabling()
	{
		GameObject bridge = null;
		Scene(() =>
		{
			EnableIfGlobalFlag enableIf = Make<EnableIfGlobalFlag>("Bridge Check");
			enableIf.targetObj = bridge = new GameObject("Bridge");
			enableIf.flagNames = new[] { "bridgeLowered" };
			enableIf.flagValues = new[] { 1 };
		});
		// Each 0.6 s run gives the check time to react: the flag starts unset, then 1 matches
		// flagValues and enables the bridge, then 0 no longer matches.
		Engine.Run(0.6f);
		Assert.False(bridge.activeSelf);
		PersistenceManager.SetGlobalFlag("bridgeLowered", 1);
		Engine.Run(0.6f);
		Assert.True(bridge.activeSelf);
		PersistenceManager.SetGlobalFlag("bridgeLowered", 0);
		Engine.Run(0.6f);
		Assert.False(bridge.activeSelf);
	}

	[Fact]
	public void PlatformSpawner_ChildSitsAtSpawner()
	{
		PlatformSpecificSpawner spawner = null;
		Scene(() =>
		{
			// The Crate prefab is registered in the Props pool before the spawner that names it is
			// made.
			global::StartingScene.Prefab(global::StartingScene.Pool("Props"), "Crate");
			spawner = Make<PlatformSpecificSpawner>("Crate Spawner", new Vector3(6f, 0f, 0f));
			// The spawner stands at (6,0,0) and is turned 30° about z; the spawned child must
			// share both, with z checked to one decimal.
			spawner.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
			spawner.spawnPool = "Props";
			spawner.spawnedObjectType = "Crate";
			spawner.shouldSpawnAsChild = spawner.spawnOnDesktop = true;
			spawner.gameObject.AddComponent<FakeSpawnEvent>();
		});
		Assert.Same(spawner.transform, spawner.SpawnedObject.transform.parent);
		Assert.Equal(new Vector3(6f, 0f, 0f), spawner.SpawnedObject.transform.position);
		Assert.Equal(30f, spawner.SpawnedObject.transform.rotation.eulerAngles.z, 1);
	}

	[Fact]
	public void PlatformSpawner_SpawnsOnTheSelectedMobilePlatform()
	{
		PlatformSpecificSpawner onAndroid = null, onIPhone = null;
		// The platform is set before the scene is built, so the spawner flagged for Android spawns
		// a crate and the one flagged for iPhone does not.
		Application.SetPlatformForTest(RuntimePlatform.Android);
		Scene(() =>
		{
			global::StartingScene.Prefab(global::StartingScene.Pool("Props"), "Crate");
			onAndroid = Make<PlatformSpecificSpawner>("Android Spawner");
			onIPhone = Make<PlatformSpecificSpawner>("iPhone Spawner");
			foreach (PlatformSpecificSpawner spawner in new[] { onAndroid, onIPhone })
			{
				spawner.spawnPool = "Props";
				spawner.spawnedObjectType = "Crate";
				spawner.gameObject.AddComponent<FakeSpawnEvent>();
			}
			onAndroid.spawnOnAndroid = onIPhone.spawnOnIPhone = true;
		});
		Assert.NotNull(onAndroid.SpawnedObject);
		Assert.Null(onIPhone.SpawnedObject);
	}

	[Fact]
	public void J29_PlayerRegions()
	{
		ActivateOnPlayerEnter region = null;
		// A one-shot region turns its target on when entered; on leaving, the target and the
		// region itself turn off, so entering again does nothing.
		Scene(() => region = Region(5f, true));
		Walk(5f);
		Assert.True(region.activationTarget.activeSelf);
		Walk(0f);
		Assert.False(region.activationTarget.activeSelf);
		Assert.False(region.gameObject.activeSelf);
		Walk(5f);
		Assert.False(region.activationTarget.activeSelf);
	}

	[Fact]
	public void PlayerRegion_OneShotSavedSetGlobalStaysOffAfterLoad()
	{
		Scene(() =>
		{
			SetGlobalOnPlayerEnter region = Trigger<SetGlobalOnPlayerEnter>("Confetti", 5f);
			region.oneShot = true;
			region.globalFlagName = "confetti";
			region.globalFlagValue = 1;
		});
		// Entering sets the flag, and the save and load then carry that one-shot state forward:
		// after the flag is reset to 0, entering again leaves it at 0.
		Walk(5f);
		Walk(0f);
		Assert.True(PersistenceManager.Save(false));
		Assert.True(PersistenceManager.Load());
		Engine.Run(3f);
		PersistenceManager.SetGlobalFlag("confetti", 0);
		Walk(5f);
		Assert.Equal(0, PersistenceManager.GetGlobalFlag("confetti"));
	}

	[Fact]
	public void PlayerRegion_IgnoresPlayerParentedUnderIt()
	{
		ActivateOnPlayerEnter region = null;
		Scene(() => region = Region(5f, false));
		// With Emma parented under the region, walking into it must not turn on the target.
		GameObject.Find("Emma").transform.parent = region.transform;
		Walk(5f);
		Assert.False(region.activationTarget.activeSelf);
	}

	[Fact]
	public void J30_SpawnedHelpers()
	{
		SpawnPool pool = null;
		Scene(() =>
		{
			pool = global::StartingScene.Pool("Effects");
			AutoDespawnTimed timed = global::StartingScene.Prefab(pool, "Puff", typeof(AutoDespawnTimed)).GetComponent<AutoDespawnTimed>();
			timed.timeToDespawn = 1f;
			timed.spawnPoolName = "Effects";
			SpawnLogic spawner = Make<SpawnLogic>("Puff Spawner");
			spawner.spawnPool = "Effects";
			spawner.spawnPrefabName = "Puff";
			spawner.maxPerSecond = 0.2f;
		});
		// "Puff001" is the name given to the spawned puff; the prefab's one-second despawn timer
		// should return it to the pool and deactivate it by 1.1 s.
		Transform puff = GameObject.Find("Puff001").transform;
		Assert.True(pool.IsSpawned(puff));
		Engine.Run(1.1f);
		Assert.False(pool.IsSpawned(puff));
		Assert.False(puff.gameObject.activeSelf);
	}

	[Fact]
	public void SpawnedHelpers_MissingPoolAndReusedSound()
	{
		// Builds the starting scene directly, without Scene; the sparks spawner names a pool that
		// is never created.
		StartingScene();
		ChildParticleSpawner sparks = Make<ChildParticleSpawner>("Sparks Spawner");
		sparks.spawnPoolName = "Nowhere";
		sparks.childEffect = "Sparks";
		sparks.gameObject.AddComponent<FakeSpawnEvent>();
		SoundFlicker buzz = Make<SoundFlicker>("Buzz");
		// 200 samples at 1000 Hz is a 0.2 s buzz clip, and the chime below is 2000 samples, or 2 s
		// long.
		buzz.soundsToEmit = new[] { AudioClip.Create("buzz", 200, 1, 1000, false) };
		buzz.timeBetweenSoundsMin = buzz.timeBetweenSoundsMax = 5f;
		Engine.Run(0.5f);
		AudioSource chime = AudioSourceEx.PlayClipAtPoint(AudioClip.Create("chime", 2000, 1, 1000, false), Vector3.zero, 0.2f);
		Frames(3);
		// The chime was asked for at volume 0.2 and must play at 0.2 times SoundsVolume; neither
		// the missing pool nor the repeated buzz may log an exception.
		Assert.Equal(0.2f * SoundManager.SoundsVolume, chime.volume, 4);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LightFlicker_SpawnedFromPoolFlickersAroundBase()
	{
		SpawnPool pool = null;
		Scene(() =>
		{
			pool = global::StartingScene.Pool("Lights");
			LightFlicker flicker = global::StartingScene.Prefab(pool, "Lamp", typeof(Light), typeof(LightFlicker)).GetComponent<LightFlicker>();
			flicker.lightSources = new[] { flicker.GetComponent<Light>() };
			flicker.lightSources[0].intensity = 2f;
		});
		Light lamp = pool.Spawn("Lamp").GetComponent<Light>();
		Frames(7);
		// From a base of 2 the lamp must change but stay within 0.3 of it.
		Assert.InRange(lamp.intensity, 1.7f, 2.3f);
		Assert.NotEqual(2f, lamp.intensity);
	}

	[Fact]
	public void J31_ZoneChunks()
	{
		// Chunk a's activator spans x from -4 to 4 and b's spans 2 to 6; the camera box starts at
		// -20, outside both.
		Make<ZoneChunkManager>("Zone Chunk Manager");
		GameObject a = Chunk("a", 0f, 8f), b = Chunk("b", 4f, 4f);
		Transform cam = ChunkCamera();
		Frames(2);
		Assert.False(a.activeSelf || b.activeSelf);
		MoveTo(cam, 0f);
		Assert.True(a.activeSelf);
		// At x=3 the camera is inside both activators; b, the one just entered, must be the active
		// chunk and a must be off.
		MoveTo(cam, 3f);
		Assert.True(b.activeSelf);
		Assert.False(a.activeSelf);
		MoveTo(cam, 0f);
		Assert.True(a.activeSelf);
		Assert.False(b.activeSelf);
	}

	[Fact]
	public void ZoneChunks_LeavingEveryActivatorLeavesNoActiveChunk()
	{
		Make<ZoneChunkManager>("Zone Chunk Manager");
		Chunk("a", 0f, 8f);
		Chunk("b", 4f, 4f);
		Transform cam = ChunkCamera();
		MoveTo(cam, 0f);
		MoveTo(cam, 3f);
		// Moving to -20 leaves both activators, so no chunk may remain active.
		MoveTo(cam, -20f);
		Assert.Null(ZoneChunkManager.GetActiveChunk());
	}

	/// <summary>Loads the starting scene with the test's own pieces built into it.</summary>
	static void Scene(Action build)
	{
		// The build step runs right after StartingScene.Build during the load, and two frames let
		// the new scene's components start.
		Engine.RegisterScene(ConstantsManager.StartingSceneName, () => { global::StartingScene.Build(); build(); });
		Application.LoadLevel(ConstantsManager.StartingSceneName);
		Frames(2);
	}

	/// <summary>
	/// GameObject.Find returns null for an unknown name, so this throws instead of returning null.
	/// </summary>
	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>Places Emma on the floor at x and lets the triggers and switches settle.</summary>
	static void Walk(float x)
	{
		// Emma is put at floor height; five frames let triggers and switches react.
		GameObject.Find("Emma").transform.position = new Vector3(x, 0f, 0f);
		Frames(5);
	}

	static void MoveTo(Transform t, float x)
	{
		// y=1 puts the camera box at the same height as the trigger boxes it has to overlap.
		t.position = new Vector3(x, 1f, 0f);
		Frames(3);
	}

	/// <summary>A trigger box standing on the floor at x, on the Default layer.</summary>
	static T Trigger<T>(string name, float x, float width = 2f) where T : Component
	{
		// The box is centred at (x,1,0) and sized width×2×4, so it rests on the floor and covers
		// x±width/2; with the default width of 2, a plate at 5 senses from 4 to 6.
		return Region<T>(name, new Vector3(x, 1f, 0f), new Vector3(width, 2f, 4f));
	}

	static FloorSwitch Plate(float x)
	{
		FloorSwitch plate = Make<FloorSwitch>("Plate", new Vector3(x, 0f, 0f));
		plate.switchMeshObj = new GameObject("Plate Mesh");
		plate.switchMeshObj.transform.parent = plate.transform;
		plate.buttonListener = Trigger<StuffSensitiveRegion>("Plate Sensor", x);
		return plate;
	}

	static ActivateOnPlayerEnter Region(float x, bool oneShot)
	{
		// The target starts off, so any activation can be seen.
		ActivateOnPlayerEnter region = Trigger<ActivateOnPlayerEnter>("Region", x);
		region.oneShot = oneShot;
		region.activationTarget = new GameObject("Target");
		region.activationTarget.SetActive(false);
		return region;
	}

	/// <summary>A chunk activator over [x - width/2, x + width/2] and a room whose one RenderableOnly mesh belongs to the chunk.</summary>
	static GameObject Chunk(string chunk, float x, float width)
	{
		// The mesh is tagged RenderableOnly and returned so a test can watch whether chunk
		// switching turns it on or off.
		Trigger<ZoneChunkActivatorRegion>("Activator " + chunk, x, width).chunkToActivate = chunk;
		ZoneChunkRoot room = Make<ZoneChunkRoot>("Room " + chunk);
		room.chunkNames = new[] { chunk };
		GameObject mesh = new GameObject("Mesh " + chunk);
		mesh.tag = "RenderableOnly";
		mesh.transform.parent = room.transform;
		return mesh;
	}

	/// <summary>The camera's trigger box that chunk activators answer to.</summary>
	static Transform ChunkCamera()
	{
		CameraController cam = Trigger<CameraController>("Chunk Camera", -20f, 1f);
		// A kinematic Rigidbody lets Unity report trigger contacts for this box without physics
		// moving it.
		cam.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return cam.transform;
	}
}
