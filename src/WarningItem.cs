/*
 * A pooled screen marker. Init parents and hides it; Show places it at a world position, scales it
 * to twice the given size, plays its animation and hides it after _time seconds.
 */
using System.Collections;
using UnityEngine;

public class WarningItem : MonoBehaviour
{
    [SerializeField]
    private GameObject thisGobj;
    [SerializeField]
    private Transform thisTrans;
    [SerializeField]
    private Animator thisAnim;

    private float hideTime = 0f;

    public void Init(Transform parent)
    {
        thisTrans.SetParent(parent);
        thisGobj.SetActive(false);
    }

    public void Show(Vector2 _pos, float _size, float _time = 0.7f)
    {
        thisTrans.position = new Vector3(_pos.x, _pos.y, 0f);
        hideTime = _time;
        thisTrans.localScale = new Vector3(_size * 2f, _size * 2f, 1f);
        thisGobj.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0f);
        base.StartCoroutine(this.SetHide());
    }

    /// <summary>
    /// Each Show starts its own timer, so if a marker is reused before an earlier timer ends, that
    /// timer still hides it at its own time.
    /// </summary>
    private IEnumerator SetHide()
    {
        yield return new WaitForSeconds(hideTime);
        thisGobj.SetActive(false);
        yield break;
    }
}
