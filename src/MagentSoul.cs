/*
 * Pooled soul pickup that carries an amount, which also sets its size. Show scales it by the
 * amount, moves its spot onto the PolyNav2D area and starts IEUpdate. IEUpdate slides it, waits a
 * random 0.5 to 1 s and then calls GetItem, which adds the amount through UDG_UInfo. It never
 * searches for a collector, so collection happens only after the wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagentSoul : MonoBehaviour
{
    const float _addForceSpeed = 0.7f;
    const float _followSize = 2f;
    const float _followSpeed = 7f;

    [SerializeField]
    Animator thisAnim;
    [SerializeField]
    Transform thisTrans;
    [SerializeField]
    GameObject thisGobj;
    [SerializeField]
    Transform childTrans;
    [SerializeField]
    CircleCollider2D thisCol;
    [SerializeField]
    Rigidbody2D thisRigi;

    public bool isUse;
    public float showTime;

    int soul;

    float addForceTime;
    Vector2 addForceVec;

    Coroutine coroutine;

    bool isFollow;
    GO followGO;

    public void Init(Transform parent)
    {
        thisTrans.SetParent(parent);
        Hide();
    }

    public void Show(Vector2 _pos, int _soul)
    {
        isUse = true;
        showTime = Time.time;

        soul = _soul;

        if (!PolyNav2D.current.PointIsValid(_pos))
        {
            _pos = PolyNav2D.current.GetCloserEdgePoint(_pos);
        }

        thisTrans.position = _pos;

        // Example: a soul of 30 fails the 50 check and passes 25, giving scale 1.7. Amounts below
        // 5, including 0 or negative ones, get 1.1.
        if (_soul >= 50)
        {
            thisTrans.localScale = new Vector3(1.9f, 1.9f, 1f);
        }
        else if (_soul >= 25)
        {
            thisTrans.localScale = new Vector3(1.7f, 1.7f, 1f);
        }
        else if (_soul >= 10)
        {
            thisTrans.localScale = new Vector3(1.5f, 1.5f, 1f);
        }
        else if (_soul >= 5)
        {
            thisTrans.localScale = new Vector3(1.3f, 1.3f, 1f);
        }
        else
        {
            thisTrans.localScale = new Vector3(1.1f, 1.1f, 1f);
        }

        Vector3 Dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
        float Force = Random.Range(1f, 2f);

        addForceTime = _addForceSpeed;
        // Dividing by the 0.7 s slide time makes the slide cover about Dir*Force in total.
        addForceVec = Dir * Force / _addForceSpeed;

        thisGobj.SetActive(true);

        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Show, 0, 0f);

        thisCol.enabled = true;
        thisRigi.isKinematic = false;

        childTrans.localScale = Vector3.one;
        childTrans.localPosition = Vector3.zero;

        isFollow = false;
        followGO = null;

        // Restarts cleanly if Show is called on an active pickup.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = StartCoroutine(IEUpdate());
    }

    public void EndAnim_Show()
    {
        thisAnim.enabled = false;
    }

    IEnumerator IEUpdate()
    {
        while (addForceTime >= 0f)
        {
            yield return null;

            addForceTime -= Time.deltaTime;

            Vector2 tempAddPos = new Vector2((addForceVec.x * Time.deltaTime) + thisTrans.position.x, (addForceVec.y * Time.deltaTime) + thisTrans.position.y);

            if (!PolyNav2D.current.PointIsValid(tempAddPos))
            {
                thisTrans.position = PolyNav2D.current.GetCloserEdgePoint(tempAddPos);
                break;
            }
            else
            {
                thisTrans.position = tempAddPos;
            }
        }

        // The delay starts when the slide ends or hits the edge.
        yield return new WaitForSeconds(Random.Range(0.500f, 1.000f));

        GetItem();
    }

    public void Hide()
    {
        if(coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        isUse = false;

        thisGobj.SetActive(false);
    }

    /// <summary>
    /// Plays the get animation and credits the stored amount, once for each Show.
    /// </summary>
    public void GetItem()
    {
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Get);

        UDG_UInfo.instance.GainSoul(soul);
    }
}
