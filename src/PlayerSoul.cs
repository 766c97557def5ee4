/*
 * The player's walking soul. At start it places the player from a one-shot zone start marker, or
 * else from valid saved data, restores health and owned bits from the save, and recomputes max
 * health from unlocked petal pieces. Update shows the health and bit UI once, then polls global
 * flags each frame: RefillHealth fills health, and noclip swaps the collision layer. Every four
 * pieces add one max health on top of a base of four, and the remainder is exposed as
 * NumHealthPieces. Two debug console commands set health directly.
 */
using UnityEngine;


public class PlayerSoul : WalkSoul
{
	public SideScrollingWalkAimingHandAnimation handComp;
	
	bool	hasSpawnedPlayerUI = false;
	bool	playerNoclip = false;
	
	int		numHealthPieces = 0;
	
	

	
	public int NumHealthPieces
	{
		get	{	return numHealthPieces;	}
	}
	
	public int MaxHealthPieces
	{
		get	{	return 4;				}
	}
	
	
	
	
	
	public override void Awake()
	{
		base.Awake();
	}
	
	
	public override void Start () 
	{
		base.Start();
		
		
		// A marker name left by a zone load takes priority over the saved position. It is cleared
		// after use, so later starts fall back to save data.
		string zoneStartMarkerName = PersistenceManager.GetGlobalString("ZoneLoadPlayerStartPositionName");
		
		if(zoneStartMarkerName != null)
		{
			CharacterStartPosition startPos = ScheduleManager.GetStartPos(zoneStartMarkerName);	
			if(startPos != null)
			{
				gameObject.transform.position = startPos.gameObject.transform.position;
				gameObject.transform.rotation = startPos.gameObject.transform.rotation;
			}
			
			PersistenceManager.SetGlobalString("ZoneLoadPlayerStartPositionName", null);
		}
		
		
		// Overwrite these two if the load data is valid.
		// Position and Scene
		else if(PersistenceManager.IsSaveDataValid && PersistenceManager.SavedPlayerScene == Application.loadedLevelName)
		{
			gameObject.transform.position = PersistenceManager.SavedPlayerPos;
			gameObject.transform.rotation = PersistenceManager.SavedPlayerRot;
		}
		
		//Health
		if(PersistenceManager.IsSaveDataValid)
		{
			// MaxHealth is raised to the saved value first because the CurHealth setter clamps to
			// MaxHealth; without this the saved health could be cut. UpdateMaxHealth then
			// recomputes the real maximum.
			MaxHealth		= PersistenceManager.SavedPlayerCurHealth;
			CurHealth		= PersistenceManager.SavedPlayerCurHealth;
			
			ConstantsManager.NumOwnedBits = PersistenceManager.SavedNumOwnedBits;
		}
		
		
		// Passing false keeps the restored health instead of refilling it. The clamp below trims
		// it to the recomputed maximum; for example, saved 6 with a new max of 5 becomes 5.
		UpdateMaxHealth(false);
		
		if(CurHealth > MaxHealth)
		{
			CurHealth = MaxHealth;
		}
		
		
		DebugConsole.RegisterCommand("setcurhealth", DBC_SetCurHealth);
		DebugConsole.RegisterCommand("setmaxhealth", DBC_SetMaxHealth);
	}
	
	
	

	
	public override void Update()
	{
		base.Update();
		
		
		if(hasSpawnedPlayerUI == false)
		{
			GUIManager.ShowHealthFlowerUI();
			GUIManager.ShowBitfoldUI();
			
			hasSpawnedPlayerUI = true;
		}
		
		
		// refill health script.
		if(PersistenceManager.GetGlobalFlag("RefillHealth") != 0)
		{
			CurHealth = MaxHealth;
			
			// The flag is reset after use, so each time it is set it refills health once.
			PersistenceManager.SetGlobalFlag("RefillHealth", 0);
		}
		
		
		// Noclip
		if(playerNoclip == false)
		{
			// playerNoclip tracks the current mode, so the layer changes only when the flag flips
			// rather than every frame.
			if(PersistenceManager.GetGlobalFlag("noclip") == 1)
			{
				gameObject.layer = LayerMask.NameToLayer("NoClip Player");
				playerNoclip = true;
			}
		}
		else
		{
			// Leaving noclip restores the Characters layer and lifts the player one unit.
			if(PersistenceManager.GetGlobalFlag("noclip") == 0)
			{
				gameObject.layer = LayerMask.NameToLayer("Characters");
				playerNoclip = false;
				
				Vector3 playerPos = gameObject.transform.position;
				
				playerPos.y += 1.0f;
				
				gameObject.transform.position = playerPos;
			}
		}
	}
	
	
	
	/// <summary>
	/// Rebuilds MaxHealth from scratch. For example, 9 unlocked pieces give max 4+2=6, with 1 piece
	/// left in numHealthPieces.
	/// </summary>
	public void UpdateMaxHealth(bool celebrateIfNecessary = true)
	{
		int oldMaxHealth = MaxHealth;
		
		MaxHealth = 4;
		
		numHealthPieces = 0;
		
		bool justReachedThreshold = false;
		int numPiecesFound = 0;
		
		for(ConstantsManager.UpgradeTypes i = ConstantsManager.UpgradeTypes.PetalPiece1; i < ConstantsManager.UpgradeTypes.NumPetalPieces; i++)
		{
			if(ConstantsManager.IsUpgradeUnlocked(i) == true)
			{
				numHealthPieces++;
				numPiecesFound++;
				
				if(numHealthPieces >= MaxHealthPieces)
				{
					MaxHealth++;
					numHealthPieces -= MaxHealthPieces;
					
					// A new threshold is marked only when the rebuilt maximum exceeds the one held
					// before the call, so repeating the call does not set it again.
					if(MaxHealth > oldMaxHealth)
					{
						justReachedThreshold = true;
					}
				}
				
			}
		}
		
		
		// The total number of unlocked pieces, before grouping into fours, is published as a
		// global flag.
		PersistenceManager.SetGlobalFlag("NumFlowersFound", numPiecesFound);
		
		// By default a recount also refills current health to the new maximum.
		if(celebrateIfNecessary)
		{
			CurHealth = MaxHealth;
		}
		
		if(justReachedThreshold == true)
		{
			PersistenceManager.SetGlobalFlag("NewFlowerPetalJustUnlocked", 1);
		}
	}
	
	
	
	public object DBC_SetCurHealth(params string[] args)
	{
		if(args.Length < 2)
		{
			return "syntax: setcurhealth <integer>";
		}
		
		// Convert.ToInt32 throws on non-numeric text. Negative values are ignored by the CurHealth
		// setter.
		int newVal = System.Convert.ToInt32(args[1]);
		
		CurHealth = newVal;
		
		return "set current player health to " + CurHealth;
	}
	
	
	public object DBC_SetMaxHealth(params string[] args)
	{
		if(args.Length < 2)
		{
			return "syntax: setmaxhealth <integer>";
		}
		
		int newVal = System.Convert.ToInt32(args[1]);
		
		// MaxHealth is a plain field, so current health is not clamped until it is next set.
		MaxHealth = newVal;
		
		return "set max player health to " + MaxHealth;
	}
	
}
