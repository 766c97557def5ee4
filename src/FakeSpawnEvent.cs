/*
 * Broadcasts OnSpawned at Start to this object and its children, running their spawn handlers
 * once.
 */
using UnityEngine;

public class FakeSpawnEvent : MonoBehaviour
{
	void Start()
	{
		gameObject.BroadcastMessage("OnSpawned");
	}
}
