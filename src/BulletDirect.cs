/*
 * Plays a sprite animation at a target point and damages enemies on chosen frames, for hits that
 * appear on the target instead of travelling to it. Fire reads the type's attributes, places the
 * bullet near the target with a small random offset and starts Calculate. Calculate steps one
 * sprite every SpriteDuration and calls Deal on the damage frames. After the last sprite, the
 * bullet clears isActivate and hides, which frees it for the pool.
 */
using UnityEngine;
using System.Collections;

public class BulletDirect : MonoBehaviour {
    public bool isActivate = false;
    GameObject thisGobj;
    Transform thisTrans;
    [SerializeField]
    SpriteRenderer bulletSpr;

    const int maxWatch = 5;

    int Dmg;
    GO Agent;
    int EnemyLayer;
    BulletDirectAttr bulletAttr;
    int spriteCount;
    int nowSprIdx;
    /// <summary>
    /// Holds at most five splash hits; OverlapCircleNonAlloc leaves out any beyond that.
    /// </summary>
    Collider2D[] watchCols = new Collider2D[5];

    public void Init(Transform parent) {
        isActivate = false;
        thisGobj = this.gameObject;
        thisTrans = this.transform;
        thisTrans.SetParent( parent );
        thisGobj.SetActive( false );
    }

    public void Fire(Vector2 _targetPos, GO _agent, int _dmg, int _Type) {
        Agent = _agent;
        Dmg = _dmg;
        EnemyLayer = _agent.WatchLayer_Enemy;

        bulletAttr = MonoSingleton<ImageResource>.instance.GetDirectItem(_Type);
        bulletSpr.sortingLayerID = SortLayers.GetLayerID(bulletAttr.SortLayer);
        bulletSpr.sortingOrder = bulletAttr.Order;

        nowSprIdx = 0;
        spriteCount = bulletAttr.Sprites.Length;
        bulletSpr.sprite = bulletAttr.Sprites[0];

        // The offset reaches up to 0.15 sideways and 0.1 vertically.
        thisTrans.position = _targetPos + new Vector2( Random.Range( -0.15f, 0.15f ), Random.Range( -0.1f, 0.1f ) );
        thisTrans.localScale = new Vector3(bulletAttr.Scale, bulletAttr.Scale, 0f);

        isActivate = true;
        thisGobj.SetActive( true );
        StartCoroutine(Calculate());
    }

    IEnumerator Calculate() {
        int dCount = 0;
        if (bulletAttr.DealIdxs != null) {
            dCount = bulletAttr.DealIdxs.Length;
        }

        // Each pass waits first, so sprite 0 shows for one SpriteDuration before its damage check.
        // Example: four sprites at 0.1 seconds give the bullet 0.4 seconds of life.
        while (true) {
            yield return new WaitForSeconds( bulletAttr.SpriteDuration );

            // With no DealIdxs the bullet hits once, on frame 0. Otherwise it hits on each listed
            // frame, and the break stops a listed index from dealing twice.
            if( dCount == 0 && nowSprIdx == 0 ) {
                Deal();
            } else {
                for (int i = 0; i < dCount; i++) {
                    if( nowSprIdx == bulletAttr.DealIdxs[i] ) {
                        Deal();
                        break;
                    }
                }
            }

            nowSprIdx++;
            if ( nowSprIdx >= spriteCount ) {
                break;
            }
            bulletSpr.sprite = bulletAttr.Sprites[nowSprIdx];
        }

        isActivate = false;
        thisGobj.SetActive( false );
    }

    void Deal() {
        // A target must be inside WatchArea before anything happens. Splash then hits everyone
        // within AreaSize, which can be a different radius. The effect plays only when something
        // was found.
        Collider2D _col = Physics2D.OverlapCircle( thisTrans.position, bulletAttr.WatchArea, EnemyLayer );
        if (_col != null) {
            if (bulletAttr.isSplash) {
                int i = Physics2D.OverlapCircleNonAlloc( thisTrans.position, bulletAttr.AreaSize, watchCols, EnemyLayer );
                for (int c = 0; c < i; c++) {
                    DealTarget( watchCols[c].GetComponent<GO>() );
                }
            } else {
                DealTarget( _col.GetComponent<GO>() );
            }

            if (bulletAttr.EffectIdx >= 0) {
               MonoSingleton<EffectManager>.instance.Play(thisTrans.position, bulletAttr.EffectIdx, bulletAttr.Scale);
            }
        }
    }

    void DealTarget(GO _go) {
        _go.go_State.ReceiveDamage( Agent, Dmg, -1);
        if( bulletAttr.knockbackForce > 0f ) {
            // Knockback pushes the target away from the bullet's own point.
            Vector2 _v = (_go.thisTrans.position - thisTrans.position).normalized;
            _go.AddForce( _v, bulletAttr.knockbackForce, 0.2f );
        }
    }
}
