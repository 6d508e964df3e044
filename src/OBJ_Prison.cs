/*
 * A breakable cage that releases heroes or captives when it is destroyed. Init scales its HP by
 * the stage factor and reads the fixed hero list, the release count and the probability table.
 * Damage plays the broken animation, and a touch turns the cage into an enemy-layer target that
 * heroes are ordered to attack. Dead goes through SetState(Destroy) to eDestroy, which shows the
 * wreck and spawns the release exactly once. Active drops the cage in from the sky through a
 * reused SkyDropObject, and GetOrgPos reports that drop's origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class OBJ_Prison : GO_EventObj
{
    /// <summary>
    /// Collider radius in the normal state. The radius shrinks to 0.5 once the cage is switched to
    /// the enemy layer.
    /// </summary>
    private const float size = 0.7f;
    private Coroutine coroutine;
    private SkyDropObject skyDropObj;

    /// <summary>
    /// Number of random rolls made on breaking. It is used only when the cage is neither a Relay
    /// cage nor fixed.
    /// </summary>
    public int outPrisoner;
    public PrisonProbability ppb;

    [SerializeField]
    private Animator thisAnim;
    [SerializeField]
    private CircleCollider2D cirCol;
    [SerializeField]
    private GameObject innerObj;
    [SerializeField]
    private GameObject destoryObj;

    /// <summary>
    /// Ensures the switch to the enemy layer happens once per life. RelayGame clears it.
    /// </summary>
    private bool isChangeEnemy;
    private bool isFixed;  //지정된 영웅이 나오는가?
    private int[] fixedHeros;
    /// <summary>
    /// Latched by eDestroy so the release runs only once. RelayGame sets it when restoring an
    /// already broken cage.
    /// </summary>
    private bool isDestory;

    public PrisonType pType;

    #region Inherited
    public override Vector3 GetOrgPos()
    {
        // Returns the drop's stored origin rather than the current position, which may be in
        // mid-fall.
        if (skyDropObj != null)
            return skyDropObj._OrgPos;
        else
            return thisTrans.position;
    }
    #endregion

    public void Init(int _idx, bool _isActive,int saveP,int pb,int _isFixed,string _hIdxs)
    {
        oClass = ObjClass.Prison;
        Init_GO(0,GO_Discern.Obj_OnlyTouch_Enemy,GO_CharType.None,0,HeroGrade.Normal);
        // For example, MaxHp 100 with a StageCPR of 1.5 becomes 150; the int cast drops any
        // fraction.
        go_State.MaxHp = (int)(go_State.MaxHp * GameSetting.StageCPR);
        go_State.Hp = go_State.MaxHp;

        idx = _idx;

        cirCol.radius = size;
        // A solid collider rather than a trigger, so bodies bump into the cage.
        cirCol.isTrigger = false;

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
        else
        {
            eState = EventObjState.On;
        }

        #region 커스텀 영웅
        if (_isFixed == 1)
        {
            isFixed = true;

            string[] heroStr = _hIdxs.Split(',');
            // Splitting an empty string yields one empty piece. That case, like no pieces at all,
            // falls back to the random release.
            if (heroStr.Length == 0 || (heroStr.Length == 1 && heroStr[0]==string.Empty))
            {
                isFixed = false;
            }
            else
            {
                fixedHeros = new int[heroStr.Length];
                for (int i = 0; i < heroStr.Length; ++i)
                {
                    if (heroStr[i] != null)
                    {
                        // int.Parse throws FormatException for any piece that is not a number,
                        // such as the empty last piece left by a trailing comma.
                        fixedHeros [i] = int.Parse(heroStr [i]);
                    }
                }
            }
        }
        #endregion

        outPrisoner = saveP;
        ppb = (PrisonProbability)pb;
    }

    void OnEnable()
    {
        SetLook(eState);
    }

    public void EndHelpMeAnim()
    {
        // Returns the cage to Idle after a random 3 to 6 seconds. The handle is kept so that
        // damage can cancel the switch.
        coroutine = StartCoroutine(HelpMeAnim());
    }

    IEnumerator HelpMeAnim()
    {
        yield return new WaitForSeconds(Random.Range(3f, 6f));

        thisAnim.Play(AnimHash.Idle, 0, 0);
    }

    #region inherited Methods
    /// <summary>
    /// 심플 인터렉션
    /// </summary>
    /// <param name="_inter">인터렉션 타입</param>
    /// <param name="_target">대상</param>
    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.ReceiveDamage:

                // Cancels the pending return to Idle so it cannot cut the Broken animation short.
                if (coroutine != null)
                    StopCoroutine(coroutine);

                thisAnim.Play(AnimHash.Broken, 0, 0);

                break;
            case GO_InteractionType.TouchUse:
                if (isChangeEnemy)
                    return;

                // TouchUse switches the cage to the enemy layer with a 0.5 radius and then orders
                // the heroes to attack it. ChangeToEnemy below does the same switch without the
                // order.
                isChangeEnemy = true;
                cirCol.radius = 0.5f;
                gameObject.layer = Layers.Discern_Enemy;
                MonoSingleton<HeroManager>.instance.TouchFunc_AttackTarget(this);
                break;
            case GO_InteractionType.ChangeToEnemy:

                if (isChangeEnemy)
                    return;

                isChangeEnemy = true;
                cirCol.radius = 0.5f;
                gameObject.layer = Layers.Discern_Enemy;
                break;
            case GO_InteractionType.SetBodyEnabled:

                // Enables or disables both the collider and this component together.
                cirCol.enabled = true;
                enabled = true;

                break;
            case GO_InteractionType.SetBodyDisabled:

                cirCol.enabled = false;
                enabled = false;

                break;
        }
    }

    /// <summary>
    /// 세이브 하여 리테이크 시 초기화
    /// </summary>
    public override void RelayGame(EventObjState prevEventState)
    {
        // When restoring from a save, any state except Destroy resets HP, the broken flag, the
        // enemy flag and the layer. A Destroy state keeps the cage broken, so SetLook(Active)
        // shows the wreck.
        if (prevEventState != EventObjState.Destroy)
        {
            isActive = true;
            go_State.Hp = go_State.MaxHp;
            isDestory = false;
            isChangeEnemy = false;
            thisGobj.layer = Layers.Obj_OnlyTouch_Enemy;
        }
        else if (prevEventState == EventObjState.Destroy)
        {
            isDestory = true;
        }
    }

    /// <summary>
    /// 죽었을 때
    /// </summary>
    public override void Dead()
    {
        SetState(EventObjState.Destroy);
    }

    /// <summary>
    /// 특정 상태에서 오브젝트 외형 변화
    /// </summary>
    /// <param name="_e">상태</param>
    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.On:
            case EventObjState.Off:

                thisGobj.SetActive(true);
                cirCol.enabled = true;

                thisGobj.SetActive(true);
                thisAnim.Play(AnimHash.Idle, 0, 0);

                innerObj.SetActive(true);
                destoryObj.SetActive(false);

                break;

            case EventObjState.Active:

                // The Active look depends on isDestory, so a restored broken cage comes back as a
                // wreck with its collider off.
                if (isDestory)
                {
                    cirCol.enabled = false;
                    thisGobj.SetActive(true);
                    cirCol.enabled = false;

                    innerObj.SetActive(false);
                    destoryObj.SetActive(true);
                }
                else
                {
                    cirCol.enabled = true;
                    thisGobj.SetActive(true);

                    innerObj.SetActive(true);
                    destoryObj.SetActive(false);
                }


                break;
            case EventObjState.Inactive:

                thisGobj.SetActive(false);

                break;

            case EventObjState.Destroy:
                // Turns the collider off so the wreck no longer blocks or takes hits.
                cirCol.enabled = false;

                thisGobj.SetActive(true);

                cirCol.enabled = false;

                innerObj.SetActive(false);
                destoryObj.SetActive(true);

                break;
        }
    }

    /// <summary>
    /// 켜지고 꺼지는 오브젝트일 경우
    /// On상태로 전환
    /// </summary>
    public override void On()
    {

    }

    /// <summary>
    /// 켜지고 꺼지는 오브젝트일 경우
    /// Off상태로 전환
    /// </summary>
    public override void Off()
    {

    }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Active()
    {
        // Resets the cage to On, then drops it in over 1 second. The SkyDropObject is added only
        // once and reused on later activations.
        eState = EventObjState.On;
        SetLook(EventObjState.On);

        if (skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }

        skyDropObj.Play(1f);
    }

    /// <summary>
    /// 사용하지 않을 때
    /// </summary>
    public override void Inactive()
    {
        thisGobj.SetActive(false);

        // Puts the cage back at the drop origin so the next Active starts from the same spot.
        if (skyDropObj != null)
            skyDropObj.SetOrgPos();
    }

    public override void eDestroy()
    {
        // The look is applied before the guard, so repeated calls keep showing the wreck while the
        // release happens only once.
        SetLook(EventObjState.Destroy);
        if (isDestory)
            return;
        isDestory = true;
        // Moves the cage off the enemy layer that ChangeToEnemy or TouchUse may have set.
        thisGobj.layer = Layers.Garbage;
        // Sound
        SoundManager.instance.PlayOneShot(Sound_Destory);

        MonoSingleton<CameraManager>.instance.shake (false);

        // The release is chosen in order: a Relay cage hands off to SavePoint, a fixed cage
        // releases every listed hero, and any other cage makes outPrisoner random rolls.
        if (pType == PrisonType.Relay)
        {
            MonoSingleton<SavePoint>.instance.PrisonBreak(thisTrans.position);
        }
        else if(isFixed)
        {
            for (int i = 0; i < fixedHeros.Length; ++i)
            {
                SaveChar sChar = new SaveChar(SaveType.Hero, fixedHeros[i]);
                GamePlayLog.AddSaveToPrisoner(sChar);
                MonoSingleton<HeroManager>.instance.AddPrisonerHero(sChar, thisTrans.position);
            }
        }
        else
        {
            for (int i = 0; i < outPrisoner; ++i)
            {
                // A result of -1 means the roll gives a hero from GetSaveHero. Any other value
                // indexes TempResManager.Prisoners.
                int prison = GetPrisonIdx();
                if (prison < 0)
                {
                    SaveChar target = GetSaveHero();
                    GamePlayLog.AddSaveToPrisoner(target);
                    MonoSingleton<HeroManager>.instance.AddPrisonerHero(target, thisTrans.position);
                }
                else
                {
                    GamePlayLog.AddSaveToPrisoner(new SaveChar(SaveType.Prisoner, prison));
                    MonoSingleton<HeroManager>.instance.AddPrisoner(MonoSingleton<TempResManager>.instance.Prisoners[prison], thisTrans.position, 1, 0, prison);
                }
            }
        }
    }

    public void AddForceObj(GO _go)
    {
        // Pushes the object directly away from the cage centre.
        Vector3 v = (_go.thisTrans.position - thisTrans.position).normalized;

        _go.AddForce(v, 0.5f, 0.2f);
    }

    public Vector2 GetRandVec2()
    {
        // A random point within one unit of the cage.
        return (Vector2)thisTrans.position + Random.insideUnitCircle;
    }

    public int GetPrisonIdx()
    {
        int prison = 0;
        float rand = Random.Range(0f, 1f);

        // Uses two rolls: the first decides hero (-1) against captive, and the second picks the
        // captive index. Enum values not listed here return 0.
        switch(ppb)
        {
            case PrisonProbability.Base:

                // Base gives a hero 38% of the time. Otherwise index 4 and index 3 each get 10%,
                // index 2 gets 20%, and indices 1 and 0 get 30% each. For example, a first roll of
                // 0.5 and a second of 0.15 give index 3.
                if (rand < 0.38f)
                    prison = -1;
                else
                {
                    rand = Random.Range(0f, 1f);

                    if (rand < 0.1f)
                        prison = 4;
                    else if (rand < 0.2f)
                        prison = 3;
                    else if (rand < 0.4f)
                        prison = 2;
                    else if (rand < 0.7f)
                        prison = 1;
                    else
                        prison = 0;
                }

                break;

            case PrisonProbability.Low:

                // Low gives a hero 25% of the time. Otherwise index 2 gets 20%, and indices 1 and
                // 0 get 40% each, so indices 3 and 4 never appear.
                if (rand < 0.25f)
                    prison = -1;
                else
                {
                    rand = Random.Range(0f, 1f);

                    if (rand < 0.2f)
                        prison = 2;
                    else if (rand < 0.6f)
                        prison = 1;
                    else
                        prison = 0;
                }

                break;
            case PrisonProbability.High:
                // High gives a hero 50% of the time. Otherwise index 4 gets 20%, index 3 gets 30%
                // and index 2 gets 50%.
                if (rand < 0.5f)
                    prison = -1;
                else
                {
                    rand = Random.Range(0f, 1f);

                    if (rand < 0.2f)
                        prison = 4;
                    else if (rand < 0.5f)
                        prison = 3;
                    else
                        prison = 2;
                }

                break;

            case PrisonProbability.Tutorial_0:
                // Both Tutorial_0 and Tutorial_1 always give a hero.
                prison = -1;
                break;
            case PrisonProbability.Tutorial_1:
                prison = -1;
                break;

            case PrisonProbability.Tutorial_2:

                // Tutorial_2 skips the hero roll and always gives a captive, using the Base index
                // split.
                if (rand < 0.1f)
                    prison = 4;
                else if (rand < 0.2f)
                    prison = 3;
                else if (rand < 0.4f)
                    prison = 2;
                else if (rand < 0.7f)
                    prison = 1;
                else
                    prison = 0;

                break;
        }

        return prison;
    }

    public SaveChar GetSaveHero()
    {
        SaveChar save = new SaveChar(SaveType.None, 0);

        // These are cumulative grade thresholds compared against one roll: below 0.75 is Normal,
        // below 0.95 is Rare, and anything else is Hero.
        float[] temp = new float[3];
        //노말
        temp[0] = 0.75f;
        //레어
        temp[1] = 0.95f;
        //히어로
        temp[2] = 1f;

        switch(ppb)
        {
            case PrisonProbability.Base:

                break;

            case PrisonProbability.Low:

                // Low uses 0.85 and 0.97, and High uses 0.4 and 0.9. For example, a roll of 0.9
                // gives Rare under Base and Low but Hero under High, because 0.9 > 0.9 is false.
                temp[0] = 0.85f;
                temp[1] = 0.97f;
                temp[2] = 1f;

                break;
            case PrisonProbability.High:
                temp[0] = 0.4f;
                temp[1] = 0.9f;
                temp[2] = 1f;
                break;

            // The tutorial tables return a fixed Normal hero without rolling.
            case PrisonProbability.Tutorial_0:
                save.Idx = 4;
                save.Type = SaveType.Hero;
                save.Grade = HeroGrade.Normal;
                return save;

            case PrisonProbability.Tutorial_1:
                save.Idx = 3;
                save.Type = SaveType.Hero;
                save.Grade = HeroGrade.Normal;
                return save;
        }

        float rand = Random.Range(0f, 1f);
        if(temp[0] > rand)
            save.Grade = HeroGrade.Normal;
        else if (temp[1] > rand)
            save.Grade = HeroGrade.Rare;
        else
            save.Grade = HeroGrade.Hero;
        
        int idx = -1;

        while (true)
        {
            // The int Random.Range excludes its upper bound, so entries 0 through
            // SaveHeroListCount can be drawn. Negative entries are drawn again until a
            // non-negative one turns up. The grade rolled above is stored but is not used to
            // choose the index.
            idx = GameSetting.SaveHeroList[Random.Range(0,GameSetting.SaveHeroListCount+1)];

            if (idx >= 0)
                break;
        }

        save.Idx = idx;
        save.Type = SaveType.Hero;
        

        return save;
    }

    #endregion
}
