/*
 * At Start, uses iTween to move the object 2 units along x and back, looping without end after a
 * 0.1 second delay.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour {

	void Start () {		
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));	
	}
}
