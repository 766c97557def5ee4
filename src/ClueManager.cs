#define DEVELOPMENT_BUILD

using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// Singleton that owns clue definitions loaded from StreamingAssets and mirrors each clue's
/// found/resolved state stored as global flags in PersistenceManager.
/// </summary>
public class ClueManager : MonoBehaviour
{
	// Internal Constants
	const string CluesFilename = "Clues.txt";
	/// <summary>
	/// Persistent flag keys are built as ClueKeyHeader + lowercased clue name + footer. For a clue
	/// "motive" this gives "clue_motive_found" and "clue_motive_resolved". Changing any of these
	/// strings orphans existing saved progress.
	/// </summary>
	const string ClueKeyHeader = "clue_";
	const string ClueKeyFoundFooter = "_found";
	const string ClueKeyResolvedFooter = "_resolved";	
	
	/// <summary>
	/// Only child elements clue_desc1 through clue_desc4 are ever looked at; any higher-numbered
	/// ones in the data file are ignored.
	/// </summary>
	const int MaxClueDescs = 4;
	
	// Data Structures
	
	// Singleton
	private static ClueManager singleton = null;
	
	// Current set of clues data
	private Dictionary<string, ClueState> clueSet = new Dictionary<string, ClueState>();
	
	// SFX
	public AudioClip polaroidSound;
	
	/// <summary>
	/// Destroying the whole GameObject also removes any other components on a duplicate, not just
	/// this one.
	/// </summary>
	void Awake()
	{
		// Handle person using a duplicate GameObject (ignores all but the first instance)
		if( singleton != null && singleton != this )
		{
			DebugConsole.LogWarning( "Warning: Duplicate singleton manager found: " + gameObject.name );
			Destroy( gameObject );
			return;
		}
		
		// First instance is now the singleton
		singleton = this;
	}
	
	/// <summary>
	/// Clue definitions must be loaded before any query; before Start runs, clueSet is empty and
	/// every query answers false, 0 or null. Each pair of commands below is an alias for the same
	/// handler.
	/// </summary>
	void Start()
	{
		// Load clue definitions
		LoadCluesFile();
		
		// Debug commands
		DebugConsole.RegisterCommand( "findclue", DBC_SetClueFound );
		DebugConsole.RegisterCommand( "setcluefound", DBC_SetClueFound );
		DebugConsole.RegisterCommand( "resolveclue", DBC_SetClueResolved );
		DebugConsole.RegisterCommand( "setclueresolved", DBC_SetClueResolved );
		DebugConsole.RegisterCommand( "loseclue", DBC_ClearClue );
		DebugConsole.RegisterCommand( "clearclue", DBC_ClearClue );
		DebugConsole.RegisterCommand( "givebuttonclues", DBC_GiveButtonClues );
		DebugConsole.RegisterCommand( "findbuttonclues", DBC_GiveButtonClues );
	}
	
	// ***********
	// Public interface to the Clue Manager singleton object
	// Should be accessed as ClueManager.IsClueFound( "blueprint_of_life" ) etc.
	// ***********
	
	// Have we found the clue?
	public static bool IsClueFound( string clueName )
	{
	    // Don't bother
	    if (singleton == null)
	        return false;
    
		// Normalize names
		clueName = clueName.ToLowerInvariant();	
		
		// Get local data
		ClueState clueData = null;
		// Keys in clueSet are stored lowercased by ParseCluesFile, so lookups must use the
		// normalized name. A null name throws at ToLowerInvariant above.
		if( singleton.clueSet.ContainsKey( clueName ) )
			clueData = singleton.clueSet[ clueName ];
		
		// Unknown names are treated as not found rather than reported.
		if( clueData != null )
		{
			// Get the data for this clue
			singleton.FetchClueState( clueData );			
				
			// Return search state
			if( clueData.hasBeenFound )
				return true;
		}
		
		return false;
	}

	// Have we resolved the clue?	
	public static bool IsClueResolved( string clueName )
	{
		if( singleton == null )
			return false;			
	
		// Normalize names
		clueName = clueName.ToLowerInvariant();
		
		ClueState clueData = null;
		if( singleton.clueSet.ContainsKey( clueName) )
			clueData = singleton.clueSet[ clueName ];
		
		if( clueData != null )
		{			
			// Get the data for this clue
			singleton.FetchClueState( clueData );		
		
			if( clueData.hasBeenResolved )
				return true;
		}
		
		return false;
	}
	
	// Is the clue active (found, but unresolved)?
	public static bool IsClueActive( string clueName )
	{
		if ( singleton == null )
			return false;

		// Normalize names
		clueName = clueName.ToLowerInvariant();	
		
		ClueState clueData = null;
		if( singleton.clueSet.ContainsKey( clueName) )
			clueData = singleton.clueSet[ clueName ];
		
		if( clueData != null )
		{			
			// Get the data for this clue
			singleton.FetchClueState( clueData );		
		
			if( clueData.hasBeenFound && !clueData.hasBeenResolved )
				return true;
		}
		return false;
	}
	
	// Count active clues (relies on having a proper clues file loaded along with player data)
	// Returns 0 on failure
	public static int GetNumActiveClues()
	{
		if ( singleton == null )
			return 0;	
		
		// The active index used by GetActiveClue and GetActiveClueIndex depends on the
		// dictionary's enumeration order staying the same between calls, which holds only while
		// clueSet is unchanged.
		int numActiveClues = 0;
		// Iterate through the clue set and check if any are active
		foreach( KeyValuePair< string, ClueState> i in singleton.clueSet )
		{
			ClueState cState = i.Value;
			
			// Get the data for this clue
			singleton.FetchClueState( cState );		
			
			if( cState.hasBeenFound && !cState.hasBeenResolved )
				numActiveClues++;
			
		}
		return numActiveClues;
	}
	
	// GetActiveClue - Returns the Nth active clue
	public static ClueState GetActiveClue( int activeClueIndex )
	{
		// Index is zero-based among active clues only; a negative index or one at or past the
		// active count returns null.
		if(singleton == null )
			return null;
	
		ClueState activeClueState = null;
		int numActiveClues = 0;		
		
		// Iterate through the clue set and check if any are active
		foreach( KeyValuePair< string, ClueState> i in singleton.clueSet )
		{
			ClueState cState = i.Value;
			
			// Get the data for this clue
			singleton.FetchClueState( cState );		
			
			if( cState.hasBeenFound && !cState.hasBeenResolved )
			{
				// Return the activeClueIndex'th active clue
				if( numActiveClues == activeClueIndex )
				{
					activeClueState = cState;
					break;
				}
					
				numActiveClues++;
			}
		}
		return activeClueState;
	}
	
	// GetActiveClueIndex - WARNING: This might return the wrong index if clue states change between this query and the GetActiveClue query
	public static int GetActiveClueIndex( string clueName )
	{
		if( singleton == null )
			return -1;

		// Normalize names
		clueName = clueName.ToLowerInvariant();	

		// Stays -1 when the name is unknown, not yet found, or already resolved.
		int clueIndex = -1;
		int numActiveClues = 0;		
		
		// Iterate through the clue set and check if any are active
		foreach( KeyValuePair< string, ClueState> i in singleton.clueSet )
		{
			ClueState cState = i.Value;
			
			// Get the data for this clue
			singleton.FetchClueState( cState );		
			
			if( cState.hasBeenFound && !cState.hasBeenResolved )
			{
				// Is this our clue?
				if( cState.clueName == clueName )
				{
					clueIndex = numActiveClues;
					break;
				}
					
				numActiveClues++;
			}
		}
		return clueIndex;
	}
		
	// Reads the clue state from the global flags unless it is already cached
	private void FetchClueState( ClueState clue )
	{
		// Once hasValidState is set, the flags are never read again. The setters keep the cache
		// coherent by writing both the flag and the cached bool; ReloadCluesFile discards the
		// cache by rebuilding the set.
		if( clue == null )
			return;
		
		if( clue.hasValidState)
			return;
		
		// Any nonzero flag value counts as true below, so a stored 2 still reads as found.
		int hasBeenFoundFlag = PersistenceManager.GetGlobalFlag( ClueManager.ClueKeyHeader + clue.clueName + ClueManager.ClueKeyFoundFooter );
		int hasBeenResolvedFlag = PersistenceManager.GetGlobalFlag( ClueManager.ClueKeyHeader + clue.clueName + ClueManager.ClueKeyResolvedFooter );
		
		// Cleanup booleans
		clue.hasBeenFound = (hasBeenFoundFlag == 0) ? false : true;
		clue.hasBeenResolved = (hasBeenResolvedFlag == 0) ? false : true;
		
		// We're valid
		clue.hasValidState = true;
	}
	
	// ***********
	// Clue Setters
	// ***********
	
	public static void FindClue( string clueName )
	{
	    // Don't bother
	    if (singleton == null)
	        return;
	    
		// Set the clue. Will perform sanity checks for us
		singleton.SetClueFound( clueName, true );
	}
	
	/// <summary>
	/// Persists the flag first, then updates the cache. The popup index is computed after the cache
	/// update, so a newly found, unresolved clue is counted as active. A found clue that is already
	/// resolved yields -1.
	/// </summary>
	private void SetClueFound( string clueName, bool hasBeenFound )
	{
			// Normalize names
			clueName = clueName.ToLowerInvariant();	
		
			// Validate
			ClueState clue = null;
			clueSet.TryGetValue( clueName, out clue );
			
			// Invalid name?
			if( clue == null )
			{
				DebugConsole.LogWarning( "SetClueFound was given invalid clue name '" + clueName + "' - did you define the clue in Clues.txt?" );
				return;
			}
			
			// Write out data
			int hasBeenFoundFlag = 0;
			if( hasBeenFound )
				hasBeenFoundFlag = 1;
			
			// Write out
			PersistenceManager.SetGlobalFlag( ClueManager.ClueKeyHeader + clueName + ClueManager.ClueKeyFoundFooter, hasBeenFoundFlag );
		
			// Save cached data
	        clue.hasBeenFound = hasBeenFound;
	        
	        
			// We found a new clue - pop up the UI and make some polaroid spawning noises
			if(hasBeenFound)
			{			
				// Clue UI
				GUIManager.ShowPolaroidPopupUI( GetActiveClueIndex( clueName ) );
				
				// Sound
				if( polaroidSound != null )
				{
					// Requires PersistenceManager.PlayerSoul to be present whenever a clue is
					// found with a sound assigned.
					Vector3 playerPos = PersistenceManager.PlayerSoul.gameObject.transform.position;
					AudioSourceEx.PlayClipAtPointModulated( polaroidSound, playerPos, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f, false );

					BulletManager.SpawnMuzzleFlash( playerPos, Vector3.up );

				}
			}		
	}
	
	public static void ResolveClue( string clueName )
	{
	    // Don't bother
	    if (singleton == null)
	        return;
	    
		singleton.SetClueResolved( clueName, true );
	}
	
	/// <summary>
	/// Unlike SetClueFound, resolving never shows UI or plays sound.
	/// </summary>
	private void SetClueResolved( string clueName, bool hasBeenResolved )
	{
			// Normalize names
			clueName = clueName.ToLowerInvariant();	
		
			// Validate
			ClueState clue = null;
			clueSet.TryGetValue( clueName, out clue );
			
			// Invalid name?
			if( clue == null )
			{
				DebugConsole.LogWarning( "SetClueResolved was given invalid clue name '" + clueName + "' - did you define the clue in Clues.txt?" );
				return;
			}
			
			// Write out data
			int hasBeenResolvedFlag = 0;
			if( hasBeenResolved )
				hasBeenResolvedFlag = 1;
			
			
			// Write out
			PersistenceManager.SetGlobalFlag( ClueManager.ClueKeyHeader + clueName + ClueManager.ClueKeyResolvedFooter, hasBeenResolvedFlag );
	
			// Cache
	        clue.hasBeenResolved = hasBeenResolved;
	}
	
	// 
	// Data Structures
	//
	
	public class ClueState
	{
		// ***********
		// Variables  		
		// ***********		

		// ClueName		
		public string clueName;
	
		// Image name
		public string imageName;
	
		// Short description (used for onscreen prompts)
		public string shortDesc;
		
		// Long description (used in the paper)
		public string longDesc;
		
		// Clue descriptions
		public string[] clueDescs;				// Text
		/// <summary>
		/// Each entry holds the value of the first attribute on the matching clue_descN element,
		/// whatever that attribute is named.
		/// </summary>
		public string[] clueDescFlags;			// Switch
		
		// Cached flags - saves state lookups
		public bool hasValidState;
		/// <summary>
		/// These two are meaningful only once hasValidState is true; FetchClueState fills them on
		/// first query.
		/// </summary>
		public bool hasBeenFound;
		public bool hasBeenResolved;
	}
	
	//
	// Clues data file loaders (xml)
	//

	protected void LoadCluesFile()
	{
		// Get the path to the file
		string clueDataPath = Application.streamingAssetsPath + "/" + ClueManager.CluesFilename;
		
		// Make sure the file exists
		if( !File.Exists( clueDataPath ) )
		{
			DebugConsole.LogError( "Error - Clues file '" + clueDataPath + "' doesn't exist." );		
			return;
		}
		
		// Open the file for reading
		string clueData;
		// The file is read fully before parsing, so the reader is closed even if LoadXml throws
		// afterwards.
		using( StreamReader streamReader = new StreamReader( clueDataPath ) )
		{
			// Read the whole file
			clueData = streamReader.ReadToEnd();
		}

		// Build XML document
		XmlDocument doc = new XmlDocument();
		// With no resolver, external DTDs and entities referenced by the file are not fetched.
		doc.XmlResolver = null;
		// Malformed XML throws XmlException here and is not caught, so no clues load.
		doc.LoadXml( clueData );

		// Traverse tree
		ParseCluesFile( doc["root"] );
	}
	
	/// <summary>
	/// Clearing first ensures clues removed from the file disappear. Cached states are dropped with
	/// them and re-read from flags on next query.
	/// </summary>
	public static void ReloadCluesFile()
	{
		if( singleton == null )
			return;
			
		singleton.clueSet.Clear();
		singleton.LoadCluesFile();
	}
	
	private void ParseCluesFile( XmlElement curElement )
	{
		if( curElement == null )
			return;

		// Load child nodes
		if( curElement.ChildNodes != null )
		{
			int numNodes = curElement.ChildNodes.Count;
			for( int currentNode = 0; currentNode < numNodes; currentNode++ )
			{
				// Look at XmlElements only
				XmlNode node = curElement.ChildNodes[ currentNode ];
				if( node.NodeType == XmlNodeType.Element )
				{
					XmlElement element = node as XmlElement;
					if( element == null )
						continue;
					
					// Get or Create the ClueData for this element
					ClueState clueData = null;
					// Entries are saved under the lowercased name, so a later element with an
					// already-lowercase duplicate name updates the same object. Fields it omits
					// keep the earlier values.
					if( !clueSet.TryGetValue( element.Name, out clueData ) )
						clueData = new ClueState();
						
					// Write out name
					clueData.clueName = element.Name;
					clueData.clueName = clueData.clueName.ToLowerInvariant();

					// Write out image name
					XmlElement innerNode = element["image_name"];
					if( innerNode != null )
						clueData.imageName = innerNode.InnerText;

					// Write out short description
					innerNode = element["short_desc"];
					if( innerNode != null )
						clueData.shortDesc = innerNode.InnerText;
						
					// Write out the description
					innerNode = element["long_desc"];
					if( innerNode != null )
						clueData.longDesc = innerNode.InnerText;
						
					// Count up to the highest numbered clue description we have
					int numClueDescs = 0;
					for(int i=0; i<ClueManager.MaxClueDescs; i++)
					{
						innerNode = element["clue_desc" + (i + 1) ];
						if( innerNode != null )
							numClueDescs = i + 1;
					}
					
					// Allocate
					if( numClueDescs > 0)
					{
						// When an element has no clue_desc children, both arrays stay null (or
						// keep earlier values), so readers must check for null.
						clueData.clueDescs = new string[ numClueDescs ];
						clueData.clueDescFlags = new string[ numClueDescs ];
					}

					// Parse clue descriptions
					for( int curClueDesc = 0; curClueDesc < numClueDescs; curClueDesc++ )
					{
						innerNode = element["clue_desc" + (curClueDesc + 1) ];
						// A clue_descN element without attributes leaves its slot null in both
						// arrays.
						if( innerNode != null && innerNode.Attributes != null && innerNode.Attributes.Count > 0 )
						{						
							// Write out string
							clueData.clueDescs[ curClueDesc ] = innerNode.InnerText;
							
							// Write out flag
							clueData.clueDescFlags[ curClueDesc ] = innerNode.Attributes[0].Value;
						}
					}
					
					// Save clue
					clueSet[ clueData.clueName ] = clueData;
					
				}
			}
		}
	}
	
	// 
	// Debug commands
	//

	public object DBC_SetClueFound( params string[] args )
	{
		// Check args
		if( args[0] == "setcluefound" && args.Length < 3 )
			return "syntax: setcluefound <clue> <true or false>";
		else if( args.Length < 2 )
		{
			// args[0] is the command name as typed, so the syntax hint echoes whichever alias was
			// used.
			return "syntax: " + args[0] + " <clue>";
		}
		
		// Force the global flag
		PersistenceManager.SetGlobalFlag( "HasCheated", 1 );
		
		// Arg one is the clue name
		string clueName = args[1];
		
		// Arg two is whether or not we will set the clue as found
		bool bFindClue = true;
		
		// Read in clue found bool
		if( args.Length == 3 ) 
		{
			// Accepts "true"/"false" or an integer (nonzero = true). Any other text makes
			// Int32.Parse throw out of the handler.
			try { bFindClue = System.Boolean.Parse( args[2] ); }
			catch { bFindClue = ( System.Int32.Parse( args[2] ) != 0 ); }
		}
		
		// Set state
		this.SetClueFound( clueName, bFindClue );
		
		// Print data
		return "set clue '" + clueName + "' to found state '" + bFindClue + "'";
	}

	public object DBC_SetClueResolved( params string[] args )
	{
		// Check args
		if( args[0] == "setclueresolved" && args.Length < 3 )
			return "syntax: setclueresolved <clue> <true or false>";
		else if( args.Length < 2 )
		{
			// args[0] is the command name as typed, so the syntax hint echoes whichever alias was
			// used.
			return "syntax: " + args[0] + " <clue>";
		}
		
		// Force the global flag
		PersistenceManager.SetGlobalFlag( "HasCheated", 1 );
		
		// Arg one is the clue name
		string clueName = args[1];
		
		// Arg two is whether or not we will set the clue as resolved
		bool bResolveClue = true;
		
		// Read in clue resolved bool
		if( args.Length == 3 ) 
		{
			// Accepts "true"/"false" or an integer (nonzero = true). Any other text makes
			// Int32.Parse throw out of the handler.
			try { bResolveClue = System.Boolean.Parse( args[2] ); }
			catch { bResolveClue = ( System.Int32.Parse( args[2] ) != 0 ); }
		}
		
		// Set state
		this.SetClueResolved( clueName, bResolveClue );
		
		// Print data
		return "set clue '" + clueName + "' to resolved state '" + bResolveClue + "'";
	}
	
	public object DBC_ClearClue( params string[] args )
	{
		if( args.Length < 2 )
		{
			return "syntax: " + args[0] + " <clue>";
		}
		
		string clueName = args[1];
		// Passing false skips the popup and sound; an unknown name logs a warning from each
		// setter.
		SetClueFound( clueName, false );
		SetClueResolved( clueName, false );
		
		return "lost and unresolved clue '" + clueName + "'";
	}
	
	/// <summary>
	/// Finds the four clues of one case and sets the supporting argument flags its warrant checks.
	/// </summary>
	public object DBC_GiveButtonClues( params string[] args )
	{
		// Force the global flag
		PersistenceManager.SetGlobalFlag( "HasCheated", 1 );
		
		// Find clues
		FindClue("hiringtheblindmice_suspect");
		FindClue("hiringtheblindmice_opportunity");
		FindClue("hiringtheblindmice_motive");
		FindClue("hiringtheblindmice_means");
	
		// Flip clue argument flags as well
		// Suspect Args
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Suspect_RecordsOfSuspect", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Suspect_Confession", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Suspect_TheTrueSuspect", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Suspect_HapsIdea", 1);
		
		// Opportunity Args
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Opportunity_ClinicServesEveryone", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Opportunity_BundtsOwnHiTable", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Opportunity_PaymentForServices", 1);
		
		// Motive Args
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Motive_WhiteCat", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Motive_Testing", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Motive_ButtonNeverFixed", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Motive_FrankyIsMommy", 1);
		
		// Means Args
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Means_AdrienTookGum", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Means_MemoFromButton", 1);
		PersistenceManager.SetGlobalFlag("HiringTheBlindMice_Means_CopyOfMemo", 1);
		
		// Print data
		return "you now have all clues related to the Button warrant";
	}
}
