/*
 * A timed mine. Once activated, it checks for anything on the Watch_NeutralToEnemy layers within
 * Size. When something is found, it pulses its child sprite for Delay seconds and then explodes,
 * dealing three times Damage to up to 8 colliders within Range. Update runs one phase per frame,
 * checked in the order exploded, triggered, armed, so each later flag overrides the earlier ones.
 * After the blast, the child shows the Pow sprite, grows, holds and shrinks, and the mine destroys
 * itself one second later.
 */
using UnityEngine;

public class GO_Mine : GO
{
    [SerializeField]
    SpriteRenderer childSR;
    [SerializeField]
    Transform childTrans;
    public Sprite Pow;
    public int Damage;
    public float Size;
    public float Range;
    public float Delay;
    public float CheckInterval;
    float DelayTimeCode;
    float CheckIntervalTC;
    float AnimationTC;
    int CollidersCount;
    Collider2D[] Colliders = new Collider2D[8];
    bool isActivated = false;
    bool isTriggered = false;
    bool isBoomed = false;

    private void Start()
    {
        // Damage 50 (150 per blast), a trigger radius of 0.5, a blast radius of 2 and a 3 s fuse.
        Init(Vector2.zero, 50, 0.5f, 2f, 3f);
        Activate();
    }

    void Init(Vector2 _pos, int _damage, float _size, float _range, float _delay)
    {
        thisTrans = transform;
        thisGobj = gameObject;
        Damage = _damage;
        Range = _range;
        Size = _size;
        Delay = _delay;
    }

    void Update()
    {
        if (isBoomed)
        {
            AfterBoom();
        }
        else if (isTriggered)
        {
            Ani();
        }
        else if (isActivated)
        {
            CheckIntervalTC += Time.deltaTime;
            // CheckIntervalTC is not reset, so once it first reaches CheckInterval the trigger is
            // tested every frame.
            if (CheckIntervalTC >= CheckInterval)
            {
                CheckTrigger();
            }
        }
    }

    void CheckTrigger()
    {
        if (Physics2D.OverlapCircle(thisTrans.position, Size, LayerMasks.Watch_NeutralToEnemy) != null)
        {
            isTriggered = true;
            // Starting at 0.15 makes the first pulse half length: scale 1 grows to about 1.15 by
            // 0.3 s, then shrinks to about 0.85 by 0.6 s.
            AnimationTC = 0.15f;
            childTrans.localScale = new Vector3(1, 1);
        }
    }

    void Ani()
    {
        DelayTimeCode += Time.deltaTime;
        AnimationTC += Time.deltaTime;
        if (AnimationTC < 0.3)
        {
            childTrans.localScale += new Vector3(1, 1) * Time.deltaTime;
        }
        else if (AnimationTC < 0.6)
        {
            childTrans.localScale -= new Vector3(1, 1) * Time.deltaTime;
        }
        else if (AnimationTC > 0.6)
        {
            AnimationTC = 0;
        }

        if (DelayTimeCode > Delay)
        {
            // Reset so that AfterBoom times its animation from the blast.
            AnimationTC = 0;
            Boom();
        }
    }

    void Boom()
    {
        CollidersCount = Physics2D.OverlapCircleNonAlloc(thisTrans.position, Range, Colliders, LayerMasks.Watch_NeutralToEnemy);
        for (int i = 0; i < CollidersCount; i++)
        {
            Colliders[i].GetComponent<GO_State>().ReceiveDamage(this, Damage * 3, 1, 0);
        }
        isBoomed = true;
        childSR.sprite = Pow;
        childSR.sortingLayerName = "ParticleTop";
        childSR.color = new Color(1, 1, 1, 0.8f);

        childTrans.localScale = new Vector3(2, 2);
    }

    void AfterBoom ()
    {
        AnimationTC += Time.deltaTime;
        // Grows by 3 per second for 0.3 s (from 2 to about 2.9), holds until 0.8 s, then shrinks
        // by 10 per second to about 0.9 by 1 s and is destroyed. The > 1 test comes first, so
        // destruction takes precedence.
        if (AnimationTC < 0.3)
        {
            childTrans.localScale += new Vector3(1, 1) * Time.deltaTime * 3;
        }
        else if (AnimationTC > 1)
        {
            Destroy(gameObject);
        }
        else if (AnimationTC > 0.8)
        {
            childTrans.localScale -= new Vector3(1, 1) * Time.deltaTime * 10;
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
}
