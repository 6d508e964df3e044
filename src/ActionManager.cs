/*
 * Owns three fixed pools of 100 bullets each: parabolic, straight and direct. They are
 * instantiated from prefabs in Awake and parented under this object. Callers take a bullet from a
 * Get method and then call its Fire. Each pool keeps its own cursor, and the property setters wrap
 * it from 99 back to 0.
 */
using UnityEngine;

public class ActionManager : MonoSingleton<ActionManager> {

	// Use this for initialization
	void Awake() {
        for (int i = 0; i < _count; i++) {
            parabolas[i] = Instantiate( PF_parabola ).GetComponent<BulletParabola>();
            parabolas[i].Init( transform );

            straights[i] = Instantiate( PF_straight ).GetComponent<BulletStraight>();
            straights[i].Init( transform );

            directs[i] = Instantiate( PF_direct ).GetComponent<BulletDirect>();
            directs[i].Init( transform );
        }
    }

    const int _count = 100;

    [SerializeField]
    GameObject PF_parabola;
    BulletParabola[] parabolas = new BulletParabola[_count];
    int _nowParabolas;
    int nowParabolas {
        get {
            return _nowParabolas;
        }
        set {
            _nowParabolas = value;
            if (_nowParabolas >= _count) _nowParabolas = 0;
        }
    }

    [SerializeField]
    GameObject PF_straight;
    BulletStraight[] straights = new BulletStraight[_count];
    int _nowStraights;
    int nowStraights {
        get {
            return _nowStraights;
        }
        set {
            _nowStraights = value;
            if (_nowStraights >= _count) _nowStraights = 0;
        }
    }

    [SerializeField]
    GameObject PF_direct;
    BulletDirect[] directs = new BulletDirect[_count];
    int _nowDirects;
    int nowDirects {
        get {
            return _nowDirects;
        }
        set {
            _nowDirects = value;
            if (_nowDirects >= _count) _nowDirects = 0;
        }
    }

    /// <summary>
    /// Scans up to 100 slots from the cursor for one whose isActivate is false, then moves the
    /// cursor one past it. If every slot is active, _idx stays 0 and slot 0 is returned.
    /// </summary>
    public BulletParabola GetParabola() {
        int _idx = 0;
        for (int i = 0; i < _count; i++) {
            if (!parabolas[nowParabolas].isActivate) {
                _idx = nowParabolas;
                break;
            }
            nowParabolas++;
        }
        nowParabolas++;

        return parabolas[_idx];
    }

    /// <summary>
    /// Advances the cursor before reading, so successive calls hand out slots 1, 2 … 99, 0, 1 in
    /// turn, with no check of isActivate. GetDirect works the same way.
    /// </summary>
    public BulletStraight GetStraight() {
        nowStraights++;
        return straights[nowStraights];
    }

    public BulletDirect GetDirect() {
        nowDirects++;
        return directs[nowDirects];
    }
}
