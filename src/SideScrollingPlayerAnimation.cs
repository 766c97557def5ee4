using UnityEngine;
using PathologicalGames;

/// <summary>
/// A player animation with tools and hats introduced.
/// Still needs a tail, likely, and the hat positions could be transitioned to more robust because of their awkward artwork.
/// </summary>
public class SideScrollingPlayerAnimation : SideScrollingBoxianAnimation
{
	public override void Awake()
	{
		base.Awake();
		
		// Set in Awake so that Start sees a tool name when it looks up the tool pool.
		toolName = "Wobbly MK23";

		// Five slots: two body pieces follow the soul's gender, while both eyes and the hat use
		// the nongendered pool.
		outfitPieceMountPoints = new Transform[5];
		outfitPieceGenders = new Soul.GenderType[5];
		outfitPieceNames = new string[5];
		outfitPieceMountPoints[0] = bodyMountPoint;
		outfitPieceGenders[0] = soulComp.Gender;
		outfitPieceNames[0] = "belted_white_top";
		outfitPieceMountPoints[1] = bodyMountPoint;
		outfitPieceGenders[1] = soulComp.Gender;
		outfitPieceNames[1] = "coat_open";
		//Eyes share the same prefab - but the right one should be mirrored.
		//We can do so, use leftEyeMountPoint not bodyMountPoint and add a mirror to the right one in the changing to the
		// prefab spawn in the update.
		outfitPieceMountPoints[2] = leftEyeMountPoint;
		outfitPieceGenders[2] = Soul.GenderType.Other;
		outfitPieceNames[2] = "eye";
		// The same "eye" prefab is used as on the left; it is mirrored because this mount point is
		// rightEyeMountPoint.
		outfitPieceMountPoints[3] = rightEyeMountPoint;
		outfitPieceGenders[3] = Soul.GenderType.Other;
		outfitPieceNames[3] = "eye";
		//Only the hat gets a special mount point of its own
		outfitPieceMountPoints[4] = hatMountPoint;
		outfitPieceGenders[4] = Soul.GenderType.Other;
		outfitPieceNames[4] = "hat_fedora_brown";
	}
}
