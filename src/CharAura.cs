/*
 * Draws a coloured aura that follows a character for up to five seconds. Init parents it under the
 * pool and hides it. Show tints and scales it by hero grade, snaps it to the target and starts a
 * per-frame follow loop. The loop hides the aura when time runs out or the target's own active
 * flag goes off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharAura : MonoBehaviour
{
    const float MaxTime = 5f;
    [SerializeField] private SpriteRenderer[] thiSRs;
    [SerializeField] private Transform thisTrans;
    private Transform targetTrans;
    private GameObject targetGobj;

    /// <summary>
    /// 세팅
    /// </summary>
    public void Init(Transform _parent)
    {
        thisTrans.SetParent(_parent);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Grade sets both sprites' colour and a size factor: Rare ×1, Hero ×1.12, Legend ×1.2. With
    /// _size 1, a Legend aura is scaled 1.2. Any other grade returns early and leaves the aura
    /// hidden.
    /// </summary>
    public void Show(Transform _target, HeroGrade _grade, float _size = 1f)
    {
        targetTrans = _target;
        targetGobj = _target.gameObject;

        switch (_grade)
        {
            case HeroGrade.Rare:
                thiSRs[0].color = Color.yellow;
                thiSRs[1].color = Color.yellow;
                break;
            case HeroGrade.Hero:
                thiSRs[0].color = Color.green;
                thiSRs[1].color = Color.green;
                _size *= 1.12f;
                break;
            case HeroGrade.Legend:
                thiSRs[0].color = new Color(1f, 0.5f, 0f);
                thiSRs[1].color = new Color(1f, 0.5f, 0f);
                _size *= 1.2f;
                break;
            default:
                return;
        }

        thisTrans.localScale = new Vector3(_size, _size, 1f);
        thisTrans.position = targetTrans.position;
        gameObject.SetActive(true);

        StartCoroutine(IEUpdate());
    }

    /// <summary>
    /// Checks after each frame. It stops once 5 s have passed or the target's own activeSelf is
    /// false, then hides the aura.
    /// </summary>
    IEnumerator IEUpdate()
    {
        float _time = 0f;

        while (true)
        {
            yield return null;
            _time += Time.deltaTime;

            if (thisTrans == null || !targetGobj.activeSelf)
                break;

            thisTrans.position = targetTrans.position;

            if (_time >= MaxTime)
                break;
        }

        Hide();
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
