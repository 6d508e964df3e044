/*
 * Makes a meteor appear at random intervals and places. Awake hides the child object and starts a
 * coroutine that waits a random 5 to 25 seconds by default. It then shows the child at a random
 * local position inside the minPos to maxPos box and plays the Show animation from its start. Hide
 * disables the animator, hides the child and starts the wait again, so each call begins one more
 * cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//---------------------------
// Title  : 하늘에 나타나는 유성(?) 처리
//---------------------------
public class LB_SkyMeteor : MonoBehaviour {

    [SerializeField] Vector2 minPos;
    [SerializeField] Vector2 maxPos;
    [SerializeField] Animator thisAnim;
    [SerializeField] Transform thisTrans;
    [SerializeField] GameObject childGobj;
    [SerializeField] float minTime = 5f;
    [SerializeField] float maxTime = 25f;

    void Awake()
    {
        childGobj.SetActive(false);
        StartCoroutine(Show());
    }

    /// <summary>
    /// 실행
    /// </summary>
    /// <returns></returns>
    IEnumerator Show()
    {
        yield return new WaitForSeconds( Random.Range(minTime, maxTime) );

        childGobj.SetActive( true );
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Show,0,0f);
        thisTrans.localPosition = new Vector3(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y), 0f); 
    }

    /// <summary>
    /// 숨김 처리
    /// </summary>
    public void Hide()
    {
        thisAnim.enabled = false;
        childGobj.SetActive(false);
        StartCoroutine(Show());
    }

}
