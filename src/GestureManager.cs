/*
 * Turns pointer input into movement orders for the selected heroes and into pinch zoom. A tap
 * sends the heroes to one point, a drag lays a dot trail that EndDrag spreads into evenly spaced
 * goals, and a multi-finger tap splits them across the fingers. OptimizedMove hands out goals by
 * distance, StraightMove reuses or mirrors the last line order, and every order goes through Goal
 * to HeroManager. SelectAll or SelectGroup must fill the slot arrays before any order is given.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GestureManager : MonoSingleton<GestureManager> , IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

    //일단 조작을 막고, 그 다음 캐릭터 선택.
	private bool isChecking = true;

    /// <summary>
    /// False turns off trail dots, so every release acts as a tap; Awake clears it for chapter 0
    /// stages up to 2 in chapter mode.
    /// </summary>
    public bool checkingPossbleDrag = true;


    private int CharacterCount;
	/// <summary>
	/// Slot arrays, valid below CharacterCount: charsIdx maps a slot to its hero, charsV is the
	/// slot's last ordered position, and charsGoal holds the goals being handed out.
	/// </summary>
	private int[] charsIdx = new int[30];
	private Vector2[] charsV = new Vector2[30];
	private Vector2[] charsGoal = new Vector2[30];

	/// <summary>
	/// True after a nearly straight drag; only then does OptimizedMove record charsOrder, which
	/// StraightMove reuses on the next line.
	/// </summary>
	private bool charsGoalisStraight;
	private int[] charsTRank = new int[30];
	private int[] charsOrder = new int[30];
	private bool[] charsGoalOccupied=new bool[30];
	private float[] charstoCOM=new float[30];
	private float preAvgAngle;

	//여러 손가락 터치 루틴
	private Vector3[] ZoomPosFrom = new Vector3[2] ;
	private Vector3[] ZoomPosTo = new Vector3[2] ;
	public bool canZoom;
	public bool doZoom;
	private float FirstDistance;
	private float FirstOrtSize;

	//*******************
	//손 인식 및 적용
	//*******************
	private bool isDrag;
	private bool[] isPress = new bool[4];
	private Vector2[] MultiMoveV = new Vector2[4];

	private int preMultiMove;
	private int MultiOnCount;
	/// <summary>
	/// Number of pointer-up or end-drag events to swallow after a multi-finger order, so the other
	/// lifted fingers don't also act as taps.
	/// </summary>
	private int MultiIgnore;
	private Vector2[] MultiV = new Vector2[2];
		
	private int CountPointer(){
		int count=0;
		for(int i=0; i< isPress.Length; i++){
			if (isPress[i]){
				count++;
			}
		}
		return count;
	}
	public void Show(){
		gameObject.SetActive(true);
	}
	public void Hide(){
		gameObject.SetActive(false);
	}
    public void SetChecking(bool _ische)
    {
        isChecking = _ische;
        if (isChecking)
        {
            SkillsManager.isStop = false;
        }
        else
        {
            SkillsManager.isStop = true;
        }
    }
    public void SelectAll(int _count)
    {
        CharacterCount = _count;
        for (int i = 0; i < CharacterCount; i++) {
            charsIdx[i] = i;
            charsTRank[i] =  i;
            charsOrder[i] = i;
            charsGoal[i] = HeroManager.instance.GetHeroPosition(i);
            charsV [i] = charsGoal [i];
        }
    }
    public void SelectGroup(int[] groupMembers)
    {
        CharacterCount = groupMembers.Length;
        for (int i = 0; i < CharacterCount; i++)
        {
            charsIdx[i] = groupMembers[i];
            charsTRank[i] = i;
            charsOrder[i] = i;
            charsGoal[i] = HeroManager.instance.GetHeroPosition(groupMembers[i]);
            charsV[i] = charsGoal[i];
        }
    }
    //다중터치
    public void SetMultiTouch(Vector2 _pos0, Vector2 _pos1)
    {
        // Slots alternate between the two world points, even slots to _pos0 and odd slots to
        // _pos1, before OptimizedMove picks who goes where.
        MultiV[0] = _pos0;
        MultiV[1] = _pos1;
        for(int i =0; i< CharacterCount; i++){
            charsGoal[i] = MultiV[i % 2];
        }
        OptimizedMove();
        preMultiMove = MultiOnCount;
    }
    //다중터치 상태
    private void MultiOptimizedMove(bool isSetPos = false){
        // Repeat two-finger tap: heroes on slot 0's spot form one group and the rest form another,
        // and the pairing of groups to touches with the smaller worst distance wins. Groups at
        // (0,0) and (10,0) with touches at (9,0) and (1,0) give 9 against 1, so each group takes
        // its nearer touch.
        if (!isSetPos) {
            MultiV [0] = (Vector2)Camera.main.ScreenToWorldPoint (MultiMoveV [0]);
            MultiV [1] = (Vector2)Camera.main.ScreenToWorldPoint (MultiMoveV [1]);
        }

        int start=1;
        for (int i=0;i<CharacterCount;i++){
                if (charsV [i] != charsV [0]) {
                    start = i;
                }
        }
        float tempdis0 = Mathf.Max(Vector2.Distance (charsV [0], MultiV [0]),Vector2.Distance (charsV [start], MultiV [1]));
        float tempdis1 = Mathf.Max(Vector2.Distance (charsV [0], MultiV [1]),Vector2.Distance (charsV [start], MultiV [0]));
        Vector2 temp = charsV [0];
        if (tempdis0 < tempdis1) {
            for (int i = 0; i < CharacterCount; i++) {
                if (charsV [i] == temp) {
                    charsV [i] = MultiV [0];
						Goal (i, MultiV [0]);
                } else {
                    charsV [i] = MultiV [1];
						Goal (i, MultiV [1]);
                }
            }
        } else {
            for (int i = 0; i < CharacterCount; i++) {
                if (charsV [i] == temp) {
                    charsV [i] = MultiV [1];
						Goal (i, MultiV [1]);
                } else {
                    charsV [i] = MultiV [0];
						Goal (i, MultiV [0]);
                }
            }
        }
    }
	void IPointerDownHandler.OnPointerDown(PointerEventData eventData){
		if (!isChecking) {
			return;
		}

        isDrag = false;
		// The mouse reports -1 and shares slot 0 with the first finger; ids above 3 are not
		// tracked.
		if (eventData.pointerId == 0 || eventData.pointerId == -1) {
			isPress [0] = true;
			MultiMoveV [0] = eventData.position;
		} else if (eventData.pointerId == 1) {
			isPress [1] = true;
			MultiMoveV [1] = eventData.position;
		} else if (eventData.pointerId == 2) {
			isPress [2] = true;
			MultiMoveV [2] = eventData.position;
		} else if (eventData.pointerId == 3) {
			isPress [3] = true;
			MultiMoveV [3] = eventData.position;
		}

		// A pinch is armed only when exactly fingers 0 and 1 are down; any other combination ends
		// a running zoom.
		MultiOnCount = CountPointer();
		if (isPress[0] && isPress[1] && MultiOnCount==2) {
			canZoom = true;
			ZoomPosFrom[0] = Camera.main.ScreenToViewportPoint (MultiMoveV [0]);
			ZoomPosFrom[1] = Camera.main.ScreenToViewportPoint (MultiMoveV [1]);
			ZoomPosTo[0] = ZoomPosFrom[0];
			ZoomPosTo[1] = ZoomPosFrom[1];
			FirstDistance = (ZoomPosFrom [0] - ZoomPosFrom [1]).magnitude;
			FirstOrtSize = CameraManager.instance.childCamera.orthographicSize;
		} else {
			canZoom = false;
			if (doZoom) {
				doZoom = false;
				CameraManager.instance.ZoomOff ();
			}
		}
		TouchDotPooling.instance.Clear();
	}

	public void OnPointerUp(PointerEventData eventData){
		if (eventData.pointerId == 0 || eventData.pointerId == -1) {
			isPress [0] = false;
		} else if (eventData.pointerId == 1) {
			isPress [1] = false;
			TouchDotPooling.instance.Clear();
		} else if (eventData.pointerId == 2) {
			isPress [2] = false;
		} else if (eventData.pointerId == 3) {
			isPress [3] = false;
		}

		if (MultiIgnore > 0) {
			MultiIgnore--;
			return;
		}


		if (!isChecking) {
			return;
		}

        // A drag that placed no dots past its start (count of 2 or less), or one made while trails
        // are off, is treated as a tap.
        if (TouchDotPooling.instance.TouchDotCount <= 2 || !checkingPossbleDrag)
        {
            isDrag = false;
        }

        // Several fingers were down: a pinch just ends the zoom, a second two-finger tap in a row
        // regroups through MultiOptimizedMove, and otherwise slot i aims at finger i % count
        // before OptimizedMove assigns the goals.
        if (MultiOnCount > 1) {
				MultiIgnore = MultiOnCount - 1;
				charsGoalisStraight = false;

				if (doZoom) {
					doZoom = false;
					CameraManager.instance.ZoomOff ();
				} else {
					if (preMultiMove == MultiOnCount && MultiOnCount == 2) {
						MultiOptimizedMove ();
					} else {
						for (int i = 0; i < CharacterCount; i++) {
							charsGoal [i] = Camera.main.ScreenToWorldPoint (MultiMoveV [i % MultiOnCount]);
						}

						OptimizedMove ();
						preMultiMove = MultiOnCount;
					}
				}
				isDrag = false;
			} else if (!isDrag) {
				charsGoalisStraight = false;
				preAvgAngle = 0f;
				preMultiMove = 0;
				Vector2 selectPos = Camera.main.ScreenToWorldPoint (eventData.position);

				CheckingUnceasinglyTouch(eventData.position);
				HeroManager.instance.ActionSelectedHero(selectPos, 2);
				CameraManager.instance.SetTouchMove((Vector2)Camera.main.ScreenToViewportPoint (eventData.position));
			}
			// Recounted so that the next lift only sees fingers that are still down.
			MultiOnCount = CountPointer();
		}

		public void OnBeginDrag(PointerEventData eventData){
			if (!isChecking) {
				return;
			}

			if (eventData.pointerId == 0 || eventData.pointerId == -1) {
				isDrag = true;

				Vector2 vec=Camera.main.ScreenToWorldPoint(eventData.position);
				TouchDotPooling.instance.FirstShow (vec);
			}
		}
		public void OnDrag(PointerEventData eventData){
			if (!isChecking) {
				return;
			}

			// Zoom starts once the spacing changes by more than 0.08, then follows every move with
			// size = FirstOrtSize × (1 + 1.5 × (start − current spacing)); a size of 5 with
			// spacing going from 0.3 to 0.5 gives 3.5.
			if (canZoom) {
				if (eventData.pointerId == 0) {
					ZoomPosTo [0] = Camera.main.ScreenToViewportPoint (eventData.position);
				}else if (eventData.pointerId == 1) {
					ZoomPosTo [1] = Camera.main.ScreenToViewportPoint (eventData.position);
				}

				float movingDistance = (ZoomPosTo [0] - ZoomPosTo [1]).magnitude;
				if (doZoom||Mathf.Abs (FirstDistance - movingDistance) > 0.08f) {
					doZoom = true;
					CameraManager.instance.Zoom(FirstOrtSize + 1.5f* (FirstDistance - movingDistance) * FirstOrtSize);
				}
			}

			if (eventData.pointerId == 1 && MultiOnCount > 1) {
				return;
			}

			if (eventData.pointerId == 0 || eventData.pointerId == -1) {
				//touchDot 위치 조정
				if (canZoom) {
					return;
				}

				if (MultiOnCount > 1) {
					return;
				}

				// Fills the gap from the last dot with dots every mindis units along a straight
				// line and leaves the remainder for the next move; a 2.0 gap gives dotCount 2.5
				// and dots at 0.8 and 1.6.
				Vector2 nPos = Camera.main.ScreenToWorldPoint (eventData.position);
				Vector2 prePos = TouchDotPooling.instance.GetPrevPos ();
				float tempdis = Vector3.Distance (prePos, nPos);
				float dotCount = (tempdis / TouchDotPooling.mindis);
				if (dotCount > 1) {
					for (int i = 1; i < dotCount; i++) {
						Vector2 dir = (nPos - prePos);
						dir.Normalize ();
						TouchDotPooling.instance.Show (prePos + dir * TouchDotPooling.mindis * i);
					}
				}
			}
		}

		void IEndDragHandler.OnEndDrag(PointerEventData eventData){
			if (!isChecking) {
				return;
			}

			if (!isDrag) {
				return;
			}

			if (MultiIgnore > 0) {
				MultiIgnore--;
				return;
			}

			preMultiMove = 0;

			if (eventData.pointerId == 0||eventData.pointerId==-1) {
				EndDrag ();
			}
		}
		public void EndDrag(){
			// Trail length is the number of dots after the start times mindis, split into
			// CharacterCount − 1 equal gaps; 12 dots and 4 heroes give mass 8.0 and div ≈ 2.67.
			float mass = (TouchDotPooling.instance.TouchDotCount - 2) * TouchDotPooling.mindis;
			float div = mass / (CharacterCount - 1);
			float[] segment = new float[CharacterCount -1];

			// Slot i sits i·div along the trail: fMass whole gaps, then remainPos toward the next
			// dot. In the example above, slot 1 gives fMass 3 and remainPos ≈ 0.27, which falls
			// between dots 4 and 5.
			for (int i = 1; i < CharacterCount - 1; i++) {
				float divider = ((float)i) * div / TouchDotPooling.mindis;
				int fMass = (int)divider;
				float remainPos = div * i - TouchDotPooling.mindis * fMass;
				Vector2 dir =TouchDotPooling.instance.GetPos (fMass+2)-TouchDotPooling.instance.GetPos (fMass+1);
				dir.Normalize ();
				charsGoal [i] = TouchDotPooling.instance.GetPos (fMass + 1) + dir * remainPos;
			}
			charsGoal[0]=TouchDotPooling.instance.GetPos (1);
			charsGoal[CharacterCount- 1] = TouchDotPooling.instance.GetPrevPos ();

			// Angles below −3 radians are flipped positive, so segments pointing near ±π land
			// together instead of at both ends of the range.
			float totalAngle = 0f;
			for (int i = 0; i < CharacterCount - 1; i++) {
				Vector2 temp = charsGoal [i] - charsGoal [i + 1];
				segment [i] = Mathf.Atan2 (temp.y, temp.x);
				if (segment[i] < -3f) {
					segment [i] = segment [i] * -1f;
				}
				totalAngle += segment [i];
			}
			// Sum of squared deviations from the mean angle; below 1.5 the path counts as
			// straight.
			float avgAngle = totalAngle / (CharacterCount-1);
			float diffSum = 0f;
			for (int i = 0; i < CharacterCount - 1; i++) {
				diffSum += (segment [i] - avgAngle) * (segment [i] - avgAngle);
			}
			if (diffSum < 1.5f) {
				// These branches apply only after an earlier straight line. A change within ±1
				// radian, or beyond ±5.3, keeps each hero's place along the line. A change of 2 to
				// 4 in either direction mirrors the order. Anything else reassigns by distance and
				// records the new order.
				float distance = preAvgAngle - avgAngle;
				if ((distance < -5.3f || distance > 5.3f)&&preAvgAngle!=0f&&charsGoalisStraight) {
					charsGoalisStraight = true;
					StraightMove (true);
				} else if (distance > -1f && distance < 1f&&charsGoalisStraight) {
					charsGoalisStraight = true;
					StraightMove (true);

				} else if (distance > 2f && distance < 4f&&charsGoalisStraight) {
					charsGoalisStraight = true;
					StraightMove (false);

				} else if (distance > -4f && distance < -2f&&charsGoalisStraight) {
					charsGoalisStraight = true;
					StraightMove (false);

				} else {
					charsGoalisStraight = true;
					OptimizedMove ();
				}
			} else {
				charsGoalisStraight = false;
				OptimizedMove ();
			}
			preAvgAngle = avgAngle;

		}
		private void StraightMove(bool isRightDir){
			// Slot i takes goal charsOrder[i]; reversing first mirrors each entry k to
			// CharacterCount − 1 − k, and the mirrored order stays for the next line.
			if (isRightDir) {
				for (int i = 0; i < CharacterCount; i++) {
					charsV [i] = charsGoal [charsOrder [i]];
						Goal (i, charsV [i], false);
				}
			} else {
				for (int i = 0; i < CharacterCount; i++) {
					charsOrder [i] = CharacterCount - 1 - charsOrder [i];
				}
				for (int i = 0; i < CharacterCount; i++) {
					charsV [i] = charsGoal [charsOrder [i]];
						Goal (i, charsV [i], false);
				}
			}
		}

		private void OptimizedMove(){
			// Greedy match: slots are ranked by their hero's distance from the centre of the
			// goals, farthest first, and each takes the nearest untaken goal, measured from its
			// last ordered position.
			for(int i=0;i<CharacterCount;i++){
				charsGoalOccupied [i] = false;
			}
			Vector2 avg = new Vector2 ();
			for (int i = 0; i < CharacterCount; i++) {
				avg += charsGoal [i];
			}
			avg = avg / CharacterCount;
			for (int i = 0; i < CharacterCount; i++) {
				charstoCOM [i] = Vector2.Distance (avg, HeroManager.instance.GetHeroPosition (charsIdx [i]));
			}
			for (int i = 0; i < CharacterCount-1; i++) {
				for (int j = i + 1; j < CharacterCount; j++) {
					if (charstoCOM [charsTRank [i]] < charstoCOM [charsTRank [j]]) {
						int tempInt = charsTRank [i];
						charsTRank [i] = charsTRank [j];
						charsTRank [j] = tempInt;
					}
				}
			}
			for (int i = 0; i < CharacterCount; i++) {
				int tempInt = -1;
				float tempDis = 100000f;
				// The running best is marked taken and the previous best released, so only the
				// final pick stays occupied.
				for (int j = 0; j < CharacterCount; j++) {
					if(!charsGoalOccupied[j]){
						float tdis=Vector2.Distance (charsGoal [j], charsV [charsTRank [i]]);
						if (tempDis > tdis) {
							tempDis = tdis;
							if(tempInt!=-1){
								charsGoalOccupied [tempInt] = false;
							}
							tempInt = j;
							charsGoalOccupied [j] = true;
						}
					}
				}
				charsV [charsTRank [i]] = charsGoal [tempInt];
				Goal (charsTRank [i], charsGoal [tempInt],false);
				if (charsGoalisStraight) {
					charsOrder [charsTRank [i]] = tempInt;
				}
			}
		}


    private Vector2 lastUnceashinglyTouch = Vector2.zero;

    private int unceashinglyTouchCount = 0;
    private float unceashinglyTouchTime = 0f;
    private float unceashinglyTouchTimeAlert = 0f;

    private void Awake()
    {
        //checkingPossibleDrag
        if (GameSetting.Now_ChapterIdx == 0 && GameSetting.Now_StageIdx <= 2 && GameSetting.gameType == GameType.Chapter) { checkingPossbleDrag = false; }

    }

    private void CheckingUnceasinglyTouch(Vector2 _pos)
    {
        // Active only in chapter 0 up to stage 3. Once four taps have each landed within 0.1
        // viewport units of the tap before, a three-second alert shows, and this check then skips
        // taps for 20 seconds.
        if (GameSetting.Now_ChapterIdx == 0 && GameSetting.Now_StageIdx <= 3)
        {
        }
        else { return; }

        if ((unceashinglyTouchTime - 0.8f) > Time.time)
        {
            unceashinglyTouchCount = 0;
            return;
        }
        unceashinglyTouchTime = Time.time;

        if ((unceashinglyTouchTimeAlert + 20f) > Time.time)
        {
            return;
        }

        Vector2 viewPoint = Camera.main.ScreenToViewportPoint(_pos);
        float distance = Vector2.Distance(viewPoint, lastUnceashinglyTouch);
        if (distance < 0.1f)
        {
            unceashinglyTouchCount++;
        }
        lastUnceashinglyTouch = viewPoint;

        if (unceashinglyTouchCount >= 4)
        {
            InGameUI.instance.Alert.Show(LoadTextData.Get_Common(64), 3f);

            unceashinglyTouchTimeAlert = Time.time;
            unceashinglyTouchCount = 0;
        }
    }

    //************************************
    //캐릭터에게 이동지점 알리기
    //************************************
    private void Goal(int _charInx, Vector2 _goal, bool _isTouch = true, int _compel = 2)
    {
        // Converts the slot to its hero index; multi-touch regrouping keeps the default _isTouch
        // of true, while the other group orders pass false.
        HeroManager.instance.ActionOneHero(charsIdx[_charInx], _goal, _isTouch, _compel);
    }
}
