/*
 * Randomizes a character's look on Awake: a gender, a tool and one entry per outfit category
 * (eyes, hat, body, coat, decoration). The picks fill the parallel outfit arrays inherited from
 * the base class. The arrays are sized for every non-empty category, then filled in order through
 * one shared cursor, so index i of the mount-point, gender and name arrays describes the same
 * piece. Body and coat pieces take the character's chosen gender, while the other pieces use
 * Other. A PersistenceManager debug state prints each pick.
 */
using UnityEngine;

public class SideScrollingRandomMookAnimation : SideScrollingBoxianAnimation
{
	public string[] toolNames;
	public string[] eyeNames;
	public string[] hatNames;
	public string[] bodyNames;
	public string[] coatNames;
	public string[] decorationNames;
	public bool randomizeGender = true;
	
	public override void Awake()
	{
		//first randomly pick a gender for this guy
		if( randomizeGender )
		{
			// Random.value lies in 0 to 1, so each gender has about an even chance; it is chosen
			// first so the body and coat pieces below can copy it.
			if( Random.value < 0.5f )
			{
				soulComp.Gender = Soul.GenderType.Female;
			}
			else
			{
				soulComp.Gender = Soul.GenderType.Male;
			}
		}
		base.Awake();
		
		//Allow for random tool selection
		if( toolNames.Length > 0 )
		{
			// Integer Random.Range excludes the upper bound, so the index is always valid; an
			// empty list leaves toolName unchanged.
			toolName = toolNames[ Random.Range( 0, toolNames.Length ) ];
		}
		
		//Configure the outfit information
		//determine the size of the possible outfit information
		int totalOutfitPieces = 0;
		// For example, non-empty eye, hat and body lists with empty coat and decoration lists give
		// 2 + 1 + 1 = 4 slots.
		if( eyeNames.Length > 0 )
			totalOutfitPieces += 2; //Note: 2 holders for left/right eyes
		if( hatNames.Length > 0 )
			totalOutfitPieces++;
		if( bodyNames.Length > 0 )
			totalOutfitPieces++;
		if( coatNames.Length > 0 )
			totalOutfitPieces++;
		if( decorationNames.Length > 0 )
			totalOutfitPieces++;
	
		//make lists with that space
		outfitPieceMountPoints = new Transform[ totalOutfitPieces ];
		outfitPieceGenders = new Soul.GenderType[ totalOutfitPieces ];
		outfitPieceNames = new string[ totalOutfitPieces ];
		// Shared write cursor across all categories; at the end it equals the number of slots
		// actually filled.
		int curOutfitPiece = 0;
		
		bool debugOutfit = PersistenceManager.GetDebugState( PersistenceManager.DebugState.RandomOutfits );
		if( debugOutfit )
		{
			print( "Selecting outfit for: " + gameObject.name );
		}

		//pick out the outfit bits
		if( eyeNames.Length > 0 )
		{
			string eyeName = eyeNames[ Random.Range( 0, eyeNames.Length ) ];
			// An empty or null pick is skipped without advancing the cursor, so the unfilled slots
			// stay at the end of the arrays with their default values.
			if( string.IsNullOrEmpty( eyeName ) == false )
			{
				// Both eye mounts get the same name, so the left and right eyes always match.
				outfitPieceMountPoints[ curOutfitPiece ] = leftEyeMountPoint;
				outfitPieceGenders[ curOutfitPiece ] = Soul.GenderType.Other;
				outfitPieceNames[ curOutfitPiece ] = eyeName;
				curOutfitPiece++;
				
				outfitPieceMountPoints[ curOutfitPiece ] = rightEyeMountPoint;
				outfitPieceGenders[ curOutfitPiece ] = Soul.GenderType.Other;
				outfitPieceNames[ curOutfitPiece ] = eyeName;
				curOutfitPiece++;
				
				if( debugOutfit )
				{
					print( "Eyes: " + eyeName );
				}
			}
		}
		if( hatNames.Length > 0 )
		{
			string hatName = hatNames[ Random.Range( 0, hatNames.Length ) ];
			if( string.IsNullOrEmpty( hatName ) == false )
			{
				outfitPieceMountPoints[ curOutfitPiece ] = hatMountPoint;
				outfitPieceGenders[ curOutfitPiece ] = Soul.GenderType.Other;
				outfitPieceNames[ curOutfitPiece ] = hatName;
				curOutfitPiece++;
				
				if( debugOutfit )
				{
					print( "Hat: " + hatName );
				}
			}
		}
		if( bodyNames.Length > 0 )
		{
			string bodyName = bodyNames[ Random.Range( 0, bodyNames.Length ) ];
			if( string.IsNullOrEmpty( bodyName ) == false )
			{
				outfitPieceMountPoints[ curOutfitPiece ] = bodyMountPoint;
				outfitPieceGenders[ curOutfitPiece ] = soulComp.Gender;
				outfitPieceNames[ curOutfitPiece ] = bodyName;
				curOutfitPiece++;
				
				if( debugOutfit )
				{
					print( "Body: " + bodyName );
				}
			}
		}
		if( coatNames.Length > 0 )
		{
			string coatName = coatNames[ Random.Range( 0, coatNames.Length ) ];
			if( string.IsNullOrEmpty( coatName ) == false )
			{
				// Coats use the same body mount point as the body piece, but as a separate entry.
				outfitPieceMountPoints[ curOutfitPiece ] = bodyMountPoint;
				outfitPieceGenders[ curOutfitPiece ] = soulComp.Gender;
				outfitPieceNames[ curOutfitPiece ] = coatName;
				curOutfitPiece++;
				
				if( debugOutfit )
				{
					print( "Coat: " + coatName );
				}
			}
		}
		if( decorationNames.Length > 0 )
		{
			string decorationName = decorationNames[ Random.Range( 0, decorationNames.Length ) ];
			if( string.IsNullOrEmpty( decorationName ) == false )
			{
				outfitPieceMountPoints[ curOutfitPiece ] = decorationMountPoint;
				outfitPieceGenders[ curOutfitPiece ] = Soul.GenderType.Other;
				outfitPieceNames[ curOutfitPiece ] = decorationName;
				curOutfitPiece++;
				
				if( debugOutfit )
				{
					print( "Decoration: " + decorationName );
				}
			}
		}
	}
}
