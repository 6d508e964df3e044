/*
 * Squeezes x scale while stretching y by 0.2 times the sine of elapsed time.
 */
using UnityEngine;

public class SpriteMaskExample06Scaller : MonoBehaviour {
	public Transform target;

	// Update is called once per frame
	void Update () {
		var delta = 0.2F * Mathf.Sin(Time.time);
		target.localScale = new Vector3(1F - delta, 1F + delta, 0F);
	}
}
