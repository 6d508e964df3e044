/*
 * While switched on, takes over the camera and eases it to a fixed point at this object with a set
 * orthographic zoom. When switched off, it eases back to the heroes' mean position and a zoom of
 * 10.6. On starts the zoom-in coroutine and Off starts the zoom-out. The coroutine field keeps
 * only one of them running, and isZoomOut records whether the camera is being held, so On and Off
 * do not repeat their work. Both coroutines write the zoom to Setting.nowZoomSize and to the
 * camera, and OnEnable replays the stored state through SetState.
 */
using System.Collections;
using UnityEngine;

public class Obj_CameraFixed : GO_EventObj
{
    /// <summary>
    /// The ease lasts this many time units, but the slowed clock below stretches it to about 1.8
    /// real seconds.
    /// </summary>
    const float Animtime = 1.3f;

    private float ZoomSize;
    private Vector3 nowPos;

    private bool isOn = false;

    private bool isZoomOut = false;

    private Coroutine coroutine = null;

    public void Init(int _idx, int _isOn, float _zoomSize)
    {
        oClass = ObjClass.CameraFixed;

        Init_GO(0,GO_Discern.Etc, GO_CharType.None, 0,HeroGrade.Normal);
        
        ZoomSize = _zoomSize;

        // The fixed point uses z −10, with x and y taken from this object.
        nowPos = new Vector3(thisTrans.position.x, thisTrans.position.y,-10f);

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

        isZoomOut = false;
    }

    private void OnEnable()
    {
        // Cleared on enable so the zoom-in can start again.
        isZoomOut = false;
        SetState(eState);
    }

    IEnumerator IESetCameraFixed()
    {
        // Setting this first makes a repeated On skip the zoom-in and lets Off start the zoom-out
        // even during the wait.
        isZoomOut = true;

        // The coroutine waits one second, then waits until the camera manager no longer reports
        // isStopCamera before taking control.
        yield return new WaitForSeconds(1f);

        while (true)
        {
            yield return null;
            if (!MonoSingleton<CameraManager>.instance.isStopCamera)
                break;
        }

        MonoSingleton<CameraManager>.instance.SetCameraFixed();

        float _time = 0f;

        Vector3 prevCPos = MonoSingleton<CameraManager>.instance.thisTrans.position;

        while (true)
        {
            yield return null;

            // The clock runs at full speed until 0.8, at 70% until 1.15 and then at 30%; reaching
            // 1.3 takes about 0.8 + 0.5 + 0.5 = 1.8 seconds.
            if (_time < 0.8f)
                _time += Time.deltaTime;
            else if (_time < 1.15f)
            {
                _time += Time.deltaTime * 0.7f;
            }
            else
            {
                _time += Time.deltaTime * 0.3f;
            }

            float tempTime = _time / Animtime;

            // Each frame the zoom is lerped from its current value with a growing factor, so it
            // closes in faster than linear; the position is lerped from the start point.
            Setting.nowZoomSize = Mathf.Lerp(Setting.nowZoomSize, ZoomSize, tempTime);
            MonoSingleton<CameraManager>.instance.childCamera.orthographicSize = Setting.nowZoomSize;
            MonoSingleton<CameraManager>.instance.thisTrans.position = Vector3.Lerp(prevCPos, nowPos, tempTime);


            // The loop exits just past Animtime, where tempTime is slightly above 1; Lerp clamps
            // it, so the final values land exactly on the targets.
            if (_time > Animtime)
                break;
        }

        coroutine = null;
    }

    IEnumerator IEUnCameraFixed()
    {
        float _time = 0f;

        Vector3 prevCPos = MonoSingleton<CameraManager>.instance.thisTrans.position;
        while (true)
        {
            yield return null;

            // The target is recomputed every frame, so the camera follows heroes while they move.
            Vector3 nexPos = MonoSingleton<HeroManager>.instance.GetMeanHeroPosition();
            nexPos = new Vector3(nexPos.x, nexPos.y, -10f);

            if (_time < 0.8f)
                _time += Time.deltaTime;
            else if (_time < 1.15f)
            {
                _time += Time.deltaTime * 0.7f;
            }
            else
            {
                _time += Time.deltaTime * 0.3f;
            }

            float tempTime = _time / Animtime;

            // The zoom always runs from ZoomSize to 10.6, whatever the zoom was before On.
            Setting.nowZoomSize = Mathf.Lerp(ZoomSize, 10.6f, tempTime);
            MonoSingleton<CameraManager>.instance.childCamera.orthographicSize = Setting.nowZoomSize;
            MonoSingleton<CameraManager>.instance.thisTrans.position = Vector3.Lerp(prevCPos, nexPos, tempTime);


            if (_time > Animtime)
                break;
        }


        // The camera is handed back only after the ease has finished.
        isZoomOut = false;
        coroutine = null;

        MonoSingleton<CameraManager>.instance.UnCameraFixed();
    }

    public override void SetLook(EventObjState _e)
    {
        
    }


    public override void On()
    {
        // Any running ease is stopped first and the zoom-in is started again; once the zoom-in
        // has finished and the camera is held, it is not repeated.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
            isZoomOut = false;
        }

        if (!isZoomOut)
            coroutine = StartCoroutine(IESetCameraFixed());
    }

    public override void Off()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // The zoom-out starts only while the camera is being held.
        if (isZoomOut)
            coroutine = StartCoroutine(IEUnCameraFixed());
    }

    public override void Active()
    {
        thisGobj.SetActive(true);
    }

    public override void Inactive()
    {
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        thisGobj.SetActive(false);
    }
}
