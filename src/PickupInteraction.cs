using UnityEngine;

/// <summary>
/// Base for one-time pickups: DoInteraction plays an optional sound, particle effect and dialog,
/// then sets hasBeenPickedUp, and Update deactivates the object once it sees the flag. Subclasses
/// also set the flag in Start or Update when saved progress shows the item was already taken.
/// </summary>
public class PickupInteraction : BaseInteraction {
	protected bool hasBeenPickedUp = false;
	
	public AudioClip celebrationSound = null;
	public string celebrationEffectPool;
	public string celebrationEffectName;
	public DialoguerDialogues celebrationDialogID = DialoguerDialogues.Undefined;
	
	public override void Update () {
		base.Update();
		
		// Checking activeSelf avoids calling SetActive again on an object already being turned
		// off.
		if (hasBeenPickedUp && gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}

	public override string GetInteractionName () {
		string ret = "Take";
		
		return ret;
	}
	
	protected override void DoInteraction (GameObject activatorObj) {
		base.DoInteraction(activatorObj);
		
		if (celebrationSound != null) {
			AudioSourceEx.PlayClipAtPoint(celebrationSound,
				gameObject.transform.position,
				1, 1, 10, 500, false);
		}
		
		// Both a pool name and a prefab name are needed; an unknown pool or a missing prefab skips
		// the effect.
		if (string.IsNullOrEmpty(celebrationEffectPool) == false &&
			string.IsNullOrEmpty(celebrationEffectName) == false)
		{
			PathologicalGames.SpawnPool pool = null;
			PathologicalGames.PoolManager.Pools.TryGetValue(celebrationEffectPool, out pool);
			if (pool != null) {
				Transform prefabTransf = pool.prefabs[celebrationEffectName];
				if (prefabTransf != null) {
					// The effect spawns from the prefab's ParticleSystem component at this
					// object's position and rotation.
					ParticleSystem prefab = prefabTransf.gameObject.GetComponent<ParticleSystem>();
					
					pool.Spawn(prefab, gameObject.transform.position, gameObject.transform.rotation);
				}
			}
		}
		
		// A dialog starts only when an ID other than Undefined is set; the activator joins it only
		// when not null.
		if (celebrationDialogID != DialoguerDialogues.Undefined) {
			// Add the player as a questioner, but allow the dialog to optionally add other questioners.
			if (activatorObj != null) {
				DialogManager.AddQuestioner(activatorObj, Vector3.zero);
			}
			
			DialogManager.StartDialog(celebrationDialogID);
		}
			
		hasBeenPickedUp = true;
	}
}
