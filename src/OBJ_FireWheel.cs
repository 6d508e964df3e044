/*
 * Builds a spinning ring of fire segments and starts or stops its rotation as the event state
 * changes. Init creates _size + 1 segment prefabs under FiresTrans and records the start angle,
 * the speed, the direction and whether the trap starts on. OnEnable either calls On, which
 * restarts the IEPlay rotation coroutine, or just applies the look. IEPlay turns FiresTrans every
 * frame, so all segments orbit together. Off and Inactive stop the coroutine. Each segment does
 * its own damage checks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class OBJ_FireWheel : GO_EventObj
{
    [SerializeField]
    private GameObject FiresGobj;
    [SerializeField]
    private Transform FiresTrans;
    [SerializeField]
    private GameObject prefab;

    private OBJ_FireWheelItem[] Items;

    private bool isDir=true;
    private bool isOn;
    private float angle;
    private float speed;

    private Coroutine coroutine;

    public void Init(int _idx,bool _isActive,int _isOn,int _size,int _angle,float _speed,int _isDir)
    {
        oClass = ObjClass.FireWheel;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();
        idx = _idx;
        angle = _angle;
        speed = _speed;

        isDir = _isDir == 1 ? true : false;

        // One more segment than _size, because segment n sits n units out from the hub. For
        // example, _size 3 gives four segments at local x 0, 1, 2 and 3, and segment 0 sits at the
        // centre.
        Items = new OBJ_FireWheelItem[_size + 1];

        for (int n = 0; n < Items.Length; n++)
        {
            Items[n] = Instantiate(prefab).GetComponent<OBJ_FireWheelItem>();
            Items[n].Init(this,FiresTrans,n);
        }

        if (_isOn == 1)
        {
            isOn = true;
            eState = EventObjState.On;
        }
        else
        {
            isOn = false;
            eState = EventObjState.Off;
        }

        // Inactive overrides the On/Off state, but isOn is kept, so Active can later restore the
        // remembered state.
        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

    }

    void OnEnable()
    {
        go_State.SetTrapUDG();

        if (eState == EventObjState.On)
            On();
        else
            SetLook(eState);
    }

    IEnumerator IEPlay()
    {
        // The wheel always starts at the configured angle. A speed of zero or less leaves it at
        // that angle without turning.
        FiresTrans.eulerAngles = new Vector3(0, 0, angle);

        if (speed <= 0)
            yield break;

        float _addAngle=0;

        while (true)
        {
            yield return null;

            // speed is the number of seconds per full turn. For example, speed 2 with a deltaTime
            // of 0.02 adds 3.6 degrees this frame.
            _addAngle += 360 * Time.deltaTime / speed;

            // Wraps the accumulated angle so it stays within one turn instead of growing without
            // limit.
            if (_addAngle > 360f)
                _addAngle -= 360f;

            // isDir true subtracts the angle, so the wheel turns toward negative z. isDir false
            // turns the other way, and both keep the base angle as an offset.
            if (!isDir)
                FiresTrans.eulerAngles = new Vector3(0, 0, _addAngle+angle);
            else
                FiresTrans.eulerAngles = new Vector3(0, 0, -_addAngle+angle);
        }
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.On:
                thisGobj.SetActive(true);
                FiresGobj.SetActive(true);
                break;
            case EventObjState.Off:
                thisGobj.SetActive(true);
                FiresGobj.SetActive(false);
                break;
            case EventObjState.Active:
                thisGobj.SetActive(true);
                FiresGobj.SetActive(true);
                break;
            case EventObjState.Inactive:
                thisGobj.SetActive(false);
                FiresGobj.SetActive(false);
                break;
        }
    }

    public override void On()
    {
        isOn = true;
        SetLook(eState);

        // Stops any running rotation first, so that two coroutines never drive FiresTrans at the
        // same time.
        if (coroutine != null)
            StopCoroutine(coroutine);

        coroutine = StartCoroutine(IEPlay());
    }

    public override void Off()
    {
        isOn = false;
        SetLook(eState);

        if (coroutine != null)
            StopCoroutine(coroutine);
    }

    public override void Active()
    {
        // Picks On or Off from the remembered isOn flag instead of from the Inactive state that
        // Init or Inactive left behind.
        if (isOn)
            eState = EventObjState.On;
        else
            eState = EventObjState.Off;

        thisGobj.SetActive(true);
    }

    public override void Inactive()
    {
        // Stops the rotation before hiding the wheel. A later On restarts it from the base angle.
        if (coroutine != null)
            StopCoroutine(coroutine);

        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
    }
}
