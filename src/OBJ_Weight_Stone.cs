/*
 * A stone that can be pushed, reset to its start point and dropped from the sky. Every 0.1 s,
 * CheckPush makes the rigidbody dynamic while something on the Discern_Me layer is within size of
 * the stone, and kinematic otherwise, so the stone moves only while it is being pushed. Active,
 * which On also calls, puts the stone back at the position saved in Init and plays a 0.65 s drop.
 * The drop runs through a SkyDropObject added on first use, whose callback EndDrop sets the Off
 * state.
 */
using UnityEngine;
using System.Collections;

public class OBJ_Weight_Stone : GO_EventObj
{
    [SerializeField]
    float size;
    [SerializeField]
    PolyNavAgent agent;
    [SerializeField]
    Rigidbody2D thisRigid;
    [SerializeField]
    CircleCollider2D thisCol;
    /// <summary>
    /// The position at Init; Active moves the stone back here before each drop.
    /// </summary>
    Vector3 orgPos;

    SkyDropObject skyDropObj;

    /// <summary>
    /// Once a SkyDropObject exists, its stored origin is reported instead of the current position.
    /// </summary>
    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
            return skyDropObj._OrgPos;
        else
            return thisTrans.position;
    }

    public void Init(int _idx, bool isActive)
    {
        oClass = ObjClass.Weight_Stone;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        agent.Init(transform, null, null);
        // Stays kinematic until CheckPush first finds something close enough to push.
        thisRigid.isKinematic = true;

        idx = _idx;
        if (isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        orgPos = thisTrans.position;
    }

    /// <summary>
    /// Coroutines stop with the GameObject, so CheckPush restarts on each enable.
    /// </summary>
    void OnEnable()
    {
        SetLook(eState);
        StartCoroutine(CheckPush());
    }

    IEnumerator CheckPush()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            // Rigidbody콜라이더 transform 주의.
            Collider2D col = Physics2D.OverlapCircle(thisTrans.position, size, LayerMasks.Discern_Me);
            if (col == null)
            {
                thisRigid.isKinematic = true;
                continue;
            }

            thisRigid.isKinematic = false;
        }
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                thisGobj.SetActive(true);
                break;

            case EventObjState.On:
                thisGobj.SetActive(true);
                break;

            case EventObjState.Active:
                thisGobj.SetActive(true);
                break;

            case EventObjState.Inactive:
                thisGobj.SetActive(false);
                break;

            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.SetBodyEnabled:
                thisCol.enabled = true;
                agent.enabled = true;
                this.enabled = true;
                break;

            // Disabling this component does not stop CheckPush; only deactivating the GameObject
            // does.
            case GO_InteractionType.SetBodyDisabled:
                thisCol.enabled = false;
                agent.enabled = false;
                this.enabled = false;
                break;
        }
    }

    public override void On()
    {
        thisGobj.SetActive(true);
        Active();
    }

    public override void Off()
    {
        thisGobj.SetActive(true);
    }

    public override void Active()
    {
        thisGobj.SetActive(true);
        if (skyDropObj == null)
        {
            // Added only once and reused by every later drop.
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }
        thisTrans.position = orgPos;
        skyDropObj.Play(0.65f, new EventDelegate(EndDrop));
    }

    public void EndDrop()
    {
        eState = EventObjState.Off;
        SetLook(EventObjState.Off);
    }

    public override void Inactive()
    {
        thisGobj.SetActive(false);
        if (skyDropObj != null)
            skyDropObj.SetOrgPos();
    }

    public override void eDestroy()
    {
        thisGobj.SetActive(false);
    }
}
