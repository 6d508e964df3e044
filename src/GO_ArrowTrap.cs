/*
 * An arrow trap that checks every Interval seconds while activated. It looks for anything on the
 * Watch_NeutralToEnemy layers in a strip running from the trap along Direction and, if something
 * is found, fires a straight projectile from ActionManager along that strip. Start sets it up
 * facing right with a one-second interval.
 */
using UnityEngine;


public class GO_ArrowTrap : GO
{
    public SpriteRenderer thisSprRen;
    public Vector3 Direction;
    public float Interval;
    float IntervalTC;
    public bool isActivated;
    public int Damage = 1;
    public float Size = 1f;

    private void Start()
    {
        Init(Vector2.zero, 1, 1, 1f);
        isActivated = true;
    }

    void Init(Vector2 _pos, int _damage, int _direction, float _interval)
    {
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        Damage = _damage;
        Interval = _interval;

        // 0 is up, 1 right, 2 down and 3 left, each 5 units long; any other value keeps the
        // current Direction.
        switch(_direction)
        {
            case 0:
                Direction = new Vector3(0.1f, 5f);
                break;

            case 1:
                Direction = new Vector3(5f, 0.1f);
                break;

            case 2:
                Direction = new Vector3(0f, -5f);
                break;

            case 3:
                Direction = new Vector3(-5f, 0f);
                break;
        }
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

    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {

    }

    void CheckForDamage()
    {
        if (Physics2D.OverlapArea(thisTrans.position + Direction, thisTrans.position, LayerMasks.Watch_NeutralToEnemy))
        {
            // The shot starts half a unit out along Direction and aims at the far end; facing
            // right, it goes from about +(0.5, 0.01) to +(5, 0.1).
            MonoSingleton<ActionManager>.instance.GetStraight().Fire(thisTrans.position + (Direction.normalized * 0.5f), thisTrans.position + Direction, this, 1, 0, 0);
        }
    }

    void Update()
    {
        if (isActivated)
        {
            IntervalTC += Time.deltaTime;
            if (IntervalTC >= Interval)
            {
                // Reset to zero rather than reduced by Interval, so the leftover time of the frame
                // is dropped.
                IntervalTC = 0f;
                CheckForDamage();
            }
        }
    }
}
