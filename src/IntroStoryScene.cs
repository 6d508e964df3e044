/*
 * Story cut-scene root activated by PlayCut. Shake forwards to the story camera, and EndCut asks
 * StoryManager to advance.
 */
using UnityEngine;

public class IntroStoryScene : MonoBehaviour {
    [SerializeField] private Transform thisTrans;
    [SerializeField] private Animator thisAnim;

    public void PlayCut() {
        gameObject.SetActive(true);
    }

    public void Shake() {
        MonoSingleton<StoryCamera>.instance.Shake();
    }

    private void EndCut() {
        MonoSingleton<StoryManager>.instance.SetNextPass();
    }
}
