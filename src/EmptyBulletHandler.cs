/*
 * A handler with no firing behaviour of its own whose UI prefab names are set per instance and
 * stay null unless assigned.
 */
using UnityEngine;

public class EmptyBulletHandler : BulletHandler
{
	public string ammoForUIPrefabName = null;
	public string ammoBoxForUIPrefabName = null;

	public override string AmmoForUIPrefabName {
		get { return ammoForUIPrefabName; }
	} 
	public override string AmmoBoxForUIPrefabName {
		get { return ammoBoxForUIPrefabName; }
	} 
}
