/*
 * Runs the revolver reload screen for the RevolverTool passed to SetRevolverBeingReloaded. Each
 * chamber is mirrored by a UI bullet spawned through BulletManager and parented under that
 * chamber's slot, and the cylinder turns so the current chamber faces front. An ammo type is kept
 * in hand; it cycles through unlocked types and persists in the "BulletTypeInHand" global flag.
 * Load, unload and trigger calls change the revolver's chambers and then rebuild every bullet
 * object, so the screen redraws from the revolver's own state. Most calls do nothing until a
 * revolver is set. ShowUI and HideUI stagger three tweens to appear, open the cylinder and flick
 * it, with sounds on open and close.
 */
using UnityEngine;

public class RevolverReloadUIHandler : MonoBehaviour
{
	const float rotationTimePerChamber = 0.1f;

	const float revolverAppearDelay = 0f;
	const float revolverAppearTime = 0.1f;
	
	const float revolverDisappearDelay = 0.2f;
	const float revolverDisappearTime = 0.1f;
	
	const float revolverOpenDelay = 0.25f;
	const float revolverOpenTime = 0.05f;
	
	const float revolverCloseDelay = 0f;
	const float revolverCloseTime = 0.15f;
	
	/// <summary>
	/// The flick runs from 0.2 s to 0.25 s, ending just as the open tween begins at 0.25 s.
	/// </summary>
	const float revolverFlickOpenDelay = 0.2f;
	const float revolverFlickOpenTime = 0.05f;
	
	const float revolverFlickClosedDelay = 0f;
	const float revolverFlickClosedTime = 0.1f;
		
	public GameObject bulletInHandSlotObj = null;
	public GameObject revolverObj = null;
	public GameObject[] chamberSlotObjs = null;
	public GameObject cylinderObj = null;
	public GameObject hammerObj = null;
	
	public AudioClip changeChamberSound = null;
	public AudioClip unloadChamberSound = null;
	public AudioClip loadChamberSound = null;
	public AudioClip changeBulletInHandSound = null;
	public AudioClip dryFireSound = null;
	
	public AudioClip openCylinderSound = null;
	public AudioClip closeCylinderSound = null;
	
	public UITweener revolverReloadTween = null;
	public UITweener revolverOpenTween = null;
	public UITweener revolverFlickTween = null;

	public GameObject gamepadToolTips = null;
	public GameObject keyboardToolTips = null;
	public GameObject bulletToLoadArrows = null;

	/// <summary>
	/// Null until SetRevolverBeingReloaded; most public methods return early while it is null.
	/// </summary>
	private RevolverTool revolverBeingReloaded = null;
	/// <summary>
	/// Thud is the fallback and is treated as always selectable in every cycling loop, which is
	/// what lets those loops stop.
	/// </summary>
	private BulletManager.AmmoType bulletInHandType = BulletManager.AmmoType.Thud;
	
	/// <summary>
	/// Degrees between neighbouring chambers, set in Awake from the slot count.
	/// </summary>
	private float rotationPerChamber = 0f;
	private GameObject[] chamberSlotBulletObjs = null;
	private GameObject bulletInHandSlotBulletObj = null;
	
	/// <summary>
	/// Blocks a second HideUI until HideFinished clears it.
	/// </summary>
	private bool isHidingRevolver = false;
	
	public void OnSpawned()
	{
		// The ammo type in hand persists through a global flag; values outside the range above
		// UnfiredTypes and below FiredTypes fall back to Thud.
		int curType = PersistenceManager.GetGlobalFlag("BulletTypeInHand");
		// An Empty flag value leaves the current type, Thud by default, in place.
		if (curType != (int)BulletManager.AmmoType.Empty)
		{
			bulletInHandType = (BulletManager.AmmoType)curType;
			if (bulletInHandType >= BulletManager.AmmoType.FiredTypes || bulletInHandType <= BulletManager.AmmoType.UnfiredTypes)
			{
				bulletInHandType = BulletManager.AmmoType.Thud;
			}
		}

		UpdateBulletInHand();
	}
	
	public void OnDespawned()
	{
		DespawnBulletsInRevolver();
		DespawnBulletInHand();
	}

	void Awake()
	{
		// For example, four slots give 90 degrees, so chamber 2 sits at 180 degrees; with no slots
		// the value stays 0.
		if (chamberSlotObjs.Length > 0)
		{
			rotationPerChamber = 360f / chamberSlotObjs.Length;
		}
	}
	
	void UpdateBulletsInRevolver()
	{
		// Old bullet objects are always returned first, so repeated rebuilds never stack
		// duplicates.
		DespawnBulletsInRevolver();
		
		// Reallocated when the slot count changes, so indices match chamberSlotObjs one to one.
		if (chamberSlotBulletObjs == null || chamberSlotBulletObjs.Length != chamberSlotObjs.Length)
		{
			chamberSlotBulletObjs = new GameObject[chamberSlotObjs.Length];
		}
		
		// Without a revolver, the slots stay empty after the despawn above.
		if (revolverBeingReloaded == null)
		{
			return;
		}

		for (int i = 0; i < chamberSlotObjs.Length; i++)
		{
			if (chamberSlotObjs[i] != null)
			{
				BulletManager.AmmoType chamberContents = revolverBeingReloaded.GetChamberContents(i);

				chamberSlotBulletObjs[i] = BulletManager.SpawnAmmoForUI(chamberContents);
				// A null spawn leaves the slot empty; otherwise the bullet is reset to the slot's
				// origin, unit scale and identity rotation so it takes the slot's placement.
				if (chamberSlotBulletObjs[i] != null)
				{
					chamberSlotBulletObjs[i].transform.parent = chamberSlotObjs[i].transform;
					chamberSlotBulletObjs[i].transform.localPosition = Vector3.zero;
					chamberSlotBulletObjs[i].transform.localScale = Vector3.one;
					chamberSlotBulletObjs[i].transform.localRotation = Quaternion.identity;
				}
			}
		}
	}
	
	void DespawnBulletsInRevolver()
	{
		if (chamberSlotBulletObjs == null)
		{
			return;
		}
		
		for (int i = 0; i < chamberSlotBulletObjs.Length; i++)
		{
			if (chamberSlotBulletObjs[i] != null)
			{
				BulletManager.DespawnAmmoForUI(chamberSlotBulletObjs[i]);
				chamberSlotBulletObjs[i] = null;
			}
		}
	}
	
	void UpdateBulletInHand()
	{
		if (bulletInHandSlotObj == null)
		{
			return;
		}
		
		DespawnBulletInHand();
		
		bulletInHandSlotBulletObj = BulletManager.SpawnAmmoBoxForUI(bulletInHandType);
		if (bulletInHandSlotBulletObj != null)
		{
			bulletInHandSlotBulletObj.transform.parent = bulletInHandSlotObj.transform;
			bulletInHandSlotBulletObj.transform.localPosition = Vector3.zero;
			bulletInHandSlotBulletObj.transform.localScale = Vector3.one;
			bulletInHandSlotBulletObj.transform.localRotation = Quaternion.identity;
		}

		// Looks ahead to the next selectable type, using the same wrap rule as NextBulletInHand,
		// only to decide whether the arrows appear.
		BulletManager.AmmoType nextType = bulletInHandType + 1;
		if (nextType == BulletManager.AmmoType.FiredTypes)
		{
			nextType = BulletManager.AmmoType.Thud;
		}
		while (!BulletManager.IsAmmoTypeUnlocked(nextType) && nextType != BulletManager.AmmoType.Thud)
		{
			nextType++;
			if (nextType == BulletManager.AmmoType.FiredTypes)
			{
				nextType = BulletManager.AmmoType.Thud;
			}
		}

		// Example: with Thud in hand and no other type unlocked, the search wraps back to Thud, so
		// the arrows hide because cycling would change nothing.
		if (nextType == bulletInHandType)
		{
			bulletToLoadArrows.SetActive(false);
		}
		else
		{
			bulletToLoadArrows.SetActive(true);
		}
	}
	
	void DespawnBulletInHand()
	{
		BulletManager.DespawnAmmoBoxForUI(bulletInHandSlotBulletObj);
		bulletInHandSlotBulletObj = null;
	}
	
	void SetCylinderToChamber(int chamberIndex)
	{
		if (cylinderObj == null)
		{
			return;
		}
		
		if (chamberIndex < 0 || chamberIndex >= chamberSlotObjs.Length)
		{
			return;
		}
		
		// Stopping any running rotation first keeps a leftover iTween from overwriting the snapped
		// angle.
		iTween.Stop(cylinderObj);
		
		cylinderObj.transform.localRotation = Quaternion.Euler(0f, 0f, chamberIndex * rotationPerChamber);
		// The revolver's current chamber changes along with the visual, so callers must have set
		// revolverBeingReloaded.
		revolverBeingReloaded.SetToolFunction(chamberIndex);
	}
	
	void RotateCylinderToChamber(int chamberIndex)
	{
		if (cylinderObj == null)
		{
			return;
		}
		
		if (chamberIndex < 0 || chamberIndex >= chamberSlotObjs.Length)
		{
			return;
		}
		
		iTween.Stop(cylinderObj);
		
		// Snapping to the current chamber first means an interrupted rotation restarts from an
		// exact chamber angle rather than mid-turn.
		SetCylinderToChamber(revolverBeingReloaded.CurFunction);
		
		iTween.RotateTo(cylinderObj, iTween.Hash("rotation", new Vector3(0f, 0f, chamberIndex * rotationPerChamber), 
			"time", rotationTimePerChamber, "islocal", true, "easetype", "easeOutQuad"));
		// The revolver's chamber changes at once, before the 0.1 s rotation ends, so a following
		// load or chamber change acts on the new chamber.
		revolverBeingReloaded.SetToolFunction(chamberIndex);
	}
		
	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (revolverReloadTween == null || revolverOpenTween == null || revolverFlickTween == null)
		{
			return;
		}
		
		if (notifyWhenFinished == null)
		{
			// Unlike the photo handlers, messageWhenFinished is kept when the receiver defaults.
			notifyWhenFinished = this.gameObject;
		}
		
		//Appear
		revolverReloadTween.eventReceiver = notifyWhenFinished;
		revolverReloadTween.callWhenFinished = messageWhenFinished;
		revolverReloadTween.delay = revolverAppearDelay;
		revolverReloadTween.duration = revolverAppearTime;
		// PlayForward first sets the direction, so ResetToBeginning rewinds to the forward start
		// and the second PlayForward runs from there; each tween below uses the same three calls.
		// The caller's message arrives when this 0.1 s appear tween ends.
		revolverReloadTween.PlayForward();
		revolverReloadTween.ResetToBeginning();
		revolverReloadTween.PlayForward();
		
		//OpenCylinder
		revolverOpenTween.delay = revolverOpenDelay;
		revolverOpenTween.duration = revolverOpenTime;
		revolverOpenTween.PlayForward();
		revolverOpenTween.ResetToBeginning();
		revolverOpenTween.PlayForward();
		
		//CylinderClicking
		revolverFlickTween.eventReceiver = this.gameObject;
		revolverFlickTween.callWhenFinished = "ShowFinished_CylinderOpened";
		// The flick ends at 0.25 s, and its finish message plays the open-cylinder sound as the
		// open tween starts.
		revolverFlickTween.delay = revolverFlickOpenDelay;
		revolverFlickTween.duration = revolverFlickOpenTime;
		revolverFlickTween.PlayForward();
		revolverFlickTween.ResetToBeginning();
		revolverFlickTween.PlayForward();

		// Both sets are hidden when tooltips are off; otherwise mouse users get the keyboard tips
		// and anyone else gets the gamepad tips.
		if (!InputManager.ToolTipsEnabled)
		{
			gamepadToolTips.SetActive(false);
			keyboardToolTips.SetActive(false);
		}
		else if (InputManager.IsUsingMouse)
		{
			gamepadToolTips.SetActive(false);
			keyboardToolTips.SetActive(true);
		}
		else
		{
			gamepadToolTips.SetActive(true);
			keyboardToolTips.SetActive(false);
		}

		if (revolverBeingReloaded == null)
		{
			return;
		}
		
		// Rebuilt from the revolver's state on every show, so changes made while hidden appear
		// here.
		SetCylinderToChamber(revolverBeingReloaded.CurFunction);
		UpdateBulletsInRevolver();
	}
	
	public void ShowFinished_CylinderOpened()
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}

		AudioSourceEx.PlayClipAtPointModulated(openCylinderSound, revolverBeingReloaded.transform.position, 
			0.95f, 1f, 0.95f, 1f,
			10, 500, false);
	}
	
	public void ShowFinished()
	{
	}
	
	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (revolverReloadTween == null || revolverOpenTween == null || revolverFlickTween == null)
		{
			return;
		}
		
		// Repeated HideUI calls during a hide are ignored; the flag stays set until HideFinished
		// runs on this object.
		if (isHidingRevolver)
		{
			return;
		}

		isHidingRevolver = true;

		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = this.gameObject;
		}

		//Disappear
		revolverReloadTween.eventReceiver = notifyWhenFinished;
		revolverReloadTween.callWhenFinished = messageWhenFinished;
		// The revolver waits 0.2 s, so the 0.15 s cylinder close plays out first.
		revolverReloadTween.delay = revolverDisappearDelay;
		revolverReloadTween.duration = revolverDisappearTime;
		// Calling PlayReverse before ResetToBeginning makes the reset go to the reverse start, so
		// the tween plays back from its shown end.
		revolverReloadTween.PlayReverse();
		revolverReloadTween.ResetToBeginning();
		revolverReloadTween.PlayReverse();
		
		//CloseCylinder
		revolverOpenTween.delay = revolverCloseDelay;
		revolverOpenTween.duration = revolverCloseTime;
		revolverOpenTween.PlayReverse();
		revolverOpenTween.ResetToBeginning();
		revolverOpenTween.PlayReverse();
		
		//CylinderClicking
		revolverFlickTween.eventReceiver = null;
		revolverFlickTween.delay = revolverFlickClosedDelay;
		revolverFlickTween.duration = revolverDisappearTime;
		revolverFlickTween.PlayReverse();
		revolverFlickTween.ResetToBeginning();
		revolverFlickTween.PlayReverse();
		
		if (revolverBeingReloaded != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(closeCylinderSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}
	}

	public void HideFinished()
	{
		isHidingRevolver = false;
	}
	
	public void SetRevolverBeingReloaded(RevolverTool newRevolver)
	{
		revolverBeingReloaded = newRevolver;
		// A null revolver is accepted, and UpdateBulletsInRevolver then clears every chamber's
		// bullet.
		if (newRevolver != null)
		{	
			SetCylinderToChamber(revolverBeingReloaded.CurFunction);
		}
		UpdateBulletsInRevolver();
	}
	
	public void NextChamber(bool silent = false)
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		if (cylinderObj == null)
		{
			return;
		}
		
		// Wraps by the revolver's NumFunctions: with 4 functions, chamber 3 goes to 0.
		// RotateCylinderToChamber ignores an index at or past the slot count.
		int nextIndex = revolverBeingReloaded.CurFunction + 1;
		if (nextIndex >= revolverBeingReloaded.NumFunctions)
		{
			nextIndex = 0;
		}
		
		RotateCylinderToChamber(nextIndex);
		
		if (!silent && changeChamberSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(changeChamberSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}
	}

	public void PrevChamber(bool silent = false)
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		if (cylinderObj == null)
		{
			return;
		}
		
		int nextIndex = revolverBeingReloaded.CurFunction - 1;
		// Wraps downward: chamber 0 goes to NumFunctions - 1.
		if (nextIndex < 0)
		{
			nextIndex = revolverBeingReloaded.NumFunctions - 1;
		}
		
		RotateCylinderToChamber(nextIndex);
		
		if (!silent && changeChamberSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(changeChamberSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}
	}
	
	public void NextBulletInHand()
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
	
		// The sound plays before the type changes, even when the cycle ends on the same type.
		if (changeBulletInHandSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(changeBulletInHandSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}
	
		bulletInHandType++;
		// Past the last unfired type the cycle wraps to Thud, and locked types are skipped;
		// reaching Thud ends the loop whether or not it is unlocked.
		if (bulletInHandType == BulletManager.AmmoType.FiredTypes)
		{
			bulletInHandType = BulletManager.AmmoType.Thud;
		}
		while (!BulletManager.IsAmmoTypeUnlocked(bulletInHandType) && bulletInHandType != BulletManager.AmmoType.Thud)
		{
			bulletInHandType++;
			if (bulletInHandType == BulletManager.AmmoType.FiredTypes)
			{
				bulletInHandType = BulletManager.AmmoType.Thud;
			}
		}

		// Saved before the visuals refresh, so the next OnSpawned restores this choice.
		PersistenceManager.SetGlobalFlag("BulletTypeInHand", (int)bulletInHandType);
		UpdateBulletInHand();
	}

	public void SetBulletInHand(BulletManager.AmmoType typeToSet)
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}

		// FiredTypes and above are never put in hand, and locked types are refused except Thud.
		if (typeToSet >= BulletManager.AmmoType.FiredTypes)
		{
			return;
		}

		if (!BulletManager.IsAmmoTypeUnlocked(typeToSet) && typeToSet != BulletManager.AmmoType.Thud)
		{
			return;
		}
	
		if (changeBulletInHandSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(changeBulletInHandSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}

		bulletInHandType = typeToSet;

		PersistenceManager.SetGlobalFlag("BulletTypeInHand", (int)bulletInHandType);
		UpdateBulletInHand();
	}
	
	public void PrevBulletInHand()
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
	
		if (changeBulletInHandSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(changeBulletInHandSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}

		bulletInHandType--;
		// Going down from Thud lands on UnfiredTypes, which wraps to Catnip as the highest type to
		// choose.
		if (bulletInHandType == BulletManager.AmmoType.UnfiredTypes)
		{
			bulletInHandType = BulletManager.AmmoType.Catnip;
		}		
		// Skips locked types going downward; reaching Thud stops the search.
		while (!BulletManager.IsAmmoTypeUnlocked(bulletInHandType) && bulletInHandType != BulletManager.AmmoType.Thud)
		{
			bulletInHandType--;
			if (bulletInHandType == BulletManager.AmmoType.UnfiredTypes)
			{
				bulletInHandType = BulletManager.AmmoType.Catnip;
			}
		}

		PersistenceManager.SetGlobalFlag("BulletTypeInHand", (int)bulletInHandType);
		UpdateBulletInHand();
	}
	
	public void UnloadChamber(int specificChamber = -1)
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		
		// A negative specificChamber, the default, means the chamber currently facing front.
		int chamberToUnload = revolverBeingReloaded.CurFunction;
		if(specificChamber >= 0)
		{
			chamberToUnload = specificChamber;
		}
		
		// An already empty chamber is left alone and plays no sound.
		if (revolverBeingReloaded.GetChamberContents(chamberToUnload) == BulletManager.AmmoType.Empty)
		{
			return;
		}
		
		if (unloadChamberSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(unloadChamberSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}
		
		//Empty
		revolverBeingReloaded.LoadChamber(chamberToUnload, BulletManager.AmmoType.Empty);
		UpdateBulletsInRevolver();
	}
	
	public void LoadChamber(int specificChamber = -1)
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		
		int chamberToLoad = revolverBeingReloaded.CurFunction;
		if(specificChamber >= 0)
		{
			chamberToLoad = specificChamber;
		}
		
		// Only an empty chamber takes a bullet; a full one must be unloaded first.
		if (revolverBeingReloaded.GetChamberContents(chamberToLoad) != BulletManager.AmmoType.Empty)
		{
			return;
		}
		
		if (loadChamberSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(loadChamberSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}
		
		// bulletInHandType stays unchanged, so the same type is ready for the next chamber.
		revolverBeingReloaded.LoadChamber(chamberToLoad, bulletInHandType);
		UpdateBulletsInRevolver();
	}
	
	public void LoadUnloadFirstChamber()
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		
		// Toggles chamber 0: an empty chamber is loaded with the type in hand, and anything else
		// is unloaded. The next three methods do the same for chambers 1 to 3.
		if (revolverBeingReloaded.GetChamberContents(0) == BulletManager.AmmoType.Empty)
		{
			LoadChamber(0);
		}
		else
		{
			UnloadChamber(0);
		}
	}
	
	public void LoadUnloadSecondChamber()
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		
		if (revolverBeingReloaded.GetChamberContents(1) == BulletManager.AmmoType.Empty)
		{
			LoadChamber(1);
		}
		else
		{
			UnloadChamber(1);
		}
	}

	public void LoadUnloadThirdChamber()
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		
		if (revolverBeingReloaded.GetChamberContents(2) == BulletManager.AmmoType.Empty)
		{
			LoadChamber(2);
		}
		else
		{
			UnloadChamber(2);
		}
	}
	
	public void LoadUnloadFourthChamber()
	{
		if (revolverBeingReloaded == null)
		{
			return;
		}
		
		if (revolverBeingReloaded.GetChamberContents(3) == BulletManager.AmmoType.Empty)
		{
			LoadChamber(3);
		}
		else
		{
			UnloadChamber(3);
		}
	}
	
	public void PullTrigger()
	{
		if (hammerObj == null)
		{
			return;
		}

		if (revolverBeingReloaded == null)
		{
			return;
		}

		if (dryFireSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(dryFireSound, revolverBeingReloaded.transform.position, 
				0.95f, 1f, 0.95f, 1f,
				10, 500, false);
		}
			
		// Stops any running hammer tween so the snap to -15 degrees and the 0.05 s return start
		// cleanly.
		iTween.Stop(hammerObj);
		//Start at a different pose
		hammerObj.transform.localRotation = Quaternion.Euler(-15f, 0f, 0f);
		iTween.RotateTo(hammerObj, iTween.Hash("rotation", new Vector3(0f, 0f, 0f), 
			"time", 0.05f, "islocal", true, "easetype", "easeOutQuad"));
					
		// Silent because the dry-fire sound already played; the cylinder advances one chamber as
		// it would after a shot.
		NextChamber(true);
	}

	public void TiltRevolver(float tiltPercent)
	{
		if (revolverObj == null)
		{
			return;
		}

		Vector3 angles = revolverObj.transform.localRotation.eulerAngles;
		// Only the x angle changes, and y and z keep their current values; for example, 0.5 tilts
		// 7.5 degrees and -1 tilts -15 degrees.
		angles.x = tiltPercent * 15f;
		revolverObj.transform.localRotation = Quaternion.Euler(angles);
	}
}
