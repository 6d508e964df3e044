/*
 * Drops a character onto a landing point from 3.5 units above, after an optional delay. The
 * character starts darkened, invisible and stretched. It fades its sprites in, shrinks a ground
 * shadow alongside, and lerps position and scale over 0.35 seconds. It then lands with the Spring
 * animation, a sound and a camera shake, and after another 0.35 seconds turns the body back on.
 * Init must run first to hide the character and disable its body.
 */
using UnityEngine;
using System.Collections;

public class SkyDropChar : MonoBehaviour {
    private bool isPlaying = false;
    private bool isPlayChecking = false;

    public const float _Speed = 0.35f;
    public const float _Meter = 3.5f;

    float _Deley;
    Vector2 _OrgPos;
    Vector2 _StartPos;

    public GO_Character goChar;
    Vector2 startSize = new Vector2( 0.8f, 2f );

    public void Init(GO_Character _go) {
        goChar = _go;
        goChar.SetBody(false);
        this.enabled = true;
        goChar.thisGobj.SetActive(false);
    }

    /// <summary>
    /// The enable caused by Play is skipped through isPlayChecking. Any other enable while a drop
    /// is running ends it at once, on the landing point with full scale and colour.
    /// </summary>
    private void OnEnable() {
        if (isPlaying && !isPlayChecking ) {
            goChar.thisTrans.position = _OrgPos;
            goChar.thisTrans.localScale = Vector3.one;
            goChar.go_Sprites.OnceChangeColor(new Color(1f, 1f, 1f, 1f));
            EndDrop();
        } else {
            isPlayChecking = false;
        }
    }

    /// <summary>
    /// Lands on the character's current position; the overload below lands on a given point
    /// instead.
    /// </summary>
    public void Play(float _d = 0f) {
        _Deley = _d;
        isPlayChecking = true;
        _OrgPos = goChar.thisTrans.position;
        goChar.thisGobj.SetActive(true);
        StartCoroutine(AnimDrop());
    }

    public void Play(Vector2 _pos, float _d = 0f) {
        _Deley = _d;
        isPlayChecking = true;
        _OrgPos = _pos;
        goChar.thisGobj.SetActive(true);
        StartCoroutine(AnimDrop());
    }

    /// <summary>
    /// StartDrop runs before the delay, so the character waits at the start height, transparent,
    /// until the delay ends.
    /// </summary>
    IEnumerator AnimDrop() {
        StartDrop();

        if (_Deley > 0f) {
            yield return new WaitForSeconds(_Deley);
        }

        goChar.go_Sprites.ChangeColor(new Color(1f, 1f, 1f, 1f), 0.175f, true);
        MonoSingleton<DropShadowManager>.instance.Show(_OrgPos, _Speed, 1f, 3f);

        float _temTime = 0f;
        while( _temTime < _Speed ) {
            yield return null;
            goChar.thisTrans.position = Vector2.Lerp(_StartPos, _OrgPos, _temTime / _Speed);
            goChar.thisTrans.localScale = Vector2.Lerp(startSize, Vector2.one, _temTime / _Speed);
            _temTime += Time.deltaTime;
        }

        MidDrop();
        yield return new WaitForSeconds(_Speed);
        EndDrop();
    }

    void StartDrop() {
        isPlaying = true;
        _StartPos = GetStartPos();
        goChar.thisTrans.position = _StartPos;
        goChar.go_Sprites.OnceChangeColor(new Color(0.3f, 0.3f, 0.3f, 0f), true);
    }

    void MidDrop() {
        goChar.thisTrans.position = _OrgPos;
        goChar.thisTrans.localScale = Vector3.one;
        goChar.go_Sprites.OnceChangeColor(new Color(1f, 1f, 1f, 1f));
        goChar.CommonAnimPlay(AnimHash.Spring);
        SoundManager.instance.PlayOneShot(8);

        // Shake strength grows with the square of Size: a Size of 1.5 gives 2.25.
        float _s = goChar.go_State.Size * goChar.go_State.Size;
        MonoSingleton<CameraManager>.instance.shake(false, 0.05f, _s, 0.95f);
    }

    void EndDrop() {
        goChar.SetBody(true);
        this.enabled = false;
        isPlaying = false;
    }

    Vector2 GetStartPos() {
        return new Vector2(_OrgPos.x, _OrgPos.y + _Meter);
    }
}
