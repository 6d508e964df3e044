/*
 * Splits a press on the stage select view into a swipe or a tap. A swipe calls SCLeft or SCRight
 * and animates the matching arrow button. A tap touches the stage button hit at both press and
 * release, or closes the view when neither hit a UI collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LB_StageSelectPanel : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

    int instantId;
    Vector2 prevPos;
    float prevTouchTime;

    [SerializeField]
    LB_Button leftBtn;
    [SerializeField]
    LB_Button rightBtn;

    #region Move

    public void OnPointerDown(PointerEventData eventData) {

        prevPos = Camera.main.ScreenToViewportPoint(eventData.position);
        prevTouchTime = Time.time;

        // Remembers which UI-layer collider was pressed, with 0 meaning none, so the release can
        // check that it lands on the same one.
        Collider2D _coll = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(eventData.position), LayerMasks.UI);
        if (_coll != null) {
            instantId = _coll.GetInstanceID();
        }
        else {
            instantId = 0;
        }
    }
    public void OnPointerUp(PointerEventData eventData) {
        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn == false) {

            Vector2 nowPos = Camera.main.ScreenToViewportPoint(eventData.position);

            float dist_x = Mathf.Abs(nowPos.x - prevPos.x);
            float dist2 = Vector2.Distance(nowPos, prevPos);

            // Same swipe rule as LB_StageChagePanel: more than 0.15 of the viewport width within
            // dragTime.
            if (dist_x > 0.15f && Time.time - prevTouchTime < LB_StageChagePanel.dragTime) {
                if (nowPos.x - prevPos.x < 0f) {
                    StageComposition.instance.SCRight();
                    rightBtn.StartAnim();
                }
                else {
                    StageComposition.instance.SCLeft();
                    leftBtn.StartAnim();
                }
                return;
            }
            // Movement that is not a swipe but exceeds 0.15 cancels the tap.
            if (dist2 > 0.15f) return;
        }

        // During the tutorial the swipe checks are skipped, so any release counts as a tap, but
        // closing stays blocked.
        Collider2D _coll = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(eventData.position), LayerMasks.UI);
        if (_coll != null) {
            if (instantId == _coll.GetInstanceID()) {
                _coll.GetComponent<LB_StageSelectBtn>().ThisTouch();
            }
        }
        else {
            if (instantId == 0) {
                if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn == false) {
                    StageComposition.instance.CloseStageSelect();
                }
            }
        }
    }



    #endregion


}
