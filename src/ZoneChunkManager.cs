/*
 * Groups objects tagged RenderableOnly into named chunks and keeps only one chunk's objects
 * active. Activators call ActivateChunk and DeactivateChunk, which maintain a most-recent-first
 * list of activator and chunk pairs; the pair at the front names the chunk to show. The request is
 * stored in targetActiveChunk and applied by Update on the next frame. Update then hides the
 * objects of every other chunk and shows those of the current one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneChunkManager : MonoBehaviour {
	/// <summary>
	/// Maps each chunk name to its tagged objects, each stored with its own name. An object can sit
	/// in several chunks unless it was added with AddExclusivelyToChunk.
	/// </summary>
	protected Dictionary<string, Dictionary<GameObject, string>> zoneChunks = new Dictionary<string, Dictionary<GameObject, string>>();
	private class ActivatedChunk {
		public GameObject activator;
		public string chunk;
		public ActivatedChunk(GameObject newActivator, string newChunk) {
			activator = newActivator;
			chunk = newChunk;
		}
	}
	/// <summary>
	/// The front entry is the latest activation. Each activator and chunk pair appears at most
	/// once, because ActivateChunk removes the pair before adding it again.
	/// </summary>
	private LinkedList<ActivatedChunk> activatedChunks = new LinkedList<ActivatedChunk>();
	
	private const string RenderableChunkTag = "RenderableOnly";
	
	private string targetActiveChunk = null;
	private string curActiveChunk = null;
	
	private static ZoneChunkManager singleton = null;
	void Awake()
	{
		if (singleton != null && singleton != this) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(gameObject);
			return;
		}
		
		singleton = this;
	}
	
	void Update() {
		// Null or empty means no pending switch. The request is consumed here, so visibility is
		// rebuilt once per request.
		if (string.IsNullOrEmpty(targetActiveChunk) == false) {
			curActiveChunk = targetActiveChunk;
			targetActiveChunk = null;
			UpdateVisibility();
		}
	}
	
	
	public static bool AddExclusivelyToChunk(string chunkName, GameObject renderableObj) {
		if (singleton == null || string.IsNullOrEmpty(chunkName) || renderableObj == null) { return false; }
		
		// Loop through all chunks and strip references.
		foreach (var chunk in singleton.zoneChunks) {
			RemoveTaggedObjectsFromChunk(chunk.Value, renderableObj);
		}
		
		return AddToChunk(chunkName, renderableObj);
	}
	
	public static bool AddToChunk(string chunkName, GameObject renderableObj) {
		if (singleton == null || string.IsNullOrEmpty(chunkName) || renderableObj == null) { return false; }
		
		Dictionary<GameObject, string> dict = null;
		singleton.zoneChunks.TryGetValue(chunkName, out dict);
		if (dict == null) {
			// Create a new chunk with the specified name
			dict = new Dictionary<GameObject, string>();
			singleton.zoneChunks.Add(chunkName, dict);
		}
		
		// If current active chunk, then these are visible normally.
		bool chunkInitiallyVisible = false;
		if (chunkName == singleton.curActiveChunk) { chunkInitiallyVisible = true; }

		try {
			// Search through child objects and look for renderable objects.
			AddTaggedObjectsToChunk(dict, renderableObj, chunkInitiallyVisible, chunkName);
		}
		catch (System.Exception) {
			DebugConsole.LogWarning("Warning: Attempt to add object '" + renderableObj.name + "' to chunk '" + chunkName + "' failed. That object has already been added to the chunk. Call failed.");
			return false;
		}
		return true;
	}
	
	private static void AddTaggedObjectsToChunk(Dictionary<GameObject,string> chunkObjects, GameObject objToCheck, bool shouldBeActive, string chunkName) {
		// The search stops at the first tagged object on each branch, so tagged objects nested
		// under a tagged object are never added.
		if (objToCheck.tag.Equals(RenderableChunkTag)) {
			chunkObjects.Add(objToCheck, objToCheck.name);
			objToCheck.BroadcastMessage("AddedToZoneChunk", chunkName, SendMessageOptions.DontRequireReceiver);
			objToCheck.SetActive(shouldBeActive);
		}
		else {
			foreach (Transform child in objToCheck.transform) {
				AddTaggedObjectsToChunk(chunkObjects, child.gameObject, shouldBeActive, chunkName);
			}
		}
	}
	
	/// <summary>
	/// Walks the hierarchy the same way as AddTaggedObjectsToChunk, so it removes the same set of
	/// objects that method adds.
	/// </summary>
	public static void RemoveTaggedObjectsFromChunk(Dictionary<GameObject,string> chunkObjects, GameObject objToCheck) {
		if (objToCheck.tag.Equals(RenderableChunkTag)) {
			if (chunkObjects.ContainsKey(objToCheck)) {
				chunkObjects.Remove(objToCheck);
			}
		}
		else {
			foreach (Transform child in objToCheck.transform) {
				RemoveTaggedObjectsFromChunk(chunkObjects, child.gameObject);
			}
		}
	}
	

	
	public static bool ActivateChunk(GameObject activator, string chunk, bool skipBlend) {
		if (singleton == null) { return false; }
		if (PersistenceManager.GetDebugState(PersistenceManager.DebugState.VisRegions)) {
			print("Activating: " + chunk);
		}
		

		foreach (var ac in singleton.activatedChunks) {
			if (ac.activator == activator && ac.chunk == chunk) {
				singleton.activatedChunks.Remove(ac);
				break;
			}
		}
		singleton.activatedChunks.AddFirst(new ActivatedChunk(activator, chunk));
		
		singleton.targetActiveChunk = singleton.activatedChunks.First.Value.chunk;
		// The camera blend is skipped only when the visible chunk would actually change.
		if (skipBlend && singleton.curActiveChunk != chunk) {
			if (CameraManager.GetCurrentCamera() != null) {
				CameraManager.SkipNextBlend();
			}
		}
		return true; // Activated
	}
	
	/// <summary>
	/// Re-activating the front pair keeps it first and requests that chunk again. When the list
	/// becomes empty, nothing is requested, so the last chunk shown stays visible.
	/// </summary>
	public static bool DeactivateChunk(GameObject activator, string chunk, bool skipBlend) {
		if (singleton == null) { return false; }
		
		// Does this trigger have an active chunk list item?
		foreach (var ac in singleton.activatedChunks) {
			if (ac.activator == activator && ac.chunk == chunk) {
				// Remove it from the active chunks
				singleton.activatedChunks.Remove(ac);
				break;
			}
		}
		
		// If we're still in any chunk activator
		if (singleton.activatedChunks.Count > 0) {
			// Retrigger the last one activated
			ActivateChunk(singleton.activatedChunks.First.Value.activator, singleton.activatedChunks.First.Value.chunk, skipBlend);
		}
		
		return true;
	}
	
	/// <summary>
	/// Reads the front of the list, which can name a chunk that Update has not shown yet.
	/// </summary>
	public static string GetActiveChunk() {
		if (singleton == null) { return null; }
		if (singleton.activatedChunks.Count > 0) {
			return singleton.activatedChunks.First.Value.chunk;
		}
		return null;
	}
	
	
	/// <summary>
	/// Hiding runs before showing, so an object in both an inactive chunk and the active chunk ends
	/// up active. The null checks skip objects that Unity has destroyed. If no chunk has the active
	/// name, every registered object is hidden.
	/// </summary>
	void UpdateVisibility() {
		if (singleton == null) { return; }
		if (string.IsNullOrEmpty(curActiveChunk)) { return; }
		
		// Loop through all chunks.
		foreach (var chunk in singleton.zoneChunks) {
			if (chunk.Key != curActiveChunk) {
				foreach (var obj in chunk.Value) {
					if (obj.Key != null) {
						obj.Key.SetActive(false);
					}
				}
			}
		}
		
		Dictionary<GameObject,string> curChunkObjects;
		singleton.zoneChunks.TryGetValue(curActiveChunk, out curChunkObjects);
		if (curChunkObjects != null) {
			foreach (var obj in curChunkObjects) {
				if (obj.Key != null) {
					if (obj.Key != null) {
						obj.Key.SetActive(true);
					}
				}
			}
		}
	}
}
