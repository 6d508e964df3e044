/*
 * Places an ice zone that slows enemy characters. Play stores the slow settings, sizes the
 * particle emitter to the zone radius and starts CheckingSlow. Every 0.35 s CheckingSlow spends
 * one tick of SlowTime and slows each enemy inside the circle. It hides the zone one tick after
 * SlowTime runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Direct_Ice : DirectorItem
{
    public const int checkingMaxChar = 30;
    public const float checkingTime = 0.35f;

    /// <summary>
    /// Adds a fixed 0.7 s to the given time, so 1.0 gives 1.7.
    /// </summary>
    public static float GetSkillUsingTime(float _value)
    {
        return _value + 0.7f;
    }

    [SerializeField]
    ParticleSystem innerParticle;

    Collider2D[] cols = new Collider2D[checkingMaxChar];
    Vector2 checkingPos;

    float Size;
    float SlowPercent;
    float SlowTime;

    public void Play(Vector2 _pos, float _SlowPercent, float _SlowTime, float _size)
    {
        isActive = true;
        SlowPercent = _SlowPercent;
        SlowTime = _SlowTime;

        var shape = innerParticle.shape;

        shape.radius = _size;
        Size = _size;

        checkingPos = _pos;
        thisTrans.position = _pos;

        thisGobj.SetActive(true);
        SoundManager.instance.PlayOneShot((int)Voice.iceShoot);
        StartCoroutine(CheckingSlow());

    }


    IEnumerator CheckingSlow()
    {
        // Trace for a SlowTime of 1.0: checks at 0.35, 0.70 and 1.05 s leave it at -0.05, and Hide
        // then runs at 1.40 s.
        while (SlowTime > 0)
        {
            yield return new WaitForSeconds(checkingTime);
            SlowTime -= checkingTime;

            int count = Physics2D.OverlapCircleNonAlloc(checkingPos, Size, cols, LayerMasks.Discern_Enemy);

            for (int i = 0; i < count; i++)
            {
                SlowChar(cols[i].GetComponent<GO_Character>());
            }
        }

        yield return new WaitForSeconds(checkingTime);
        Hide();
    }

    void SlowChar(GO_Character _char)
    {
        if (_char != null)
        {
            _char.SetSlow(SlowPercent, checkingTime);
        }
    }

    public void Hide()
    {
        isActive = false;
        thisGobj.SetActive(false);
    }
}
