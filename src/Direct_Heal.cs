/*
 * Places a healing zone on the heroes' side. Play stores the number of heals and the share of
 * max HP each restores, sizes the particle emitter to the zone radius and starts CheckingHeal.
 * Every 0.5 s CheckingHeal spends one heal and restores that share to each hero and ally inside
 * the circle. It hides the zone after the last heal.
 */
using System.Collections;
using UnityEngine;

public class Direct_Heal : DirectorItem
{
    public const int checkingMaxChar = 30;
    public const float checkingTime = 0.5f;

    /// <summary>
    /// The marker lasts until the last heal: 5 heals 0.5 s apart give 2.5 s.
    /// </summary>
    public static float GetSkillUsingTime(int _value)
    {
        return _value * checkingTime;
    }

    [SerializeField]
    ParticleSystem innerParticle;

    Collider2D[] cols = new Collider2D[checkingMaxChar];
    Vector2 checkingPos;

    float Size;
    float HealPercent;
    int HealCount;

    public void Play(Vector2 _pos, int _healCount, float _healPercent, float _size)
    {
        isActive = true;
        HealCount = _healCount;
        HealPercent = _healPercent;

        var shape = innerParticle.shape;

        shape.radius = _size;
        Size = _size;

        checkingPos = _pos;
        thisTrans.position = _pos;

        thisGobj.SetActive(true);
        StartCoroutine(CheckingHeal());
    }

    IEnumerator CheckingHeal()
    {
        while (HealCount > 0)
        {
            yield return new WaitForSeconds(checkingTime);
            HealCount--;

            int count = Physics2D.OverlapCircleNonAlloc(checkingPos, Size, cols, LayerMasks.Watch_AllyToAlly);

            for (int i = 0; i < count; i++)
            {
                HealChar(cols[i].GetComponent<GO_Character>());
            }
        }

        Hide();
    }

    void HealChar(GO_Character _char)
    {
        if (_char != null)
        {
            _char.go_State.RecoverHp(HealPercent);
        }
    }

    public void Hide()
    {
        isActive = false;
        thisGobj.SetActive(false);
    }
}
