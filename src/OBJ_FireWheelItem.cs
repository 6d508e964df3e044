/*
 * One fire segment of a wheel. Every 0.1 seconds while enabled, it looks for a creature on the
 * Life_All layers within a radius of 0.4 and damages it with the parent wheel's attack value, then
 * plays a hit sound.
 */
using System.Collections;
using UnityEngine;

public class OBJ_FireWheelItem : MonoBehaviour
{
    [SerializeField]
    private Transform thisTrans;

    private const float _size = 0.4f;
    private OBJ_FireWheel parentFireWheel;

    public void Init(OBJ_FireWheel _parent,Transform _transParent,int _Num)
    {
        parentFireWheel = _parent;
        thisTrans.SetParent(_transParent);

        // Places the segment n units along the wheel's local x axis, so rotating the parent swings
        // it around the hub.
        thisTrans.localPosition = new Vector3(_Num, 0f, 0f);
    }

    void OnEnable()
    {
        StartCoroutine(IEChecking());
    }

    IEnumerator IEChecking()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.1f);
            Checking();
        }
    }

    void Checking()
    {
        // OverlapCircle returns at most one collider, so each check hurts at most one creature. A
        // creature that stays in range is hit again every 0.1 seconds.
        Collider2D cols = Physics2D.OverlapCircle(thisTrans.position, _size, LayerMasks.Life_All);

        if (cols != null)
            Deal(cols.GetComponent<GO>());
    }

    void Deal(GO _go)
    {
        if (_go == null)
            return;

        _go.go_State.ReceiveDamage(parentFireWheel, parentFireWheel.go_State.Att,1,0);

        SoundManager.instance.PlayOneShot(Sound.MapObj_Function0);
    }
}
