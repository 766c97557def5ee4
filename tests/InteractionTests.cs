/*
 * Exercises interactions placed next to Emma in the starting scene: choosing between nearby
 * interactions, pickups, the shop, the bits wallet, doors, levers and trigger regions. Each test
 * loads the scene, builds an interaction with Interaction so its fields can be filled while the
 * object is inactive, and then switches it on with Active, which also runs two frames before
 * anything is pressed. Input goes through Press, so E is held for one frame and released for the
 * next. Engine.Run advances simulated time for effects that take seconds.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class InteractionTests : GameTest
{
	static void Scene()
	{
		StartingScene();
	}

	/// <summary>An interaction of type T in a trigger box around x, left inactive so fields can be set before Awake.</summary>
	static T Interaction<T>(string name, float x) where T : BaseInteraction
	{
		// Created inactive so the interaction's Awake and OnEnable run only after the caller has
		// set its fields; Active switches it on later.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0f, 0f);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// The box reaches three units either side of x and spans heights 0 to 2, so an interaction
		// at x = 1 or 2.5 encloses the player standing at the origin.
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(6f, 2f, 6f);
		return go.AddComponent<T>();
	}

	static T Active<T>(T c) where T : Component
	{
		// Two frames let the component wake and register its overlap with the player before the
		// caller asserts or presses anything.
		c.gameObject.SetActive(true);
		Frames(2);
		return c;
	}

	static FlipSwitchInteraction Lever(string name, float x)
	{
		// The Switch sits on the lever's own object and the handle is a bare object, so
		// FlipSwitchInteraction has something to flip; the interaction name is also the prompt
		// text that J17 checks.
		FlipSwitchInteraction lever = Interaction<FlipSwitchInteraction>(name, x);
		lever.interactionName = name;
		lever.switchObj = lever.gameObject.AddComponent<Switch>();
		lever.switchMeshObj = new GameObject("Handle");
		return lever;
	}

	/// <summary>A door at x facing -x (towards the player at the origin), locked by the given flag.</summary>
	static DoorInteraction Door(string lockedFlag)
	{
		DoorInteraction door = Interaction<DoorInteraction>("Door", 1.5f);
		door.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		door.lockedFlag = lockedFlag;
		// Mesh and blocker are children of the door, so they move with it; J21 reads the mesh's
		// local rotation and the blocker's active state to see that the door opened.
		door.doorMeshObj = new GameObject("Door Mesh");
		door.doorMeshObj.transform.parent = door.transform;
		door.doorBlockerObj = new GameObject("Door Blocker");
		door.doorBlockerObj.transform.parent = door.transform;
		return door;
	}

	static bool BubbleSays(string part)
	{
		// The null check covers bubbles whose label has no text yet. Any bubble containing the
		// part as a substring counts.
		return Object.FindObjectsOfType<ChatBubbleHandler>().Any(b => b.textLabel.text != null && b.textLabel.text.Contains(part));
	}

	[Fact]
	public void J17_InteractionChoiceAndPrompt()
	{
		Scene();
		FlipSwitchInteraction far = Active(Lever("Pull far", 2.5f));
		FlipSwitchInteraction near = Active(Lever("Pull near", 1f));
		Frames(1);
		// Both levers enclose the player, but the prompt names the nearer one (x = 1 against x =
		// 2.5), and E flips only that one.
		Assert.Equal("Pull near", Object.FindObjectOfType<InteractionUIHandler>().textDisplay.text);
		Assert.True(GUIManager.IsCurInteraction());
		Press(KeyCode.E);
		Engine.Run(1f);
		Assert.True(near.switchObj.SwitchState);
		Assert.False(far.switchObj.SwitchState);
	}

	[Fact]
	public void J18_Pickups()
	{
		Scene();
		PickupBulletsInteraction gum = Interaction<PickupBulletsInteraction>("Gum Rounds", 1f);
		gum.ammoType = BulletManager.AmmoType.Gum;
		Active(gum);
		Press(KeyCode.E);
		// Picking up gum rounds unlocks the ammo, sets main plot progress to 6, records the clue
		// "gumrounds" and hides the pickup.
		Assert.True(BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Gum));
		Assert.Equal(6, PersistenceManager.GetMainPlotProgress());
		Assert.True(ClueManager.IsClueFound("gumrounds"));
		Assert.False(gum.gameObject.activeSelf);
		// A second gum pickup deactivates itself as soon as it is activated, with no key press,
		// because Gum is already unlocked.
		PickupBulletsInteraction owned = Interaction<PickupBulletsInteraction>("Gum Again", 1f);
		owned.ammoType = BulletManager.AmmoType.Gum;
		Assert.False(Active(owned).gameObject.activeSelf);
		PickupCoinInteraction coin = Interaction<PickupCoinInteraction>("Coin", 1f);
		coin.coinType = PickupCoinInteraction.CoinTypes.Silver;
		coin.tinMesh = new GameObject("Tin");
		coin.silverMesh = new GameObject("Silver");
		coin.goldMesh = new GameObject("Gold");
		Active(coin);
		Press(KeyCode.E);
		// After the silver coin the owned bits read 128 and the silver counter global flag reads
		// 1.
		Assert.Equal(128, ConstantsManager.NumOwnedBits);
		Assert.Equal(1, PersistenceManager.GetGlobalFlag("NumSilverVootFound"));
		Assert.False(coin.gameObject.activeSelf);
	}

	[Fact]
	public void J19_Shop()
	{
		Scene();
		BuyBulletsInteraction buy = Interaction<BuyBulletsInteraction>("Buy Torch", 1f);
		buy.ammoType = BulletManager.AmmoType.Torch;
		buy.costToBuy = 100;
		buy.merchantDesc = "Torch rounds, hot stuff.";
		buy.merchantObj = new GameObject("Merchant");
		// With 60 bits the 100-bit price can't be paid, so the first E leaves the bits and the
		// lock unchanged. At 150 the purchase goes through and leaves 150 - 100 = 50.
		ConstantsManager.NumOwnedBits = 60;
		Active(buy);
		// The prompt is built from the cost and the ammo name. The merchant bubble already shows
		// merchantDesc on activation, before any key is pressed.
		Assert.Equal("(100bt) Buy Torches", Object.FindObjectOfType<InteractionUIHandler>().textDisplay.text);
		Assert.True(BubbleSays("hot stuff"));
		Press(KeyCode.E);
		Assert.Equal(60, ConstantsManager.NumOwnedBits);
		Assert.False(BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Torch));
		Assert.True(BubbleSays("bits"));
		ConstantsManager.NumOwnedBits = 150;
		Press(KeyCode.E);
		Assert.Equal(50, ConstantsManager.NumOwnedBits);
		Assert.True(BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Torch));
	}

	[Fact]
	public void J20_BitsWallet()
	{
		Scene();
		// Each pooled Bit is worth 4, so two rewards would take 250 to 258. The count is held at
		// the 256 cap, shown as "256bt" and "max:256".
		PoolManager.Pools["Short Lived"].prefabs["Bit"].GetComponent<Bit>().bitSize = 4;
		ConstantsManager.NumOwnedBits = 250;
		SpawnRewardsWhenDespawnedOrDestroyed crate = Make<SpawnRewardsWhenDespawnedOrDestroyed>("Crate", new Vector3(3f, 0f, 0f));
		crate.minRewardsToSpawn = crate.maxRewardsToSpawn = 2;
		// Destroying the crate spawns its rewards, and six simulated seconds let the spawned bits
		// reach the wallet.
		Object.Destroy(crate.gameObject);
		Engine.Run(6f);
		BitfoldUIHandler bitfold = Object.FindObjectOfType<BitfoldUIHandler>();
		Assert.Equal(256, ConstantsManager.NumOwnedBits);
		Assert.Equal("256bt", bitfold.bitDisplay.text);
		Assert.Equal("max:256", bitfold.maxDisplay.text);
		PickupUpgradeInteraction wallet = Interaction<PickupUpgradeInteraction>("Wallet", 1f);
		wallet.upgradeType = ConstantsManager.UpgradeTypes.WalletUpgrade1;
		Active(wallet);
		Press(KeyCode.E);
		// After the first wallet upgrade the cap is 512, so 256 + 300 = 556 is held at 512, and
		// the bitfold shows its second wallet object.
		ConstantsManager.NumOwnedBits += 300;
		Assert.Equal(512, ConstantsManager.NumOwnedBits);
		Assert.Equal("max:512", bitfold.maxDisplay.text);
		Assert.True(bitfold.wallet2Obj.activeSelf);
	}

	[Fact]
	public void J21_DoorsAndLevers()
	{
		Scene();
		DoorInteraction door = Active(Door("CellarKey"));
		// Without the CellarKey flag, E leaves the door shut. Once the flag is 1, E opens it,
		// hides the blocker and turns the mesh to 270° local y.
		Press(KeyCode.E);
		Engine.Run(1f);
		Assert.False(door.IsOpen);
		PersistenceManager.SetGlobalFlag("CellarKey", 1);
		Press(KeyCode.E);
		Engine.Run(1f);
		Assert.True(door.IsOpen);
		Assert.False(door.doorBlockerObj.activeSelf);
		Assert.Equal(270f, door.doorMeshObj.transform.localRotation.eulerAngles.y, 1);
		// The door is switched off so only the lever is offered for E.
		door.gameObject.SetActive(false);
		FlipSwitchInteraction lever = Lever("Pull", 1f);
		// A switchResetTime of 2 makes the lever flip back by itself: on after one second, off
		// again after two more.
		lever.switchResetTime = 2f;
		Active(lever);
		Press(KeyCode.E);
		Engine.Run(1f);
		Assert.True(lever.switchObj.SwitchState);
		Engine.Run(2f);
		Assert.False(lever.switchObj.SwitchState);
	}

	[Fact]
	public void Door_WithInteractionTeleport_OpensAfterTheTeleport()
	{
		Scene();
		PersistenceManager.SetGlobalFlag("CellarKey", 1);
		DoorInteraction door = Door("CellarKey");
		door.interactionTeleport = new GameObject("Step").AddComponent<TeleportTarget>();
		// With interactionTeleport set, Emma is first moved to the TeleportTarget over 0.3 s. The
		// door must still open and stay interactable afterwards.
		door.interactionTeleport.teleportTime = 0.3f;
		Active(door);
		Press(KeyCode.E);
		Engine.Run(1f);
		Assert.True(door.IsOpen);
		Assert.True(door.IsInteractionEnabled());
	}

	[Fact]
	public void TriggerLists_ForgetWhatIsDeactivatedInside()
	{
		Scene();
		FlipSwitchInteraction lever = Active(Lever("Pull", 1f));
		// The lever is deactivated with the player inside, moved 30 units away and reactivated. No
		// stale overlap may remain, so E then flips nothing.
		lever.gameObject.SetActive(false);
		Frames(2);
		lever.transform.position = new Vector3(30f, 0f, 0f);
		lever.gameObject.SetActive(true);
		Frames(2);
		Press(KeyCode.E);
		Engine.Run(1f);
		Assert.False(lever.switchObj.SwitchState);

		DoorInteraction door = Active(Door(null));
		// A kinematic crate inside the DoorOpener region holds the unlocked door open.
		// Deactivating the crate inside the region must count as leaving it, so the door shuts
		// after closeDoorTimeout (1 s).
		DoorOpener opener = Region<DoorOpener>("Opener", new Vector3(20f, 1f, 0f), new Vector3(2f, 2f, 2f));
		opener.targetDoor = door;
		opener.closeDoorTimeout = 1f;
		BoxCollider crate = Make<BoxCollider>("Crate", new Vector3(20f, 1f, 0f));
		crate.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Frames(2);
		Assert.True(door.IsOpen);
		crate.gameObject.SetActive(false);
		Engine.Run(2f);
		Assert.False(door.IsOpen);
	}
}
