/*
 * Turns a quick horizontal swipe on this panel into an SCLeft or SCRight call on StageComposition.
 * Input is ignored while the lobby tutorial runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LB_StageChagePanel : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

    Vector2 prevPos;
    float prevTouchTime;
    /// <summary>
    /// Swipe time limit in seconds, shared with LB_StageSelectPanel.
    /// </summary>
    public const float dragTime = 0.7f;

    #region Move
    
    public void OnPointerDown(PointerEventData eventData) {
        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn) return;

        prevPos = Camera.main.ScreenToViewportPoint(eventData.position);
        prevTouchTime = Time.time;
    }
    public void OnPointerUp(PointerEventData eventData) {
        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn) return;

        Vector2 nowPos = Camera.main.ScreenToViewportPoint(eventData.position);

        float dist_x = Mathf.Abs(nowPos.x - prevPos.x);
        float dist2 = Vector2.Distance(nowPos, prevPos);

        // Positions are in viewport units, so 0.15 is 15% of the screen width. Example: pressing
        // at x 0.6 and releasing at 0.4 after 0.5 s gives 0.2 leftward, which calls SCRight.
        if (dist_x > 0.15f && Time.time - prevTouchTime < dragTime) {
            if (nowPos.x - prevPos.x < 0f) {
                StageComposition.instance.SCRight();
            }
            else {
                StageComposition.instance.SCLeft();
            }
            return;
        }
        if (dist2 > 0.15f) return;
    }

    #endregion
}
