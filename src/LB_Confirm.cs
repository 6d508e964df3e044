/*
 * Confirm popup that stores OK, cancel and X callbacks for the current showing. Each button
 * removes the escape action added by Show, runs its callback if one was given, then starts the
 * hide animation. Hide later clears isShow and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LB_Confirm : MonoBehaviour {

    public bool isShow = false;

    [SerializeField]
    GameObject innerPanel;

    [SerializeField]
    Text ContentText;
    [SerializeField]
    Animator thisAnim;

    [SerializeField]
    GameObject SubPanel;

    [SerializeField]
    Text SubContentText;

    [SerializeField]
    Text okBtnText;

    [SerializeField]
    Text closeBtnText;

    /// <summary>
    /// Overwritten on every Show, so only the latest caller's callbacks run.
    /// </summary>
    EventDelegate delegate_Ok;
    EventDelegate delegate_Cancel;
    EventDelegate delegate_X;

    /// <summary>
    /// Label indices default to 42 for OK and 17 for close; a null cancel or X callback makes that
    /// button simply close.
    /// </summary>
    public void Show(string _text, EventDelegate _ok, EventDelegate _cancel = null, int _okTextIdx = 42, int _closeTextIdx = 17, EventDelegate _delegate_X = null) {
        isShow = true;
        SubPanel.SetActive(false);
        ContentText.text = _text;
        okBtnText.text = LoadTextData.Get_UI(_okTextIdx);
        closeBtnText.text = LoadTextData.Get_UI(_closeTextIdx);
        delegate_Ok = _ok;
        delegate_Cancel = _cancel;
        delegate_X = _delegate_X;
        innerPanel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0f);
        // Escape maps to Btn_Cancel, so the back key acts like the close button and runs the
        // cancel callback.
        EscapeKey.instance.AddAction(new EventDelegate(Btn_Cancel));

        SoundManager.instance.PlayOneShot(28);
    }
    public void Show(string _text, string _subText, EventDelegate _ok, EventDelegate _cancel = null, int _okTextIdx = 42, int _closeTextIdx = 17, EventDelegate _delegate_X = null) {
        isShow = true;
        SubPanel.SetActive(true);
        ContentText.text = _text;
        SubContentText.text = _subText;
        okBtnText.text = LoadTextData.Get_UI(_okTextIdx);
        closeBtnText.text = LoadTextData.Get_UI(_closeTextIdx);
        delegate_Ok = _ok;
        delegate_Cancel = _cancel;
        delegate_X = _delegate_X;
        innerPanel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0f);
        EscapeKey.instance.AddAction(new EventDelegate(Btn_Cancel));
    }

    public void Btn_Ok() {
        EscapeKey.instance.RemoveAction();

        // The callback runs before the hide animation starts.
        if (delegate_Ok != null) {
            delegate_Ok();
        }

        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }
    public void Btn_Cancel() {
        EscapeKey.instance.RemoveAction();

        if (delegate_Cancel != null) {
            delegate_Cancel();
        }

        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }
    public void Btn_X() {
        EscapeKey.instance.RemoveAction();

        if (delegate_X != null) {
            delegate_X();
        }

        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }

    public void Hide() {
        isShow = false;
        innerPanel.SetActive(false);
    }
}
