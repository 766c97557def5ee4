using UnityEngine;

public class HealthFlowerUIHandler : MonoBehaviour 
{
	private const string petalPrefabName = "Health Flower Petal UI";
	private const string petalPiecePrefabName = "Health Flower Petal Piece UI";
	private const float FlowerTweenTime = 0.4f;
	
	public UITweener scaleTween;
	public Transform petalMount;

	private HealthFlowerPetalUIHandler[] petalObjects;
	private bool[] petalVisibleStates;
	private HealthFlowerPetalUIHandler[] petalPieceObjects;

	public void OnSpawned()
	{
		// do nothing
	}

	public void OnDespawned()
	{
		// do nothing
	}

	void Update()
	{
		if (PersistenceManager.PlayerSoul == null)
		{
			return;
		}

		if (petalObjects == null || 
		    petalObjects.Length != PersistenceManager.PlayerSoul.MaxHealth)
		{
			SpawnPetals();
		}

		if (petalPieceObjects == null || 
		    petalPieceObjects.Length != PersistenceManager.PlayerSoul.NumHealthPieces)
		{
			SpawnPetalPieces();
		}
		
		for (int i = petalObjects.Length-1; i >= 0; --i)
		{
			if (i > PersistenceManager.PlayerSoul.CurHealth-1)
			{
				petalObjects[i].PetalEnabled = false;
			}
			else
			{
				petalObjects[i].PetalEnabled = true;
			}
		}
	}

	private void DespawnPetals()
	{
		if (petalObjects == null)
		{
			return;
		}

		for (int i = 0; i < petalObjects.Length; ++i)
		{
			petalObjects[i].HideUI(null, "HideFinished");
		}

		petalObjects = null;
	}

	private void DespawnPetalPieces()
	{
		if (petalPieceObjects == null)
		{
			return;
		}
		
		for (int i = 0; i < petalPieceObjects.Length; ++i)
		{
			petalPieceObjects[i].HideUI(null, "HideFinished");
		}
		
		petalPieceObjects = null;
	}

	private void SpawnPetals()
	{
		if (GUIManager.SpawnPoolUI == null) return;

		if (PersistenceManager.PlayerSoul == null) return;
		
		if (petalObjects != null)
		{
			DespawnPetals();
		}
		
		float rotInc = -360.0f/PersistenceManager.PlayerSoul.MaxHealth;
		Vector3 rot = Vector3.zero;
		petalObjects = new HealthFlowerPetalUIHandler[PersistenceManager.PlayerSoul.MaxHealth];
		
		for (int i = 0; i < petalObjects.Length; ++i)
		{
			Transform petal = GUIManager.SpawnPoolUI.Spawn(petalPrefabName);
			HealthFlowerPetalUIHandler potComp = petal.gameObject.GetComponent<HealthFlowerPetalUIHandler>();
			petalObjects[i] = potComp;

			petal.parent = petalMount;
			petal.localPosition = Vector3.zero;
			petal.localScale = Vector3.one;
			petal.localRotation = Quaternion.Euler(rot);
			rot.y += rotInc;
		}
	}

	private void SpawnPetalPieces()
	{
		if (GUIManager.SpawnPoolUI == null) return;
		
		if (PersistenceManager.PlayerSoul == null) return;
		
		if (petalPieceObjects != null)
		{
			DespawnPetalPieces();
		}
		
		float rotInc = -360.0f/PersistenceManager.PlayerSoul.MaxHealthPieces;
		Vector3 rot = Vector3.zero;
		petalPieceObjects = new HealthFlowerPetalUIHandler[PersistenceManager.PlayerSoul.NumHealthPieces];
		
		for (int i = 0; i < petalPieceObjects.Length; ++i)
		{
			Transform petal = GUIManager.SpawnPoolUI.Spawn(petalPiecePrefabName);
			HealthFlowerPetalUIHandler potComp = petal.gameObject.GetComponent<HealthFlowerPetalUIHandler>();
			petalPieceObjects[i] = potComp;
			
			petal.parent = petalMount;
			petal.localPosition = Vector3.zero;
			petal.localScale = Vector3.one;
			petal.localRotation = Quaternion.Euler(rot);
			rot.y += rotInc;
		}
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (scaleTween == null)
		{
			#if UNITY_EDITOR
			Debug.LogWarning("Set this HealthFlowerUI object up properly!");
			#endif
			return;
		}
		
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}
		
		// register a callback to hear when the animation has finished...
		scaleTween.duration = FlowerTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		
		// play forward
		scaleTween.PlayForward();
	}
	
	public void ShowFinished()
	{
		// do nothing
	}
	
	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (scaleTween == null)
		{
			#if UNITY_EDITOR
			Debug.LogWarning("Set this HealthFlowerUI object up properly!");
			#endif
			return;
		}
		
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "HideFinished";
		}
		
		// register a callback to hear when the animation has finished...
		scaleTween.duration = FlowerTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		
		// play reverse
		scaleTween.PlayReverse();
	}
	
	public void HideFinished()
	{
		// do nothing
	}
}
