/*
 * Swings the target about its starting position by (max - min) times the sine of elapsed time.
 * Start must record that position before Update offsets from it.
 */
using UnityEngine;

public class SpriteMaskExample06Translator : MonoBehaviour {
	public Transform target;
	public Vector2 min;
	public Vector2 max;
	private Vector2 basePosition;
	Vector2 deltaPosition;
	
	void Start() {
		this.basePosition = target.localPosition;
		deltaPosition = max - min;
	}
	
	// Update is called once per frame
	void Update () {
		var delta = Mathf.Sin(Time.time);
		var currentPosition = deltaPosition;
		currentPosition.Scale(new Vector2(delta, delta));
		target.localPosition = basePosition + currentPosition;
	}
}
