/*
 * Shows the end-of-stage screen. Either outcome turns off touch checking, and one second later,
 * through Invoke, the delayed step switches this object on, plays the song and animation, and
 * swaps the result text and object sets. Victory first stores the kill, save, gold, score and star
 * counts, and its delayed step draws the first three as digit sprites. Both paths end in Result,
 * which caps the score and starts a coroutine that counts the five score digits up. The strings
 * passed to Invoke must match the method names.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ResultManager : MonoBehaviour {
	private bool isDoingScoreCountUp = false;
	public Sprite DefeatedText;
	public Sprite VictoryText;

	[SerializeField]
	private GameObject VictoryBackgroundCanvas;
	[SerializeField]
	private GameObject VictoryParticle;

	[SerializeField]
	private Image[] MonKillCountImg;
	[SerializeField]
	private Image[] SaveCountImg;
	[SerializeField]
	private Image[] GoldCountImg;
	[SerializeField]
	private Image[] ScoreCountImg;

	private Vector2[] BtnPos;
	[SerializeField]
	private Image ResultText;
	[SerializeField]
	private GameObject[] FalseInVictory;
	[SerializeField]
	private GameObject[] FalseInDefeated;
	[SerializeField]
	private Animator Anicon;

	private int monKillCount;
	private int saveCount;
	private int goldCount;
	private int score;
	private int starCount;

	//승리시
	public void Victory(int _monKillCount,int _saveCount,int _goldCount,int _score,int _starCount) {
		//터치조작 풀어줌
		MonoSingleton<GestureManager>.instance.SetChecking(false);

		//몬스터 킬카운트
		monKillCount = _monKillCount;
		//세이브 카운트
		saveCount = _saveCount;
		//소지 중 인 골드카운트
		goldCount = _goldCount;
		//총 스코어
		score = _score;
		//별 갯수
		starCount = _starCount;

		// 배경 어둡게
		VictoryBackgroundCanvas.SetActive(true);

		Invoke("Anim_Victory",1f);
	}

	void Anim_Victory() {
		VictoryParticle.SetActive(true);
		gameObject.SetActive(true);
		SoundManager.instance.Play((int)MenuSoundType.ClearSong);
		SoundManager.instance.BGMStop();
		// The star count goes to the Animator's StarCount parameter before the On state plays.
		Anicon.SetInteger("StarCount", starCount);
		Anicon.Play(AnimHash.On);
		// 승리 문구로,
		ResultText.sprite = VictoryText;
		//Defeated 인 것들 살려준다
		for(int i = 0; i < FalseInDefeated.Length; i++) {
			FalseInDefeated[i].SetActive(true);
		}

		//이미지 갯수만큼 Sprite이미지 바꿔준다
		for(int i = 0; i < MonKillCountImg.Length; i++) {
			// Image i shows digit i counted from the ones place, so each array runs lowest digit
			// first; for example, 347 kills gives 7, 4, 3.
			MonKillCountImg[i].sprite = MonoSingleton<ImageResource>.instance.Numbers[Calc(monKillCount, i)];
		}
		for(int i = 0; i < SaveCountImg.Length; i++) {
			SaveCountImg[i].sprite = MonoSingleton<ImageResource>.instance.Numbers[Calc(saveCount, i)];
		}
		for(int i = 0; i < GoldCountImg.Length; i++) {
			GoldCountImg[i].sprite = MonoSingleton<ImageResource>.instance.Numbers[Calc(goldCount, i)];
		}

		for(int i = 0; i < FalseInVictory.Length; i++) {
			FalseInVictory[i].SetActive(false);
		}
		Result();
	}

	// 패배시
	public void Defeated(int _score) {
		//터치조작 풀어줌
		MonoSingleton<GestureManager>.instance.SetChecking(false);

		score = _score;

		Invoke("Anim_Defeated", 1f);
		
	}

	void Anim_Defeated() {
		SoundManager.instance.Play((int)MenuSoundType.DefeatSong);
		SoundManager.instance.BGMStop();
		for(int i = 0; i < FalseInDefeated.Length; i++) {
			FalseInDefeated[i].SetActive(false);
		}
		VictoryBackgroundCanvas.SetActive(true);
		VictoryParticle.SetActive(false);
		gameObject.SetActive(true);

		ResultText.sprite = DefeatedText;
		Anicon.Play(AnimHash.Defeated);
		Result();
	}

	private void Result() {
		// Only five score images exist, so larger scores are clamped to 99999.
		if(score > 99999) {
			score = 99999;
		}
		StartCoroutine(CountUp(score));

	}

	private int Calc(int _s,int _c) {
		// Returns the _c-th decimal digit from the right: for 4725 with _c 2, 4725/100 = 47 and 47
		// % 10 = 7. Positions past 4 give 0.
		switch(_c) {
			case 0:
				return _s % 10;
			case 1:
				return (_s/10) % 10;
			case 2:
				return (_s/100) % 10;
			case 3:
				return (_s/1000) % 10;
			case 4:
				return (_s/10000) % 10;
			default:
				return 0;
		}
	}
	private void SpriteSet(int _s) {
		for (int j = 0; j < 5; ++j) {
			ScoreCountImg[j].sprite = MonoSingleton<ImageResource>.instance.Numbers[Calc(_s, j)];
		}
	}

	IEnumerator CountUp(int _score) {
		// UI 들이 나온 후(1초) 카운트업
		yield return new WaitForSeconds(1.0f);
		int TmpNum = 0;
		// The count rises in about 40 steps, 0.04 s apart. For example, a score of 1000 steps by
		// 25 up to 975, which takes about 1.6 s. Scores under 40 step by 1.
		int CalValue = _score/40;
		if (CalValue < 1) {
			CalValue = 1;
		}
		while (TmpNum < _score - CalValue) {
			TmpNum += CalValue;
			SpriteSet(TmpNum);
			yield return new WaitForSeconds(0.04f);
		}
		// The loop stops one step short of the total, so the exact score is drawn after it ends;
		// the field and the argument hold the same capped value here.
		SpriteSet(score);
	}
}
