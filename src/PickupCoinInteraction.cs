/*
 * Coin pickup that shows the mesh for its tier, adds currency and bumps a per-tier found counter
 * when taken, and stores a per-object "coin" state so a taken coin stays hidden on later loads.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Pickup Coin")]
public class PickupCoinInteraction : PickupInteraction {
	public enum CoinTypes { Tin, Silver, Gold, }
	public CoinTypes coinType = CoinTypes.Tin;
	
	public GameObject tinMesh;
	public GameObject silverMesh;
	public GameObject goldMesh;
	
	public override void Start () {
		base.Start();
		
		// All three meshes must be assigned, and exactly one is activated; any tier that isn't Tin
		// or Silver gets the gold mesh.
		if (coinType == CoinTypes.Tin) {
			tinMesh.SetActive(true);
			silverMesh.SetActive(false);
			goldMesh.SetActive(false);
		}
		else if (coinType == CoinTypes.Silver) {
			tinMesh.SetActive(false);
			silverMesh.SetActive(true);
			goldMesh.SetActive(false);
		}
		else {
			tinMesh.SetActive(false);
			silverMesh.SetActive(false);
			goldMesh.SetActive(true);
		}
		
		// If the voot has already been picked up, don't reactivate it.
		int curObjState = 0;
		PersistenceManager.TryGetObjectState(gameObject, out curObjState, "coin");
		// Any nonzero saved state marks the coin taken, so the base Update deactivates it.
		if (curObjState != 0) {
			hasBeenPickedUp = true;
		}
	}

	public override string GetInteractionName () {
		// The enum name goes into the prompt, e.g. "Take Silver Voot".
		string ret = base.GetInteractionName() + " " + coinType.ToString() + " Voot";
		
		return ret;
	}
	
	protected override void DoInteraction (GameObject activatorObj) {
		base.DoInteraction(activatorObj);
		
		if (coinType == CoinTypes.Tin) {
			// Tin adds 32, Silver 128 and Gold 512 to NumOwnedBits.
			ConstantsManager.NumOwnedBits += 32;
			
			// The counter is read, incremented and written back, so each pickup adds exactly one
			// to its tier's flag.
			int numObtained = PersistenceManager.GetGlobalFlag("NumTinVootFound");
			numObtained ++;
			PersistenceManager.SetGlobalFlag("NumTinVootFound", numObtained);
		}
		else if (coinType == CoinTypes.Silver) {
			ConstantsManager.NumOwnedBits += 128;
			
			int numObtained = PersistenceManager.GetGlobalFlag("NumSilverVootFound");
			numObtained ++;
			PersistenceManager.SetGlobalFlag("NumSilverVootFound", numObtained);
		}
		else {
			ConstantsManager.NumOwnedBits += 512;
			
			int numObtained = PersistenceManager.GetGlobalFlag("NumGoldVootFound");
			numObtained ++;
			PersistenceManager.SetGlobalFlag("NumGoldVootFound", numObtained);
		}
		
		// Written after the rewards so Start on a later load reads a nonzero value and hides the
		// coin.
		PersistenceManager.SetObjectState(gameObject, 1, "coin");
	}
}
