/*
 * Runs one web cell: every 0.1 s it looks for colliders in a 0.4-unit circle around its world
 * position and halts characters that are moving. Each check that catches someone replays the
 * animation and adds MovePoint to nowDelayCount. Once the total reaches maxDelayCount the cell
 * stops and hides itself. Any collider in range also switches the parent web to On.
 */
using UnityEngine;
using System.Collections;

public class OBJ_SpiderWeb_Item : MonoBehaviour
{
    const float SlowPercent = 0.1f;
    const float checkingTime = 0.1f;
    /// <summary>
    /// Wear limit: 30 / 5 = 6 catching checks before the web stops.
    /// </summary>
    const int maxDelayCount = 30;
    const int MovePoint = 5;

    int nowDelayCount;

    public Transform      thisTrans;
    public  SpriteRenderer  thisSprite;

    [HideInInspector]
    public OBJ_SpiderWeb    parentSpider;

    [SerializeField]
    Animator        thisAnim;
    Vector2         checkingPos;

    Coroutine       coroutine;

    

    const float watchSize = 0.4f;
    bool isOn = true;

    const int maxWatch = 3;

    /// <summary>
    /// Buffer of three, so one check handles at most three colliders.
    /// </summary>
    Collider2D[] cols = new Collider2D[maxWatch];

    public void Init(OBJ_SpiderWeb parentClass, Transform parent)
    {
        parentSpider = parentClass;
        if (parent != null)
        {
            thisTrans.SetParent(parent);
        }
    }

    public void SetPos(int aX, int aY, int x, int y)
    {
        Vector3 temp = new Vector3(x - (aX * 0.5f - 0.5f), y - (aY * 0.5f - 0.5f), 0);

        thisTrans.localPosition = temp;

        // The world position is captured once here and reused by every check.
        checkingPos = thisTrans.position;
    }

    IEnumerator IEChecking()
    {
        while (true)
        {
            yield return new WaitForSeconds(checkingTime);

            int count = Physics2D.OverlapCircleNonAlloc(checkingPos, watchSize, cols,LayerMasks.Life_All);
            bool isCatch = false;
            for (int i = 0; i < count; i++)
            {
                isCatch |= SlowChar(cols[i].GetComponent<GO_Character>());
            }
            if (isCatch)
            {
                thisAnim.Play(AnimHash.Play, 0, 0);
                nowDelayCount += MovePoint;
            }

            if (count > 0)
            {
                // Any collider in range, moving or not, switches the parent to On.
                if (parentSpider.eState != EventObjState.On)
                {
                    parentSpider.SetState(EventObjState.On);
                }
            }

            if (nowDelayCount >= maxDelayCount)
            {
                StopWeb();
                break;
            }
        }
    }

    public void ResetStartWeb()
    {
        isOn = true;
        thisSprite.enabled = true;

        nowDelayCount = 0;
        // StartCoroutine needs an active GameObject, so an inactive cell is only reset and its
        // handle cleared; the parent's OnEnable starts it later.
        if (gameObject.activeInHierarchy)
        {
            if(coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
            coroutine = StartCoroutine(IEChecking());
        }
        else
        {
            coroutine = null;
        }
    }

    public void StartWeb()
    {
        // A worn-out cell stays off until ResetStartWeb.
        if (isOn == false) return;
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = StartCoroutine(IEChecking());
    }

    public void StopWeb()
    {
        isOn    = false;
        thisSprite.enabled = false;

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    /// <summary>
    /// Only characters in one of the three move conditions count as caught: monsters get a 0.15 s
    /// stun and any other character is stopped. A collider without a GO_Character gives null and
    /// returns false.
    /// </summary>
    bool SlowChar(GO_Character _char)
    {
        if (_char != null)
        {
            switch (_char.condition)
            {
                case GO_Condition.BattleMove:
                case GO_Condition.CompelMove:
                case GO_Condition.Move:
                    if(_char.IsMons())
                    {
                        _char.SetStun(0.15f);
                    }
                    else
                    {
                        _char.Stop();
                    }
                    
                    return true;
                default:
                    break;
            }

        }
        return false;
    }
    
}
