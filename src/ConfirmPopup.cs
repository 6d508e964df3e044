/*
 * Shows a single modal confirm message with optional OK and Cancel callbacks, plus an optional
 * score and soul line. Show stores both callbacks, opens the panel and plays its show animation. A
 * button runs its callback and plays the hide animation, and the animation then calls Hide to
 * close the panel and clear isShow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopup : MonoSingleton<ConfirmPopup>
{
    public bool isShow = false;

    [SerializeField] private GameObject innerPanel = null;
    [SerializeField] private Text ContentText = null;
    [SerializeField] private Animator thisAnim = null;

    [SerializeField] private GameObject Gobj_UDG_Content = null;
    [SerializeField] private Text Text_Score = null;
    [SerializeField] private Text Text_Soul = null;

    private EventDelegate delegate_Ok;
    private EventDelegate delegate_Cancel;

    /// <summary>
    /// Resets the extra score block on every show, so SetUDGJumping has to be called after Show to
    /// stay visible.
    /// </summary>
    public void Show(string _text, EventDelegate _ok, EventDelegate _cancel = null)
    {
        isShow = true;

        ContentText.text = _text;

        delegate_Ok = _ok;
        delegate_Cancel = _cancel;

        innerPanel.SetActive(true);

        thisAnim.Play(AnimHash.Show, 0, 0f);

        SoundManager.instance.PlayOneShot(28);
        Gobj_UDG_Content.SetActive(false);

    }

    /// <summary>
    /// "N0" adds group separators and no decimals, so 12345 shows as "+12,345" in English cultures.
    /// </summary>
    public void SetUDGJumping(int _score, int _soul)
    {
        Gobj_UDG_Content.SetActive(true);
        Text_Score.text = "+" + _score.ToString("N0");
        Text_Soul.text = "+" + _soul.ToString("N0");
    }


    /// <summary>
    /// The callback runs before the hide animation starts. Either button works when its callback is
    /// null.
    /// </summary>
    public void Btn_Ok()
    {
        if (delegate_Ok != null)
            delegate_Ok.Invoke();

        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }

    public void Btn_Cancel()
    {
        if (delegate_Cancel != null)
            delegate_Cancel.Invoke();

        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }

    /// <summary> 애니메이션에서 실행 </summary>
    public void Hide()
    {
        isShow = false;
        innerPanel.SetActive(false);
    }
}
