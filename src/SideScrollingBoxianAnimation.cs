using UnityEngine;
using PathologicalGames;

public class SideScrollingBoxianAnimation : SideScrollingOutfitAnimation
{
	//Exposed fields for Boxians like the player and NPC teacher that wear outfits.
	public Transform bodyMountPoint; //body mounts its own outfit pieces here
	public Transform leftEyeMountPoint; //left eye uses a mirrored graphic and also mounts its own outfit piece
	public Transform rightEyeMountPoint; //right eye uses a mirrored graphic and also mounts its own outfit piece
	public Transform hatMountPoint; //hats share their mount point with animated parts of the head (like the mouth)
	public Transform decorationMountPoint; //decorations are cosmetic and are mounted to their own oscillating object for a possible wind style motion (like a curl of hair)

	protected override Transform SpawnAndMount(string nameToSpawn, SpawnPool pool, Transform mountParent)
	{
		Transform result = base.SpawnAndMount(nameToSpawn, pool, mountParent);
		
		//We use two eyeballs, but the right one should be mirrored.
		if (result != null && mountParent == rightEyeMountPoint)
			result.localScale = new Vector3(-1f, 1f, 1f);
		
		return result;
	}
}
