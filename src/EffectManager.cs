/*
 * Plays one-shot effects by index (prefabs) or by EffectType (typePrefabs). Play takes an idle
 * copy of the effect's prefab, making one more when every copy is showing, places it, sizes it,
 * mirrors it when facing left, turns it by the angle and replays its Show animation. An effect
 * shows for one second at speed 1 and then hides. SetColor, SetSpeed and SetEvent change the
 * effect played last: its tint, its animation speed (0.5 shows it for two seconds) and a callback
 * that runs when it hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoSingleton<EffectManager>
{
    const float showTime = 1f;

    class Effect
    {
        public GameObject gobj;
        public Animator anim;
        public SpriteRenderer sprite;
        public float time;
        public EventDelegate endEvent;
    }

    [SerializeField] private GameObject[] prefabs;
    [SerializeField] private GameObject[] typePrefabs;

    private Dictionary<GameObject, List<Effect>> pools = new Dictionary<GameObject, List<Effect>>();
    private Effect last;

    public void Play(Vector2 _pos, int _effectIdx, float _size, bool _isRight = true, float _angle = 0f)
    {
        Show(prefabs[_effectIdx], _pos, _size, _isRight, _angle);
    }

    public void Play(Vector2 _pos, EffectType _type, float _size, bool _isRight)
    {
        Show(typePrefabs[(int)_type], _pos, _size, _isRight, 0f);
    }

    public void SetColor(Color _color)
    {
        last.sprite.color = _color;
    }

    public void SetSpeed(float _speed)
    {
        last.anim.speed = _speed;
    }

    public void SetEvent(EventDelegate _event)
    {
        last.endEvent = _event;
    }

    void Show(GameObject _prefab, Vector2 _pos, float _size, bool _isRight, float _angle)
    {
        last = GetItem(_prefab);
        last.time = 0f;
        last.endEvent = null;
        last.sprite.color = Color.white;
        last.anim.speed = 1f;

        Transform trans = last.gobj.transform;
        trans.position = new Vector3(_pos.x, _pos.y, 0);
        trans.localScale = new Vector3(_isRight ? _size : -_size, _size, 1);
        trans.rotation = Quaternion.Euler(0, 0, _angle);

        last.gobj.SetActive(true);
        last.anim.Play(AnimHash.Show, 0, 0f);
        StartCoroutine(IEHide(last));
    }

    Effect GetItem(GameObject _prefab)
    {
        List<Effect> pool;
        if (!pools.TryGetValue(_prefab, out pool))
        {
            pool = new List<Effect>();
            pools[_prefab] = pool;
        }

        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].gobj.activeSelf)
                return pool[i];
        }

        Effect item = new Effect();
        item.gobj = Instantiate(_prefab, transform);
        item.anim = item.gobj.GetComponent<Animator>();
        item.sprite = item.gobj.GetComponent<SpriteRenderer>();
        item.gobj.SetActive(false);
        pool.Add(item);
        return item;
    }

    /// <summary>
    /// The show time runs at the animation speed, which SetSpeed may change after Play.
    /// </summary>
    IEnumerator IEHide(Effect _item)
    {
        while (_item.time < showTime)
        {
            yield return null;
            _item.time += Time.deltaTime * _item.anim.speed;
        }

        _item.gobj.SetActive(false);
        if (_item.endEvent != null)
        {
            EventDelegate _event = _item.endEvent;
            _item.endEvent = null;
            _event();
        }
    }
}
