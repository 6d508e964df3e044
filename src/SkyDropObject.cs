/*
 * Animates an object falling onto its current position. It starts 3.5 units higher and stretched,
 * slides down over 0.35 seconds while a ground shadow shrinks beneath it, then lands with dust, a
 * sound and a camera shake. Init must run first; it hides the object and turns its body off. Play
 * then starts the drop, or defers it to OnEnable when the object is not yet active in the
 * hierarchy. After a further 0.35 second pause, EndDrop turns the body back on, runs the optional
 * callback and disables this component.
 */
using UnityEngine;
using System.Collections;

public class SkyDropObject : MonoBehaviour {
    private bool isPlaying = false;
    private bool isPlayChecking = false;

    public const float _Speed = 0.35f;
    public const float _Meter = 3.5f;

    EventDelegate _event;

    public Vector2 _OrgPos;
    Vector2 _StartPos;
    Vector2 startSize = new Vector2( 0.6f, 2.4f );

    float size;
    public GO go;

    public void Init(GO _go) {
        go = _go;
        _go.Interaction(GO_InteractionType.SetBodyDisabled, null);
        this.enabled = true;
        go.thisGobj.SetActive(false);
    }

    /// <summary>
    /// Set by Play when the coroutine cannot start yet. OnEnable then replays Play with the size
    /// and callback stored from the first call.
    /// </summary>
    bool isOnEnablePlay = false;
    private void OnEnable() {
        if (isOnEnablePlay) {
            isOnEnablePlay = false;
            Play(size, _event);
        } else if ( isPlaying && !isPlayChecking ) {
            EndDrop();
        } else {
            isPlayChecking = false;
        }
    }

    Coroutine coroutine;

    public void Play(float _size = 1f, EventDelegate _e = null) {
        _event = _e;
        size = _size;

        isPlayChecking = true;
        _OrgPos = go.thisTrans.position;
        go.thisGobj.SetActive(true);

        if( go.thisGobj.activeInHierarchy ) {
            if (coroutine != null) {
                StopCoroutine(coroutine);
                coroutine = null;
            }
            coroutine = StartCoroutine(AnimDrop());
        } else {
            isOnEnablePlay = true;
        }
    }

    IEnumerator AnimDrop() {
        StartDrop();
        MonoSingleton<DropShadowManager>.instance.Show(_OrgPos, _Speed, 1f, 3f);

        float _temTime = 0f;
        while( _temTime < _Speed ) {
            yield return null;
            // The lerp fraction is read before the time is added, so the last frame stops short of
            // the landing point and full scale. MidDrop then snaps both exactly.
            go.thisTrans.position = Vector2.Lerp(_StartPos, _OrgPos, _temTime / _Speed);
            go.thisTrans.localScale = Vector2.Lerp(startSize, Vector2.one, _temTime / _Speed);
            _temTime += Time.deltaTime;
        }

        MidDrop();
        yield return new WaitForSeconds(_Speed);
        EndDrop();
    }

    void StartDrop() {
        isPlaying = true;
        _StartPos = GetStartPos();
        go.thisTrans.position = _StartPos;
    }

    void MidDrop() {
        go.thisTrans.position = _OrgPos;
        go.thisTrans.localScale = Vector3.one;
        SoundManager.instance.PlayOneShot(8);
        MonoSingleton<DropDustManager>.instance.GetItem().Show(go.thisTrans.position, size);
        MonoSingleton<CameraManager>.instance.shake(false, 0.05f, 0.05f, 0.95f);
    }

    void EndDrop() {
        go.Interaction(GO_InteractionType.SetBodyEnabled, null);

        if (_event != null) _event.Invoke();

        coroutine = null;
        this.enabled = false;
        isPlaying = false;
    }

    Vector2 GetStartPos() {
        return new Vector2(_OrgPos.x, _OrgPos.y + _Meter);
    }

    /// <summary>
    /// Stops the drop and snaps to the landing point, but leaves isPlaying set and the body
    /// disabled. The next OnEnable that is not marked by isPlayChecking then calls EndDrop.
    /// </summary>
    public void SetOrgPos() {
        if (isPlaying) {
            if (coroutine != null) {
                StopCoroutine(coroutine);
                coroutine = null;
            }
            go.thisTrans.position = _OrgPos;
            go.thisTrans.localScale = Vector3.one;
        }
    }
}
