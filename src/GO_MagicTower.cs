/*
 * A tower that, every Interval seconds while activated, looks for up to 8 colliders on the
 * Watch_NeutralToEnemy layers within Range. It fires a straight projectile from ActionManager at
 * the first one reported. Start sets up a breakable tower with range 2 and a one-second interval.
 */
using UnityEngine;


public class GO_MagicTower : GO
{
    public SpriteRenderer childSprRen;
    public float Range;
    public float Interval;
    float IntervalTC;
    Collider2D[] Colliders = new Collider2D[8]; int CollidersCount;
    public bool isActivated;
    public int Damage = 1;

    private void Start()
    {
        Init(Vector2.zero, 1, 2, 1f, true);
        isActivated = true;
    }

    /// <summary>
    /// A breakable tower fetches its GO_State and registers as Obj; otherwise it registers as Etc.
    /// </summary>
    void Init(Vector2 _pos, int _damage, int _range, float _interval, bool _breakable)
    {
        if (_breakable)
        {
            go_State = GetComponent<GO_State>();
            Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        }
        else
        {
            Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        }
        Damage = _damage;
        Interval = _interval;
        Range = _range;

    }

    public void Activate()
    {
        isActivated = true;
    }

    public void Deactivate()
    {
        isActivated = false;
    }

    public override void Dead()
    {
        isActive = false;
        Destroy(thisGobj);
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {

    }

    void CheckForDamage()
    {
        CollidersCount = Physics2D.OverlapCircleNonAlloc(thisTrans.position, Range, Colliders, LayerMasks.Watch_NeutralToEnemy);
        if (CollidersCount > 0)
        {
            // Only Colliders[0] is targeted, and which collider comes first is left to the physics
            // query.
            MonoSingleton<ActionManager>.instance.GetStraight().Fire(thisTrans.position, Colliders[0].transform.position, this, 1, 0, 0);
        }
    }

    void Update()
    {
        if (isActivated)
        {
            IntervalTC += Time.deltaTime;
            if (IntervalTC >= Interval)
            {
                IntervalTC = 0f;
                CheckForDamage();
            }
        }
    }
}
