/*
 * Credits panel. Enabling it registers Hide with EscapeKey and restarts the Idle animation; Hide
 * removes that action and closes the panel. Holding a press runs the animation at 3x speed, and
 * releasing sets it back to 1x.
 */
using UnityEngine;

public class Credit : MonoBehaviour
{
    [SerializeField] Animator thisAnim = null;
    [SerializeField] GameObject thisGobj = null;

    private void OnEnable()
    {
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Hide));
        thisAnim.Play(AnimHash.Idle, 0, 0f);
    }

    public void Hide()
    {
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        thisGobj.SetActive(false);
    }

    public void Press()
    {
        thisAnim.SetFloat("Speed", 3f);
    }

    public void Unpress()
    {
        thisAnim.SetFloat("Speed", 1f);
    }
}
