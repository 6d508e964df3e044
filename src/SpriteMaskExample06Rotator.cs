/*
 * Turns each transform in the first list by +10 degrees per second about z, and each in the second
 * by -10.
 */
using UnityEngine;

public class SpriteMaskExample06Rotator : MonoBehaviour {
	public Transform[] clockwise;
	public Transform[] counterclockwise;
	void Update () {
		var delta = Time.deltaTime * 10F;
		for(int i = 0; i < clockwise.Length; i++) 
			clockwise[i].Rotate(0F, 0F, delta);

		for(int i = 0; i < counterclockwise.Length; i++) 
			counterclockwise[i].Rotate(0F, 0F, -delta);
	}
}
