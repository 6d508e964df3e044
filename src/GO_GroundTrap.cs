/*
 * A ground spike trap that, while activated, alternates between RelaxTime retracted and
 * DurationTime extended. Update flips isOn when the current phase runs out and sets isAniOn. Ani
 * then steps the sprite one frame every TransitionTime, up to the last sprite or down to the
 * first. While isOn, every DamageInterval it damages up to 8 colliders in a Size by Size square
 * centred on the trap. Deactivate waits for the spikes to retract before stopping.
 */
using UnityEngine;


public class GO_GroundTrap : GO
{
    public SpriteRenderer thisSprRen;
    public float DurationTime;
    public float RelaxTime;
    public float TransitionTime;
    public int Damage = 1;
    public float Size = 1f;
    public float DamageInterval = 0.1f;
    Collider2D[] Colliders = new Collider2D[8];

    float TimeCode;
    float TransitionTimeCode;

    float DamageTimeCode;
    int CollidersCount;
    public bool isActivated;
    bool willDeactivate = false;
    bool isOn = false;
    bool isAniOn = false;
    [SerializeField]
    Sprite[] Sprites;
    int LastSpriteNum;
    /// <summary>
    /// Index of the sprite on show; it starts at 0, the retracted frame.
    /// </summary>
    int SpriteNow = 0;

    private void Start()
    {
        Init(new Vector2(1f, 1f), 1, 1f);
        Activate();
    }

    void Init(Vector2 _pos, int _damage, float _size)
    {
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        Size = _size;
        Damage = _damage;
        LastSpriteNum = Sprites.Length - 1;
    }

    void Ani()
    {
        if (isOn)
        {
            // With 4 sprites and TransitionTime 0.05, the rise takes 3 steps of just over 0.05 s
            // each to go from sprite 0 to sprite 3.
            TransitionTimeCode += Time.deltaTime;
            if (TransitionTimeCode > TransitionTime)
            {
                TransitionTimeCode = 0f;
                SpriteNow += 1;
                thisSprRen.sprite = Sprites[SpriteNow];
                if (SpriteNow == LastSpriteNum)
                {
                    isAniOn = false;
                }
            }
        }
        else if (!isOn)
        {
            TransitionTimeCode += Time.deltaTime;
            if (TransitionTimeCode > TransitionTime)
            {
                TransitionTimeCode = 0f;
                if (SpriteNow > 0)
                {
                    SpriteNow -= 1;
                }
                thisSprRen.sprite = Sprites[SpriteNow];
                if (SpriteNow == 0)
                {
                    isAniOn = false;
                    if (willDeactivate)
                    {
                        isActivated = false;
                        willDeactivate = false;
                    }
                }
            }
        }
    }

    public void Activate()
    {
        isActivated = true;
        isOn = false;
        // Starting the counter at RelaxTime makes the next Update raise the spikes at once.
        TimeCode = RelaxTime;
    }

    public void Deactivate()
    {
        if (isOn)
        {
            // Ends the extended phase on the next Update. Ani then clears isActivated when the
            // retract animation reaches sprite 0.
            TimeCode = DurationTime;
            willDeactivate = true;
        }
        else
        {
            isActivated = false;
        }
    }

    public override void Dead()
    {

    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {

    }

    void CheckForDamage()
    {
        // The corners sit at plus and minus Size/2, so Size 1 covers a 1 by 1 square centred on
        // the trap.
        CollidersCount = Physics2D.OverlapAreaNonAlloc(thisTrans.position + new Vector3(0.5f * Size, 0.5f * Size), thisTrans.position - new Vector3(0.5f * Size, 0.5f * Size), Colliders, LayerMasks.Watch_NeutralToEnemy);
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
            TimeCode += Time.deltaTime;
            if (TimeCode >= DurationTime && isOn == true)
            {
                TimeCode = 0;
                isAniOn = true;
                isOn = false;
            }
            if (TimeCode >= RelaxTime && isOn == false)
            {
                TimeCode = 0;
                isAniOn = true;
                isOn = true;
            }

            if (isAniOn)
            {
                Ani();
            }

            // Damage starts as soon as isOn is set, while the rise animation is still playing.
            if (isOn)
            {
                DamageTimeCode += Time.deltaTime;
                if (DamageTimeCode > DamageInterval)
                {
                    DamageTimeCode = 0f;
                    CheckForDamage();
                }
            }
        }
    }
}
