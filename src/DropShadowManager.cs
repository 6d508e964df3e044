/*
 * Keeps a ring of 30 shadow sprites for falling objects. Show takes the next slot and places it at
 * a point. It then runs a coroutine that shrinks the shadow from the start size to the end size
 * while raising its alpha from 0.5 to 1, and finally hides it.
 */
using UnityEngine;
using System.Collections;

public class DropShadowManager : MonoSingleton<DropShadowManager> {
    const int _count = 30;
    const float sColor = 0.5f;
    [SerializeField]
    GameObject _prefab;
    Transform[] itemsT;
    SpriteRenderer[] itemsS;
    Coroutine[] coros;
    Vector2 StartSize = new Vector2( 3f, 3f );
    Vector2 EndSize = new Vector2( 1f, 1f );

    int _nowIdx;
    /// <summary>
    /// Each read advances the ring, so Show reads it only once. After slot 29 comes slot 0.
    /// </summary>
    public int nowIdx {
        get {
            _nowIdx++;
            if (_nowIdx >= _count) _nowIdx = 0;
            return _nowIdx;
        }
    }

    void Awake() {
        itemsT = new Transform[_count];
        itemsS = new SpriteRenderer[_count];
        coros = new Coroutine[_count];
        for (int i = 0; i < _count; i++) {
            itemsT[i] = Instantiate(_prefab).GetComponent<Transform>();
            itemsS[i] = itemsT[i].GetComponent<SpriteRenderer>();
            itemsT[i].gameObject.SetActive(false);
            itemsT[i].parent = transform;
        }
    }

    public void Show(Vector2 _pos, float _time = 0.35f, float _endSize = 1f, float _startSize = 3f) {
        int _idx = nowIdx;
        // When more than 30 shadows are requested in a row, the slot being reused is still
        // animating, and its coroutine is cut short.
        if (coros[_idx] != null) {
            StopCoroutine(coros[_idx]);
            coros[_idx] = null;
        }

        // StartSize and EndSize are shared fields, so any shadow still animating switches to the
        // sizes of the latest Show.
        EndSize = new Vector2(_endSize, _endSize);
        StartSize = new Vector2(_startSize, _startSize);

        itemsT[_idx].transform.position = _pos;
        itemsT[_idx].transform.localScale = StartSize;
        itemsS[_idx].color = new Color(1f, 1f, 1f, sColor);
        itemsT[_idx].gameObject.SetActive(true);
        coros[_idx] = StartCoroutine( Anim( _idx, _time ) );
    }

    IEnumerator Anim(int _idx, float _time) {
        float tTime = 0f;

        while(tTime < _time) {
            yield return null;
            // The fraction is read before the time is added, so the shadow is hidden just before
            // reaching EndSize and full alpha.
            itemsT[_idx].transform.localScale = Vector2.Lerp( StartSize, EndSize, tTime / _time );
            itemsS[_idx].color = new Color( 1f, 1f, 1f, Mathf.Lerp( sColor, 1f, tTime / _time ) );
            tTime += Time.deltaTime;
        }
        itemsT[_idx].gameObject.SetActive(false);
    }
}
