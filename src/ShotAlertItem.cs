/*
 * A single pooled pop-up alert. Show fills in the title and either a fixed text or a starting
 * number, resets the inner visuals and plays the Show animation. AnimUpNumber then runs a
 * coroutine: for numbers it counts up to the target, for text it just waits, and either way it
 * ends by playing Hide. isActive marks the item as busy from Show until Hide, and
 * ShotAlertManager.GetItem checks this flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShotAlertItem : MonoBehaviour
{
    public bool isActive = false;
    private const float numberUpTime = 1.5f;

    [SerializeField] Text Title;

    [SerializeField] Text Value;

    [SerializeField] Animator thisAnim;
    [SerializeField] GameObject innerGobj;
    [SerializeField] RectTransform innerRect;
    [SerializeField] CanvasGroup innerCGroup;

    int prevNumber;
    int nextNumber;
    ShotAlertTextType tType;
    Coroutine coroutine;

    public void Show(string _title, int _prevNumber, int _nextNumber, ShotAlertTextType _tType)
    {
        // After the game ends, alerts are ignored and isActive is left unchanged.
        if (MonoSingleton<GameManager>.instance.isEndGame) return;

        isActive = true;
        prevNumber = _prevNumber;
        nextNumber = _nextNumber;
        tType = _tType;
        Title.text = _title;

        // When an item is reused, its previous count is stopped so two coroutines never write to
        // Value at once.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        
        setValue(prevNumber);
        SetAnim();
    }

    public void Show(string _title, string _value)
    {
        if (MonoSingleton<GameManager>.instance.isEndGame) return;

        isActive = true;
        tType = ShotAlertTextType.String;
        Title.text = _title;
        Value.text = _value;

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        
        SetAnim();
    }

    void SetAnim()
    {        
        // The alert starts invisible and collapsed at the origin; the Show animation is expected
        // to bring its alpha and size back.
        innerCGroup.alpha = 0;
        innerRect.anchoredPosition = Vector2.zero;
        innerRect.sizeDelta = Vector2.zero;
        innerGobj.SetActive(true);        
        thisAnim.Play(AnimHash.Show);
    }

    void setValue(int _value)
    {
        // ShotAlertTextType.String has no case here, so text set by the string overload of Show is
        // left untouched.
        switch (tType)
        {
            case ShotAlertTextType.None:
                Value.text = _value.ToString();
                break;
            case ShotAlertTextType.Percent:
                Value.text = _value.ToString() + "%";
                break;
            case ShotAlertTextType.Plus:
                Value.text = "+" + _value.ToString();
                break;
        }
    }

    public void AnimUpNumber()
    {
        if (tType == ShotAlertTextType.String)
            coroutine = StartCoroutine(IEAnimString());
        else
            coroutine = StartCoroutine(IEAnim());
    }

    IEnumerator IEAnimString()
    {
        yield return new WaitForSeconds(0.8f);
        SoundManager.instance.PlayWithPitch(81);
        thisAnim.Play(AnimHash.Hide);
    }

    IEnumerator IEAnim()
    {
        int plusN = 1;
        if (nextNumber - prevNumber > 200) plusN = 3;
        else if (nextNumber - prevNumber > 100) plusN = 2;

        // The step size grows with the gap. A gap of 250 uses steps of 3, giving 83 steps at
        // 1.5/83 ≈ 0.018 s each. A gap of 4 gives 0.375 s, which is capped at 0.25. A zero gap
        // makes the float division infinite, which the cap also catches.
        float waitDelay = 1.5f / ((nextNumber - prevNumber)/plusN);
        if (waitDelay > 0.25f) waitDelay = 0.25f;

        float _time = Time.time;

        // The loop shows the value before adding the step and gives up after numberUpTime seconds
        // even if unfinished; the setValue after the loop always lands on nextNumber.
        while (prevNumber < nextNumber)
        {
            yield return new WaitForSeconds(waitDelay);
            setValue(prevNumber);
            SoundManager.instance.PlayWithPitch(79);
            prevNumber+=plusN;

            if (_time + numberUpTime < Time.time)
                break;
        }

        setValue(nextNumber);
        thisAnim.Play(AnimHash.Hide);

        yield break;
    }

    void Hide()
    {
        // Clearing isActive returns the item to the pool that GetItem searches.
        thisAnim.Play(AnimHash.Idle);
        innerGobj.SetActive(false);
        isActive = false;
    }
}
