/*
 * Waits half a second, turns on the character animator, then after 4.5 more seconds starts the
 * current chapter and stage as a base game.
 */
using System.Collections;
using UnityEngine;

public class AnimScence : MonoBehaviour {
    [SerializeField] private Animator charAnim; // 캐릭 애니메이션
    private void Start() {
        StartCoroutine(IEMechanism());
    }
    private IEnumerator IEMechanism() {
        yield return new WaitForSeconds(0.5f);
        charAnim.enabled = true;
        yield return new WaitForSeconds(4.5f); // 이후
        GoStage();
    }

    private void GoStage() {
        LB_GameManager.instance.StartGame(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx, GameType.Base, true);
    }
}
