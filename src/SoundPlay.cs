/*
 * Plays the sound at the serialized index once through SoundManager whenever Play is called.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour {
	[SerializeField] private int SoundIdx;

	public void Play() {
		SoundManager.instance.PlayOneShot(SoundIdx);
	}

}
