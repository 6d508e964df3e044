/*
 * Pops a character out to a nearby walkable spot. Show caches its transforms, hides the body,
 * picks a target and plays Jump. Anim then lerps the position from start to target over 0.35 s.
 * EndAnim shows the body again and disables this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GO_TingShow : MonoBehaviour {

    private const float animTiem = 0.35f;
    Vector2 orgPos;
    Vector2 targetPos;

    Vector2 orgInnerPos;

    Transform thisTrans;
    Transform innerTrans;
    GO_Character thisGoChar;

    public void Show () {
        thisTrans = transform;
        innerTrans = transform.Find("Inner");
        orgInnerPos = innerTrans.position;
        thisGoChar = GetComponent<GO_Character>();

        thisGoChar.SetBody(false); // 몸체 끄기
        orgPos = thisTrans.position;
        targetPos = GetRandPos(orgPos);

        thisGoChar.CommonAnimPlay(AnimHash.Jump);

        StartCoroutine(Anim());
    }

 
    /// <summary>
    /// One radius between 1.5 and 2.0 is drawn per call, and up to 20 points inside a disc of that
    /// radius are tried. If none lies on the nav mesh, the nearest edge point to the start is used
    /// instead.
    /// </summary>
    Vector2 GetRandPos(Vector2 _orgPos)
    {
      
        Vector2 randPos = Vector2.zero;
        float range = Random.Range(1.5f, 2.0f);

        for (int j = 0; j < 20; j++)
        {
            randPos = _orgPos + (Random.insideUnitCircle * range);
            bool isValid = PolyNav2D.current.PointIsValid(randPos);
            if (isValid)
            {
                return randPos;
            }
        }

        return PolyNav2D.current.GetCloserEdgePoint(_orgPos);

    }

  

    IEnumerator Anim()
    {
        float _animTime = 0;

        while (true)
        {
            yield return null;
            thisTrans.position = Vector2.Lerp(orgPos, targetPos, _animTime / animTiem);
            _animTime += Time.deltaTime;
            if (_animTime >= animTiem)
            {
                break;
            }
        }

        EndAnim();
    }

    void EndAnim()
    {
        thisGoChar.SetBody(true);
        this.enabled = false;
    }

}
