/*
 * A breakable stone that can drop in from above. Active adds a SkyDropObject the first time, plays
 * a 0.65 second fall, and on landing sets the state to Off, which shows the intact body with its
 * collider. Death goes through SetState to Destroy. That moves the layer to Garbage, swaps in the
 * broken object and disables the collider. RelayGame undoes the HP and layer changes when a game
 * is replayed from a destroyed state.
 */
using UnityEngine;

public class OBJ_Stone : GO_EventObj
{

    [SerializeField]
    private GameObject innerObj;
    [SerializeField]
    private GameObject destoryObj;
    [SerializeField]
    private BoxCollider2D boxCol;

    SkyDropObject skyDropObj;

    public override Vector3 GetOrgPos()
    {
        if(skyDropObj != null)
        {
            // Once a drop component exists, the position it recorded is reported instead of the
            // current one.
            return skyDropObj._OrgPos;
        }
        else
        {
            return thisTrans.position;
        }
    }

    public void Init(int _idx, bool _isActive)
    {
        oClass = ObjClass.Stone;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        eState = EventObjState.Off;
        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
        else
        {
            SetState(eState);
        }
    }
    private void OnEnable()
    {
        SetLook(eState);
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            // These three states share the intact look.
            case EventObjState.On:
            case EventObjState.Off:
            case EventObjState.Active:
                innerObj.SetActive(true);
                destoryObj.SetActive(false);
                thisGobj.SetActive(true);
                boxCol.enabled = true;
                break;
            case EventObjState.Inactive:
                thisGobj.SetActive(false);
                break;
            // Covers Destroy and any other state not listed above.
            default:
                // Because the layer is changed here, RelayGame has to put it back to Layers.Obj.
                thisGobj.layer = Layers.Garbage;
                innerObj.SetActive(false);
                destoryObj.SetActive(true);
                boxCol.enabled = false;
                break;
        }
    }
    public override void RelayGame(EventObjState prevEventState)
    {
        // Only a stone replayed from Destroy gets its HP refilled and its layer restored.
        if (prevEventState != EventObjState.Destroy) { return; }

        go_State.Hp = go_State.MaxHp;
        thisGobj.layer = Layers.Obj;
    }

    public override void On()
    {
        SetLook(EventObjState.On);
    }
    public override void Off()
    {
        SetLook(EventObjState.Off);
    }
    public override void Active()
    {
        if(skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }

        skyDropObj.Play(0.65f, new EventDelegate(EndDrop));
        
    }
    public void EndDrop()
    {
        eState = EventObjState.Off;
        SetState(eState);
    }

    public override void Inactive()
    {
        SetLook(EventObjState.Inactive);
        if (skyDropObj != null)
        {
            // A hidden stone also has SetOrgPos called on its drop component before any later
            // drop.
            skyDropObj.SetOrgPos();
        }
    }
    public override void eDestroy()
    {
        SoundManager.instance.PlayOneShot(Sound_Destory);
        SetLook(EventObjState.Destroy);
    }
    public override void Dead()
    {
        // Death is routed through the state change rather than hiding the stone directly.
        SetState(EventObjState.Destroy);
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.SetBodyEnabled:
                boxCol.enabled = true;
                enabled = true;
                break;
            case GO_InteractionType.SetBodyDisabled:
                boxCol.enabled = false;
                enabled = false;
                break;
        }
    }

}
