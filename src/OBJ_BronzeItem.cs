/*
 * A touchable pickup that gives a power-up or skill item and then stays hidden until a respawn
 * delay has passed. Init maps a numeric type code to an ItemType and SkillName and tints the
 * sprite, auras and particles from TempResManager. A touch collects at once if the player's hero
 * is within 0.75 units. Otherwise it stores a spot 0.8 units toward the heroes' mean position,
 * asks HeroManager to go there and polls every frame until the hero is in range. Collecting
 * switches to Off, and Off re-arms either at once or, through IEOn, once lastGetTime is reached.
 * Active plays a sky drop on a SkyDropObject that is added on first use, handing it EndDrop, which
 * calls Off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OBJ_BronzeItem : GO_EventObj
{
    /// <summary>
    /// 상호작용 딜레이. 중복상호작용 방지
    /// </summary>
    const float openDelay = 1.0f;
    /// <summary>
    /// Time before which touches are ignored; each accepted touch pushes it openDelay seconds
    /// ahead.
    /// </summary>
    float nowDelay;
    /// <summary>
    /// Level-data type code: 3 to 6 are power-ups and 10 to 16 are skills; any other code keeps the
    /// Force default.
    /// </summary>
    int itemTypeIdx;
    SkillName skillName;
    ItemType itemType = ItemType.Force;

    /// <summary>
    /// Respawn delay in seconds, taken from Init.
    /// </summary>
    float delay;
    /// <summary>
    /// Earliest time the pickup may come back after being collected; Off compares it with
    /// Time.time.
    /// </summary>
    float lastGetTime;

    Coroutine coroutine;
    Coroutine coroutine2;

    [SerializeField]
    private GameObject innerItem;

    [SerializeField]
    private BoxCollider2D boxCol;
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private SpriteRenderer innerSprite;
    [SerializeField]
    private SpriteRenderer[] auraSprites;

    /// <summary>
    /// Added on the first Active only. Once it exists, its stored original position replaces the
    /// transform position in GetOrgPos, because the drop moves the object.
    /// </summary>
    private SkyDropObject skyDropObj;
    [SerializeField]
    private Animator innerAnim;
    /// <summary>
    /// 드랍될 때 필요함.
    /// </summary>
    Vector3 callPosition;

    public override UnityEngine.Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
        {
            return skyDropObj._OrgPos;
        }

        return thisTrans.position;
    }

    public void Init(int _idx, bool _isActive, int _type, float _time)
    {
        oClass = ObjClass.ItemBronze;

        Init_GO(0, GO_Discern.Obj_OnlyTouch, GO_CharType.None, 0, HeroGrade.Normal);
        idx = _idx;
        eState = EventObjState.On;

        // Inactive pickups start hidden and are marked Inactive rather than On.
        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        itemTypeIdx = _type;
        delay = _time;

        // Skill codes also set skillName. Power-up codes leave skillName at its default, which
        // GetItem checks before the already-owned test.
        switch (itemTypeIdx)
        {
            case 3://회복
                itemType = ItemType.Heart;
                break;
            case 4:
                itemType = ItemType.Force;
                break;
            case 5://속도
                itemType = ItemType.MoveSpeed;
                break;
            case 6://보호막
                itemType = ItemType.Shield;
                break;
            case 10://메테오
                skillName = SkillName.Meteor;
                itemType = ItemType.Skill_Meteor;
                break;
            case 11://화살비
                skillName = SkillName.ArrowRain;
                itemType = ItemType.Skill_ArrowRain;
                break;
            case 12://치료
                skillName = SkillName.Heal;
                itemType = ItemType.Skill_Heal;
                break;
            case 13://소환
                skillName = SkillName.Summon;
                itemType = ItemType.Skill_Summon;
                break;
            case 14://순간이동
                skillName = SkillName.Teleporting;
                itemType = ItemType.Skill_Teleporting;
                break;
            case 15://얼음
                skillName = SkillName.Ice;
                itemType = ItemType.Skill_Ice;
                break;
            case 16://폭탄
                skillName = SkillName.Bomb;
                itemType = ItemType.Skill_Bomb;
                break;
        }

        // The ItemType value indexes both the sprite array and the aura colour array, so both must
        // follow the enum's order.
        int i = (int)itemType;

        innerSprite.sprite = MonoSingleton<TempResManager>.instance.itemSprites[i];
        auraSprites[0].color = MonoSingleton<TempResManager>.instance.itemAuraaColor[i];
        auraSprites[1].color = MonoSingleton<TempResManager>.instance.itemAuraaColor[i];


        // ParticleSystem.main is a struct accessor whose setters write through to the system, so
        // setting startColor on the local copy takes effect.
        var parr = particle.main;
        parr.startColor = MonoSingleton<TempResManager>.instance.itemAuraaColor[i];
    }

    private void OnEnable()
    {
        SetLook(eState);
        SetState(eState);
    }

    /// <summary>
    /// Off and Active hide the item and its collider but keep the object active, so it can be
    /// re-armed later. Inactive and Destroy hide the whole object.
    /// </summary>
    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                boxCol.enabled = false;
                innerItem.SetActive(false);
                thisGobj.SetActive(true);
                break;
            case EventObjState.On:
                boxCol.enabled = true;
                innerItem.SetActive(true);
                thisGobj.SetActive(true);
                break;
            case EventObjState.Active:
                boxCol.enabled = false;
                innerItem.SetActive(false);
                thisGobj.SetActive(true);
                break;
            case EventObjState.Inactive:
                thisGobj.SetActive(false);
                break;
            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Waits out the rest of the respawn delay, then shows the pickup as On again.
    /// </summary>
    IEnumerator IEOn(float _time)
    {
        yield return new WaitForSeconds(_time);
        eState = EventObjState.On;
        SetLook(eState);
        SetState(eState);
    }

    /// <summary>
    /// Two refusals. If the skill is already held, an alert is shown and the item stays. While
    /// teleporting, the pickup is silently refused. Either way Checking still returns true, so a
    /// pending touch walk ends.
    /// </summary>
    private void GetItem()
    {
        // 이미 스킬이 있을 경우
        if ((SkillName.None!=skillName) && MonoSingleton<SkillsManager>.instance.isExistSkill(skillName) >= 0)
        {
            MonoSingleton<InGameUI>.instance.Alert.Show(LoadTextData.Get_Common(37), 4.8f);
            return;
        }
        else if (SkillData.instance.isTelepoting)
        {
            return;
        }

        // Respawn deadline; with delay 10 collected at time 50, Off will not re-arm before time
        // 60.
        lastGetTime = Time.time + delay;
        MagentItem.SetItem(itemType);
        particle.Play();

        eState = EventObjState.Off;
        SetLook(eState);
        SetState(eState);
    }

    public override void RelayGame(EventObjState prevEventState)
    {
        // Only the state field, visibility and isActive are restored here; the look is reapplied
        // later by OnEnable.
        eState = prevEventState;

        if (prevEventState == EventObjState.Destroy || prevEventState == EventObjState.Inactive)
        {
            thisGobj.SetActive(false);
        }
        else
        {
            thisGobj.SetActive(true);
            isActive = true;
        }
    }

    public override void On()
    {
        innerAnim.Play(AnimHash.Show, 0, 0.0f);

    }

    /// <summary>
    /// If the deadline has passed, including a pickup never collected (lastGetTime 0), it re-arms
    /// immediately. Otherwise any pending IEOn is stopped and restarted with the remaining time, so
    /// only one is ever waiting.
    /// </summary>
    public override void Off()
    {
        if (lastGetTime <= Time.time)
        {
            eState = EventObjState.On;
            SetLook(eState);
            SetState(eState);
        }
        else
        {
            if (coroutine2 != null)
            {
                StopCoroutine(coroutine2);
                coroutine2 = null;
            }

            coroutine2 = StartCoroutine(IEOn(lastGetTime - Time.time));
        }
    }

    /// <summary>
    /// 활성화
    /// </summary>
    public override void Active()
    {
        // Keeps the object visible but hides the pickup and its collider for the drop.
        SetLook(EventObjState.Off);

        if (skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }

        // EndDrop is handed to the drop as its callback.
        skyDropObj.Play(0.65f, EndDrop);

    }

    public void EndDrop()
    {
        eState = EventObjState.Off;
        // Calls Off directly rather than through SetState, so the pickup reappears at once unless
        // a respawn delay is still running.
        Off();
    }

    public override void Inactive()
    {
        if (skyDropObj != null)
        {
            // Puts the object back at its pre-drop position before hiding it.
            skyDropObj.SetOrgPos();
        }
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        thisGobj.SetActive(false);
    }

    /// <summary>
    /// 아이템 드랍될 때.
    /// 드랍될 위치를 계산해준다.
    /// callPosition에 저장.
    /// </summary>
    public Vector3 GetCallPos()
    {
        Vector2 v2Pos = MonoSingleton<HeroManager>.instance.GetMeanHeroPosition();
        // The offset from the item to the heroes' mean position decides which side the hero walks
        // to.
        v2Pos -= (Vector2)thisTrans.position;

        // This default is replaced in every branch below.
        Vector3 v3 = new Vector3(thisTrans.position.x + 0.80f, thisTrans.position.y, 0);

        //각 행렬의 절댓값 중 큰 쪽을 우선으로 하겠다. 각 행렬 중 +값인 쪽을 우선으로 하겠다.
        if (Mathf.Abs(v2Pos.x) > Mathf.Abs(v2Pos.y)) //x행렬 절댓값이 더 클 경우.
        {
            // Example: an offset of (-2, 1) has |x| > |y| and negative x, so the spot is 0.8 units
            // to the left. When |x| equals |y|, the y branch is used.
            if(v2Pos.x > 0)
                v3 = new Vector3(thisTrans.position.x + 0.80f, thisTrans.position.y, 0);
            else
                v3 = new Vector3(thisTrans.position.x - 0.80f, thisTrans.position.y, 0);
        }
        else //y행렬 절댓값이 더 클경우
        {
            if (v2Pos.y > 0)
                v3 = new Vector3(thisTrans.position.x, thisTrans.position.y + 0.80f, 0);
            else
                v3 = new Vector3(thisTrans.position.x, thisTrans.position.y - 0.80f, 0);
        }

        return v3;
    }

    public override Vector3 GetTouchGoPos()
    {
        return callPosition;
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.TouchUse:
                // Debounce: repeated touches within openDelay seconds are ignored.
                if (nowDelay > Time.time) return;

                nowDelay = Time.time + openDelay;

                if (Checking() == true)
                {
                    MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                }
                else
                {
                    // Stored before asking HeroManager to move, because GetTouchGoPos returns this
                    // spot as the walk target.
                    callPosition = GetCallPos();

                    // Polling starts only if HeroManager accepts the touch.
                    if (MonoSingleton<HeroManager>.instance.TouchFunc(this))
                    {
                        coroutine = StartCoroutine(IEChecking());
                    }
                }
                break;

            case GO_InteractionType.TouchCancel:
                // Stops the most recently started polling coroutine.
                StopCoroutine(coroutine);
                break;
                
            // This path only collects when the hero is already in range; it never starts a walk.
            case GO_InteractionType.TouchRightUseCheck:
                if (nowDelay > Time.time) return;

                nowDelay = Time.time + openDelay;

                if (Checking() == true)
                {
                    MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                }
                break;

            case GO_InteractionType.SetBodyEnabled:
                enabled = true;
                break;
            case GO_InteractionType.SetBodyDisabled:
                enabled = false;
                break;
        }
    }

    private bool Checking()
    {
        // Collects only when a collider on the Discern_Me layer lies within 0.75 units and the
        // pickup is On. In any other state it returns false, even when the hero is in range.
        Collider2D _col = Physics2D.OverlapCircle(thisTrans.position, 0.75f, LayerMasks.Discern_Me);

        if (_col != null)
        {
            switch (eState)
            {
                case EventObjState.On:
                    GetItem();
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Polls once per frame with no timeout; it ends only when Checking succeeds or a TouchCancel
    /// stops it, then resets HeroManager's touch.
    /// </summary>
    IEnumerator IEChecking()
    {
        while (true)
        {
            yield return null;

            if (Checking() == true)
            {
                break;
            }
        }

        MonoSingleton<HeroManager>.instance.ResetTouch();
    }
}
