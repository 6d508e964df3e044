/*
 * One aiming marker. While the player aims, its animator is off and code tints, scales and places
 * it directly. Firing turns the animator on to play either a one-shot Use or a lingering Use2 that
 * switches to Hide after a set time. Both return the inner sprite's world position as the point
 * the skill hits.
 */
using UnityEngine;

public class SkillAreaItem : MonoBehaviour {
    [SerializeField] GameObject thisGobj;
    [SerializeField] Transform thisTrans;
    [SerializeField] Animator thisAnim;
    [SerializeField] SpriteRenderer innerSR;
    [SerializeField] Transform innerTrans;

    public void Init(Transform _parent)
    {
        thisTrans.SetParent(_parent);
        // The animator stays disabled while aiming so it cannot override the scale and position
        // set by code.
        thisAnim.enabled = false;
        thisGobj.SetActive(false);
    }

    public void Show(SkillType _type, float _size, Vector2 _pos, bool _OrgPos)
    {
        // The sorting layer is reset to UI on each Show because Use2 moves it to ParticleBot.
        innerSR.sortingLayerID = SortLayers.UI;
        // Skill types with no case here keep the tint from the marker's previous use.
        switch (_type)
        {
            case SkillType.Attack:
                innerSR.color = new Color(255 / 255f, 47 / 255f, 47 / 255f);
                break;
            case SkillType.Functional:
                innerSR.color = new Color(54 / 255f, 230 / 255f, 1f);
                break;
            case SkillType.Heal:
                innerSR.color = new Color(80 / 255f, 1f, 47 / 255f);
                break;
        }
        thisTrans.localScale = new Vector3(_size, _size, 1f);
        if (_OrgPos)
        {
            // With _OrgPos, the root is shifted back by the inner sprite's local offset, so the
            // inner sprite rather than the root is placed toward _pos.
            SetPos(_pos - (Vector2)innerTrans.localPosition);
        }
        else
        {
            SetPos(_pos);
        }
        thisGobj.SetActive(true);
    }

    public void SetPos(Vector2 _pos)
    {
        thisTrans.position = _pos;
    }

    public void Hide()
    {
        thisAnim.enabled = false;
        thisGobj.SetActive(false);
    }

    public Vector2 Use()
    {
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Use, 0, 0);
        return innerTrans.position;
    }

    public Vector2 Use2(float _time)
    {
        innerSR.sortingLayerID = SortLayers.ParticleBot;

        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Use2, 0, 0);
        // StopUse2 is looked up by its name string through Invoke, so renaming that method breaks
        // this call without a compile error.
        this.Invoke("StopUse2", _time);
        return innerTrans.position;
    }

    void StopUse2()
    {
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Hide, 0, 0);
    }
}
