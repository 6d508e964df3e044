/*
 * A pooled dust puff. Init parents it under the pool and hides it. Show places it at the given
 * point with z set to 0, scales it uniformly by _size, plays its particle and hides it again after
 * one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropDust : MonoBehaviour
{
    [SerializeField]
    GameObject thisGobj;
    [SerializeField]
    ParticleSystem thisParticle;
    [SerializeField]
    Transform thisTrans;

    public void Show(Vector2 _pos, float _size = 1f)
    {
        thisGobj.SetActive(true);
        thisTrans.position = new Vector3(_pos.x, _pos.y, 0);
        thisTrans.localScale = new Vector3(_size, _size, _size);
        thisParticle.Play();
        StartCoroutine(IEHide());
    }

    public void Init(Transform parent)
    {
        thisTrans.SetParent(parent);
        Hide();
    }

    public void Hide()
    {
        thisGobj.SetActive(false);
    }

    IEnumerator IEHide()
    {
        yield return new WaitForSeconds(1.0f);
        Hide();
    }
}
