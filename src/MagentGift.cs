/*
 * Pooled gift pickup that pops out from a point, slides to a stop inside the PolyNav2D area and
 * then homes in on a nearby GO. Show resets all state, picks one of four gift sprites and starts
 * the IEUpdate coroutine. That coroutine first applies the slide, then repeatedly searches, chases
 * and hands the pickup to GetItem. Hide stops the coroutine and deactivates the object. Init
 * parents and hides it, so Show must follow before use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagentGift : MonoBehaviour
{
    /// <summary>
    /// _addForceSpeed is the slide time in seconds. _followSize is both the search radius and the
    /// chase time limit in seconds. _followSpeed is in units per second.
    /// </summary>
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

    [SerializeField]
    Sprite[] Sprite_Gifts;
    [SerializeField]
    SpriteRenderer SR_Gift;

    public bool isUse;
    public float showTime;

    int type;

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

    public void Show(Vector2 _pos)
    {
        isUse = true;
        showTime = Time.time;

        // The int overload excludes 4, so type is 0 to 3 and Sprite_Gifts needs four entries.
        type = Random.Range(0, 4);
        SR_Gift.sprite = Sprite_Gifts[type];

        // Points off the navigation area move to its nearest edge.
        if (!PolyNav2D.current.PointIsValid(_pos))
        {
            _pos = PolyNav2D.current.GetCloserEdgePoint(_pos);
        }

        thisTrans.position = _pos;

        Vector3 Dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
        float Force = Random.Range(1f, 2f);

        addForceTime = _addForceSpeed;
        // Dividing by the slide time makes the whole slide cover about Dir*Force. Example: Dir
        // (1,0) with Force 1.4 moves 2 units per second for 0.7 s, about 1.4 units.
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

        // Stops a loop left from an earlier Show, so a reused pickup never runs two loops.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = StartCoroutine(IEUpdate());
    }

    public void EndAnim_Show()
    {
        // Turns the Animator off until GetItem turns it back on.
        thisAnim.enabled = false;
    }

    IEnumerator IEUpdate()
    {
        while (addForceTime >= 0f)
        {
            yield return null;

            addForceTime -= Time.deltaTime;

            Vector2 tempAddPos = new Vector2((addForceVec.x * Time.deltaTime) + thisTrans.position.x, (addForceVec.y * Time.deltaTime) + thisTrans.position.y);

            // The slide ends early at the navigation edge.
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

        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            // Checked every 0.1 s. While nothing on the Discern_Me layer is within 2 units, the
            // loop keeps waiting.
            Collider2D col = Physics2D.OverlapCircle(thisTrans.position, _followSize, LayerMasks.Discern_Me);
            if (col != null)
            {
                followGO = col.GetComponent<GO>();
                isFollow = true;

                // Physics is off during the chase so the pickup moves only by MoveTowards.
                thisCol.enabled = false;
                thisRigi.isKinematic = true;
            }
            else
            {
                continue;
            }

            float tempTime = _followSize;

            while (tempTime > 0f)
            {
                yield return null;

                tempTime -= Time.deltaTime;

                if (followGO != null)
                {
                    Vector3 followPos = Vector3.MoveTowards(thisTrans.position, followGO.thisTrans.position, Time.deltaTime * _followSpeed);
                    thisTrans.position = followPos;
                }
                else
                {
                    break;
                }

                // Getting closer than 0.2 units collects the pickup and ends the coroutine.
                if (Vector2.Distance(thisTrans.position, followGO.thisTrans.position) < 0.2f)
                {
                    GetItem();

                    yield break;
                }
            }

            // If the chase runs past 2 s or the target is gone, physics comes back and the search
            // resumes after 0.3 s.
            thisCol.enabled = true;
            thisRigi.isKinematic = false;

            yield return new WaitForSeconds(0.3f);
        }
    }

    public void Hide()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        isUse = false;
        
        thisGobj.SetActive(false);
    }

    public void GetItem()
    {
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Get);

        GamePlayLog.GetGift(type);

        SoundManager.instance.PlayOneShot(45);
    }
}
