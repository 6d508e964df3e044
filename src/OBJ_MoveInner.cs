/*
 * A damaging block that hurts living bodies near it and can also fall in from above. When isDeal
 * is set, Update runs a check at most every 0.35 seconds. Each check finds up to ten bodies in the
 * Life_All layers within 0.55 units, pushes each one away from the block's centre and applies
 * damage based on the block's own attack value. One sound plays per check that hit anything. Drop
 * adds a SkyDropObject the first time it is needed and plays a 0.8 second fall, and Hide
 * deactivates the block and calls SetOrgPos on that drop component.
 */
using UnityEngine;

public class OBJ_MoveInner : GO
{
    [SerializeField]
    private Collider2D col2d;

    /// <summary>
    /// Reused buffer for the non-allocating overlap query. At most ten hits are seen per check, and
    /// any further overlaps that frame are ignored.
    /// </summary>
    Collider2D[] cols = new Collider2D[10];

    [SerializeField]
    private bool isDeal;
    /// <summary>
    /// The next Time.time at which a damage check may run. It starts at zero, so the first check
    /// runs on the first Update.
    /// </summary>
    private float lastDealTime;

    public SkyDropObject skyDropObj;

    public Vector3 orgPos;

    public void Init(Transform parent, Vector2 _locPos)
    {
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        if (isDeal)
        {
            go_State.SetTrapState();
        }
        thisTrans.SetParent(parent);
        thisTrans.localPosition = _locPos;
        // The world position is read after parenting, so it includes the parent's transform.
        orgPos = thisTrans.position;
    }
    private void OnEnable()
    {
        if (isDeal)
        {
            go_State.SetTrapUDG();
        }
    }
    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.SetBodyEnabled:
                col2d.enabled = true;
                // The enabled flag also gates Update, so disabling the body stops damage checks as
                // well as collisions.
                enabled = true;
                break;
            case GO_InteractionType.SetBodyDisabled:
                col2d.enabled = false;
                enabled = false;
                break;
        }
    }

    public void OnEffect()
    {
        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.green);
    }
    public void OffEffect()
    {
        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.red);
    }

    public override void Dead()
    {
    }

    public void Drop(EventDelegate _edelaget = null)
    {
        if(skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }
        
        skyDropObj.Play(0.8f, _edelaget);
    }
    public void Hide()
    {
        thisGobj.SetActive(false);
        if(skyDropObj != null)
        {
            skyDropObj.SetOrgPos();
        }
    }

    void Update()
    {
        if (isDeal)
        {
            DealChecking();
        }
    }

    private void DealChecking()
    {
        // Throttle: a check at time 2.0 sets the next allowed time to 2.35, and frames in between
        // return here.
        if(lastDealTime > Time.time) { return; }
        lastDealTime = Time.time + 0.35f;

        int calNum = Physics2D.OverlapCircleNonAlloc(thisTrans.position, 0.55f, cols, LayerMasks.Life_All);

        for (int i = 0; i < calNum; i++)
        {
            // Each collider found in the buffer is handed to Deal as its GO component.
            Deal(cols[i].GetComponent<GO>());
        }
        if(calNum > 0)
        {
            SoundManager.instance.PlayOneShot(Sound_Function0);
        }

    }

    private void Deal(GO _go)
    {
        // If a target sits exactly on the block's centre, normalizing the zero vector gives zero,
        // so it takes damage without being pushed.
        Vector3 dir = (_go.thisTrans.position - thisTrans.position).normalized;
        _go.AddForce(dir, 0.7f, 0.08f);
        _go.go_State.ReceiveDamage(this, go_State.Att, 1, 1f);

    }

}
