/*
 * Moves a character along three timed paths: a landing jump to an offset from an object, a hop
 * that shrinks it away, and a hop that grows it back in. Each frame adds Time.deltaTime, divides
 * by the arrival time to get a progress fraction, and lerps position and scale from it. The loop
 * exits once elapsed time reaches the arrival time. The body is switched off in flight and back on
 * at landing.
 */
using UnityEngine;
using System.Collections;

public class JumpManager : MonoSingleton<JumpManager> {
    /// <summary>
    /// Peak scale of a normal jump; z stays 1, so only width and height grow.
    /// </summary>
    Vector3 maxScale = new Vector3(1.5f ,1.5f ,1f);
    /// <summary>
    /// Smaller peak scale used by both pipe hops.
    /// </summary>
    Vector3 maxScalePipe = new Vector3(1.25f ,1.25f ,1f);

    public void StartJumping(Vector3 TargetPos, float TargetArrivalTime, GO_Character _char, Vector3 _objPos) {
        StartCoroutine(IEJumping(TargetPos, TargetArrivalTime, _char, _objPos));
    }
    public System.Collections.IEnumerator IEJumping(Vector3 TargetPos, float TargetArrivalTime, GO_Character _char, Vector3 _objPos) {

        _char.SetBody(false);

        _char.go_Sprites.OnceChangeColor(Color.white, true, true);
        Vector3 PrevPos = _char.thisTrans.position;
        // TargetPos is an offset from _objPos, plus a random jitter of up to 0.1 on each axis that
        // spreads out landings sharing one target; converting to Vector2 drops z.
        Vector2 _tPos = _objPos + TargetPos + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f));
        // A landing point outside the walkable polygon is moved to the nearest edge point, so the
        // jump never ends off the PolyNav2D mesh.
        if (!PolyNav2D.current.PointIsValid(_tPos)) {
            _tPos = PolyNav2D.current.GetCloserEdgePoint(_tPos);
        }
        Vector3 RealtargetPos = new Vector3(_tPos.x, _tPos.y, 0f);

        float _tempTime = 0f;
        float _tempDiv = 0f;

        while (true) {

            _tempTime += Time.deltaTime;
            // Vector3.Lerp clamps its factor to 0..1, so an overshooting last frame still lands
            // exactly on the target, and a zero arrival time gives an infinite fraction that lands
            // on the first frame.
            _tempDiv = _tempTime / TargetArrivalTime;
            _char.thisTrans.position = Vector3.Lerp(PrevPos, RealtargetPos, _tempDiv);
            // Scale grows from 1 to 1.5 over the first 30% and shrinks back over the last 20%,
            // holding its last value in between. Example: at 0.9 the factor is (0.9-0.8)/0.2 =
            // 0.5, giving 1.25.
            if (_tempDiv < 0.3f) {
                _char.thisTrans.localScale = Vector3.Lerp(Vector3.one, maxScale, _tempDiv / 0.3f);
            }
            else if (_tempDiv > 0.8f) {
                _char.thisTrans.localScale = Vector3.Lerp(maxScale, Vector3.one, (_tempDiv - 0.8f) / 0.2f);
            }

            // Position was already set with a fraction of at least 1, so breaking here leaves the
            // character on the target.
            if (_tempTime >= TargetArrivalTime) break;
            yield return null;
        }

        // Landing dust is sized by the character's state size.
        MonoSingleton<DropDustManager>.instance.GetItem().Show(_char.thisTrans.position, _char.go_State.Size);

        // Undoes the flight setup in reverse, then plays the landing spring animation.
        _char.thisTrans.localScale = Vector3.one;
        _char.go_Sprites.OnceChangeColor(Color.white, false, false);
        _char.SetBody(true);
        _char.Stop();
        _char.CommonAnimPlay(AnimHash.Spring);
    }
    public void Jumping_Hide(Vector3 TargetPos, float TargetArrivalTime, GO_Character _char) {
        SoundManager.instance.PlayOneShot(35);

        StartCoroutine(IEJumping_Hide(TargetPos, TargetArrivalTime, _char));
    }
    /// <summary>
    /// The target is used as given, with no jitter or mesh check. Scale rises to 1.25 over the
    /// first half and falls to zero over the second; for example, at 0.75 the factor is 0.5, giving
    /// 0.625.
    /// </summary>
    public System.Collections.IEnumerator IEJumping_Hide(Vector3 TargetPos, float TargetArrivalTime, GO_Character _char) {

        _char.SetBody(false);

        _char.go_Sprites.OnceChangeColor(Color.white, true, true);
        Vector3 PrevPos = _char.thisTrans.position;


        float _tempTime = 0f;
        float _tempDiv = 0f;

        while (true) {

            _tempTime += Time.deltaTime;
            _tempDiv = _tempTime / TargetArrivalTime;
            _char.thisTrans.position = Vector3.Lerp(PrevPos, TargetPos, _tempDiv);

            if (_tempDiv < 0.5f) {
                _char.thisTrans.localScale = Vector3.Lerp(Vector3.one, maxScalePipe, _tempDiv / 0.5f);
            }
            else {
                _char.thisTrans.localScale = Vector3.Lerp(maxScalePipe, Vector3.zero, (_tempDiv - 0.5f) / 0.5f);
            }

            if (_tempTime >= TargetArrivalTime) break;
            yield return null;
        }
        // No body or colour reset is done here; IEJumping_Show restores both when the character
        // reappears.
        _char.Stop();
        _char.Hide();
    }
    
    public void Jumping_Show(Vector3 PrevPos, Vector3 TargetPos, float TargetArrivalTime, GO_Character _char) {
        SoundManager.instance.PlayOneShot(35);

        StartCoroutine(IEJumping_Show(PrevPos, TargetPos, TargetArrivalTime, _char));
    }
    /// <summary>
    /// Places the character at PrevPos at zero scale before the first frame, so it grows out of
    /// that spot; only TargetPos is clamped to the mesh. Scale goes from 0 to 1.25 over the first
    /// half, then from 1.25 to 1.
    /// </summary>
    public System.Collections.IEnumerator IEJumping_Show(Vector3 PrevPos, Vector3 TargetPos, float TargetArrivalTime, GO_Character _char) {
        _char.Show(PrevPos);
        _char.SetBody(false);

        _char.go_Sprites.OnceChangeColor(Color.white, true, false);
        _char.thisTrans.localScale = Vector3.zero;
        

        float _tempTime = 0f;
        float _tempDiv = 0f;

        if (!PolyNav2D.current.PointIsValid(TargetPos)) {
            TargetPos = PolyNav2D.current.GetCloserEdgePoint(TargetPos);
        }

        while (true) {

            _tempTime += Time.deltaTime;
            _tempDiv = _tempTime / TargetArrivalTime;
            _char.thisTrans.position = Vector3.Lerp(PrevPos, TargetPos, _tempDiv);

            if (_tempDiv < 0.5f) {
                _char.thisTrans.localScale = Vector3.Lerp(Vector3.zero, maxScalePipe, _tempDiv / 0.5f);
            }
            else {
                _char.thisTrans.localScale = Vector3.Lerp(maxScalePipe, Vector3.one, (_tempDiv - 0.5f) / 0.5f);
            }

            if (_tempTime >= TargetArrivalTime) break;
            yield return null;
        }

        _char.thisTrans.localScale = Vector3.one;
        _char.go_Sprites.OnceChangeColor(Color.white, false, false);
        _char.SetBody(true);
        _char.Stop();
        _char.CommonAnimPlay(AnimHash.Spring);
    }
}
