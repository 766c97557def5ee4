using UnityEngine;
using PathologicalGames;

/// <summary>
/// A player animation with tools and hats introduced.
/// Still needs a tail, likely, and the hat positions could be transitioned to more robust because of their awkward artwork.
/// </summary>
public class SideScrollingOutfitAnimation : SideScrollingWalkAnimation
{
	//Tool-related fields
	public string toolSpawnPoolName;
	/// <summary>
	/// Looked up by Start from toolSpawnPoolName, so a tool named later with WearTool spawns too.
	/// </summary>
	protected SpawnPool toolSpawnPool;
	public Transform toolMountPoint;
	protected string toolName;
	protected Transform mountedTool;
	
	//Outfit-related fields
	public string outfitGenderedSpawnPoolName;
	protected SpawnPool outfitGenderedSpawnPool;
	public string outfitNongenderedSpawnPoolName;
	protected SpawnPool outfitNongenderedSpawnPool;
	//The names of pieces to spawn at those mount points.
	//Gender selects the male/female pieces, but "Other" chooses the nongendered pieces.
	//No name means no piece.
	protected Transform[] outfitPieceMountPoints;
	protected string[] outfitPieceNames;
	protected Soul.GenderType[] outfitPieceGenders;
	
	//The mounted outfit pieces so we can have outfit pieces for sale in the shop and trade guards and the like
	protected Transform[] mountedOutfitPieces;

	//Returns the currently mounted tool at any given time for setting up/disabling
	// the tool handler directly from the player (so we don't have to transform her animation)
	public Transform MountedTool { get { return mountedTool; } }
	
	//You should override the Start, and then call the base after setting the arrays of mount points,
	// names and genders.
	public override void Start()
	{
		// Subclasses must fill the outfit arrays before this runs; UpdateOutfit reads
		// outfitPieceNames without a null check.
		base.Start();
		
		//Then update the outfit nad tool stuff.
		if (!string.IsNullOrEmpty(toolSpawnPoolName))
			PoolManager.Pools.TryGetValue(toolSpawnPoolName, out toolSpawnPool);
		
		if (!string.IsNullOrEmpty(outfitGenderedSpawnPoolName))
			PoolManager.Pools.TryGetValue(outfitGenderedSpawnPoolName, out outfitGenderedSpawnPool);
		
		if (!string.IsNullOrEmpty(outfitNongenderedSpawnPoolName))
			PoolManager.Pools.TryGetValue(outfitNongenderedSpawnPoolName, out outfitNongenderedSpawnPool);
		
		UpdateOutfit();
		UpdateTool();
	}
	
	/// <summary>
	/// Wears the tool with the name newToolName (e.g. "Ruckus" or "Wobbly MK23"), should match the ToolName on that tool.
	/// If you pass the currently equipped tool's name, nothing occurs.
	/// If you pass an empty string or null, no tool is equipped.
	/// </summary>
	public void WearTool(string newToolName)
	{
		if (toolName == newToolName)
			return;
		
		DespawnTool();
		
		toolName = newToolName;
			
		UpdateTool();
	}

	protected virtual Transform SpawnAndMount(string nameToSpawn, SpawnPool pool, Transform mountParent)
	{
		if (pool == null)
			return null;
		
		// An unknown prefab name gives only a warning and leaves that slot empty.
		if (!pool.prefabs.ContainsKey(nameToSpawn))
		{
			DebugConsole.LogWarning("Object '" + gameObject.name + "' just tried to mount outfit piece '" + nameToSpawn + "' from pool '" + pool.gameObject.name + "' but was unable to do so. Results will be inconsistent.");
			return null;
		}

		Transform thingToMount = pool.prefabs[nameToSpawn];
		if (thingToMount != null)
		{
			Transform result = pool.Spawn(thingToMount, mountParent);
			if (result != null)
			{
				// Pooled instances may come back with earlier transforms, so position, scale and
				// rotation are reset on every spawn.
				result.localPosition = Vector3.zero;
				result.localScale = Vector3.one;
				result.localRotation = Quaternion.identity;
			}
			return result;
		}
		
		return null;
	}
	
	protected void UpdateTool()
	{
		DespawnTool();
		
		BaseTool spawnedTool = null;
		if (toolSpawnPool != null && !string.IsNullOrEmpty(toolName))
		{
			mountedTool = SpawnAndMount(toolName, toolSpawnPool, toolMountPoint);
			if (mountedTool != null)
				spawnedTool = mountedTool.gameObject.GetComponent<BaseTool>();
		}			
		
		// Sent even when nothing spawned, with a null tool, so listeners can clear their old tool.
		gameObject.BroadcastMessage("ToolWasEquipped", spawnedTool, SendMessageOptions.DontRequireReceiver);
	}
	
	protected void DespawnTool()
	{
		if (mountedTool == null)
			return;
		
		if (toolSpawnPool == null)
			return;
		
		toolSpawnPool.Despawn(mountedTool);
		mountedTool = null;
	}
	
	protected void UpdateOutfit()
	{
		//Destroy the old outfit
		DespawnOutfit();
		
		//Now spawn all the new and visible outfit pieces.
		//The important thing is that they get saved into an array on the side so we can possibly switch them out later.
		mountedOutfitPieces = new Transform[outfitPieceNames.Length];
		for (int outfitPieceIndex = 0; outfitPieceIndex < outfitPieceNames.Length; ++outfitPieceIndex)
		{
			//Skip empty names.
			if (string.IsNullOrEmpty(outfitPieceNames[outfitPieceIndex]))
				continue;
			
			//Skip if we have MORE pieces to wear than mounts - it could get dangerous past this point.
			if (outfitPieceIndex >= outfitPieceMountPoints.Length)
				break;
			
			//Init the gender variable.
			Soul.GenderType outfitPieceGender = Soul.GenderType.Other;
			
			//See if we need to grab the gender out of the gender array.
			if (outfitPieceIndex < outfitPieceGenders.Length)
				outfitPieceGender = outfitPieceGenders[outfitPieceIndex];
			
			//Decide between the gendered and the nongendered pool.
			if (outfitPieceGender != Soul.GenderType.Other)
			{
				if (outfitGenderedSpawnPool == null)
					continue;
				
				//Choose the infix of male or female depending on the Soul's current Gender.
				string outfitPieceName = outfitPieceNames[outfitPieceIndex];
				// Gendered names get a suffix: "coat_open" becomes "coat_open_female" or
				// "coat_open_male".
				if (outfitPieceGender == Soul.GenderType.Female)
					outfitPieceName += "_female";
				else
					outfitPieceName += "_male";
				
				mountedOutfitPieces[outfitPieceIndex] = SpawnAndMount(outfitPieceName, outfitGenderedSpawnPool, outfitPieceMountPoints[outfitPieceIndex]);
			}
			else
			{
				if (outfitNongenderedSpawnPool == null)
					continue;
				
				mountedOutfitPieces[outfitPieceIndex] = SpawnAndMount(outfitPieceNames[outfitPieceIndex],outfitNongenderedSpawnPool, outfitPieceMountPoints[outfitPieceIndex]);
			}
		}
		
		//Now, record all the mounted pieces as the mesh objects.
		if (mountedOutfitPieces != null)
		{
			// The mesh list keeps the piece slots one for one, with null for slots that spawned
			// nothing.
			individualMeshObjects = new GameObject[mountedOutfitPieces.Length];
			for (int outfitPieceIndex = 0; outfitPieceIndex < mountedOutfitPieces.Length; ++outfitPieceIndex)
			{
				individualMeshObjects[outfitPieceIndex] = null;
				
				if (mountedOutfitPieces[outfitPieceIndex] != null)
					individualMeshObjects[outfitPieceIndex] = mountedOutfitPieces[outfitPieceIndex].gameObject;
			}
		}
	}
	
	protected void DespawnOutfit()
	{
		//No old outfit - skip.
		if (mountedOutfitPieces == null)
			return;
		
		for (int outfitPieceIndex = 0; outfitPieceIndex < mountedOutfitPieces.Length; ++outfitPieceIndex)
		{
			if (mountedOutfitPieces[outfitPieceIndex] == null)
				continue;
			
			//Init the gender variable.
			Soul.GenderType outfitPieceGender = Soul.GenderType.Other;
			
			//See if we need to grab the gender out of the gender array.
			if (outfitPieceIndex < outfitPieceGenders.Length)
				outfitPieceGender = outfitPieceGenders[outfitPieceIndex];
			
			// Each piece goes back to the pool picked by its current gender entry, so changing
			// genders before despawning would send it to the wrong pool.
			if (outfitPieceGender != Soul.GenderType.Other)
			{
				if (outfitGenderedSpawnPool == null)
					continue;
				
				outfitGenderedSpawnPool.Despawn(mountedOutfitPieces[outfitPieceIndex]);
			}
			else
			{
				if (outfitNongenderedSpawnPool == null)
					continue;
				
				outfitNongenderedSpawnPool.Despawn(mountedOutfitPieces[outfitPieceIndex]);
			}
			
			mountedOutfitPieces[outfitPieceIndex] = null;
		}
		
		individualMeshObjects = null;
	}
	
	//For source porting outfit pieces to other boxian artists.
	public int NumMountedOutfitPieces { get { if (mountedOutfitPieces == null) return 0; return mountedOutfitPieces.Length; } }
	public Transform GetMountedOutfitPieceAtIndex(int index) 
	{ 
		// A negative index is not checked.
		if (mountedOutfitPieces == null || index >= mountedOutfitPieces.Length)
			return null;
			
		return mountedOutfitPieces[index]; 
	}
}
