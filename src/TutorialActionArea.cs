/*
 * Runs one tutorial step at a time. A SetTutorial_ method freezes play and records the hand action
 * type with its target points, in both world and viewport space. The pointer handlers on this
 * overlay then judge the player's input against those targets, and checkPos records which targets
 * have been hit in the current attempt. On success EndTutorial releases the event objects and
 * restores time, and only then is the real action (hero move, multi-touch or end of drag) passed
 * on to the game. On failure a hint alert is shown once the showTime delay has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// 튜토리얼 액션 영역
public class TutorialActionArea : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
	/// <summary>
	/// TargetPos, TargetViewPortPos and checkPos are all sized by this, so a drag step can use at
	/// most 15 points.
	/// </summary>
	private const int maxPos = 15; // drag시 최대 지점 수
	/// <summary>
	/// Taps are compared in viewport units, so 0.1 is a tenth of the screen on each axis at any
	/// resolution.
	/// </summary>
	private const float availableAreaViewPort = 0.1f; // 좌표 사용 가능영역 뷰포트 기준
	private const float availableAreaViewPort_Drag = 0.05f; // 좌표 사용 가능영역 뷰포트 기준 (드래그)
	/// <summary>
	/// Drag start and end points are compared in world units and get a looser radius than the
	/// middle points.
	/// </summary>
	private const float availableAreaWorldPos_FL_Drag = 1.7f; // 좌표 사용 가능영역 월드포지션 기준 (드래그 처음, 끝)
	private const float availableAreaWorldPos_Drag = 1f; // 좌표 사용 가능영역 월드포지션 기준 (드래그 상시)

	/// <summary>
	/// The delay before a mistake may raise a hint; each hint then stays up for msgTime + 2.8 = 4.8
	/// seconds.
	/// </summary>
	private const float msgTime = 2f; // 알림 간격

	[SerializeField]
	private GameObject thisGobj; // 액션 영역 Gobj

	[SerializeField]
	private Text descText; // 설명텍스트

	[SerializeField]
	private RectTransform descRect;

	/// <summary>
	/// None means no step is active, and the pointer handlers then do nothing. The value survives
	/// ResetValue, so two Touch steps in a row can merge into a DoubleTouch.
	/// </summary>
	private HandActionType HandType = HandActionType.None; // 행동 타입
	private Vector2[] TargetPos = new Vector2[maxPos]; // 목표의 월드좌표
	private Vector2[] TargetViewPortPos = new Vector2[maxPos]; // 목표의 뷰포트 좌표

	/// <summary>
	/// eventObj_0 belongs to the first target, while eventObj_1 is set only by a DoubleTouch. Both
	/// are deactivated in EndTutorial.
	/// </summary>
	private GO_EventObj eventObj_0 = null; // 이벤트 오브젝트
	private GO_EventObj eventObj_1 = null; // 이벤트 오브젝트
	private int targetCount = 0; // 목표 개수

	/// <summary>
	/// Indexed in parallel with TargetPos and cleared on every new step.
	/// </summary>
	private bool[] checkPos = new bool[maxPos]; // 체크 좌표
	/// <summary>
	/// Compared with Time.unscaledTime, because scaled time stops while the tutorial runs.
	/// </summary>
	private float showTime = 0; // 안내 표시 시간
	/// <summary>
	/// Zero means no first tap of a double touch is pending.
	/// </summary>
	private float lastUpTouch = 0; // 마지막 업터치 시간

	// 튜토리얼 시작
	private void StartTutorial()
	{
		MonoSingleton<InGameUI>.instance.Alert.EndAnimHide();
		GameSetting.IsGameStop = true;
		// Unscaled time is used because timeScale is set to 0 below.
		showTime = Time.unscaledTime + msgTime;
		// Only the checks are cleared here, and HandType is kept for SetTutorial_Touch to inspect.
		ResetValue();
		thisGobj.SetActive(true);

		Time.timeScale = 0;
	}

	// 설명텍스트 세팅
	private void SetDescText(int _DescText)
	{
		if (_DescText >= 0)
		{
			descText.text = LoadTextData.Get_Common(_DescText);
			// Places the text away from the first target: if the target is in the upper half, the
			// text goes to viewport height 0.35, otherwise to 0.8.
			if(Camera.main.WorldToViewportPoint(TargetPos[0]).y >= 0.5f) // 카메라 보이는 위치 위로 변경
            {
				Vector3 vec = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.35f, 0));
				// Z is forced to 0 so the UI stays on the 2D plane.
				descRect.transform.position = new Vector3(vec.x, vec.y, 0);
			}
            else // 아래로 변경
            {
				Vector3 vec = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.8f, 0));
				descRect.transform.position = new Vector3(vec.x, vec.y, 0);
			}
		}
		else
			descText.text = string.Empty;
	}

	// 값 리셋
	private void ResetValue()
	{
		lastUpTouch = 0;
		for (int i = 0; i < maxPos; i++)
			checkPos[i] = false;
	}

	// 튜토리얼 세팅 - 터치 (튜토리얼 손 이벤트 오브젝트, 타입, 타겟좌표, 설명텍스트 idx)
	public void SetTutorial_Touch(GO_EventObj _eventObj, HandActionType _type, Vector2 _target, int _DescText = -1)
	{
		// StartTutorial leaves HandType untouched, so the check below still sees the previous
		// step's type. EndTutorial resets it to None, so the merge happens only when a second
		// Touch step arrives while the first is still active.
		StartTutorial();

		// 터치 갯수 감지
		if (HandType == HandActionType.Touch && _type == HandActionType.Touch) // 이전 튜토리얼 핸드 타입이 터치고, 지금 타입이 터치면?
		{
			// The first step's target 0 and eventObj_0 are kept, and this call adds target 1.
			HandType = HandActionType.DoubleTouch; // 더블 터치
			TargetPos[1] = _target;
			TargetViewPortPos[1] = Camera.main.WorldToViewportPoint(_target);
			targetCount = 2;
			eventObj_1 = _eventObj;
		}
		else
        {
			// Any other case replaces slot 0 and starts a fresh single target.
			HandType = _type;
			TargetPos[0] = _target;
			TargetViewPortPos[0] = Camera.main.WorldToViewportPoint(_target);
			targetCount = 1;
			eventObj_0 = _eventObj;
		}

		SetDescText(_DescText);
	}

	// 튜토리얼 세팅 - 드래그
	public void SetTutorial_Drag(GO_EventObj _eventObj, HandActionType _type, Vector2[] _targets, int _DescText = -1)
	{
		StartTutorial();

		eventObj_0 = _eventObj;
		HandType = _type;
		// Start and end are the first and last entries; everything between is a middle point.
		targetCount = _targets.Length;
		// 좌표 2개 미만 시 중단
		if (targetCount <= 1)
		{
			// A drag needs at least two points, so the step is ended at once and play resumes.
			EndTutorial();
			return;
		}

		for (int i = 0; i < targetCount; i++)
        {
			TargetPos[i] = _targets[i];
			TargetViewPortPos[i] = Camera.main.WorldToViewportPoint(_targets[i]);
		}

		SetDescText(_DescText);
	}

	// 튜토리얼을 종료
	public void EndTutorial()
    {
		// 이벤트 오브젝트 해제
		if (eventObj_0 != null)
		{
			eventObj_0.SetState(EventObjState.Inactive);
			eventObj_0 = null;
		}
		if (eventObj_1 != null)
		{
			eventObj_1.SetState(EventObjState.Inactive);
			eventObj_1 = null;
		}

		HandType = HandActionType.None;
		thisGobj.SetActive(false);

		// Time scale goes back to 1, whatever it was before the step started.
		Time.timeScale = 1;
		GameSetting.IsGameStop = false;   
	}


	// 좌표값 체크 후 bool값 반환 해주는 메서드 (뷰포트 기준) - 액션 처리 시 사용
	private bool CheckViewPortPos(Vector2 _screenPos, int targetIdx)
	{
		// The screen point is converted to viewport space. For example, a target at (0.5, 0.5)
		// accepts a tap at (0.56, 0.58), since the distance is exactly 0.1.
		if (Vector2.Distance(Camera.main.ScreenToViewportPoint(_screenPos), TargetViewPortPos[targetIdx]) <= availableAreaViewPort)
			return true;

		return false;
	}

	// 원 터치
	private void OneTouch(bool _isComplet)
    {
		if (_isComplet)
		{
			// Ending first unpauses play and sets HandType to None before the hero is ordered to
			// the target.
			EndTutorial();

			MonoSingleton<HeroManager>.instance.ActionSelectedHero(TargetPos[0], (int)SelectedHeroActionType.Move); // 영웅을 해당 좌표로 이동
			return;
		}

		// 자연스럽게 알림
		if (showTime < Time.unscaledTime)
        {
			MonoSingleton<InGameUI>.instance.Alert.Show(LoadTextData.Get_Common(34), msgTime + 2.8f);
		}
    }
	// 더블 터치
	private void DoubleTouch(bool _isComplet)
    {
		if (_isComplet)
		{
			EndTutorial();

			MonoSingleton<GestureManager>.instance.SetMultiTouch(TargetPos[0], TargetPos[1]);
			return;
		}

		// 자연스럽게 알림
		lastUpTouch = 0;
		// A failed double touch clears both checks, so the player must tap both targets again.
		checkPos[0] = false;
		checkPos[1] = false;
		if (showTime < Time.unscaledTime)
		{
			MonoSingleton<InGameUI>.instance.Alert.Show(LoadTextData.Get_Common(35), msgTime + 2.8f);
		}
	}

	// 드래그
	private void DragAction(bool _isComplet)
	{
		if (_isComplet)
		{
			EndTutorial();
			// Closes the drag gesture after the tutorial has released the pause.
			MonoSingleton<GestureManager>.instance.EndDrag();
			return;
		}

		// 자연스럽게 알림
		if (showTime < Time.unscaledTime)
        {
			MonoSingleton<InGameUI>.instance.Alert.Show(LoadTextData.Get_Common(36), msgTime + 2.8f);
		}
	}

	// PointerDown - 드래그 (시작 처리 부분)
	private void Check_FristDragPos(Vector2 _pos)
    {
		// The drag may start at either end of the path. Whichever end is touched is marked, and a
		// miss clears both ends.
		Vector2 targetPos = Camera.main.ScreenToWorldPoint(_pos);

		// 드래그 시작시 체크하는 곳
		if (Vector2.Distance(targetPos, TargetPos[0]) <= availableAreaWorldPos_FL_Drag)
		{
			checkPos[0] = true;
			MonoSingleton<TouchDotPooling>.instance.FirstShow(TargetPos[0]);
		}
		else if(Vector2.Distance(targetPos, TargetPos[targetCount - 1]) <= availableAreaWorldPos_FL_Drag)
        {
			checkPos[targetCount - 1] = true;
			MonoSingleton<TouchDotPooling>.instance.FirstShow(TargetPos[targetCount - 1]);
		}
        else // 둘 다 아닐 시 체크 해제
        {
			checkPos[0] = false;
			checkPos[targetCount - 1] = false;
			// 터치 점 찍기
			MonoSingleton<TouchDotPooling>.instance.FirstShow(Camera.main.ScreenToWorldPoint(_pos));
		}
		
	}

	// PointerUp - 드래그 (마지막 처리 부분)
	private void Check_LastDragPos(Vector2 _pos)
	{
		Vector2 targetPos = Camera.main.ScreenToWorldPoint(_pos);

		// The finger must lift near the end opposite the one that started, which accepts either
		// direction.
		if(checkPos[0]) // [0]을 선택했을 때
        {
			if (Vector2.Distance(targetPos, TargetPos[targetCount - 1]) <= availableAreaWorldPos_FL_Drag) // [TargetCount - 1] 확인
			{
				checkPos[targetCount - 1] = true;
				MonoSingleton<TouchDotPooling>.instance.FirstShow(TargetPos[targetCount - 1]);
			}
            else
				checkPos[targetCount - 1] = false;
		}
        else if(checkPos[targetCount - 1]) // [TargetCount - 1]을 선택했을 때
        {
			if (Vector2.Distance(targetPos, TargetPos[0]) <= availableAreaWorldPos_FL_Drag) // [0] 확인
			{
				checkPos[0] = true;
				MonoSingleton<TouchDotPooling>.instance.FirstShow(TargetPos[0]);
			}
			else
				checkPos[0] = false;
        }
	}

	// Drag - 드래그
	private void CheckDragPos(Vector2 _pos)
    {
		// With only two points there are no middle points to pass through.
		if (targetCount <= 2) return; // 좌표 갯수가 2개 이하면 무시
		
		Vector2 targetPos = Camera.main.ScreenToWorldPoint(_pos);

		// Middle points are indices 1 to targetCount - 2.
		for (int i = 1; i < targetCount - 1; i++)
		{
			if(!checkPos[i] && Vector2.Distance(targetPos, TargetPos[i]) <= availableAreaWorldPos_Drag)
			{
				checkPos[i] = true;
				// At most one point is marked per drag event: the first unchecked one within
				// range.
				break;
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
        switch (HandType)
        {
            case HandActionType.Touch:
                break;
            case HandActionType.DoubleTouch:
                break;
            case HandActionType.Drag:
                // Only pointer 0 (first touch) or -1 (left mouse button) can drive the drag, which
                // ignores extra fingers.
                if (eventData.pointerId != 0 && eventData.pointerId != -1) return;
                // Each press starts a new attempt, so earlier middle-point hits are dropped.
                for (int i = 0; i < targetCount; i++)
                    checkPos[i] = false;
                MonoSingleton<TouchDotPooling>.instance.Clear();
                Check_FristDragPos(eventData.position);
                break;
        }
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Vector2 worldPos = Camera.main.ScreenToWorldPoint(eventData.position);

		switch (HandType)
        {
			case HandActionType.Touch: // 원터치
				// A tap anywhere else shows a wrong marker and may show the hint.
				if (CheckViewPortPos(eventData.position, 0))
					OneTouch(true);
                else
                {
					OneTouch(false);
					// wrong 표시
					MonoSingleton<ActionTouch>.instance.Show(worldPos, TouchType.Move);
				}
				break;

			case HandActionType.DoubleTouch: // 더블터치
				bool isWait = false; // Wait 할지 여부
				// The first release, or one more than 0.5 s after the last, only records the time.
				// A second release within 0.5 s sets isWait. For example, releases at 10.0 and
				// 10.3 give 10.5 ≥ 10.3, so the pair is judged.
				if (lastUpTouch == 0 || lastUpTouch + 0.5f < Time.unscaledTime) // 마지막 터치가 없거나, 0.5f보다 클 때
					lastUpTouch = Time.unscaledTime; // 기억
				else // 터치 인정될 때
				{
					if (lastUpTouch + 0.5f < Time.unscaledTime) // 터치 인식은 되지만 마지막 터치와 Up값 차이가 0.5f보다 크면?
                    {
						DoubleTouch(false); // 더블터치 실패
						lastUpTouch = 0; // 마지막 터치 값 초기화
						return;
					}
					isWait = true;
				}
				// Each release can mark at most one target, trying target 0 first.
				if (!checkPos[0] && CheckViewPortPos(eventData.position, 0)) // 0번째 체크?
					checkPos[0] = true;
				else if(!checkPos[1] && CheckViewPortPos(eventData.position, 1)) // 1번째 체크?
					checkPos[1] = true;

				if (isWait)
                {
					// The pair is judged only on the second release, and success needs both
					// targets marked.
					if (checkPos[0] && checkPos[1]) // [0], [1] 체크 확인?
						DoubleTouch(true); // 더블터치 성공
					else
						DoubleTouch(false); // 더블터치 실패
                }
				break;

			case HandActionType.Drag:
				if (eventData.pointerId != 0 && eventData.pointerId != -1) return;
				// 전진하는 방향 체크
				Check_LastDragPos(eventData.position);
				bool isSuccess = true;
				// Every point counts, including the middles gathered in OnDrag.
				for (int i = 0; i < targetCount; i++)
                {
					if (!checkPos[i])
                    {
						isSuccess = false;
						break;
					}
                }

				if (isSuccess) // 드래그 성공
					DragAction(true);
				else // 드래그 실패
				{
					DragAction(false);
				}
				break;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Ignored unless a drag step is active and the pointer is the primary one.
		if (HandType != HandActionType.Drag || (eventData.pointerId != 0 && eventData.pointerId != -1)) return;
		
		CheckDragPos(eventData.position);
		// 터치 점 찍기
		Vector2 nextPos = Camera.main.ScreenToWorldPoint(eventData.position);

		// 점과 점 사이 간격 체크  - 점 간격 0.8f
		Vector2 prevPos = MonoSingleton<TouchDotPooling>.instance.GetPrevPos(); // 이전 좌표 받기
		// Dots are spaced 0.8 world units apart. For a gap of 2.0, count is 2.5, so i = 1 and 2
		// place dots 0.8 and 1.6 from prevPos.
		float dist = Vector3.Distance(prevPos, nextPos); // 이전 좌표 + 다음 좌표 거리
		float count = dist / 0.8f; // 갯수

		if (count > 1)
		{
			for (int i = 1; i < count; i++)
			{
				Vector2 dir = nextPos - prevPos;
				dir.Normalize();
				MonoSingleton<TouchDotPooling>.instance.Show(prevPos + (dir * 0.8f * i));
			}
		}
	}
}
