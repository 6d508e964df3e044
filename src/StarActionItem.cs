/*
 * Animates one earned star: it pops in at a fixed spot, settles, then flies to the top bar's star
 * icon, bursts particles there, adds team experience and hides. StarActionManager reparents each
 * item with Init and staggers calls to Play.
 */
using System.Collections;
using UnityEngine;

public class StarActionItem : MonoBehaviour {
	[SerializeField] private Vector3 StarPos;
	[SerializeField] private SpriteRenderer thisSR;
	[SerializeField] private GameObject thisGObj;
	[SerializeField] private Transform thisTrans;
	[SerializeField] private ParticleSystem particles;
	
	
	private Vector3 startScale = new Vector3(1.3f, 1.3f, 1.3f);
	private Vector3 endScale = new Vector3(1.0f, 1.0f, 1.0f);
	const float sSpeed = 0.3f;
	const float sSpeed2 = 0.08f;
	const float speed = 1.0f;

	public void Init(Transform _parent) {
		thisTrans.SetParent(_parent);
	}

	public void Play() {
		// The burst is placed at the target now because the particles play only once the star has
		// landed there.
		particles.transform.position = MonoSingleton<LUI_TopInfo>.instance.GetStarPos();
		thisGObj.SetActive(true);
		StartCoroutine(IEPlay());
	}

	private IEnumerator IEPlay() {
		// The target is read once, so the flight keeps this point even if the top bar moves
		// meanwhile.
		var ePos = MonoSingleton<LUI_TopInfo>.instance.GetStarPos();

		float _time = 0;
		thisTrans.position = StarPos;
		thisTrans.localScale = Vector3.zero;
        while (true) {
			yield return null;
			// Adding _time*0.012f each frame makes time run faster as the phase goes on, so the
			// growth speeds up toward its end.
			_time += Time.deltaTime + _time * 0.012f;
			// Grows from zero to 1.56 (1.3 × 1.2) in about 0.3 s. Lerp clamps t, so the last frame
			// lands exactly on the end value.
			thisTrans.localScale = Vector3.Lerp(Vector3.zero, startScale * 1.2f, _time / sSpeed);
			if (_time > sSpeed) {
				break;
			}
        }
		_time = 0;
		while (true) {
			yield return null;
			_time += Time.deltaTime;
			thisTrans.localScale = Vector3.Lerp(startScale * 1.2f, startScale, _time / sSpeed2);
			if (_time > sSpeed2) {
				break;
			}
		}

		_time = 0;
		while (true) {
			yield return null;
			_time += Time.deltaTime + _time * 0.012f;
			thisTrans.localScale = Vector3.Lerp(startScale, endScale, _time / speed);
			thisTrans.position = Vector3.Lerp(StarPos, ePos, _time / speed);
			if (_time > speed) {
				break;
			}
		}

		particles.Play();

		MonoSingleton<LUI_TopInfo>.instance.TempAdd_LvExp();
		SoundManager.instance.PlayOneShot(79);
		thisGObj.SetActive(false);
	}
}
