/*
 * Plays up to three star flights 0.3 s apart, then after a 2.4 s wait asks the top bar to check
 * for a level-up. isPlay stays true for the whole sequence.
 */
using System.Collections;
using UnityEngine;

public class StarActionManager : MonoSingleton<StarActionManager> {
	private const int maxCount = 3;

	public bool isPlay = false;
	[SerializeField] private StarActionItem[] Items = new StarActionItem[3];

	private void Awake() {
		for (int i = 0; i < maxCount; i++) {
			Items[i].Init(transform);
		}
	}

	/// <summary>
	/// A count above three still plays only three items. A count of zero plays nothing and leaves
	/// isPlay unchanged.
	/// </summary>
	public void Play(int _count) {
		if (_count == 0) {
			return;
		}

		StartCoroutine(IEPlay(_count));
	}

	private IEnumerator IEPlay(int _count) {
		isPlay = true;
		yield return new WaitForSeconds(0.3f);
		Items[0].Play();

		if (_count > 1) {
			yield return new WaitForSeconds(0.3f);
			Items[1].Play();
		}

		if (_count > 2) {
			yield return new WaitForSeconds(0.3f);
			Items[2].Play();
		}



		yield return new WaitForSeconds(2.4f);

		MonoSingleton<LUI_TopInfo>.instance.Checking_LevelUp();
		isPlay = false;
	}
}
