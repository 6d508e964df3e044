/*
 * Pooled death effect. Init parks it hidden under the pool. Show shrinks the given size by 0.8, so
 * the default 0.7 becomes 0.56, then moves the effect under the current map's garbage transform
 * and replays the Show animation.
 */
using UnityEngine;

public class HeroDieItem : MonoBehaviour
{
    [SerializeField] private Transform thisTrans;
    [SerializeField] private GameObject thisGobj;
    [SerializeField] private Animator thisAnim;
    [SerializeField] private GameObject innerShadow;
    [SerializeField] private GameObject innerItem;

    /// <summary>
    /// Map recorded at Show so that HeroDieManager.AllHideToMap can hide every effect belonging to
    /// one map.
    /// </summary>
    public int nowMap = 0;

    public void Init(Transform parent)
    {
        thisTrans.SetParent(parent);
        thisGobj.SetActive(false);
    }

    public void Show(Vector2 _pos, float _size = 0.7f)
    {
        _size *= 0.8f;
        nowMap = GameSetting.nowMap;

        thisGobj.SetActive(true);
        thisTrans.position = _pos;
        thisTrans.localScale = new Vector3(_size, _size, 1);

        thisTrans.SetParent(MonoSingleton<StageManager>.instance.NowMap().garbageTrans);
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Show, 0, 0.0f);
    }

    public void Hide()
    {
        innerShadow.SetActive(false);
        innerItem.SetActive(false);
        thisGobj.SetActive(false);
    }
}
