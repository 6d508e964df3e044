/*
 * Owns the row of skill slot buttons and the slow-motion aiming effect they trigger. SetSkillBlank
 * sets how many slots are usable, and the add and query methods only look at the first MaxCount
 * slots. GameSpeedDown and GameSpeedUp start and cancel a coroutine that eases the time scale, a
 * dark overlay and the camera zoom together. MaxCount is static, so its value persists across
 * scenes until SetSkillBlank changes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SkillsManager : MonoSingleton<SkillsManager> {
	/// <summary>
	/// 스킬생성가능 횟수 최하
	/// </summary>
	public const int BaseCount = 3;
	
	public const int AllMaxCount = 5;
	
	public static int MaxCount = BaseCount;
	
	/// <summary>
	/// 스킬 사용버튼들
	/// </summary>
	public SkillDragBtn[] skillBtns;

	/// <summary>
	/// 스킬 사용 애니메이션 시간
	/// </summary>
	private const float SkillAnimtime = 0.3f;

	/// <summary>
	/// 게임 스킬 모드 시간 배율
	/// </summary>
	private const float SkillAnimTimeScale = 0.25f;

	/// <summary>
	/// 스킬 애니메이션시 어둡게 만드는 수치
	/// </summary>
	private const float SkillAnimAlapa = 0.3f;

	private const float SkillCameraSize = 1.2f;

	/// <summary>
	/// 스킬 애니메이션 코루틴
	/// </summary>
	private Coroutine skillAnimCoroutine;

	[SerializeField] private Image skillBackground;
	
	public static bool isStop;
	private int gamestartAdd;
	
	[SerializeField] private GridLayoutGroup skillGridLayout;
	private void Awake() {
		// Only the first MaxCount buttons are reset; skillBtns must hold that many here and
		// AllMaxCount for SetSkillBlank.
		for (int i = 0; i < MaxCount; i++) {
			skillBtns[i].Init();
		}
	}

	public void SetSkillBlank(int _count) {
		// In Base mode the extra slots are hidden and the row is left-aligned with larger cells.
		// Other modes show every slot, lock the extra ones and centre smaller cells. Example:
		// count 3 outside Base gives slots 0-2 unlocked and slots 3-4 visible but locked.
		if (GameSetting.gameType == GameType.Base) {
			MaxCount = _count;
			for (int i = 0; i < AllMaxCount; i++) {
				if (i < MaxCount) {
					skillBtns[i].gameObject.SetActive(true);
					skillBtns[i].UnLock();
				}
				else {
					skillBtns[i].gameObject.SetActive(false);
				}
			}
		
			skillGridLayout.cellSize = new Vector2(136, 136);
			skillGridLayout.spacing = new Vector2(10, 0);
			skillGridLayout.childAlignment = TextAnchor.UpperLeft;
			
		}
		else {
			MaxCount = _count;
			for (int i = 0; i < AllMaxCount; i++) {
				if (i < MaxCount) {
					skillBtns[i].gameObject.SetActive(true);
					skillBtns[i].UnLock();
				}
				else {
					skillBtns[i].gameObject.SetActive(true);
					skillBtns[i].Lock();
				}
			}
		
			skillGridLayout.cellSize = new Vector2(124, 124);
			skillGridLayout.spacing = new Vector2(5, 0);
			skillGridLayout.childAlignment = TextAnchor.MiddleCenter;
		}
	}

	public bool isSkillEmpty() {
		for (int i = 0; i < MaxCount; i++) {
			// Returns true as soon as any usable slot has no skill.
			if (!skillBtns[i].isExist())
				return true;
		}

		return false;
	}


	/// <summary>
	/// 이미 스킬이 존재하는지체크
	/// </summary>
	public int isExistSkill(SkillName _name) {
		for (int i = 0; i < MaxCount; i++) {
			if (skillBtns[i].isSeamSkill(_name))
				return i;
		}

		// Returns -1 when no usable slot holds that skill, otherwise the index of the first match.
		return -1;
	}
	
	public Vector3 GetIconPos(int _idx) {
		return skillBtns[_idx].transform.position;
	}

	public void AddSkill(SkillName _name) {
		int index = -1;
		for (int i = 0; i < MaxCount; i++) {
			if (!skillBtns[i].isExist()) {
				index = i;
				break;
			}
		}
		
		// Every usable slot is full, so the new skill is dropped.
		if (index == -1)
			return;
		
		skillBtns[index].On(_name);
	}

	public void AddCompulsionSkill(SkillName _name) {
		// Overwrites slot 0, whatever it holds.
		skillBtns[0].On(_name);
	}

	public void GameSpeedDown() {
        // Does nothing while the game is stopped, so the effect never overrides a zero time scale.
        if (!GameSetting.IsGameStop) {
            if (skillAnimCoroutine != null)
            {
                // The old coroutine is stopped before a new one starts, so two coroutines never
                // fight over the time scale.
                StopCoroutine(skillAnimCoroutine);
                skillAnimCoroutine = null;
            }

            skillAnimCoroutine = StartCoroutine(SkillUseAnim());
        }
	}

	/// <summary>
	/// 스킬 사용 애니메이션
	/// </summary>
	private IEnumerator SkillUseAnim() {
		skillBackground.enabled = true;
		
		float _time = 0;
		skillBackground.color = new Color(0f, 0f, 0f, 0f);
		
		//천천히 줌인
		while (true) {
			yield return null; 
			// Time advances at full rate up to 0.25, at 0.7 times the rate until 0.28, then at 0.3
			// times. Since deltaTime is itself scaled by timeScale, the ease slows as the game
			// slows.
			if (_time < SkillAnimTimeScale) {
				_time += Time.deltaTime;
			}
			else if (_time < SkillAnimtime - 0.02f) {
				_time += Time.deltaTime * 0.7f;
			} else {
				_time += Time.deltaTime * 0.3f;
			}

			// Example: _time 0.15 gives 0.5, so time scale 0.625, overlay alpha 0.15 and zoom 1.1
			// times the saved zoom. Lerp clamps past 1, so the effect ends at 0.25, 0.3 and 1.2
			// times.
			float tempTime = _time / SkillAnimtime;
			Time.timeScale = Mathf.Lerp(1f, SkillAnimTimeScale, tempTime);
			skillBackground.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, SkillAnimAlapa, tempTime));
            CameraManager.instance.ChangeZoom(Mathf.Lerp(Setting.nowZoomSize, Setting.nowZoomSize * SkillCameraSize, tempTime));

			if (_time > SkillAnimtime)
				break;
		}
	}

	/// <summary>
	/// 스킬 사용 애니메이션 끝내고 원상복귀
	/// </summary>
	public void GameSpeedUp() {
		if (skillAnimCoroutine != null) {
			StopCoroutine(skillAnimCoroutine);
			skillAnimCoroutine = null;
		}
		skillBackground.enabled = false;
        CameraManager.instance.ChangeZoom(Setting.nowZoomSize);
		// The time scale is left alone while the game is stopped, so a pause keeps time at zero.
		if (!GameSetting.IsGameStop)
			Time.timeScale = 1f;
	}


}
