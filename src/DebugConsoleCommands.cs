/*
 * Registers console commands with DebugConsole and implements each one as a handler that takes the
 * split command line and returns a reply string. Start binds every command name to one of the DBC_
 * methods, often through aliases. The console then calls the handler with args[0] as the typed
 * command and the later entries as its arguments. Most handlers read or write global flags through
 * PersistenceManager, and several also set a cheat flag before they act. The rest call the game's
 * managers directly, so the class keeps no state of its own.
 */
using UnityEngine;
using System;

public class DebugConsoleCommands : MonoBehaviour
{
	// Use this for initialization
	void Start () {

		// Registration happens in Start, so the commands exist only after this component's Start
		// has run. Several names share one handler: "idkfa" and "unlimitedammo" both reach
		// DBC_UnlimitedAmmo.
		DebugConsole.RegisterCommand("giveitem", new DebugConsole.DebugCommand(DBC_GiveItem) );
		DebugConsole.RegisterCommand("unlimitedammo", new DebugConsole.DebugCommand(DBC_UnlimitedAmmo) );
		DebugConsole.RegisterCommand("idkfa", new DebugConsole.DebugCommand(DBC_UnlimitedAmmo) );
		DebugConsole.RegisterCommand("invulnerable", new DebugConsole.DebugCommand(DBC_Invulnerable) );
		DebugConsole.RegisterCommand("iddqd", new DebugConsole.DebugCommand(DBC_Invulnerable) );
		DebugConsole.RegisterCommand("noclip", new DebugConsole.DebugCommand(DBC_NoClip) );
		DebugConsole.RegisterCommand("idspispopd", new DebugConsole.DebugCommand(DBC_NoClip) );
		DebugConsole.RegisterCommand("gangstah", new DebugConsole.DebugCommand(DBC_Gangstah) );
		DebugConsole.RegisterCommand("teleport", new DebugConsole.DebugCommand(DBC_Teleport) );
		DebugConsole.RegisterCommand("tele", new DebugConsole.DebugCommand(DBC_Teleport) );
		DebugConsole.RegisterCommand("clearsavedflags", new DebugConsole.DebugCommand(DBC_ClearSavedFlags) );
		DebugConsole.RegisterCommand("clearflags", new DebugConsole.DebugCommand(DBC_ClearSavedFlags) );
		DebugConsole.RegisterCommand("quit", new DebugConsole.DebugCommand(DBC_Exit) );
		DebugConsole.RegisterCommand("exit", new DebugConsole.DebugCommand(DBC_Exit) );
		DebugConsole.RegisterCommand("resetgamepad", new DebugConsole.DebugCommand(DBC_ResetGamepad) );
		DebugConsole.RegisterCommand("resetbindings", new DebugConsole.DebugCommand(DBC_ResetKeyboard) );
		DebugConsole.RegisterCommand("resetinput", new DebugConsole.DebugCommand(DBC_ResetKeyboard) );
		DebugConsole.RegisterCommand("resetkeyboard", new DebugConsole.DebugCommand(DBC_ResetKeyboard) );
		DebugConsole.RegisterCommand("loadlevel", new DebugConsole.DebugCommand(DBC_LoadZone) );
		DebugConsole.RegisterCommand("loadscene", new DebugConsole.DebugCommand(DBC_LoadZone) );
		DebugConsole.RegisterCommand("loadzone", new DebugConsole.DebugCommand(DBC_LoadZone) );
		DebugConsole.RegisterCommand("zone", new DebugConsole.DebugCommand(DBC_LoadZone) );
		DebugConsole.RegisterCommand("debug", new DebugConsole.DebugCommand(DBC_Debug) );
		DebugConsole.RegisterCommand("skipintro", new DebugConsole.DebugCommand(DBC_SkipIntro) );
	}

	/// <summary>
	/// Maps args[1] to either an ammo type or an upgrade, then unlocks it unless it is already
	/// unlocked. Names are matched exactly, so "Thud" with a capital letter gets the unknown item
	/// reply.
	/// </summary>
	public object DBC_GiveItem(params string[] args)
	{
		if( args.Length < 2 )
		{
			return "syntax: giveitem <item> <amount/type/etc>";
		}

		// This is set before the item name is checked, so even an unknown item name sets the cheat
		// flag.
		PersistenceManager.SetGlobalFlag("HasCheated",1);

		// Empty and Invalid mean that nothing was chosen, and the chain below sets at most one of
		// the two.
		BulletManager.AmmoType newAmmoType = BulletManager.AmmoType.Empty;
		ConstantsManager.UpgradeTypes newUpgrade = ConstantsManager.UpgradeTypes.Invalid;

		if( args[1] == "thud" || args[1] == "thuds" )
		{
			newAmmoType = BulletManager.AmmoType.Thud;
		}
		else if( args[1] == "knockback" || args[1] == "knockbacks" )
		{
			newAmmoType = BulletManager.AmmoType.Knockback;
		}
		else if( args[1] == "grapple" || args[1] == "grapples" || args[1] == "grapplers" )
		{
			newAmmoType = BulletManager.AmmoType.Grapple;
		}
		else if( args[1] == "gum" || args[1] == "gums" )
		{
			newAmmoType = BulletManager.AmmoType.Gum;
		}
		else if( args[1] == "bubble" || args[1] == "bubbles" || args[1] == "bubbler" || args[1] == "bubblers" )
		{
			newAmmoType = BulletManager.AmmoType.Bubble;
		}
		else if( args[1] == "torch" || args[1] == "torches" )
		{
			newAmmoType = BulletManager.AmmoType.Torch;
		}
		else if( args[1] == "catnip" || args[1] == "catnips" )
		{
			newAmmoType = BulletManager.AmmoType.Catnip;
		}
		else if( args.Length > 2 && (args[1] == "petalpiece" || args[1] == "heartpiece") )
		{
			// This branch needs a third argument, so "heartpiece" alone (args.Length 2) ends at
			// the unknown item reply. int.Parse throws on text that is not a number, such as
			// "heartpiece two".
			int pieceIndex = int.Parse(args[2]);
			if( pieceIndex > 0 )
			{
				// The piece number is 1-based: "heartpiece 3" gives PetalPiece1 + 2. Values at
				// or below zero leave newUpgrade Invalid and fall through to the unknown item
				// reply.
				--pieceIndex;
				newUpgrade = ConstantsManager.UpgradeTypes.PetalPiece1 + pieceIndex;
				// This guards the top of the range. An index that lands at or past NumPetalPieces
				// is turned back to Invalid, so a number that is too large also gets the unknown
				// item reply.
				if( newUpgrade >= ConstantsManager.UpgradeTypes.NumPetalPieces )
				{
					newUpgrade = ConstantsManager.UpgradeTypes.Invalid;
				}
			}
		}
		else if( args[1] == "wallet2" )
		{
			newUpgrade = ConstantsManager.UpgradeTypes.WalletUpgrade1;
		}
		else if( args[1] == "wallet3" )
		{
			newUpgrade = ConstantsManager.UpgradeTypes.WalletUpgrade2;
		}
		else if( args[1] == "grapplelength" || args[1] == "longgrapple" || args[1] == "longergrapple" )
		{
			newUpgrade = ConstantsManager.UpgradeTypes.GrappleLength;
		}

		// A name can set only one of the two values, so this order only decides which reply text
		// is used.
		if( newAmmoType != BulletManager.AmmoType.Empty )
		{
			if( BulletManager.IsAmmoTypeUnlocked(newAmmoType) )
			{
				return "" + BulletManager.GetAmmoTypeName(newAmmoType) + " are already unlocked!";
			}
			else
			{
				BulletManager.UnlockAmmoType(newAmmoType);
				return "unlocked " + BulletManager.GetAmmoTypeName(newAmmoType);
			}
		}
		else if( newUpgrade != ConstantsManager.UpgradeTypes.Invalid )
		{
			if( ConstantsManager.IsUpgradeUnlocked(newUpgrade) )
			{
				return "" + ConstantsManager.GetUpgradeTypeName(newUpgrade) + " is already unlocked!";
			}
			else
			{
				ConstantsManager.UnlockUpgrade(newUpgrade);
				return "unlocked " + ConstantsManager.GetUpgradeTypeName(newUpgrade);
			}
		}

		return "error: unknown item type '" + args[1] + "'";
	}

	/// <summary>
	/// The three toggles share this pattern: a flag of 0 means off, and any other value counts as
	/// on and is reset to 0.
	/// </summary>
	public object DBC_UnlimitedAmmo(params string[] args)
	{
		PersistenceManager.SetGlobalFlag("hascheated",1);
		if( PersistenceManager.GetGlobalFlag( "unlimitedammo" ) == 0 )
		{
			PersistenceManager.SetGlobalFlag( "unlimitedammo", 1 );
			return "unlimited ammo enabled";
		}
		else
		{
			PersistenceManager.SetGlobalFlag( "unlimitedammo", 0 );
			return "unlimited ammo disabled";
		}
	}

	public object DBC_Invulnerable(params string[] args)
	{
		PersistenceManager.SetGlobalFlag("hascheated",1);
		if( PersistenceManager.GetGlobalFlag( "invulnerable" ) == 0 )
		{
			PersistenceManager.SetGlobalFlag( "invulnerable", 1 );
			return "degreelessness mode activated";
		}
		else
		{
			PersistenceManager.SetGlobalFlag( "invulnerable", 0 );
			return "degreelessness mode deactivated";
		}
	}

	public object DBC_NoClip(params string[] args)
	{
		PersistenceManager.SetGlobalFlag("hascheated",1);
		if( PersistenceManager.GetGlobalFlag( "noclip" ) == 0 )
		{
			PersistenceManager.SetGlobalFlag( "noclip", 1 );
			return "noclip mode activated";
		}
		else
		{
			PersistenceManager.SetGlobalFlag( "noclip", 0 );
			return "noclip mode deactivated";
		}
	}

	public object DBC_Gangstah(params string[] args)
	{
		// does not set hascheated as it is not serious like invuln/noclip
		if( PersistenceManager.GetGlobalFlag( "gangstah" ) == 0 )
		{
			PersistenceManager.SetGlobalFlag( "gangstah", 1 );
			return "gangstah mode activated";
		}
		else
		{
			PersistenceManager.SetGlobalFlag( "gangstah", 0 );
			return "gangstah mode deactivated";
		}
	}

	public object DBC_Teleport(params string[] args)
	{
		// This is checked before the argument count, so a scene with no start positions does not
		// show even the syntax help.
		string[] startPositionObjectNames = ScheduleManager.GetAllStartPositionNames();
		if( startPositionObjectNames == null || startPositionObjectNames.Length == 0 )
		{
			return "error: there are no start positions in this scene, therefore, we can not teleport.";
		}

		if( args.Length < 2 )
		{
			string debugDescription = "syntax: teleport <location>\nValid Locations:\n";
			// The listed numbers are 1-based and match the numeric form accepted below: entry i is
			// shown as i+1.
			for( int i = 0; i < startPositionObjectNames.Length; ++i )
			{
				debugDescription += "" + (i+1) + ": " + startPositionObjectNames[i] + "\n";
			}
			return debugDescription;
		}

		PersistenceManager.SetGlobalFlag("HasCheated",1);

		string requestName = args[1];
		// numbers?
		int locationIndex;
		// TryParse leaves locationIndex at 0 when the text is not a number, which sends control to
		// the name branch.
		int.TryParse(requestName, out locationIndex);
		if( locationIndex > 0 )
		{
			// A number out of range, such as "teleport 9" with four positions, keeps requestName
			// as "9", and that text is then passed to GetStartPos as a name.
			if( locationIndex <= startPositionObjectNames.Length )
			{
				requestName = startPositionObjectNames[locationIndex-1];
			}
		}
		else
		{
			// name compartments (to allow " spaces dammit "
			for( int i = 2; i < args.Length; ++i )
			{
				// For example, "tele shopping district" gives args {"tele","shopping","district"}
				// and a requestName of "shopping district".
				requestName = requestName + " " + args[i];
			}

			// redo in case someone enters sHopPing_dIstricT or YOU DON COST!
			for( int i = 0; i < startPositionObjectNames.Length; ++i )
			{
				string checkName = startPositionObjectNames[i];
				checkName = checkName.ToLower();
				// Both names are lowercased before comparing. On a match, requestName takes
				// the stored casing, which GetStartPos is then given.
				if( checkName == requestName.ToLower() )
				{
					requestName = startPositionObjectNames[i];
					break;
				}
			}
		}

		// A missing start position and a missing PlayerSoul both end at the same error reply.
		CharacterStartPosition startPos = ScheduleManager.GetStartPos( requestName );
		if( startPos != null )
		{
			PlayerSoul playerSoul = PersistenceManager.PlayerSoul;
			if( playerSoul != null )
			{
				// Only the position is copied, so the player object's rotation is left as it was.
				playerSoul.gameObject.transform.position = startPos.gameObject.transform.position;
				return "teleporting to position '" + startPos.gameObject.name + "'";
			}
		}
		return "error: unable to find teleport position '" + requestName + "'";
	}

	public object DBC_ClearSavedFlags(params string[] args)
	{
		// Unlike the other commands that change game state, this one does not set the cheat flag.
		PersistenceManager.ClearFlags();
		return "all in-memory flags have been cleared (will become permanent on next save)";
	}

	public object DBC_Exit(params string[] args)
	{
		Application.Quit();
		return "exiting...";
	}

	public object DBC_ResetGamepad(params string[] args)
	{
		InputManager.HasBoundGamepadButtons = false;
		return "clearing the binding state of gamepad, it'll think you haven't bound it before now.";
	}

	public object DBC_ResetKeyboard(params string[] args)
	{
		// This resets the gamepad state as well, so all three keyboard aliases clear both the
		// keyboard and the gamepad bindings.
		InputManager.HasBoundGamepadButtons = false;
		cInput.ResetInputs();
		
		return "clearing all binding state. Keyboard is now default bindings, gamepad rebind will trigger on next gamepad use.";
	}

	/// <summary>
	/// The args after the command are joined with single spaces to form the zone name, so "zone old
	/// town" loads "old town". The reply quotes only args[1].
	/// </summary>
	public object DBC_LoadZone(params string[] args)
	{
		if( args.Length < 2 )
		{
			return "syntax: loadzone <zone name>";
		}

		PersistenceManager.SetGlobalFlag("HasCheated",1);

		string levelName = args[1];
		for( int i = 2; i < args.Length; ++i )
		{
			levelName = levelName + " " + args[i];
		}
		GUIManager.SpawnFadeToZone(levelName, null);
		return "loading zone '" + args[1] + "'";
	}

	public object DBC_Debug(params string[] args)
	{
		// The help lists reset, sound and the DebugState names. hideui is handled below but is not
		// listed.
		if( args.Length < 2 )
		{
			string strVal = "syntax: " + args[0] + " <debug_flag>\nValid Flags:";
			strVal = strVal + "\nreset";
			strVal = strVal + "\nsound";
			// Enum.GetValues returns values in ascending order, so stopping at NumStates lists
			// only the real states, assuming NumStates sorts after them.
			foreach( PersistenceManager.DebugState enumVal in Enum.GetValues(typeof(PersistenceManager.DebugState)) )
			{
				if( enumVal >= PersistenceManager.DebugState.NumStates )
				{
					break;
				}
				strVal = strVal + "\n" + enumVal.ToString().ToLowerInvariant();
			}
			return strVal;
		}

		if( args[1] == "reset" )
		{
			string strVal = "resetting all flags to false";
			// Unlike the listing and lookup loops, this one does not stop at NumStates. Every enum
			// value, including Invalid and NumStates, is passed to SetDebugState.
			foreach( PersistenceManager.DebugState enumVal in Enum.GetValues(typeof(PersistenceManager.DebugState)) )
			{
				PersistenceManager.SetDebugState(enumVal, false);
			}
			return strVal;
		}
		else if( args[1] == "sound" )
		{
			SoundManager.ToggleSoundDebugging();
			return "setting debugsound state to '" + SoundManager.SoundDebugEnabled + "'";
		}
		else if( args[1] == "hideui" )
		{
			// This toggles by reading the current state, then reports the state read back after
			// setting it.
			GUIManager.SetDisableUI( !GUIManager.IsUIDisabled() );
			return "setting hideui state to '" + GUIManager.IsUIDisabled() + "'";
		}

		PersistenceManager.DebugState newState = PersistenceManager.DebugState.Invalid;
			
		// Lowercased enum names are compared with args[1] exactly as typed, so an argument with
		// capital letters never matches.
		foreach( PersistenceManager.DebugState enumVal in Enum.GetValues(typeof(PersistenceManager.DebugState)) )
		{
			if( enumVal >= PersistenceManager.DebugState.NumStates )
			{
				break;
			}
			string stateName = enumVal.ToString().ToLowerInvariant();
			if( stateName == args[1] )
			{
				newState = enumVal;
				break;
			}
		}
		if( newState != PersistenceManager.DebugState.Invalid )
		{
			// Flips the chosen state, then reads it back again for the reply.
			PersistenceManager.SetDebugState(newState, !PersistenceManager.GetDebugState(newState));
			return "new state for '" + newState.ToString() + "': " + PersistenceManager.GetDebugState(newState);
		}

		
		return "debug_flag '" + args[1] + "' is invalid.";
	}

	public object DBC_SkipIntro(params string[] args)
	{
		// Sets the two intro flags and unlocks Thud without checking whether it is already
		// unlocked. No cheat flag is set.
		PersistenceManager.SetGlobalFlag("InitialPhone_Answered",1);
		PersistenceManager.SetGlobalFlag("HasUsedToilet",1);
		BulletManager.UnlockAmmoType(BulletManager.AmmoType.Thud);
		return "you can now walk out of Depot unopposed, you lazy bum.";
	}
}
