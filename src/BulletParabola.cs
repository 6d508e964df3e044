/*
 * Flies a lobbed shot from a start point to a slightly randomised destination. The root transform
 * moves in a straight line at constant speed. The child sprite is lifted off that line and lowered
 * back, and is scaled and rotated along its path, so the child draws the arc while the root
 * follows the ground track. Update runs Calculate each frame while the bullet is active. Once the
 * elapsed time passes distance over speed, Deal damages enemies at the root position, plays a hit
 * or miss effect and frees the bullet for the pool.
 */
using UnityEngine;

public class BulletParabola : MonoBehaviour {
    public bool isActivate = false;
    [SerializeField]
    GameObject thisGobj;
    [SerializeField]
    Transform thisTrans;
    [SerializeField]
    Transform childTrans;
    [SerializeField]
    SpriteRenderer childSprRen;
    [SerializeField]
    SpriteRenderer thisSprRen;

    Vector2 PrePrePos = Vector2.zero;
    Vector2 StartPos;
    Vector2 DestPos;
    Vector2 PrePos;
    Vector2 HeightVec;
    Vector3 StoDV;
    const int maxWatch = 5;
    Collider2D[] watchCols = new Collider2D[5];
    float _GoUpSpeed;
    float distance;
    float Point1;
    float Point2;
    float Point3;
    float Point4;
    int SpriteState;
    bool hasSpritesChange;
    float Digree; // 날라가는 각도
    float SxMinusDx; // 오른쪽 왼쪽 방향성
    float EstimatedTime;
    float ETimeCode;
    int Dmg;
    GO Agent;
    int EnemyLayer;
    BulletParabolaAttr bulletAttr;
    float knockBackForce;

    public void Init(Transform _parent) {
        thisTrans.parent = _parent;
        thisGobj.SetActive(false);
    }

    public void Fire(Vector2 _StartPos, Vector2 _DestPos, GO _agent, int _dmg, int _Type, float _knockback = 0f) {
        Agent = _agent;
        thisTrans = this.transform;
        StartPos = _StartPos;
        // The destination is jittered by up to 0.3 on each axis, so repeated shots at one point
        // spread out.
        DestPos = _DestPos + new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
        Dmg = _dmg;
        EnemyLayer = _agent.WatchLayer_Enemy;
        ETimeCode = 0f;

        bulletAttr = MonoSingleton<ImageResource>.instance.GetParabolaItem(_Type);
        if(_knockback > 0f) {
            knockBackForce = _knockback;
        } else {
            knockBackForce = bulletAttr.knockbackForce;
        }

        thisTrans.position = StartPos;
        childTrans.position = StartPos;

        // Sprites switch when the remaining distance drops under 80, 60, 40 and 20 percent of this
        // value. With a distance of 10, they switch at 8, 6, 4 and 2.
        distance = Vector2.Distance(StartPos, DestPos);
        Point1 = distance * 0.8f;
        Point2 = distance * 0.6f;
        Point3 = distance * 0.4f;
        Point4 = distance * 0.2f;

        StoDV = (DestPos - StartPos);
        StoDV = StoDV.normalized;

        SxMinusDx = StartPos.x - DestPos.x;

        // HeightVec is a normal to the flight line. Its sign is picked so that it points downward
        // for both leftward and rightward shots. It is scaled by the square root of the horizontal
        // gap: a gap of 4 gives length 2. Each branch takes the root of a non-negative number.
        if (StoDV.x < 0) {
            HeightVec = new Vector2(StoDV.y * -1, StoDV.x) * Mathf.Sqrt(StartPos.x - DestPos.x);
        } else {
            HeightVec = new Vector2(StoDV.y, StoDV.x * -1) * Mathf.Sqrt((StartPos.x - DestPos.x) * -1);
        }

        childSprRen.sprite = bulletAttr.Sprites[0];
        SpriteState = 0;

        childSprRen.color = new Color(1f, 1f, 1f, 1f);
        thisSprRen.color = new Color(1f, 1f, 1f, 1f);

        PrePos = DestPos * -1f;

        float _digree = Mathf.Atan2( thisTrans.position.y - DestPos.y, thisTrans.position.x - DestPos.x ) * Mathf.Rad2Deg;
        childTrans.rotation = Quaternion.Euler(new Vector3(0, 0, _digree + 180));
        childTrans.localScale = new Vector3( 1f, 1f, 0f );
        childTrans.position = thisTrans.position;

        //Speed
        EstimatedTime = (distance / bulletAttr.Speed); //예상 경과 시간
        _GoUpSpeed = bulletAttr.GoUpSpeed / distance;

        isActivate = true;
        thisGobj.SetActive(true);
    }

    void Update() {
        if (isActivate) {
            Calculate();
        }
    }

    void Calculate() {
        ETimeCode += Time.deltaTime;
        // Time ends the flight, not position: the hit is checked wherever the root is once the
        // estimated time has passed.
        if (ETimeCode > EstimatedTime) {
            Deal();
        }

        float _NowDistance = Vector2.Distance(thisTrans.position, DestPos);
        // One frame's time at the 50 fps that LoadManager asks for, so the arc keeps the height it
        // has there at any frame rate.
        Vector3 _UpVec = HeightVec * _GoUpSpeed * 0.02f;
        // _FlyingRate is the share of distance still to go, about 1 at launch and 0 at the target.
        // Above 0.5, the child rises by subtracting the downward HeightVec, with a weight that
        // falls to zero at the midpoint, and it grows. Below 0.5, it is lowered with a rising
        // weight and shrinks. The divisor of the horizontal gap plus 6 makes wide shots change
        // scale more slowly.
        float _FlyingRate = _NowDistance / distance;

        if (_FlyingRate < 0.5) {
            thisTrans.position += StoDV * bulletAttr.Speed * Time.deltaTime;

            childTrans.position += _UpVec * Time.deltaTime * 30 * (0.5f - _FlyingRate);
            childTrans.localScale -= (new Vector3(1f, 1f, 0f) * 10f * Time.deltaTime) / (Mathf.Abs(SxMinusDx) + 6f);
        } else {
            thisTrans.position += StoDV * bulletAttr.Speed * Time.deltaTime;

            childTrans.position -= _UpVec * Time.deltaTime * 30 * ((-0.5f) + _FlyingRate);
            childTrans.localScale += (new Vector3(1f, 1f, 0f) * 6f * Time.deltaTime) / (Mathf.Abs(SxMinusDx) + 6f);
        }

        // PrePrePos is zero only until its first update. From then on, the child faces along its
        // motion, from last frame's position to this one. The 180 is added because Atan2 is taken
        // from the new point back to the old one.
        if (PrePrePos == Vector2.zero) {
            Digree = Mathf.Atan2(PrePrePos.y - childTrans.position.y, PrePrePos.x - childTrans.position.x) * Mathf.Rad2Deg + 180;
            childTrans.rotation = Quaternion.Euler(new Vector3(0, 0, Digree));
        } else {
            Digree = Mathf.Atan2(PrePos.y - childTrans.position.y, PrePos.x - childTrans.position.x) * Mathf.Rad2Deg + 180;
            childTrans.rotation = Quaternion.Euler(new Vector3(0, 0, Digree));
        }

        PrePrePos = PrePos;
        PrePos = childTrans.position;

        // The state checks and the else-if chain allow at most one sprite step per frame, always
        // in order. Sprites needs at least five entries.
        if (_NowDistance < Point1 && SpriteState == 0) {
            childSprRen.sprite = bulletAttr.Sprites[1];
            SpriteState = 1;
        } else if (_NowDistance < Point2 && SpriteState == 1) {
            childSprRen.sprite = bulletAttr.Sprites[2];
            SpriteState = 2;
        } else if (_NowDistance < Point3 && SpriteState == 2) {
            childSprRen.sprite = bulletAttr.Sprites[3];
            SpriteState = 3;
        } else if (_NowDistance < Point4 && SpriteState == 3) {
            childSprRen.sprite = bulletAttr.Sprites[4];
            SpriteState = 4;
        }
    }

    void Deal() {
        int _effectIdx = 0;

        // Splash hits up to five enemies within AreaSize and chooses the hit effect whether or not
        // anything was caught. The single-target path uses one collider found within WatchArea, or
        // the miss effect when there is none.
        if (bulletAttr.isSplash) {
            int nOSC = Physics2D.OverlapCircleNonAlloc(thisTrans.position, bulletAttr.AreaSize, watchCols, EnemyLayer);
            for (int i = 0; i < nOSC; i++) {
                DealTarget(watchCols[i].GetComponent<GO>());
            }

            if (bulletAttr.EffectIdx >= 0) {
                _effectIdx = 1;
            } else if(bulletAttr.MissEffectIdx >= 0) {
                _effectIdx = 2;
            }
        } else {
            Collider2D _col = Physics2D.OverlapCircle(thisTrans.position, bulletAttr.WatchArea, EnemyLayer);
            if (_col != null) {
                DealTarget(_col.GetComponent<GO>());

                if (bulletAttr.EffectIdx >= 0) {
                    _effectIdx = 1;
                }
            } else if (bulletAttr.MissEffectIdx >= 0) {
                _effectIdx = 2;
            }
        }

        // EffectScale replaces the bullet scale for the effect when it is positive.
        float _s = bulletAttr.Scale;
        if (bulletAttr.EffectScale > 0f) _s = bulletAttr.EffectScale;
        switch (_effectIdx) {
            case 1:
                MonoSingleton<EffectManager>.instance.Play(thisTrans.position, bulletAttr.EffectIdx, _s);
                break;
            case 2:
                // The miss effect is mirrored unless the shot flew leftward, and it is turned to
                // the last flight angle.
                bool _xInverse = true;
                if(StartPos.x > DestPos.x) {
                    _xInverse = false;
                }
                MonoSingleton<EffectManager>.instance.Play(thisTrans.position, bulletAttr.MissEffectIdx, _s, _xInverse, Digree - 180f );
                break;
        }

        isActivate = false;
        thisGobj.SetActive(false);
    }

    void DealTarget(GO _go) {
        _go.go_State.ReceiveDamage( Agent, Dmg, -1);
        // Knockback pushes away from the shooter, not from the impact point, and is skipped when
        // Agent is null.
        if (knockBackForce > 0f && Agent != null) {
            Vector2 _v = (_go.thisTrans.position - Agent.thisTrans.position).normalized;
            _go.AddForce( _v, knockBackForce, 0.2f );
        }

        // Func은 적용 안됨
    }
}
