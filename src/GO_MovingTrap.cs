/*
 * A hazard that follows a path through GO_ObjectMove. While activated, it damages up to 8
 * colliders on the Watch_NeutralToEnemy layers in a Width by Height box around itself every
 * DamageInterval seconds. Movement runs only while Speed is above zero, so a trap set up by the
 * short Init stays still unless Speed is already set.
 */
using UnityEngine;


public class GO_MovingTrap : GO_ObjectMove
{
    public int Damage = 1;
    public float Height = 1f;
    public float Width = 1f;
    public float DamageInterval = 0.5f;
    Collider2D[] Colliders = new Collider2D[8];

    float DamageTimeCode;
    int CollidersCount;
    public bool isActivated;

    private void Start()
    {
        Node[] Points = new Node[3];
        Points[0] = new Node(new Vector2(22f, -23f), 0f);
        Points[1] = new Node(new Vector2(24f, -23f), 1f);
        Points[2] = new Node(new Vector2(24f, -25f), 2f);
        // The three points do not loop, so MoveInit expands them to 0, 1, 2, 1 and the trap moves
        // back and forth, pausing for each point's delay. It starts at (23, -23) and heads first
        // to (22, -23).
        Init(new Vector2(23f, -23f), 1, 1.1f, 1.2f, Points, 1f, false);
        Activate();
    }

    /// <summary>
    /// Sets up a trap without a path, and Speed keeps its serialized value.
    /// </summary>
    void Init(Vector2 _pos, int _damage, float _height, float _width)
    {
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        thisTrans = transform;
        thisGobj = gameObject;
        Height = _height;
        Width = _width;
        thisTrans.position = _pos;
        Damage = _damage;
    }

    void Init(Vector2 _pos, int _damage, float _height, float _width, Node[] _movePoint, float _speed, bool _iscirculation)
    {
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        MoveInit(_movePoint, _speed, _iscirculation);
        thisTrans = transform;
        thisGobj = gameObject;
        Height = _height;
        Width = _width;
        thisTrans.position = _pos;
        Damage = _damage;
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
        // The box corners sit at half Width and half Height, so a 1.2 by 1.1 box spans 0.6 left
        // and right and 0.55 up and down.
        CollidersCount = Physics2D.OverlapAreaNonAlloc(thisTrans.position + new Vector3(0.5f * Width, 0.5f * Height), thisTrans.position - new Vector3(0.5f * Width, 0.5f * Height), Colliders, LayerMasks.Watch_NeutralToEnemy);
        if (Colliders != null)
        {
            for (int i = 0; i < CollidersCount; i++)
            {
                Colliders[i].GetComponent<GO_State>().ReceiveDamage(this, Damage, 1, 0);
            }
        }
    }

    void Update()
    {
        if (isActivated)
        {
            if (Speed > 0)
            {
                MoveUpdate();
            }
            DamageTimeCode += Time.deltaTime;
            // The damage counter runs whether or not the trap moves.
            if (DamageTimeCode > DamageInterval)
            {
                DamageTimeCode = 0f;
                CheckForDamage();
            }
        }
    }
}
