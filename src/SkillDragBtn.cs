/*
 * Drives one skill slot button. It holds the slot's current skill, plays its on and use
 * animations, and turns a press that is dragged off the button into aiming. Leaving the button
 * while pressed shows the skill area under the pointer, pauses gesture checks and starts the
 * slow-motion zoom in SkillsManager. Coming back over the button cancels all of that, and
 * releasing while outside casts the skill through SkillData and empties the slot. The two flags
 * move in order down, exit, drag, up, and every release clears both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillDragBtn : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler {
	/// <summary>
	/// 애니메이터
	/// </summary>
	[SerializeField] private Animator thisAnim;

	/// <summary>
	/// on오브젝트
	/// </summary>
	[SerializeField] private GameObject onGobj;

	/// <summary>
	/// off오브젝트
	/// </summary>
	[SerializeField] private GameObject offGobj;

	/// <summary>
	/// 스킬 이미지
	/// </summary>
	[SerializeField] private Image skillImage;
	
	[SerializeField] private Image Image_Disable;
	[SerializeField] private Sprite Sprite_Disable;
	[SerializeField] private Sprite Sprite_Lock;
	
	/// <summary>
	/// 스킬을 드래그하고 있는지
	/// </summary>
	private bool isDragSkill = false;

	/// <summary>
	/// 스킬장소 호출 유무
	/// </summary>
	private bool isDragSkillInvocation = false;

	/// <summary>
	/// 현재 스킬 정보
	/// </summary>
	private SkillInfo nowSkillInfo;

	/// <summary>
	/// 초기화
	/// </summary>
	public void Init() {
		// Clears the slot, so isExist is false and presses are ignored until On assigns a skill.
		nowSkillInfo = null;
		isDragSkill = false;
		isDragSkillInvocation = false;
		
		thisAnim.enabled = true;
	}
	
	public void Lock() {
		Image_Disable.sprite = Sprite_Lock;
	}

	public void UnLock() {
		Image_Disable.sprite = Sprite_Disable;
	}
	
	/// <summary>
	/// 스킬 추가
	/// </summary>
	/// <param name="_skill">스킬 이름</param>
	public void On(SkillName _skill) {
		// None shows the empty look at once by toggling the objects directly, and nowSkillInfo is
		// left as it was.
		if (_skill == SkillName.None) {
			EndAnim_Use();
			return;
		}
			
		nowSkillInfo = SkillData.instance.GetSkillInfo(_skill);
		skillImage.sprite = nowSkillInfo.Image;
		
		// Plays the On state from its first frame, even if it is already playing.
		thisAnim.Play(AnimHash.On, 0, 0f);
	}

	/// <summary>
	/// 스킬의 이름을 가져옵니다
	/// </summary>
	/// <returns></returns>
	public SkillName GetSkillName() {
		if (nowSkillInfo == null)
			return SkillName.None;
		return nowSkillInfo.Name;
	}

	/// <summary>
	/// 같은 스킬인지 체크합니다
	/// </summary>
	/// <param name="_name"></param>
	/// <returns></returns>
	public bool isSeamSkill(SkillName _name) {
		if (nowSkillInfo == null)
			return false;
			
		if (nowSkillInfo.Name == _name)
			return true;
			
		return false;
	}

	/// <summary>
	/// 스킬이 존재하는지확인합니다
	/// </summary>
	/// <returns></returns>
	public bool isExist() {
		if (nowSkillInfo == null)
			return false;
			
		return true;
	}

	/// <summary>
	/// 스킬 사용
	/// </summary>
	public bool Use() {
		//스킬이 없을경우 그냥 리턴
		if (!isExist())
			return false;

		thisAnim.Play(AnimHash.Use, 0, 0f);
		// Cleared after the animation starts, so isExist turns false and later presses are
		// ignored.
		nowSkillInfo = null;
		TutorialHand.instance.Hide();
        // Restores normal speed and zoom in case the slot was used while aiming.
        SkillsManager.instance.GameSpeedUp();
		return true;
	}
	
	// ========================================= 애니메이션 이벤트 =========================================
	public void EndAnim_On() {
		offGobj.SetActive(false);
		onGobj.SetActive(true);
	}
	public void EndAnim_Use() {
		offGobj.SetActive(true);
		onGobj.SetActive(false);
	}
	
	/// <summary>
	///스킬버튼을 눌렀을때 
	/// </summary>
	public void OnPointerDown(PointerEventData eventData) {
		//스킬이 없거나 게임이멈춰있으면 무시
		if (nowSkillInfo == null || SkillsManager.isStop)
			return;

		isDragSkill = true;
		isDragSkillInvocation = false;
	}

	/// <summary>
	/// 스킬버튼을 땠을 때
	/// </summary>
	public void OnPointerUp(PointerEventData eventData) {
		//스킬장소 표시버튼이 있을 경우
        if (isDragSkillInvocation && isExist()){
			// The skill is cast with nowSkillInfo before Use runs, because Use clears it.
			SkillData.instance.UseSkill(nowSkillInfo);
            Use();
		}

        isDragSkill = false;
		isDragSkillInvocation = false;
        // Turned back on at every release, including a release over the button, because
        // OnPointerExit turned it off.
        GestureManager.instance.SetChecking(true);
	}

    public void OnPointerExit(PointerEventData eventData) {
		if (!isDragSkill)
			return;

		isDragSkillInvocation = true;
		// The area is placed at the pointer, converted to world space by the main camera, and the
		// Vector2 cast drops Z.
		SkillArea.instance.Show(nowSkillInfo.Type, nowSkillInfo.Area, (Vector2)Camera.main.ScreenToWorldPoint(eventData.position), false);
		GestureManager.instance.SetChecking(false);
        SkillsManager.instance.GameSpeedDown();
    }

    public void OnPointerEnter(PointerEventData eventData) {
		if (!isDragSkill)
			return;

		isDragSkillInvocation = false;
		SkillArea.instance.Hide();
		GestureManager.instance.SetChecking(true);
        SkillsManager.instance.GameSpeedUp();
    }

	/// <summary>
	/// 스킬 사용 장소 표시
	/// </summary>
	public void OnDrag(PointerEventData eventData) {
		// The area moves only after the pointer has left the button, so dragging within the button
		// does nothing.
		if (!isDragSkill || !isDragSkillInvocation)
			return;

		//사용범위 표시 이동
		SkillArea.instance.SetPos((Vector2)Camera.main.ScreenToWorldPoint(eventData.position));
	}
}
