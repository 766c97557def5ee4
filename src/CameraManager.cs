using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages multiple cameras for the game.
/// There are actually quite a few different things this class does, which seems like an anti-pattern.
/// </summary>
public class CameraManager : MonoBehaviour {
	/// <summary>
	/// Stores some data on each gameplay camera.
	/// It's guaranteed to be a valid camera while on this list
	/// </summary>
	private class GameplayCamera {
		/// <summary>
		/// The definition of the active camera zone, needs to be non-null
		/// </summary>
		public CameraRegion cameraRegion;

		/// <summary>
		/// The camera assigned to the gameplay camera zone, needs to be non-null
		/// </summary>
		public GameObject camera;
		
		/// <summary>
		/// Creates a new gameplay camera object
		/// </summary>
		/// <param name="newCameraRegion">The camera region definition for this camera</param>
		/// <param name="newCamera">The actual camera to use</param>
		public GameplayCamera(CameraRegion newCameraRegion, GameObject newCamera) {
			cameraRegion = newCameraRegion;
			camera = newCamera;
		}
	}
	
	/// <summary>
	/// Stores data on cinematic camera objects.
	/// This cannot exist without a valid camera
	/// </summary>
	private class CinematicCamera {
		/// <summary>
		/// The owner of the camera, requires non-null
		/// </summary>
		public GameObject owner;
		/// <summary>
		/// The camera data associated with the owner, requires non-null
		/// </summary>
		public GameObject camera;
		
		/// <summary>
		/// Creates a new cinematic camera object
		/// </summary>
		/// <param name="newOwner">The owner of the camera</param>
		/// <param name="newCamera">The actual camera to use</param>
		public CinematicCamera(GameObject newOwner, GameObject newCamera) {
			owner = newOwner;
			camera = newCamera;
		}
	}

	private const string CamerasPoolName = "Cameras";
	public const string MainCameraTag = "MainCamera";
	public const string SideScrollingCameraName = "Side Scrolling Camera";
	public const string TemporaryCinematicCameraName = "Temporary Cinematic Camera";
	public const string RevealCinematicCameraName = "Reveal Cinematic Camera";

	/// <summary>
	/// These are seconds of unscaled time, since Update counts down with plain Time.deltaTime.
	/// </summary>
	private const float InitialIgnoreBlendsWindow = 2.0f;
	private const float SingleCameraIgnoreBlendsWindow = 0.1f;

	private PathologicalGames.SpawnPool camerasPool = null;
	
	/// <summary>
	/// The first node of each list is the active camera; new entries go to the front, so the most
	/// recently added one wins.
	/// </summary>
	private LinkedList<GameplayCamera> gameplayCameras = new LinkedList<GameplayCamera>();
	private LinkedList<CinematicCamera> cinematicCameras = new LinkedList<CinematicCamera>();
	
	/// <summary>
	/// Keyed by camera name, so each name is spawned once and then reused by every caller.
	/// </summary>
	private Dictionary<string,GameObject> sharedCameras = new Dictionary<string,GameObject>();
	private Dictionary<string,CinematicCameraPositioner> cinematicCameraPositioners =
		new Dictionary<string,CinematicCameraPositioner>();
		
	private GameObject prevCamera = null;

	private float skipBlendTimeRemaining = 0.0f;
	
	// Whether the current active camera, whether gameplay or cinematic, is cinematic or not
	private bool currentCameraIsCinematic = false;
	
	/// <summary>
	/// Gets whether the current camera is cinematic or not
	/// </summary>
	public static bool CurrentCameraIsCinematic {
		get {
			if (singleton == null) {
				return false;
			}
			return singleton.currentCameraIsCinematic;
		}
	}
	
	private static CameraManager singleton = null;
	
	void Awake(){
		if ((singleton != null) && (singleton != this)) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(gameObject);
			return;
		}
		singleton = this;
		
		// A missing camera pool leaves camerasPool null, and SpawnCamera then returns null for
		// every name.
		PathologicalGames.PoolManager.Pools.TryGetValue(CamerasPoolName, out camerasPool);
		
		// We skip some window of time to hide the camera trajectory of the initial teleportation to the player
		SkipBlendsFor(InitialIgnoreBlendsWindow);
	}
	
	void Update() {
		// Based on elapsed time, decrement blend skipping
		float deltaTime = Time.deltaTime;
		if (skipBlendTimeRemaining > 0.0f) {
			skipBlendTimeRemaining -= deltaTime;
		}
	}

	/// <summary>
	/// Gets a temporary cinematic camera from the current character at the specified position and rotation.
	/// This can due dialog cameras, or cinemascene cameras, etc.
	/// </summary>
	/// <returns>The temporary cinematic camera, or null if the operation failed</returns>
	/// <param name="name">Camera name.</param>
	/// <param name="pos">Position.</param>
	/// <param name="rot">Rotation.</param>
	/// <param name="lifetime">Lifetime.</param>
	/// <param name="skipBlend">Skip blend if set to <c>true</c>.</param>
	/// <param name="zoneChunkName">Zone chunk name.</param>
	public static GameObject GetTemporaryCinematicCamera(string name, Vector3 pos,
			Quaternion rot, float lifetime, bool skipBlend = false, string zoneChunkName = null) {
		if (singleton == null) {
			return null;
		}
		// The first overload's caller supplies the zone chunk name; the location overload below
		// takes it from the positioner.
		GameObject cam = SpawnCamera(name, pos, rot);
		if (cam != null) {
			TimedCinematicCamera cinematicCamera = cam.GetComponent<TimedCinematicCamera>();
			if (cinematicCamera != null) {
				cinematicCamera.timeToDespawn = lifetime;
				cinematicCamera.zoneChunkName = zoneChunkName;
				cinematicCamera.skipBlends = skipBlend;
			}
		}
		
		return cam;
	}
	
	/// <summary>
	/// Gets a temporary cinematic camera with the specified name at a known location.
	/// </summary>
	/// <returns>The temporary cinematic camera, or null if the operation failed.</returns>
	/// <param name="name">Camera name.</param>
	/// <param name="locationName">Location name.</param>
	/// <param name="lifetime">Lifetime.</param>
	/// <param name="skipBlend">Skip blend if set to <c>true</c>.</param>
	public static GameObject GetTemporaryCinematicCamera(string name, string locationName,
			float lifetime, bool skipBlend = false) {
		if (singleton == null) {
			return null;
		}
		CinematicCameraPositioner posRot = null;
		// The location is the positioner's GameObject name, as registered in
		// AddCinematicCameraPositioner.
		singleton.cinematicCameraPositioners.TryGetValue(locationName, out posRot);
		if (posRot == null) {
			return null;
		}
		
		GameObject cam = SpawnCamera(name, posRot.gameObject.transform.position,
			posRot.gameObject.transform.rotation);
		if (cam != null) {
			TimedCinematicCamera cinematicCamera = cam.GetComponent<TimedCinematicCamera>();
			if (cinematicCamera != null) {
				cinematicCamera.timeToDespawn = lifetime;
				cinematicCamera.zoneChunkName = posRot.ZoneChunkName;
				cinematicCamera.skipBlends = skipBlend;
			}
		}
		
		return cam;
	}

	/// <summary>
	/// Gets a reference to a camera that can be shared by multiple objects.
	/// This can be used to create really efficient images of a camera through a
	/// static sequence.
	/// </summary>
	/// <returns>The shared camera, or null if it could not be found/created.</returns>
	/// <param name="cameraName">Camera name.</param>
	public static GameObject GetSharedCamera(string cameraName) {
		if (singleton == null) {
			return null;
		}
		GameObject cameraObj = null;
		singleton.sharedCameras.TryGetValue(cameraName, out cameraObj);
		// A shared camera that was destroyed compares equal to null, so this branch respawns it
		// and replaces the stale entry.
		if (cameraObj == null) {
			cameraObj = SpawnCamera(cameraName, Vector3.zero, Quaternion.identity);
			if (cameraObj != null) {
				cameraObj.name = cameraName;
				singleton.sharedCameras[cameraName] = cameraObj;
			}
		}
		
		return cameraObj;
	}

	/// <summary>
	/// Spawns the specified camera
	/// </summary>
	/// <returns>The camera.</returns>
	/// <param name="cameraName">Camera name.</param>
	/// <param name="pos">Position.</param>
	/// <param name="rot">Rotation.</param>
	public static GameObject SpawnCamera(string cameraName, Vector3 pos, Quaternion rot) {
		GameObject cameraObj = null;
		if (singleton.camerasPool != null && singleton.camerasPool.prefabs.ContainsKey(cameraName)) {
			Transform trans = singleton.camerasPool.Spawn(cameraName, pos, rot);
			if (trans != null) {
				cameraObj = trans.gameObject;
			}
		}
		return cameraObj;
	}

	/// <summary>
	/// Adds a gameplay camera to the list of gameplay cameras and makes it show as the current camera.
	/// </summary>
	/// <param name="newCameraRegion">New camera region.</param>
	/// <param name="newCamera">New camera.</param>
	public static void AddGameplayCamera(CameraRegion newCameraRegion, GameObject newCamera) {
		if (singleton == null) {
			return;
		}
		// Removing and then re-adding moves a duplicate region-and-camera pair to the front
		// instead of listing it twice; the break is required because changing the list ends the
		// foreach.
		foreach (GameplayCamera cameraObj in singleton.gameplayCameras) {
			if (cameraObj.cameraRegion == newCameraRegion && cameraObj.camera == newCamera) {
				singleton.gameplayCameras.Remove(cameraObj);
				break;
			}
		}
		GameplayCamera newCameraObj = new GameplayCamera(newCameraRegion, newCamera);
		singleton.gameplayCameras.AddFirst(newCameraObj);
		singleton.UpdateMainCamera();
	}

	/// <summary>
	/// Removes a camera from the list of gameplay cameras
	/// </summary>
	/// <param name="cameraRegion">Camera region.</param>
	/// <param name="cameraToRemove">Camera to remove.</param>
	public static void RemoveGameplayCamera(CameraRegion cameraRegion, GameObject cameraToRemove) {
		if (singleton == null) {
			return;
		}
		// Removes only the first matching pair; an unmatched pair just triggers a re-evaluation.
		foreach (GameplayCamera cameraObj in singleton.gameplayCameras) {
			if (cameraObj.cameraRegion == cameraRegion && cameraObj.camera == cameraToRemove) {
				singleton.gameplayCameras.Remove(cameraObj);
				break;
			}
		}
		singleton.UpdateMainCamera();
	}

	/// <summary>
	/// Adds a cinematic camera to the list of cinematic cameras
	/// </summary>
	/// <param name="newOwner">New owner.</param>
	/// <param name="newCamera">New camera.</param>
	public static void AddCinematicCamera(GameObject newOwner, GameObject newCamera) {
		if (singleton == null) {
			return;
		}
		foreach (CinematicCamera cameraObj in singleton.cinematicCameras) {
			if (cameraObj.owner == newOwner && cameraObj.camera == newCamera) {
				singleton.cinematicCameras.Remove(cameraObj);
				break;
			}
		}
		CinematicCamera newCameraObj = new CinematicCamera(newOwner, newCamera);
		singleton.cinematicCameras.AddFirst(newCameraObj);
		singleton.UpdateMainCamera();
	}

	/// <summary>
	/// Removes a cinematic camera from the list of cinematic cameras
	/// </summary>
	/// <param name="cameraOwner">Camera owner.</param>
	/// <param name="cameraToRemove">Camera to remove.</param>
	public static void RemoveCinematicCamera(GameObject cameraOwner, GameObject cameraToRemove) {
		if (singleton == null) {
			return;
		}
		foreach (CinematicCamera cameraObj in singleton.cinematicCameras) {
			if (cameraObj.owner == cameraOwner && cameraObj.camera == cameraToRemove) {
				singleton.cinematicCameras.Remove(cameraObj);
				break;
			}
		}
		singleton.UpdateMainCamera();
	}

	/// <summary>
	/// Clears the cinematic camera list
	/// </summary>
	public static void ClearCinematicCameras() {
		if (singleton == null) {
			return;
		}
		singleton.cinematicCameras.Clear();
		singleton.UpdateMainCamera();
	}

	/// <summary>
	/// Gets the current camera, cinematic or gameplay
	/// </summary>
	/// <returns>The current camera, or null if no camera found.</returns>
	public static GameObject GetCurrentCamera() {
		if (singleton == null) {
			return null;
		}
		// Any cinematic camera takes priority over every gameplay camera.
		if (singleton.cinematicCameras.Count > 0) {
			return singleton.cinematicCameras.First.Value.camera;
		}
		if (singleton.gameplayCameras.Count > 0) {
			return singleton.gameplayCameras.First.Value.camera;
		}
		
		return null;
	}
	
	/// <summary>
	/// Determines whether the current camera (the first cinematic, or first gameplay cam) is cinematic or not
	/// </summary>
	/// <returns><c>true</c> if this instance is current camera cinematic; otherwise, <c>false</c>.</returns>
	private bool IsCurrentCameraCinematic () {
		if (cinematicCameras.Count > 0) {
			return true;
		}
		if (gameplayCameras.Count > 0) {
			return false;
		}
		
		return false;
	}

	/// <summary>
	/// Gets a reference to the previous camera
	/// </summary>
	/// <returns>The previous camera, or null if none was found.</returns>
	public static GameObject GetPrevCamera() {
		if (singleton == null) {
			return null;
		}
		return singleton.prevCamera;
	}

	/// <summary>
	/// Gets the current camera region
	/// </summary>
	/// <returns>The current camera region, or null if none was found.</returns>
	public static CameraRegion GetCurrentCameraRegion() {
		if (singleton == null) {
			return null;
		}
		if (singleton.gameplayCameras.Count > 0) {
			return singleton.gameplayCameras.First.Value.cameraRegion;
		}
		
		return null;
	}

	/// <summary>
	/// Updates the main camera to the current camera.
	/// </summary>
	private void UpdateMainCamera() {
		// With no cameras in either list, this method leaves the old main camera active and
		// reports a non-cinematic state.
		currentCameraIsCinematic = false;
		
		GameObject newMainCamera = GetCurrentCamera();
		if (newMainCamera == null) {
			return;
		}
		if (IsCurrentCameraCinematic()) {
			currentCameraIsCinematic = true;
		}
		
		// The tagged camera is taken as the current one, so a camera tagged MainCamera elsewhere
		// takes part in the swap.
		var oldMainCamera = GameObject.FindGameObjectWithTag(MainCameraTag);
		if (oldMainCamera == newMainCamera) {
			return;
		}
		
		// prevCamera is only updated on a real switch, so blends can start from the camera that
		// was last shown.
		prevCamera = oldMainCamera;

		if (oldMainCamera != null) {
			// SendMessage runs before the object is deactivated, because an inactive object
			// receives no messages.
			oldMainCamera.SendMessage("DeactivatingCamera");

			oldMainCamera.tag = "Untagged";
			// this is what we really need to turn off, to conserve calls
			oldMainCamera.SetActive(false);
		}

		// The tag is set before activation, so the new camera is already tagged when its
		// ActivatingCamera handler runs.
		newMainCamera.tag = MainCameraTag;
		// turn this back on
		newMainCamera.SetActive(true);
		newMainCamera.SendMessage("ActivatingCamera");

		GUIManager.MainWorldCamera = newMainCamera.GetComponent<Camera>();
		// Applied on every switch so that pooled cameras pick up the current render path setting.
		GUIManager.MainWorldCamera.renderingPath = PerformanceManager.RenderPath;
	}
	
	/// <summary>
	/// Skips the sliding between cameras for the next camera set.
	/// This should be used to rub over the sliding from a step cam to a real cam,
	/// where since they are based on opposite normals, its very sudden.
	/// </summary>
	public static void SkipNextBlend() {
		if (singleton == null) {
			return;
		}
		
		singleton.SkipBlendsFor(SingleCameraIgnoreBlendsWindow);
	}
	
	/// <summary>
	/// Makes the cinematic and gameplay cameras skip their sliding blends for a duration,
	/// with a value preference - so if there's already a longer skip time, it'll respect
	/// that skip time and not make it shorter.
	/// </summary>
	/// <param name="time">Time.</param>
	private void SkipBlendsFor(float time) {
		// Only ever extends the window; for example 0.1 s requested during the initial 2 s window
		// leaves it at the 2 s value.
		if (time > skipBlendTimeRemaining) {
			skipBlendTimeRemaining = time;
		}
	}
	
	/// <summary>
	/// Gets whether blends are skipped or not
	/// </summary>
	/// <returns><c>true</c> if this instance is cinematic blends skipped; otherwise, <c>false</c>.</returns>
	public static bool AreBlendsSkipped() {
		if (singleton == null) {
			return false;
		}
		
		if (singleton.skipBlendTimeRemaining > 0.0f) {
			return true;
		}
		
		return false;
	}
	
	#region Cinematic Camera Snippets
	
	/// <summary>
	/// Adds a cinematic camera positioner to the camera manager
	/// </summary>
	/// <param name="positioner">Positioner.</param>
	public static bool AddCinematicCameraPositioner(CinematicCameraPositioner positioner) {
		if (singleton == null) {
			return false;
		}
		// Positioners are keyed by GameObject name, so a second positioner with the same name is
		// rejected and false is returned.
		if (singleton.cinematicCameraPositioners.ContainsKey(positioner.gameObject.name)) {
			return false;
		}
		
		singleton.cinematicCameraPositioners.Add(positioner.gameObject.name, positioner);
		
		return true;
	}

	/// <summary>
	/// Removes a cinematic camera positioner from the camera manager.
	/// </summary>
	/// <param name="positioner">Positioner.</param>
	public static void RemoveCinematicCameraPositioner(CinematicCameraPositioner positioner) {
		if (singleton == null) {
			return;
		}
		
		// Removes by name, so it can remove a different positioner that shares this one's name.
		singleton.cinematicCameraPositioners.Remove(positioner.gameObject.name);
	}
	#endregion
}
