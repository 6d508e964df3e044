/*
 * Pooled corpse smudge. Init parks it hidden under the pool. Show draws the dead character's
 * smudge sprite where it fell, at its scale and mirrored the way it faced, records the current
 * map and moves it under that map's garbage transform, so it is hidden with the room.
 */
using UnityEngine;

public class SmudgeItem : MonoBehaviour
{
    public Transform thisTrans;
    [SerializeField] private GameObject thisGobj;
    [SerializeField] private SpriteRenderer thisSprite;

    /// <summary>
    /// The facing at Show, which a corpse summon raised here takes over.
    /// </summary>
    public bool isRight = true;

    /// <summary>
    /// Map recorded at Show so that SmudgeManager.HideToMap can hide every smudge of one map.
    /// </summary>
    public int nowMap = 0;

    public void Init(Transform parent)
    {
        thisTrans.SetParent(parent);
        thisGobj.SetActive(false);
    }

    public void Show(Vector2 _pos, Sprite _smudge, bool _isRight, float _scale)
    {
        nowMap = GameSetting.nowMap;
        isRight = _isRight;
        thisSprite.sprite = _smudge;

        thisGobj.SetActive(true);
        thisTrans.position = _pos;
        thisTrans.localScale = new Vector3(_isRight ? _scale : -_scale, _scale, 1);

        thisTrans.SetParent(MonoSingleton<StageManager>.instance.NowMap().garbageTrans);
    }

    public void Hide()
    {
        thisGobj.SetActive(false);
    }
}
