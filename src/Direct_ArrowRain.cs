/*
 * Rains arrows on a zone for the skill's time. Play stores the damage and time, sizes the
 * particle emitter to the zone radius and starts CheckingDeal. Every 0.35 s CheckingDeal spends
 * one tick of the time and hits each enemy of the player inside the circle for the damage. It
 * hides the zone once the time runs out.
 */
using System.Collections;
using UnityEngine;

public class Direct_ArrowRain : DirectorItem
{
    public const int checkingMaxChar = 30;
    public const float checkingTime = 0.35f;

    [SerializeField]
    ParticleSystem innerParticle;

    Collider2D[] cols = new Collider2D[checkingMaxChar];
    Vector2 checkingPos;

    float Size;
    int Dmg;
    float RainTime;

    public void Play(Vector2 _pos, int _dmg, float _time, float _size)
    {
        isActive = true;
        Dmg = _dmg;
        RainTime = _time;

        var shape = innerParticle.shape;

        shape.radius = _size;
        Size = _size;

        checkingPos = _pos;
        thisTrans.position = _pos;

        thisGobj.SetActive(true);
        StartCoroutine(CheckingDeal());
    }

    IEnumerator CheckingDeal()
    {
        while (RainTime > 0)
        {
            yield return new WaitForSeconds(checkingTime);
            RainTime -= checkingTime;

            int count = Physics2D.OverlapCircleNonAlloc(checkingPos, Size, cols, MonoSingleton<HeroManager>.instance.userGO.WatchLayer_Enemy);

            for (int i = 0; i < count; i++)
            {
                Deal(cols[i].GetComponent<GO>());
            }
        }

        Hide();
    }

    void Deal(GO _go)
    {
        if (_go != null)
        {
            _go.go_State.ReceiveDamage(MonoSingleton<HeroManager>.instance.userGO, Dmg, 1, 1);
        }
    }

    public void Hide()
    {
        isActive = false;
        thisGobj.SetActive(false);
    }
}
