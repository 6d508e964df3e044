/*
 * The stage camera. The manager's transform carries the view (z -10) and childCamera under it
 * does the shaking and zooming. Each frame the view eases toward its target: the heroes' mean
 * that actionMove passes in, a tapped point, or a point that Move sets (Move snaps there unless
 * asked to ease), raised or lowered by SetYPos. SetCameraFixed hands the position to a fixed
 * camera object until UnCameraFixed. StopGameAndMoveCamera stops the game as StopTextUI does,
 * shows one or two points in turn on the real clock and then comes back and resumes; while it
 * runs isStopCamera is set. Zoom follows a pinch within Setting's zoom range, ZoomOff returns to
 * Setting.nowZoomSize, and ChangeZoom sets the size as given.
 */
using System.Collections;
using UnityEngine;

public class CameraManager : MonoSingleton<CameraManager>
{
    const float followSpeed = 3f;
    const float tourMoveTime = 1f;
    const float tourStayTime = 1f;

    public Camera childCamera;
    public Transform thisTrans;
    public bool isStopCamera = false;

    bool isFixed = false;
    float yPos = 0f;
    Vector3 targetPos;
    Coroutine shakeCoroutine;

    public override void Init()
    {
        thisTrans = this.transform;
        targetPos = thisTrans.position;
        childCamera.orthographicSize = Setting.nowZoomSize;
    }

    private void LateUpdate()
    {
        if (isFixed || isStopCamera)
            return;

        thisTrans.position = Vector3.Lerp(thisTrans.position, targetPos, Time.deltaTime * followSpeed);
    }

    public void Move(Vector2 _pos, bool _isEase)
    {
        SetTarget(_pos);
        if (!_isEase)
            thisTrans.position = targetPos;
    }

    public void actionMove(Vector2 _pos)
    {
        SetTarget(_pos);
    }

    public void SetTouchMove(Vector2 _viewport)
    {
        SetTarget((Vector2)childCamera.ViewportToWorldPoint(_viewport));
    }

    void SetTarget(Vector2 _pos)
    {
        targetPos = new Vector3(_pos.x, _pos.y + yPos, -10f);
    }

    public void SetYPos(float _y)
    {
        yPos = _y;
    }

    public void SetCameraFixed()
    {
        isFixed = true;
    }

    public void UnCameraFixed()
    {
        isFixed = false;
    }

    public void Zoom(float _size)
    {
        childCamera.orthographicSize = Mathf.Clamp(_size, Setting.nowZoomSizeMin, Setting.nowZoomSizeMax);
    }

    public void ZoomOff()
    {
        childCamera.orthographicSize = Setting.nowZoomSize;
    }

    public void ChangeZoom(float _size)
    {
        childCamera.orthographicSize = _size;
    }

    /// <summary>
    /// Shakes the child camera for _time seconds, starting _power units off centre and scaling
    /// the offset by _decay every frame (1 keeps it even). A new shake replaces a running one.
    /// _isVibrate marks the shakes that the device would also vibrate for (bombs, pattern
    /// warnings); no vibration is made here.
    /// </summary>
    public void shake(bool _isVibrate, float _time = 0.3f, float _power = 0.1f, float _decay = 0.95f)
    {
        if (shakeCoroutine != null)
            StopCoroutine(shakeCoroutine);
        shakeCoroutine = StartCoroutine(IEShake(_time, _power, _decay));
    }

    IEnumerator IEShake(float _time, float _power, float _decay)
    {
        Transform camTrans = childCamera.transform;
        while (_time > 0f)
        {
            camTrans.localPosition = Random.insideUnitCircle * _power;
            _power *= _decay;
            _time -= Time.deltaTime;
            yield return null;
        }
        camTrans.localPosition = Vector3.zero;
        shakeCoroutine = null;
    }

    public void StopGameAndMoveCamera(Vector2 _from)
    {
        StartCoroutine(IEStopAndMove(new Vector2[] { _from }));
    }

    public void StopGameAndMoveCamera(Vector2 _from, Vector2 _to)
    {
        StartCoroutine(IEStopAndMove(new Vector2[] { _from, _to }));
    }

    IEnumerator IEStopAndMove(Vector2[] _points)
    {
        isStopCamera = true;
        GameSetting.IsGameStop = true;
        Time.timeScale = 0;

        Vector3 backPos = thisTrans.position;
        for (int i = 0; i < _points.Length; i++)
        {
            yield return StartCoroutine(IEMoveTo(new Vector3(_points[i].x, _points[i].y, -10f)));
            yield return new WaitForSecondsRealtime(tourStayTime);
        }
        yield return StartCoroutine(IEMoveTo(backPos));

        GameSetting.IsGameStop = false;
        Time.timeScale = 1;
        isStopCamera = false;
    }

    IEnumerator IEMoveTo(Vector3 _pos)
    {
        Vector3 fromPos = thisTrans.position;
        float _time = 0f;
        while (_time < tourMoveTime)
        {
            yield return null;
            _time += Time.unscaledDeltaTime;
            thisTrans.position = Vector3.Lerp(fromPos, _pos, _time / tourMoveTime);
        }
    }
}
