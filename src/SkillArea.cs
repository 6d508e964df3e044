/*
 * Keeps a ring of ten aiming markers built once in Awake. Show, Hide and SetPos act on the marker
 * at nowIdx, while Use and Use2 fire that marker and advance nowIdx. This lets a fired marker
 * finish its animation while the next aim uses another one.
 */
using UnityEngine;

public class SkillArea : MonoSingleton<SkillArea>
{
    const int maxItem = 10;
    [SerializeField] GameObject prefab;

    int nowIdx = 0;

    SkillAreaItem[] items = new SkillAreaItem[maxItem];

    private void Awake()
    {
        for (int i = 0; i < maxItem; i++)
        {
            items[i] = Instantiate(prefab).GetComponent<SkillAreaItem>();
            items[i].Init(transform);
        }
    }

    public void Show(SkillType _type, float _size, Vector2 _pos, bool _OrgPos = false)
    {
        items[nowIdx].Show(_type, _size, _pos, _OrgPos);
    }

    public void Hide()
    {
        items[nowIdx].Hide();
    }

    public void SetPos(Vector2 _pos)
    {
        items[nowIdx].SetPos(_pos);
    }
    
    public Vector2 Use()
    {
        // The index is saved before advancing, so with nowIdx at 9, items[9] fires and nowIdx
        // wraps to 0.
        int _idx = nowIdx;

        nowIdx++;
        if (nowIdx >= maxItem)
        {
            nowIdx = 0;
        }

        return items[_idx].Use();
    }
    
    public Vector2 Use2(float _time)
    {
        int _idx = nowIdx;

        nowIdx++;
        if (nowIdx >= maxItem)
        {
            nowIdx = 0;
        }

        return items[_idx].Use2(_time);
    }
}
