/*
 * Runs a bomb skill in steps that read the Dmg and Area set by Play, so Play must come first. Play
 * snaps the drop point into the PolyNav area and shows the bomb with its agent and collider off.
 * EndDrop turns them on, puts out dust and knocks nearby enemies back for 1 damage. Boooom shakes
 * the camera, breaks bomb-breakable objects and hits every life inside Area with Dmg. EndBooom
 * deactivates the bomb.
 */
using UnityEngine;

public class Direct_Bomb : DirectorItem
{
    [SerializeField]
    PolyNavAgent agent;
    [SerializeField]
    CircleCollider2D circleCol;
    [SerializeField]
    Animator thisAnim;
    const int watchCount = 20;
    /// <summary>
    /// One buffer of 20 serves every overlap query here; colliders beyond the first 20 found in a
    /// query are not returned and take no hit.
    /// </summary>
    Collider2D[] EnemyCol = new Collider2D[watchCount];
    int Dmg;
    float Area;

    bool isPolyNavInit;

    void PolyNavInit()
    {
        if (isPolyNavInit)
            return;
        isPolyNavInit = true;

        agent.Init(thisTrans, null, null);
    }

    public void Play(Vector2 _pos, int _dmg, float _area)
    {
        PolyNavInit();

        thisGobj.SetActive(true);
        isActive = true;
        if (PolyNav2D.current.PointIsValid(_pos))
        {
            thisTrans.position = _pos;
        }
        else
        {
            thisTrans.position = PolyNav2D.current.GetCloserEdgePoint(_pos);
        }

        // These stay off during the drop, so the bomb neither moves nor collides until EndDrop
        // lands it.
        agent.enabled = false;
        circleCol.enabled = false;

        Dmg = _dmg;
        Area = _area;

        thisAnim.Play(AnimHash.Show, 0, 0f);
    }

    public void EndDrop()
    {
        agent.enabled = true;
        circleCol.enabled = true;

        // Sound
        SoundManager.instance.PlayOneShot((int)Voice.fly);

        MonoSingleton<DropDustManager>.instance.GetItem().Show(thisTrans.position,1);

        // Attack
        int Cnt = Physics2D.OverlapCircleNonAlloc(thisTrans.position, Area * 0.7f, EnemyCol,
            MonoSingleton<HeroManager>.instance.userGO.WatchLayer_Enemy);
        // The landing hit uses 70% of Area, so an Area of 2 gives a 1.4 radius, and DropDeal deals
        // a fixed 1 damage whatever Dmg is.
        for (int i = 0; i < Cnt; i++)
        {
            DropDeal(EnemyCol[i].GetComponent<GO>());
        }
    }

    public void Boooom()
    {
        MonoSingleton<CameraManager>.instance.shake(true, 0.25f, 0.2f, 0.95f);
        MonoSingleton<EffectManager>.instance.Play(thisTrans.position, watchCount,Area*2, true, 0);
        SoundManager.instance.PlayOneShot((int)Voice.bombSolid);
        // Attack
        int Cnt = Physics2D.OverlapCircleNonAlloc(thisTrans.position, Area, EnemyCol,
            LayerMasks.Obj_All);
        for (int i = 0; i < Cnt; i++)
        {
            EtcObj(EnemyCol[i].GetComponent<GO>());
        }

        Cnt = Physics2D.OverlapCircleNonAlloc(thisTrans.position, Area, EnemyCol,
            LayerMasks.Life_All);
        for (int i = 0; i < Cnt; i++)
        {
            Deal(EnemyCol[i].GetComponent<GO> ());
        }
    }

    void DropDeal(GO _go)
    {
        Vector3 vec = (_go.thisTrans.position - thisTrans.position).normalized;
        _go.AddForce(vec, 0.2f, 0.02f);

        _go.go_State.ReceiveDamage(MonoSingleton<HeroManager>.instance.userGO, 1, 1, 1);
    }

    void Deal(GO _go)
    {
        if (_go == null)
            return;
        Vector3 vec = (_go.thisTrans.position - thisTrans.position).normalized;
        _go.AddForce(vec, 1f, 0.05f);

        _go.go_State.ReceiveDamage(MonoSingleton<HeroManager>.instance.userGO, Dmg, 1, 1);
    }

    void EtcObj(GO _go)
    {
        if (_go == null)
            return;

        // Only Object_BombDestory objects react, taking 999 damage; any other object type caught
        // by the Obj_All query is left alone.
        if(_go.CharType == GO_CharType.Object_BombDestory)
        {
            _go.go_State.ReceiveDamage(MonoSingleton<HeroManager>.instance.userGO, 999, 1, 0);
            return;
        }
    }

    public void EndBooom()
    {
        thisGobj.SetActive(false);
        isActive = false;
    }
}
