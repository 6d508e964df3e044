/*
 * Breakable item box that, once destroyed, spawns a reward chosen by an integer item code and then
 * stays on screen as a broken sprite. Init registers the box, adds the code's expected coin weight
 * to GameSetting.SumGold and may start it hidden. Active drops it in from the sky through an
 * attached SkyDropObject, and EndDrop leaves it in Off. eDestroy spawns the reward through the
 * static GetGameItem and freezes the body, while RelayGame restores a box that was not destroyed.
 * GetGameItem is shared with OBJ_ItemBoxHigh, and SetItemType and SetSkillItem map enums onto the
 * same codes.
 */
using UnityEngine;

public class OBJ_ItemBox : GO_EventObj
{

    public int ItemType;

    [SerializeField]
    Sprite onSprite;

    [SerializeField]
    Sprite destorySprite;

    [SerializeField]
    GameObject innerGobj;

    [SerializeField]
    SpriteRenderer thisSpriteR;

    [SerializeField]
    Rigidbody2D thisRigi;

    [SerializeField]
    CircleCollider2D thisCol;

    [SerializeField]
    PolyNavAgent _polyAgent;

    SkyDropObject skyDropObj;

    /// <summary>
    /// While a SkyDropObject exists the box may still be above its spot, so the stored start
    /// position is returned instead of the current one.
    /// </summary>
    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
        {
            return skyDropObj._OrgPos;
        }
        return thisTrans.position;
    }

    public void Init(int _idx, bool isActive, int _type)
    {
        oClass = ObjClass.ItemBox;
        // The box is set up on the Enemy side, matching the Discern_Enemy layer that RelayGame
        // gives it back.
        Init_GO(0, GO_Discern.Enemy, GO_CharType.None, 0, HeroGrade.Normal);

        _polyAgent.Init(thisTrans, null, null);

        idx = _idx;

        // An active box keeps whatever eState it already had; only the inactive case is set here,
        // and the box is hidden at once.
        if (isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        ItemType = _type;

        // SumGold grows by how many base coin drops this code yields on average. Code 0 gives a
        // coin with chance 0.999 − 0.32 = 0.679, about 0.68, and codes 2, 8 and 9 drop 1, 5 and 10
        // times GetDropGold. Other codes add nothing, and the amount is added again on every Init
        // call.
        if (ItemType == 0)
        {
            GameSetting.SumGold += 0.68f;
        }
        else if (ItemType == 2)
        {
            GameSetting.SumGold += 1f;
        }
        else if (ItemType == 8)
        {
            GameSetting.SumGold += 5f;
        }
        else if (ItemType == 9)
        {
            GameSetting.SumGold += 10f;
        }
    }

    /// <summary>
    /// Reapplies the look of the stored state each time the object becomes active.
    /// </summary>
    void OnEnable()
    {
        SetLook(eState);
    }


    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            // The collider, nav agent and this component are switched together, so the body is
            // either fully present or fully absent; other interaction types are ignored.
            case GO_InteractionType.SetBodyEnabled:
                thisCol.enabled        = true;
                _polyAgent.enabled     = true;
                this.enabled           = true;
                break;

            case GO_InteractionType.SetBodyDisabled:
                thisCol.enabled        = false;
                _polyAgent.enabled     = false;
                this.enabled           = false;
                break;
        }
    }


    /// <summary>
    /// Off, On and Active all look the same. Only Destroy changes the sprite, and it leaves the
    /// object visible as a broken box.
    /// </summary>
    public override void SetLook(EventObjState _e) 
    {
        switch (_e)
        {
            case EventObjState.Off:
                thisGobj.SetActive(true);
                break;

            case EventObjState.On:
                thisGobj.SetActive(true);
                break;

            case EventObjState.Active:
                thisGobj.SetActive(true);
                break;

            case EventObjState.Inactive:
                thisGobj.SetActive(false);
                break;

            case EventObjState.Destroy:
                // With the body kinematic and the collider and agent off, the broken box no longer
                // moves or collides but stays visible.
                thisRigi.isKinematic = true;
                thisCol.enabled      = false;
                _polyAgent.enabled   = false;
                
                thisSpriteR.sprite   = destorySprite;
                innerGobj.SetActive(false);
                break;
        }
    }


    /// <summary>
    /// Only a box that was not destroyed gets back full hit points, the Enemy layer, the whole
    /// sprite and a working body; a destroyed box stays broken.
    /// </summary>
    public override void RelayGame(EventObjState prevEventState)
    {
        if (prevEventState != EventObjState.Destroy)
        {
            isActive             = true;
            go_State.Hp = go_State.MaxHp;
            thisGobj.layer       = Layers.Discern_Enemy;
            thisSpriteR.sprite   = onSprite;
            thisRigi.isKinematic = false;

            thisCol.enabled      = true;
            _polyAgent.enabled   = true;
            this.enabled         = true;
            innerGobj.SetActive(true);
        }
    }


    public override void On()
    {

    }

    public override void Off()
    {

    }

    /// <summary>
    /// Shows the box, then drops it from the sky over 0.65 s. The SkyDropObject is added once and
    /// reused on later drops.
    /// </summary>
    public override void Active()
    {
        SetLook(EventObjState.Off);

        if (skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }

        skyDropObj.Play(0.65f, new EventDelegate(EndDrop));
    }

    public void EndDrop()
    {
        eState = EventObjState.Off;
        SetLook(EventObjState.Off);
    }

    /// <summary>
    /// Resetting the SkyDropObject to its stored position puts the box back in place for a later
    /// drop.
    /// </summary>
    public override void Inactive()
    {
        thisGobj.SetActive(false);

        if (skyDropObj != null)
        {
            skyDropObj.SetOrgPos();
        }
    }


    /// <summary>
    /// The reward spawns at the box before the layer switches to Garbage and the body is turned
    /// off.
    /// </summary>
    public override void eDestroy()
    {
        GamePlayLog.AddBreakBox(1);
        GetGameItem(ItemType, thisTrans.position);

        // 파괴 사운드
        SoundManager.instance.PlayOneShot(Sound_Destory);

        PlayAnim();
        thisGobj.layer = Layers.Garbage;
        SetLook(EventObjState.Destroy);
    }

    public override void Dead()
    {
        SetState(EventObjState.Destroy);
    }

    /// <summary>
    /// Spawns the reward for a code at a position. Codes 3–6 and 10–16 each show one fixed item; 2,
    /// 8 and 9 drop 1, 5 and 10 times the object coin amount; 1 gives nothing; and unknown codes
    /// act as 0. Codes 0 and 7 pick another code by chance and call this method again, so each step
    /// checks the gift drop anew and draws a fresh number.
    /// </summary>
    public static void GetGameItem(int _type, Vector3 _pos)
    {
        // A gift can appear in addition to whatever the code yields, even for code 1.
        if (GamePlayLog.IsDropGift())
        {
            MonoSingleton<GameItemManager>.instance.GetGift().Show(_pos);
        }


        float rand = Random.Range(0f, 1f);

        switch (_type)
        {
            // Example: rand 0.2 gives nothing, 0.5 becomes a code 2 coin drop, and 0.9995 becomes
            // code 7, a random power-up.
            case 0:

                if (rand < 0.32f)
                {
                    return;
                }
                else if (rand < 0.999f)
                {
                    GetGameItem(2, _pos);
                }
                else
                {
                    GetGameItem(7, _pos);
                }
                break;

            case 1:
                return;
            case 2: MonoSingleton<GameItemManager>.instance.DropCoin(GameSetting.GetDropGold(GO_CharType.Object), _pos); break;
            case 3: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Heart).Show(_pos); break;
            case 4: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Force).Show(_pos); break;
            case 5: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.MoveSpeed).Show(_pos); break;
            case 6: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Shield).Show(_pos); break;
            // The fresh number picks the power-up: below 0.3 a heart (30%), 0.3–0.55 force (25%),
            // 0.55–0.75 move speed (20%), and the rest a shield (25%).
            case 7:
                if (rand < 0.3f)
                {
                    GetGameItem(3, _pos);
                }
                else if (rand < 0.55f)
                {
                    GetGameItem(4, _pos);
                }
                else if (rand < 0.75f)
                {
                    GetGameItem(5, _pos);
                }
                else
                {
                    GetGameItem(6, _pos);
                }
                break;
            case 8:
                MonoSingleton<GameItemManager>.instance.DropCoin(GameSetting.GetDropGold(GO_CharType.Object) * 5, _pos);
                break;
            case 9:
                MonoSingleton<GameItemManager>.instance.DropCoin(GameSetting.GetDropGold(GO_CharType.Object) * 10, _pos);
                break;
            case 10: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Skill_Meteor).Show(_pos); break;
            case 11: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Skill_ArrowRain).Show(_pos); break;
            case 12: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Skill_Heal).Show(_pos); break;
            case 13: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Skill_Summon).Show(_pos); break;
            case 14: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Skill_Teleporting).Show(_pos); break;
            case 15: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Skill_Ice).Show(_pos); break;
            case 16: MonoSingleton<GameItemManager>.instance.GetItem(global::ItemType.Skill_Bomb).Show(_pos); break;
            // Code 20, for example, falls through to here and is treated as code 0.
            default:
                GetGameItem(0, _pos);
                break;
        }
    }

    /// <summary>
    /// Item enums not listed here leave ItemType as it was.
    /// </summary>
    public void SetItemType(ItemType _type)
    {
        switch (_type)
        {
            case global::ItemType.Heart: ItemType = 3; break;
            case global::ItemType.Force: ItemType = 4; break;
            case global::ItemType.MoveSpeed: ItemType = 5; break;
            case global::ItemType.Shield: ItemType = 6; break;
            case global::ItemType.Skill_Meteor: ItemType = 10; break;
            case global::ItemType.Skill_ArrowRain: ItemType = 11; break;
            case global::ItemType.Skill_Heal: ItemType = 12; break;
            case global::ItemType.Skill_Summon: ItemType = 13; break;
            case global::ItemType.Skill_Teleporting: ItemType = 14; break;
            case global::ItemType.Skill_Ice: ItemType = 15; break;
            case global::ItemType.Skill_Bomb: ItemType = 16; break;
        }
    }

    /// <summary>
    /// Skills not listed leave ItemType as it was; the codes match those used in SetItemType.
    /// </summary>
    public void SetSkillItem(SkillName _name)
    {
        switch (_name)
        {
            case SkillName.Meteor: ItemType = 10; break;
            case SkillName.ArrowRain: ItemType = 11; break;
            case SkillName.Heal: ItemType = 12; break;
            case SkillName.Summon: ItemType = 13; break;
            case SkillName.Teleporting: ItemType = 14; break;
            case SkillName.Ice: ItemType = 15; break;
            case SkillName.Bomb: ItemType = 16; break;
        }
    }

    void PlayAnim()
    {
        MonoSingleton<EffectManager>.instance.Play(thisTrans.position, 12, 1.5f, true);
    }
}
