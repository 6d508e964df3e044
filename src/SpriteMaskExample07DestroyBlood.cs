/*
 * Fades the sprite's alpha from 1 to 0 over three seconds, then destroys its object; at 1.5
 * seconds alpha is 0.5.
 */
using UnityEngine;

public class SpriteMaskExample07DestroyBlood : MonoBehaviour {
	public SpriteRenderer sr;
	private float startTime;

	void Start() {
		startTime = Time.time;
	}

	void Update() {
		var x = (Time.time - startTime) / 3F;
		if(x > 1F) {
			this.enabled = false;
			Destroy(gameObject);
		}else {
			sr.color = new Color(1F, 1F, 1F, 1F - x);
		}
	}
}
