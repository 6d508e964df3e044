/*
 * A single floor rune that lights when an ally is within 0.35 units and stays lit for the parent's
 * checkingTime after the ally last touched it, then goes dark. Each time it lights, it asks the
 * parent whether every rune is now lit. Colour changes fade over 0.3 seconds using one coroutine
 * at a time, and each state change stops the previous fade. On is the final state set by the
 * parent; a rune in On ignores overlaps and never times out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 상태 : On, Off, Shot_On
/// </summary>
public enum ERuneType { Off, ShotOn, On }

public class OBJ_ERuneInner : MonoBehaviour
{
    OBJ_ERune parentClass;
    float _time;
    const float _colorTime = 0.3f;

    [SerializeField]
    private Transform thisTrans;
    [SerializeField]
    private SpriteRenderer onSprite;
    [SerializeField]
    private GameObject particle;

    public ERuneType _type = ERuneType.Off;

    /// <summary>
    /// Same hue as shotOnColor but fully transparent, so going Off fades the rune out rather than
    /// changing its colour.
    /// </summary>
    Color offColor = new Color(1, 83/255f, 243/255f, 0);
    Color shotOnColor = new Color(1, 83/255f, 243/255f, 1);
    Color OnColor = new Color(253/255f, 1, 83/255f, 1);

    Collider2D col;
    Coroutine coroutine;

    /// <summary>
    /// Lerps from _start to _end over _colorTime; at 0.15 seconds the colour is halfway, and it
    /// ends exactly on _end.
    /// </summary>
    IEnumerator IEColor(Color _start, Color _end)
    {
        float _tempTime = 0.0f;

        onSprite.color = _start;

        while (true)
        {
            yield return null;

            _tempTime += Time.deltaTime;
            onSprite.color = Color.Lerp(_start, _end, _tempTime / _colorTime);

            if (_tempTime >= _colorTime) break;
        }

        onSprite.color = _end;
    }

    public void Init(OBJ_ERune _rune, Vector2 _locPos)
    {
        _type = ERuneType.Off;
        parentClass = _rune;
        // Parented to the group, so _locPos is relative to the group's position.
        thisTrans.SetParent(_rune.thisTrans);
        thisTrans.localPosition = _locPos;
    }

    public void SetOn()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // From Off it jumps straight to the On colour; from a lit state it fades from the current
        // colour.
        if (_type == ERuneType.Off)
        {
            onSprite.color = OnColor;
        }
        else
        {
            coroutine = StartCoroutine(IEColor(onSprite.color, OnColor));
        }
        
        _type = ERuneType.On;

        particle.SetActive(true);
    }

    public void SetShotOn()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // If already lit, it snaps to the lit colour; otherwise it fades in from the current
        // colour.
        if(_type == ERuneType.ShotOn)
        {
            onSprite.color = shotOnColor;
        }
        else
        {
            coroutine = StartCoroutine(IEColor(onSprite.color, shotOnColor));
        }
        
        SoundManager.instance.PlayOneShot(58);

        // Every fresh lighting refills the timer to the parent's checkingTime.
        _time = parentClass.checkingTime;
        _type = ERuneType.ShotOn;

        particle.SetActive(false);
        // Called after _type is set to ShotOn, so this rune already counts as lit when the parent
        // checks.
        parentClass.CheckingAllOn();
    }

    public void SetOff()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // Already Off snaps to the transparent colour; otherwise it fades out from the current
        // colour.
        if (_type == ERuneType.Off)
        {
            onSprite.color = offColor;
        }
        else
        {
            coroutine = StartCoroutine(IEColor(onSprite.color, offColor));
        }

        _time = 0;
        _type = ERuneType.Off;

        particle.SetActive(false);
    }

    void Update()
    {
        switch (_type)
        {
            case ERuneType.On:
                break;
            case ERuneType.Off:
                col = Physics2D.OverlapCircle(thisTrans.position, 0.35f, LayerMasks.Watch_AllyToAlly);

                if (col != null)
                {
                    SetShotOn();
                }
                break;
            case ERuneType.ShotOn:
                col = Physics2D.OverlapCircle(thisTrans.position, 0.35f, LayerMasks.Watch_AllyToAlly);

                // An ally still standing here keeps refilling the timer. Once the ally leaves, it
                // counts down, so with a checkingTime of 2 the rune goes dark 2 seconds after the
                // last contact.
                if (col != null)
                {
                    _time = parentClass.checkingTime;
                }

                _time -= Time.deltaTime;

                if (_time <= 0)
                {
                    SetOff();
                }
                break;
        }
    }
}
