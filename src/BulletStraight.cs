/*
 * Moves a shot in a straight line at a fixed speed and checks every frame for an enemy in a small
 * circle around it. A hit damages one enemy or a splash area, and may knock back or slow the
 * targets. LastEffect then plays the impact effect and frees the bullet for the pool. Reaching 6
 * units from the start does the same, with no damage. Update drives Calculate only while
 * isActivate is set, and Fire must run first to load the attributes and velocity.
 */
using UnityEngine;

public class BulletStraight : MonoBehaviour {
    const float _maxRange = 6f;
    const float _watchArea = 0.1f;

    public bool isActivate = false;
    GameObject thisGobj;
    Transform thisTrans;
    [SerializeField]
    Transform bulletTrans;
    [SerializeField]
    Transform shadowTrans;
    [SerializeField]
    SpriteRenderer bulletSpr;

    Vector2 StartPos;
    Vector2 DestPos;
    Vector3 StoDV;
    const int maxWatch = 5;
    float maxRange;

    int Dmg;
    GO Agent;
    int EnemyLayer;

    BulletStrightAttr bulletAttr;

    Collider2D[] watchCols = new Collider2D[5];
    float knockBackForce;
    int spriteCount;
    int nowSprIdx;
    float checkChangeTime;

    public void Init( Transform _parent ) {
        isActivate = false;
        thisGobj = this.gameObject;
        thisTrans = this.transform;
        thisTrans.SetParent( _parent );
        thisGobj.SetActive( false );
    }

    public void Fire( Vector2 _StartPos, Vector2 _DestPos, GO _agent, int _dmg, int _Type, float _knockback = 0f) {
        thisTrans.position = _StartPos;
        Agent = _agent;
        StartPos = _StartPos;
        // The destination is jittered by up to 0.2 on each axis. It sets only the heading, since
        // the range is fixed.
        DestPos = _DestPos + new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f));
        Dmg = _dmg;
        EnemyLayer = _agent.WatchLayer_Enemy;
        maxRange = _maxRange;

        bulletAttr = MonoSingleton<ImageResource>.instance.GetStrightItem(_Type);
        if (_knockback > 0f) {
            knockBackForce = _knockback;
        } else {
            knockBackForce = bulletAttr.knockbackForce;
        }

        spriteCount = bulletAttr.Sprites.Length;
        bulletSpr.sprite = bulletAttr.Sprites[0];
        nowSprIdx = 0;
        checkChangeTime = 0f;

        bulletSpr.sortingLayerID = SortLayers.GetLayerID(bulletAttr.SortLayer);
        bulletSpr.sortingOrder = bulletAttr.Order;

        StoDV = DestPos - StartPos;
        StoDV = StoDV.normalized;
        // StoDV holds the full velocity, unit direction times Speed, so Calculate only has to
        // multiply it by deltaTime.
        StoDV = new Vector3(StoDV.x * bulletAttr.Speed, StoDV.y * bulletAttr.Speed, 0);

        // The bullet and its shadow both face the destination. Adding 180 flips Atan2's
        // destination-to-start angle around.
        float _digree = Mathf.Atan2( thisTrans.position.y - DestPos.y, thisTrans.position.x - DestPos.x ) * Mathf.Rad2Deg;
        bulletTrans.rotation = Quaternion.Euler(new Vector3(0, 0, _digree + 180));
        shadowTrans.rotation = Quaternion.Euler(new Vector3(0, 0, _digree + 180));

        thisTrans.localScale = new Vector3(bulletAttr.Scale, bulletAttr.Scale, 1);
        isActivate = true;
        thisGobj.SetActive( true );
    }

    void Update() {
        if (isActivate) {
            Calculate();
        }
    }

    void Calculate() {
        float NowDistance = Vector2.Distance(StartPos, thisTrans.position);
        // The range check runs before the move, so the bullet can end up to one frame's step
        // beyond 6 units.
        if (NowDistance >= maxRange) {
            LastEffect();
            return;
        }

        Vector3 _v = StoDV * Time.deltaTime; //Speed
        thisTrans.position = thisTrans.position + _v;

        // Bullets with a single sprite skip animation. Otherwise the frames loop, and the frame
        // that reaches SpriteDuration resets the timer without adding its own deltaTime.
        if (spriteCount > 1) {
            if( checkChangeTime >= bulletAttr.SpriteDuration ) {
                checkChangeTime = 0f;
                nowSprIdx++;
                if (nowSprIdx >= spriteCount) {
                    nowSprIdx = 0;
                }
                bulletSpr.sprite = bulletAttr.Sprites[nowSprIdx];
            } else {
                checkChangeTime += Time.deltaTime;
            }
        }

        Deal();
    }

    void Deal() {
        // Detection uses the fixed 0.1 radius. Splash damage then reaches everyone within
        // AreaSize, capped at five by watchCols.
        Collider2D _col = Physics2D.OverlapCircle( thisTrans.position, _watchArea, EnemyLayer );
        if (_col != null) {
            if( bulletAttr.isSplash ) {
                int i = Physics2D.OverlapCircleNonAlloc( thisTrans.position, bulletAttr.AreaSize, watchCols, EnemyLayer );
                for(int c = 0; c < i; c++) {
                    DealTarget(watchCols[c].GetComponent<GO>());
                }
            } else {
                DealTarget( _col.GetComponent<GO>() );
            }
            LastEffect();
        }
    }

    void LastEffect() {
        if (bulletAttr.EffectIdx >= 0) {
            MonoSingleton<EffectManager>.instance.Play(thisTrans.position, bulletAttr.EffectIdx, bulletAttr.Scale);
        }

        isActivate = false;
        thisGobj.SetActive( false );
    }

    void DealTarget(GO _go) {
        _go.go_State.ReceiveDamage( Agent, Dmg, -1);
        // Knockback points from the shooter to the target and needs a non-null Agent.
        if( knockBackForce > 0f && Agent != null ) {
            Vector2 _v = (_go.thisTrans.position - Agent.thisTrans.position).normalized;
            _go.AddForce(_v, knockBackForce, 0.2f );
        }

        // Only the Slow function is applied, and only to objects that have a _GoChar. Other
        // BulletFunc values do nothing here.
        if(_go._GoChar != null) {
            switch (bulletAttr.Func) {
                case BulletFunc.Slow:
                    _go._GoChar.SetSlow(0.5f, 1f);
                    break;
            }
        }
    }
}
