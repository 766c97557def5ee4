/*
 * A four-chamber revolver tool in which each chamber holds an AmmoType. A spent round is stored as
 * its type plus FiredTypes, and any value at or above FiredTypes counts as not loaded. StartTool
 * fires the current chamber through BulletManager. StopTool releases the trigger, marks that round
 * spent unless the unlimitedammo flag is set, and advances to the next chamber. ToolSpecial stops
 * the tool and then opens the reload UI for the player or reloads automatically for other holders.
 * EquipTool caches the holder components that the position and direction properties need to return
 * anything but zero.
 */
using UnityEngine;

public class RevolverTool : BaseTool {

	private const float StartleDistanceOnSpin = 15.0f;

	public bool isTorchAttachedToBarrel;
	protected BulletManager.AmmoType[] chamberContents;
	public BulletManager.RevolverType revolverType;

	public AudioClip reloadSound;

	public float distanceToBarrel;
	public float distanceToVeryEndOfBarrel;
	protected SideScrollingWalkAI toolHolderAIComp;
	protected SideScrollingWalkAimingHandAnimation toolHolderAimingHandComp;
	private bool isReloadPrompting;
	
	public override Vector2 DefaultAimDir
	{
		get
		{
			// With a torch on the barrel the default aim points straight up instead of along x.
			if (isTorchAttachedToBarrel)
			{
				return new Vector2(0, 1);
			}
			else
			{
				return new Vector2(1, 0);
			}
		}
	}

	public override Vector3 ToolPos
	{
		get
		{
			// Measured from the holder's root position raised by the AI's vertical aim offset, not
			// from the hand; BulletStartPos computes the same point.
			Vector3 toolPos = Vector3.zero;
			if (toolHolderAIComp != null && toolHolderAimingHandComp != null)
			{
				toolPos = toolHolder.transform.position;
				toolPos.y += toolHolderAIComp.AimVerticalOffset;
				toolPos += toolHolderAIComp.AimDirection * distanceToBarrel;
			}
			return toolPos;
		}
	}

	public Vector3 ActualToolPos
	{
		get
		{
			Vector3 toolPos = Vector3.zero;
			// Unlike ToolPos this starts from the active hand object, so it returns zero while no
			// hand is active; ActualEndOfToolPos does the same with distanceToVeryEndOfBarrel.
			if (toolHolderAIComp != null && toolHolderAimingHandComp != null && toolHolderAimingHandComp.activeHandObj != null)
			{
				toolPos = toolHolderAimingHandComp.activeHandObj.transform.position;
				toolPos += toolHolderAIComp.AimDirection * distanceToBarrel;
			}
			return toolPos;
		}
	}

	public Vector3 ActualEndOfToolPos
	{
		get
		{
			Vector3 toolPos = Vector3.zero;
			if (toolHolderAIComp != null && toolHolderAimingHandComp != null && toolHolderAimingHandComp.activeHandObj != null)
			{
				toolPos = toolHolderAimingHandComp.activeHandObj.transform.position;
				toolPos += toolHolderAIComp.AimDirection * distanceToVeryEndOfBarrel;
			}
			return toolPos;
		}
	}

	public Vector3 BulletStartPos
	{
		get
		{
			Vector3 toolPos = Vector3.zero;
			if (toolHolderAIComp != null && toolHolderAimingHandComp != null)
			{
				toolPos = toolHolder.transform.position;
				toolPos.y += toolHolderAIComp.AimVerticalOffset;
				toolPos += toolHolderAIComp.AimDirection * distanceToBarrel;
			}
			return toolPos;
		}
	}

	public override Vector3 ToolDir
	{
		get
		{
			Vector3 toolDir = Vector3.zero;
			if (toolHolderAimingHandComp != null)
			{
				toolDir = toolHolderAIComp.AimDirection;
			}
			return toolDir;
		}
	}

	// Functions //

	void Awake()
	{
		// Chambers are created in Awake, before Start and Update run, and all four start loaded
		// with Thud.
		numFunctions = 4;
		curFunction = 0;
		chamberContents = new BulletManager.AmmoType[numFunctions];
		for (int i = 0; i < numFunctions; i++)
		{
			chamberContents[i] = BulletManager.AmmoType.Thud;
		}
	}

	// Use this for initialization
	public override void Start()
	{
		base.Start();


	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();

		if (isHeldByPlayer)
		{
			// Look for a reload.
			bool showRevolverReloadInteract = true;
			// The prompt is wanted only when no chamber holds an unfired round, meaning every
			// value is FiredTypes or above, Empty included.
			for (int i = 0; i < chamberContents.Length; i++)
			{
				if (GetChamberContents(i) < BulletManager.AmmoType.FiredTypes)
				{
					showRevolverReloadInteract = false;
					break;
				}
			}
			
			// If allowed, show
			if (showRevolverReloadInteract && (InputManager.ToolTipsEnabled))
			{
				// isReloadPrompting makes the interaction get set once when the condition starts
				// and cleared once when it ends, not every frame; the clear happens only if
				// GUIManager reports a current interaction for the same flag combination.
				if (!isReloadPrompting)
				{
					GUIManager.SetCurInteraction("Reload Revolver",false, true, false);
					isReloadPrompting = true;
				}
			}
			// Off.
			else
			{
				if (isReloadPrompting)
				{
					if (GUIManager.IsCurInteraction(false, true, false))
					{
						GUIManager.SetCurInteraction(null, false, true, false);
					}
					isReloadPrompting = false;
				}
			}
		}
	}

	public override void SpinTool()
	{
		base.SpinTool();

		// Check within a distance to see if anyone gets startled by the random rotation.
		if (isHeldByPlayer)
		{
			Vector3 ourPos = gameObject.transform.position;
			SideScrollingWalkAnimation[] walkAnims = GameObject.FindObjectsOfType<SideScrollingWalkAnimation>();
			for (int i = 0; i < walkAnims.Length; i++)
			{
				Vector3 guyPos = walkAnims[i].gameObject.transform.position;
				Vector3 ourToGuy = guyPos - ourPos;
				// Any SideScrollingWalkAnimation within 15 units of the revolver is surprised,
				// except objects with the two excluded names; the scene-wide search runs on every
				// spin.
				if (ourToGuy.magnitude <= StartleDistanceOnSpin)
				{
					// Make sure it's not Emma or Franky.
					if (walkAnims[i].gameObject.name != "Emma" && walkAnims[i].gameObject.name != "Franky")
					{
						walkAnims[i].Surprised();
					}
				}
			}
		}
	}

	public override bool EquipTool(GameObject newHolder)
	{
		if (base.EquipTool(newHolder))
		{
			// These cached components feed ToolPos, ToolDir and the other position properties;
			// dequipping clears them again.
			toolHolderAIComp = toolHolder.GetComponent<SideScrollingWalkAI>();
			toolHolderAimingHandComp = toolHolder.GetComponent<SideScrollingWalkAimingHandAnimation>();

			return true;
		}

		return false;
	}
	
	public override bool DequipTool()
	{
		if (base.DequipTool())
		{
			toolHolderAIComp = null;
			toolHolderAimingHandComp = null;

			return true;
		}

		return false;
	}

	public override bool StartTool()
	{
		if (toolHolder == null)
		{
			return false;
		}

		// Reset.
		startSound = null;

		// Check if we can start.
		if (!base.StartTool())
		{
			return false;
		}

		// Let BulletManager take care of everything.
		BulletManager.FireBullet(chamberContents[curFunction],1.0f, toolHolder,gameObject, BulletStartPos, ToolDir);

		return true;
	}

	public override bool StopTool()
	{
		if (toolHolder == null)
		{
			return false;
		}

		// Reset.
		startSound = null;

		// Check if we can stop.
		if (!base.StopTool())
		{
			return false;
		}

		// Let BulletManager take care of everything.
		BulletManager.TriggerReleased(chamberContents[curFunction], toolHolder, gameObject, BulletStartPos, ToolDir);

		// Consume one ammo if desired.
		int ammoType = (int)chamberContents[curFunction];
		// Marking a round spent adds FiredTypes, so type T becomes T + FiredTypes; rounds already
		// spent stay as they are, and with unlimitedammo set the chamber keeps its live round.
		if (PersistenceManager.GetGlobalFlag("unlimitedammo") == 0
			&& ammoType < (int)BulletManager.AmmoType.FiredTypes)
		{
			ammoType += (int)BulletManager.AmmoType.FiredTypes;
			chamberContents[curFunction] = (BulletManager.AmmoType)ammoType;
		}

		// Cycle to the next chamber.
		curFunction++;
		// With four chambers curFunction goes 0, 1, 2, 3 and wraps from 4 back to 0, so each
		// trigger release moves one chamber on.
		if (curFunction >= numFunctions)
		{
			curFunction = 0;
		}

		return true;
	}

	public override bool ToolSpecial()
	{
		// ToolSpecial may return false if the tool can only do one 'special action' at a time.
		if (!base.ToolSpecial())
		{
			return false;
		}

		// Stop tool.
		StopTool();

		// Show the reload UI for the player, auto-reload otherwise.
		if (isHeldByPlayer)
		{
			// StopTool above has already released the trigger and moved to the next chamber before
			// any reload begins.
			GUIManager.ShowRevolverReloadUI(this);
		}
		else
		{
			AutoReload();
		}

		return true;
	}

	public void AutoReload()
	{
		// Reload
		for (int i = 0; i < numFunctions; i++)
		{
			// Convert empty ammo to non-empty-ammo.
			int ammoType = (int)chamberContents[i];
			// Only values strictly between FiredTypes and Empty are restored by subtracting
			// FiredTypes, so T + FiredTypes goes back to T, while live rounds and Empty chambers
			// are untouched.
			if (ammoType > (int)BulletManager.AmmoType.FiredTypes
				&& ammoType < (int)BulletManager.AmmoType.Empty)
			{
				// Reload!
				ammoType -= (int)BulletManager.AmmoType.FiredTypes;
				chamberContents[i] = (BulletManager.AmmoType)ammoType;
			}
		}

		// Play sound!
		if (reloadSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(reloadSound, gameObject.transform.position, 0.95f, 1, 0.95f, 1, 10.0f, 500.0f, false);
		}

		// Spin tool...
		SpinTool();
	}

	public BulletManager.AmmoType GetChamberContents(int chamberIndex)
	{
		// Indices past the last chamber read as Empty; LoadChamber ignores them the same way.
		if (chamberIndex < numFunctions)
		{
			return chamberContents[chamberIndex];
		}

		return BulletManager.AmmoType.Empty;
	}

	public void LoadChamber(int chamberIndex, BulletManager.AmmoType ammoType)
	{
		if (chamberIndex < numFunctions)
		{
			chamberContents[chamberIndex] = ammoType;
		}
	}
}
