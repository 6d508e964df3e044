/*
 * A pooled trail marker: Init caches its components, reparents it and hides it, and Show places it
 * at a point with z 0, activates it and restarts its show animation.
 */
using UnityEngine;

public class TouchDot : MonoBehaviour
{
    private GameObject thisGobj;
    public Transform thisTrans;
    private Animator thisAnim;

    public void Init(Transform _parent)
    {
        thisGobj = gameObject;
        thisTrans = transform;
        thisTrans.parent = _parent;

        thisAnim = GetComponent<Animator>();

        Hide();
    }
    public void Show(Vector2 _pos)
    {
        thisTrans.position = new Vector3(_pos.x, _pos.y, 0f);
        thisGobj.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0f);
    }
    public void Hide()
    {
        thisGobj.SetActive(false);
    }
}
