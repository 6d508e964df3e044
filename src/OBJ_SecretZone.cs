/*
 * Marks a hidden area as found the first time the player's layer enters its box. Update polls a
 * box at the position recorded in Init while eState is Off, and a hit sets the state to On. On
 * records the find, plays a sound, sets isEnd and hides the zone, after which Off, Inactive and
 * eDestroy do nothing. RelayGame and Active arm it again.
 */
using UnityEngine;

public class OBJ_SecretZone : GO_EventObj
{

    bool isEnd;
    Vector2 overlapSize;
    Vector3 nowPos;
    

    public void Init(int _idx, bool _isActive, float _sizeX, float _sizeY)
    {
        oClass = ObjClass.BoxTrigger;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        
        eState              = EventObjState.Off;

        overlapSize         = new Vector2(_sizeX, _sizeY);

        

        if (!_isActive)
        {
            eState              = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        // The check box stays at this spawn position even if the object is moved later.
        nowPos          = thisTrans.position;
    }

    private void Update()
    {
        // Polls only while unfound and Off, so the find is counted once.
        if (isEnd || eState != EventObjState.Off) return;

        Collider2D _col = Physics2D.OverlapBox(nowPos, overlapSize, 0, LayerMasks.Discern_Me);
        if (_col != null)
        {
            SetState(EventObjState.On);
        }
        
    }

    public override void RelayGame(EventObjState prevEventState)
    {
        // Re-arms only zones that were Off or Active before the replay.
        if (prevEventState == EventObjState.Off || prevEventState == EventObjState.Active)
        {
            isEnd = false;
            thisGobj.SetActive(true);
        }
    }

    public override void SetLook(EventObjState _e)
    {
        
    }

    public override void On()
    {
        if (isEnd) return;
        GamePlayLog.AddFindSecreteZone(1);

        SoundManager.instance.PlayOneShot(30);

        isEnd = true;
        thisGobj.SetActive(false);
    }

    public override void Off()
    {
        if (isEnd) return;
    }

    public override void Active()
    {
        isEnd = false;
        eState = EventObjState.Off;
        thisGobj.SetActive(true);
    }

    public override void Inactive()
    {
        if (isEnd) return;
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        if (isEnd) return;
        Destroy(thisGobj);
    }

}
