using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AI that is controlled by user input from the keyboard and mouse.
/// </summary>
public class SideScrollingPlayerAI : SideScrollingWalkAI
{
	/// <summary>
	/// Counted down only while a tool is held, no fire button is waiting for release and the aim
	/// stick is inside its dead zone; aim input or a fresh equip resets it to this value.
	/// </summary>
	private const float TimeToAutoDequip = 3f; //How long the player is required to not aim before automatically putting away their equipped tool
	/// <summary>
	/// A release before this many seconds counts as a tap and calls ToolSpecial; holding to this
	/// length on a revolver starts AutoReload instead.
	/// </summary>
	private const float HoldTimeForToolSpecial = 0.35f; //How long ToolSpecial must be held until it triggers rather than ToolSpecialUp
	private const float DeadZoneForNotebookPageChange = 0.5f;
	private const float DeadZoneForLeftHandCylinderRotation = 0.5f;
	private const float DeadZoneForLeftHandAiming = 0.5f;
	private const float DeadZoneForUpDownTeleports = 0.5f;
	private const float DeadZoneForAiming = 0.5f; //How much the aim axes must be with respect to each other to be counted as an input
	private const float DeadZoneForMoving = 0.2f; //How much the movement axes must be with respect to each other to be counted as an input
	
	public bool manualInputEnabled = true; //Used to disable the AI with respect to keyboard and mouse input in cutscenes so it just follows Dialog movement commands
	/// <summary>
	/// Turning manual input off also cancels any jump in progress, so a jump held when a cutscene
	/// starts does not carry on.
	/// </summary>
	public bool ManualInputEnabled { get { return manualInputEnabled; } set { if (!value) walkMovementComp.CancelJump(); manualInputEnabled = value; } }
	
	/// <summary>
	/// Fire acts once per press: the first frame of UseTool equips or starts the tool, and StopTool
	/// runs only when the button is released.
	/// </summary>
	bool waitingForFireToolRelease = false;
	/// <summary>
	/// The same latch serves notebook page flips and reload-screen aim actions, so one stick push
	/// gives one step until the stick returns inside the dead zone.
	/// </summary>
	bool waitingForAimStickRelease = false;
	bool waitingForMoveStickRelease = false;
	GameObject curUpTeleportBubble = null;
	GameObject curDownTeleportBubble = null;
	float autoDequipTimer = 0f;
	
	BaseInteraction curNearestInteraction = null;
	public InteractionListener interactionListenerComp; //To track what's nearby from the interaction system
	
	//How long ToolSpecial has been depressed without ToolSpecialUp
	float toolSpecialHoldTime = 0f;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		// Every timer below runs on player-scaled time, so a PlayerTimeScale of 0 freezes both the
		// tool-special hold and the auto-dequip countdown.
		float deltaTime = Time.deltaTime * ConstantsManager.PlayerTimeScale;

		//At Title Screen, completely ignore player input.
		if (Application.loadedLevelName == "Title Screen" || Application.loadedLevelName == "Epilogue")
		{
			StopJump();
			SetMovement(0f);
			DequipTool();
		}
		//The binding UI is active, disable all player input.
		else if (GUIManager.IsGamepadBindingUIActive())
		{
			StopJump();
			SetMovement(0f);
			DequipTool();
		}
		//If dialog is active, don't let the player move or jump.
		else if (DialogManager.IsDialogActive())
		{
			StopJump();
			SetMovement(0f);
			DequipTool();
			
			if (InputManager.ActionDown ||
				InputManager.SecondaryActionDown)
				DialogManager.ChooseCurrentKeyword();
				
			//Force the up/down teleport bubbles off.
			if (curUpTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curUpTeleportBubble);
				curUpTeleportBubble = null;
			}
			if (curDownTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curDownTeleportBubble);
				curDownTeleportBubble = null;
			}
		}
		//If the notebook is open, don't let the player move or jump.
		else if (GUIManager.IsNotebookUIActive())
		{
			StopJump();
			SetMovement(0f);
			DequipTool();
			
			//Check for right stick page flip as well.
			if (!InputManager.IsUsingMouse)
			{
				// Only a gamepad flips pages here; mouse users never reach this block.
				float rightStickX = InputManager.Aim.x;
				if (waitingForAimStickRelease && Mathf.Abs(rightStickX) <= DeadZoneForNotebookPageChange)
					waitingForAimStickRelease = false;
				
				if (!waitingForAimStickRelease)
				{
					if (rightStickX > DeadZoneForNotebookPageChange)
					{
						GUIManager.NextNotebookPage();
						waitingForAimStickRelease = true;
					}
					else if (rightStickX < -DeadZoneForNotebookPageChange)
					{
						GUIManager.PrevNotebookPage();
						waitingForAimStickRelease = true;
					}
				}
			}
			
			//Force the up/down teleport bubbles off.
			if (curUpTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curUpTeleportBubble);
				curUpTeleportBubble = null;
			}
			if (curDownTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curDownTeleportBubble);
				curDownTeleportBubble = null;
			}
		}
		//If the revolver reload UI is open, don't let the player move or jump.
		else if (GUIManager.IsRevolverReloadUIActive())
		{
			// Never set true here, so the reload screen closes only on Menu, SecondaryAction or
			// UseToolSpecial.
			bool reloadUIWillBeClosing = false;
			
			//Stop movement in the mean time
			StopJump();
			SetMovement(0f);
			
			//Check for movement forward or backward in the chamber
			Vector2 curMoveStick = InputManager.Movement;
			if (waitingForMoveStickRelease && Mathf.Abs(curMoveStick.x) <= DeadZoneForLeftHandCylinderRotation)
				waitingForMoveStickRelease = false;
			
			//We step left on the wheel if you're moving the cursor to the right
			if (!waitingForMoveStickRelease)
			{
				// The direction is inverted on purpose: stick right steps to the previous cylinder
				// and stick left to the next.
				if (curMoveStick.x >= DeadZoneForLeftHandCylinderRotation)
				{
					GUIManager.RevolverReload_PrevCylinder();
					waitingForMoveStickRelease = true;
				}
				else if (curMoveStick.x <= -DeadZoneForLeftHandCylinderRotation)
				{
					GUIManager.RevolverReload_NextCylinder();
					waitingForMoveStickRelease = true;
				}
			}
			
			//Check for keyboard input as well.
			if (InputManager.PrevFunctionDown)
				GUIManager.RevolverReload_PrevCylinder();
			else if (InputManager.NextFunctionDown)
				GUIManager.RevolverReload_NextCylinder();
			
			//Check for movement pitching the revolver
			float pitchAmtNorm = Mathf.Abs(curMoveStick.y);
			// The magnitude above the 0.5 dead zone is doubled to fill 0..1, then the sign is
			// restored. For example y = -0.8 gives (0.8 - 0.5) * 2 = 0.6, sent as -0.6.
			pitchAmtNorm = Mathf.Clamp(pitchAmtNorm - DeadZoneForLeftHandCylinderRotation, 0f, 1f);
			pitchAmtNorm *= 2; // 0.5 to 1 => 0 to 1
			if (curMoveStick.y < 0)
				pitchAmtNorm = -pitchAmtNorm;
			GUIManager.RevolverReload_TiltRevolver(pitchAmtNorm);
			
			//Check for aiming left hand
			if (!InputManager.IsUsingMouse)
			{
				Vector2 curAimStick = InputManager.Aim;
				
				if (waitingForAimStickRelease && curAimStick.magnitude < DeadZoneForLeftHandAiming)
					waitingForAimStickRelease = false;
				
				if (!waitingForAimStickRelease)
				{
					// Vertical wins over horizontal, so a diagonal push loads or unloads a chamber
					// rather than changing the bullet in hand.
					if (curAimStick.y < -DeadZoneForLeftHandAiming)
					{
						GUIManager.RevolverReload_UnloadChamber();
						waitingForAimStickRelease = true;
					}
					else if (curAimStick.y > DeadZoneForLeftHandAiming)
					{
						GUIManager.RevolverReload_LoadChamber();
						waitingForAimStickRelease = true;
					}
					else if (curAimStick.x < -DeadZoneForLeftHandAiming)
					{
						GUIManager.RevolverReload_PrevBulletInHand();
						waitingForAimStickRelease = true;
					}
					else if (curAimStick.x > DeadZoneForLeftHandAiming)
					{
						GUIManager.RevolverReload_NextBulletInHand();
						waitingForAimStickRelease = true;
					}
				}
			}
			
			//Check for right hand, trigger pull operation
			if (InputManager.UseToolDown)
			{
				//Only on controller - do mouse in an update method
				if (!InputManager.IsUsingMouse)
					GUIManager.RevolverReload_PullTrigger();
			}
			
			//Check for right hand, menu (right bumper) to exit
			if (InputManager.MenuDown
				|| InputManager.SecondaryActionDown
				|| InputManager.UseToolSpecialDown
				|| reloadUIWillBeClosing)
			{
				GUIManager.HideRevolverReloadUI();
				// Restart the auto-dequip countdown so the revolver stays out for a full three
				// seconds after leaving the reload screen.
				this.autoDequipTimer = TimeToAutoDequip;
			}
			
			//Force the up/down teleport bubbles off.
			if (curUpTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curUpTeleportBubble);
				curUpTeleportBubble = null;
			}
			if (curDownTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curDownTeleportBubble);
				curDownTeleportBubble = null;
			}
		}
		//Otherwise, handle normal player input.
		else
		{
			if (ManualInputEnabled)
			{
				//Check to see if we should get keyboard or gamepad input first.
				Vector2 axisInput = InputManager.Movement;
				
				//We prefer directly going into clues if there are any clues at all.
				if (InputManager.MenuDown)
				{
					if (ClueManager.GetNumActiveClues() > 0)
						GUIManager.ShowNotebookCluesUI(null);
					else
						GUIManager.ShowNotebookOptionsUI();
				}
				
				if (InputManager.ActionDown)
				{
					//If we're pressing Action while pressing down, go down through a platform.
					if (axisInput.y < -0.5f)
						movementComp.FallThroughPlatform();
					else
						StartJump();
				}
				
				if (InputManager.ActionUp)
				{
					StopJump();
				}
				
				if (InputManager.SecondaryActionDown)
				{
					ActivateInteraction();
				}
	
				SetMovement(axisInput.x);
	
				//Check for up/down teleports.
				if (axisInput.y < -DeadZoneForUpDownTeleports)
					movementComp.ActivateCurDownTeleport();
				else if (axisInput.y > DeadZoneForUpDownTeleports)
					movementComp.ActivateCurUpTeleport();
				
				Vector2 axisAiming = InputManager.Aim;
				
				//If there's no aiming direction and you're pressing up or down, that's AimDirection
				if (axisAiming.magnitude < DeadZoneForAiming)
				{
					// With the aim stick idle, pushing up or down on the movement stick aims
					// straight up or down.
					if (axisInput.y > DeadZoneForUpDownTeleports || 
						axisInput.y < -DeadZoneForUpDownTeleports)
					{
						axisAiming.x = 0f;
						axisAiming.y = axisInput.y;
					}
				}
				
				//The game is left-to-right only; this keeps up and down relative to your facing direction
				if (!movementComp.IsFacingRight())
					axisAiming.x = -axisAiming.x;
				
				//If there's aiming too, it should be normalized.
				axisAiming.Normalize();
				
				//Default to the default aim direction if it's zero
				if (axisAiming.magnitude < DeadZoneForAiming && toolInHand != null)
					axisAiming = toolInHand.DefaultAimDir;
					
				//Now set the aim direction for this AI.
				if (ToolInHand != null)
				{
					ToolInHand.CurAimDir = axisAiming;
					localAimDirection = ToolInHand.CurAimDir;
				}
				else
				{
					localAimDirection = axisAiming;
				}
				
				if (!soulComp.IsInteractStunned)
				{
					if (InputManager.UseToolSpecialUp)
					{
						EquipTool();
						// Equip comes first, so the tap special acts on a tool that is in hand.
						if (toolSpecialHoldTime < HoldTimeForToolSpecial)
							ToolSpecial();
					}
				
					//This key is held if we're auto-reloading in the revolver
					if (InputManager.UseToolSpecial)
					{
						// The hold counter stops once it reaches the threshold, so AutoReload
						// fires only once per hold.
						if (toolSpecialHoldTime < HoldTimeForToolSpecial)
						{
							toolSpecialHoldTime += deltaTime;
							if (toolSpecialHoldTime >= HoldTimeForToolSpecial)
							{
								RevolverTool curRevolver = ToolInHand != null ? ToolInHand.GetComponent<RevolverTool>() : null;
								if (curRevolver != null)
								{
									EquipTool();
									curRevolver.AutoReload();
								}
							}
						}
					}
					else
					{
						//This is conveniently placed so that when you release UseToolSpecial
						// the revolver can tell if it's a tap-special.
						toolSpecialHoldTime = 0f;
					}
					
					//Extra tool stuff
					if (InputManager.UseTool)
					{
						if (!waitingForFireToolRelease)
						{
							// The first press only draws the tool; firing needs a second press
							// while aiming.
							if (!IsAiming)
								EquipTool();
							else
								StartTool();

							waitingForFireToolRelease = true;
						}
					}
					else
					{
						if (waitingForFireToolRelease)
						{
							waitingForFireToolRelease = false;
							StopTool();
						}
					}
					
					//The ai de-equips the tool automatically if you aren't aiming.
					if (!waitingForFireToolRelease)
					{
						if (IsAiming)
						{
							// This reads the raw aim stick, so pointing with the movement stick
							// alone still lets the tool be put away.
							if (InputManager.Aim.magnitude < DeadZoneForAiming)
							{
								autoDequipTimer -= deltaTime;
								if (autoDequipTimer <= 0f)
								{
									DequipTool();
								}
							}
							else
							{
								autoDequipTimer = TimeToAutoDequip;
							}
						}
						else
						{
							if (InputManager.Aim.magnitude >= DeadZoneForAiming)
								EquipTool();
						}
					}
				}
			}
			else
			{
				SetMovement(0f);
			}
			
			//Now check to see if there are interactions in range and what current you're pressing toward
			BaseInteraction nearestInteraction = null;
			if (interactionListenerComp != null)
			{
				nearestInteraction = interactionListenerComp.MostImportantInteraction;
				//Interactions can be disabled but not destroyed, so if this is the case, just don't allow it in the comparison below.
				if (nearestInteraction == null || !nearestInteraction.IsInteractionVisible())
					nearestInteraction = null;
			}
			else
			{
				nearestInteraction = null;
			}
			// Prompt and highlight are updated only when the nearest interaction changes; the old
			// one is cleared before the new one is flagged.
			if (curNearestInteraction != nearestInteraction)
			{
				if (nearestInteraction != null)
					GUIManager.SetCurInteraction(nearestInteraction.GetInteractionName(), false, false, false);
				else
					GUIManager.SetCurInteraction(null, false, false, false);
					
				if (curNearestInteraction != null)
					curNearestInteraction.IsNearestInteractionToPlayer = false;
				
				curNearestInteraction = nearestInteraction;
				
				if (curNearestInteraction != null)
					curNearestInteraction.IsNearestInteractionToPlayer = true;
			}
			
			//Check for and display events on up / down teleports.
			bool createdUpBubbleThisFrame = false, createdDownBubbleThisFrame = false;
			List<UpDownTeleportRegion> curUpDownTeleportRegions = movementComp.GetCurUpDownTeleportRegions();
			if (curUpDownTeleportRegions.Count > 0)
			{
				// Only the first overlapping teleport region shows bubbles.
				UpDownTeleportRegion curRegion = curUpDownTeleportRegions[0];
				if (curRegion.upTeleportTarget != null)
				{
					if (curUpTeleportBubble == null && !curRegion.hideUpTeleport)
					{
						if (curRegion.upTeleportName != null && curRegion.upTeleportName.Length > 0)
							curUpTeleportBubble = GUIManager.ShowChatBubble(curRegion.gameObject, new Vector3(0f, 6f, 0f), curRegion.upTeleportName, ChatBubbleHandler.BubbleFacing.UpperLeft, false);
						else
							curUpTeleportBubble = GUIManager.ShowUpDownArrow(curRegion.gameObject, new Vector3(0f, 6f, 0f), true);
					}
					// This is set even while the bubble is hidden by the region, so an existing
					// bubble is kept rather than cleared below.
					createdUpBubbleThisFrame = true;
				}
				
				if (curRegion.downTeleportTarget != null)
				{
					if (curDownTeleportBubble == null && !curRegion.hideDownTeleport)
					{
						if (curRegion.downTeleportName != null && curRegion.downTeleportName.Length > 0)
							curDownTeleportBubble = GUIManager.ShowChatBubble(curRegion.gameObject, Vector3.zero, curRegion.downTeleportName, ChatBubbleHandler.BubbleFacing.LowerRight, false);
						else
							curDownTeleportBubble = GUIManager.ShowUpDownArrow(curRegion.gameObject, Vector3.zero, false);
					}
					createdDownBubbleThisFrame = true;
				}
			}
			
			//Clear the up and down teleport bubbles if they exist but aren't created this frame
			if (!createdUpBubbleThisFrame && curUpTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curUpTeleportBubble);
				curUpTeleportBubble = null;
			}
			if (!createdDownBubbleThisFrame && curDownTeleportBubble != null)
			{
				GUIManager.HideUpDownArrow(curDownTeleportBubble);
				curDownTeleportBubble = null;
			}
		}
		
		// The base update runs after every branch, including the ones that block input.
		base.Update();
	}
	
	public override void EquipTool()
	{
		//Mustn't be able to do guns before Thud
		if (!BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Thud))
			return;
			
		base.EquipTool();
		if (toolInHand != null)
			toolInHand.isHeldByPlayer = true;
		
		autoDequipTimer = TimeToAutoDequip;
	}
	
	public override void DequipTool()
	{
		//Mustn't be able to do guns before Thud
		if (!BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Thud))
			return;
		
		base.DequipTool();
		if (toolInHand != null) 
			toolInHand.isHeldByPlayer = false;
	}
	
	public override void StartTool()
	{
		//Mustn't be able to do guns before Thud
		if (!BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Thud))
			return;
		
		base.StartTool();
	}
	
	public override void StopTool()
	{
		//Mustn't be able to do guns before Thud
		if (!BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Thud))
			return;
		
		base.StopTool();
	}
	
	public override void ToolSpecial()
	{
		//Mustn't be able to do guns before Thud
		if (!BulletManager.IsAmmoTypeUnlocked(BulletManager.AmmoType.Thud))
			return;
			
		base.ToolSpecial();
	}
	
	// Use to make the Soul to interact with objects with which they are overlapping
	private void ActivateInteraction()
	{
		if (interactionListenerComp == null)
			return;
			
		BaseInteraction curClosest = interactionListenerComp.MostImportantInteraction;
		if (curClosest != null && curClosest.gameObject.activeInHierarchy)
			curClosest.ActivateInteraction(gameObject);
	}
	
	public void AddedToConversation()
	{
		DialogManager.SetBubbleOffset(gameObject, DialogManager.BoxianBubbleOffset);
		
		//Franky joins the conversation as a questioner if he isn't one already.
		if (!DialogManager.IsQuestioner("Franky"))
		{
			FrankySoul franky = FindObjectOfType<FrankySoul>();
			if (franky != null)
				DialogManager.AddQuestioner(franky.gameObject, Vector3.zero);
		}
	}
	
	//Handle player's death
	public override void Died()
	{
		base.Died();

		//Since most states of the game have save points at altars, quicksaving is
		// largly unnecessary, but we do clear a possible quicksave here.
		PersistenceManager.ClearQuickSave();
		
		//RIP
		PersistenceManager.Load(true);
	}

	public override bool WasShot (GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		bool wasShot = base.WasShot (shooterObj, bulletVelocity, shotByAmmoType, shotAmmoIntensity);
		
		if (!wasShot)
			return false;
		
		//Only lose health if the invulnerable flag isn't set.
		if (PersistenceManager.GetGlobalFlag("invulnerable") == 0)
			soulComp.CurHealth--;
		
		return true;
	}

	public override void ToolWasEquipped (BaseTool newTool)
	{
		base.ToolWasEquipped (newTool);
		
		if (ToolInHand != null)
		{
			// Loads the saved chambers and current chamber only for the WobblyMK23 revolver.
			RevolverTool revolver = ToolInHand as RevolverTool;
			if (revolver != null && revolver.revolverType == BulletManager.RevolverType.WobblyMK23)
			{
				//Load the saved chambers into this current revolver.
				BulletManager.AmmoType[] savedChambers = PersistenceManager.SavedWobblyMK23ChamberContents;
				if (savedChambers != null)
				{
					for (int chamberIndex = 0; chamberIndex < savedChambers.Length; ++chamberIndex)
						revolver.LoadChamber(chamberIndex, savedChambers[chamberIndex]);
					
					revolver.SetToolFunction(PersistenceManager.SavedWobblyMK23CurChamber);
				}
			}
		}
	}
}
