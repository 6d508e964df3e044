/*
 * Shows one alert with optional sub text. Show fills the texts and plays the show animation, Ok or
 * Close start the hide animation, and Hide clears the visible state. While the alert is open, the
 * escape key is routed to Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class LB_Alert : MonoBehaviour {

    /// <summary>
    /// Set by Show and cleared only by Hide, so it stays true while the hide animation plays.
    /// </summary>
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


    public void Show(string _text, int _okTextIdx = 42) {
        isShow = true;
        SubPanel.SetActive(false);
        ContentText.text = _text;
        // The OK label is looked up in the UI text table by index.
        okBtnText.text = LoadTextData.Get_UI(_okTextIdx);
        innerPanel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0f);
        EscapeKey.instance.AddAction(new EventDelegate(Close));

        SoundManager.instance.PlayOneShot(28);
    }
    public void Show(string _text, string _subText, int _okTextIdx = 42) {
        isShow = true;
        SubPanel.SetActive(true);
        ContentText.text = _text;
        SubContentText.text = _subText;
        okBtnText.text = LoadTextData.Get_UI(_okTextIdx);
        innerPanel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0f);
        EscapeKey.instance.AddAction(new EventDelegate(Close));
    }

    /// <summary>
    /// Same as Close; both pair with the AddAction made in Show.
    /// </summary>
    public void Ok() {
        EscapeKey.instance.RemoveAction();
        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }


    public void Close() {
        EscapeKey.instance.RemoveAction();
        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }

    public void Hide() {
        isShow = false;
        innerPanel.SetActive(false);
    }
}
