/*
 * Pooled projectile. Play resets its state and starts IEMove, which moves it each frame until it
 * meets an object or leaves the walkable area, then fades it out over 0.5 s and hides it. Along
 * the way, every living target within a circle of half its size is pushed, damaged, stunned if it
 * is a character, and remembered by instance ID, so each target is hit once per flight. isUse
 * tells the pool whether the bullet is free.
 */
using UnityEngine;
using System.Collections;

public class IronBullect : MonoBehaviour {
    private const float pushForce = 1.0f;
    private const int checkingPull = 40;
    private const int checkingCol = 5;
    private const float fadeOutTime = 0.5f;

    [SerializeField] private GameObject thisGobj;
    [SerializeField] private Transform thisTrans;
    [SerializeField] private SpriteRenderer thisSR;

    /// <summary>
    /// Remembers up to 40 distinct targets per flight.
    /// </summary>
    private int[] instansIds = new int[checkingPull];
    /// <summary>
    /// Reused buffer, so each overlap check reports at most 5 targets.
    /// </summary>
    private Collider2D[] cols = new Collider2D[checkingCol];

    public bool isUse;
    private float Size;
    private int Dmg;
    private Vector2 ArrowForce; // Arrow
    private Vector2 checkingArrow; // CheckingArrow
    private Vector2 MoveForce;
    private int nowInputInstans;
    private float speed = 4.0f;
    private GO agent;

    private Coroutine coroutine;

    public void Init(Transform parent) {
        thisTrans.SetParent(parent);
    }

    public void Play(GO _agent, Vector3 _startPos, Vector2 _Arrow, float _speed, float _size, int _dmg) {
        isUse = true;

        agent = _agent;
        speed = _speed;
        // The radius is half the size, and the probe point lies 0.3 × size ahead: size 2 gives
        // radius 1 and a probe 0.6 units ahead.
        Size = _size * 0.5f;
        Dmg = _dmg;
        ArrowForce = _Arrow;
        checkingArrow = _Arrow * _size * 0.3f;
        MoveForce = _Arrow * speed;

        thisTrans.position = _startPos;
        thisTrans.localScale = new Vector3(_size, _size, 1);

        // Clears the hit list so that targets hit on an earlier flight can be hit again.
        nowInputInstans = 0;
        for (int i = 0; i < checkingPull; i++) {
            instansIds[i] = 0;
        }

        thisSR.color = Color.white;
        thisGobj.SetActive(true);

        // Stops a flight still running from an earlier Play before starting the new one.
        if (coroutine != null) {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(IEMove());
    }

    public void Hide() {
        if (coroutine != null) {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        isUse = false;
        thisGobj.SetActive(false);
    }

    private IEnumerator IEMove() {
        while (true) {
            yield return null;
            // Moves by MoveForce per second, with z forced to 0.
            thisTrans.position = new Vector3(thisTrans.position.x + MoveForce.x * Time.deltaTime, thisTrans.position.y + MoveForce.y * Time.deltaTime, 0.0f);

            // Living targets are hit inside CheckingCols even on frames that don't end the flight.
            if (CheckingCols())
                break;
        }

        // Fade stage: the bullet no longer moves, and alpha goes from 1 to 0, reaching half at
        // 0.25 s.
        float _time = 0.0f;
        while (true) {
            yield return null;
            _time += Time.deltaTime;

            thisSR.color = Color.Lerp(Color.white, new Color(1.0f, 1.0f, 1.0f,0.0f), _time / fadeOutTime);

            if (_time >= fadeOutTime) {
                break;
            }
        }

        Hide();
    }

    private bool CheckingCols()
    {
        var _count = Physics2D.OverlapCircleNonAlloc(thisTrans.position, Size, cols, LayerMasks.Life_All);
        for (int i = 0; i < _count; i++)
        {
            Deal(cols[i].GetComponent<GO>());
        }

        var tempPos = new Vector3(thisTrans.position.x + checkingArrow.x, thisTrans.position.y + checkingArrow.y, 0);
        // cols[0] is reused for the point probe after the overlap results have been handled.
        cols[0] = Physics2D.OverlapPoint(tempPos, LayerMasks.Obj_All);
        if (cols[0] != null)
        {
            // Any object at the probe point ends the flight, whether or not it is a bomb.
            DestoryObj(cols[0].GetComponent<GO>());
            return true;
        }

        // 벽에 도달하면 끊기
        if (!PolyNav2D.current.PointIsValid(tempPos))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Targets without a GO component are ignored, and the hit list is checked so that each target
    /// is hit only once per flight.
    /// </summary>
    private void Deal(GO _go)
    {
        if (_go == null)
            return;

        for (int i = 0; i < nowInputInstans; i++)
        {
            if (_go.GetInstanceID() == instansIds[i])
                return;
        }

        // When all 40 slots are full, the write throws and the target is not hit.
        try
        {
            instansIds[nowInputInstans] = _go.GetInstanceID();
            nowInputInstans++;
        }
        catch
        {
            return;
        }

        // Pushes along the flight direction and applies Dmg; only targets with a _GoChar are
        // stunned for 0.5.
        _go.AddForce(ArrowForce, pushForce, 0.1f);
        _go.go_State.ReceiveDamage(agent, Dmg, 1, pushForce);
        if (_go._GoChar != null)
        {
            _go._GoChar.SetStun(0.5f);
        }

        SoundManager.instance.PlayOneShot(11);
    }

    private void DestoryObj(GO _go) {
        if (_go == null)
            return;

        // 폭발하는 애들이면 데미지
        if (_go.CharType == GO_CharType.Object_BombDestory) {
            _go.go_State.ReceiveDamage(agent, 999, 1, 0);
            return;
        }
    }
}
