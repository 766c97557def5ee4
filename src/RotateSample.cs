/*
 * At Start, uses iTween to rotate the object 0.25 turns on x and back, looping without end after a
 * 0.4 second delay.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {

	void Start () {	
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
