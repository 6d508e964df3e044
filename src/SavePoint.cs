/*
 * Keeps one in-memory snapshot of the current room so that a team that has been wiped out can
 * resume. Save copies the run statistics, the living and dead hero bundles, the equipped skills,
 * the room's event objects, objects in other rooms that the room's events act on, and the monster
 * groups into fixed arrays, while tallying trap and monster help counters. RelayGame then calls
 * Load, which writes the statistics back, removes the live heroes, and rewinds objects and
 * monsters before opening the bonus room. PrisonBreak later re-creates the saved heroes there.
 * GetHelp_Item and GetHelp_Prisoner turn the counters and death statistics into bonus-room
 * rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class SavePoint : MonoSingleton<SavePoint>
{
    /// <summary>
    /// Capacity of both event-object arrays.
    /// </summary>
    public const int maxEventObj = 150;
    /// <summary>
    /// Capacity of the monster-group array.
    /// </summary>
    public const int maxMonsGroup = 50; //near 10 group max. not real group count check.

    /// <summary>
    /// Save sets this and Load clears it; RelayGame does nothing while it is false, so each
    /// snapshot can be resumed only once.
    /// </summary>
    public bool isSaved; // 이전 저장이 있는가 없는가?
    /// <summary>
    /// Load increments this on every resume, and Save stops taking snapshots once it reaches 2.
    /// </summary>
    public int RelayUse;

    //map
    Map SaveMap;
    /// <summary>
    /// SecretPlace.SetObject links the bonus room's exit to this door; when it is null, the exit is
    /// linked to OutPipe instead.
    /// </summary>
    public OBJ_Door OutDoor; //나가는 문
    public OBJ_Pipe OutPipe; //나가는 파이프

    //heroBundle
    int HeroBundleCount;
    int DeadHeroBundleCount;
    /// <summary>
    /// Fixed 30-slot buffers. Only the first HeroBundleCount and DeadHeroBundleCount entries are
    /// valid, and the rest hold the Null markers written by Reset.
    /// </summary>
    SaveHeroBundle[] heroBundles = new SaveHeroBundle[30];
    int[] deadHeroBundles = new int[30];

    //objEventObj
    int mapEventObjCount;
    int anotherEventObjCount;
    int monsGroupsCount;
    /// <summary>
    /// mapEventObj holds objects of the saved room. anotherEvenObj holds objects in other maps that
    /// this room's event connections act on, so Load can put their state back too.
    /// </summary>
    SaveEventState[] mapEventObj = new SaveEventState[maxEventObj];
    SaveEventState[] anotherEvenObj = new SaveEventState[maxEventObj];
    SaveMonsGroup[] monsGroups = new SaveMonsGroup[maxMonsGroup];

    //skill info
    public SkillName[] skills = new SkillName[SkillsManager.MaxCount];

    //info
    int clearTempCount;
    int prevClearStageCount;
    float PlayTime;
    int Gold;
    int Gem;
    int KillMonster;
    int DeadHero;
    int DeadPrisoner;
    int SavePrisoner;
    int BreakBox;
    int SkillKill;
    int TrapKill;
    int FindSecretPlace;

    //help data
    int helpData_Shield;
    /// <summary>
    /// The help counters are filled by SetObjTrapType and by the monster loop in Save. Only
    /// GetHelp_Item reads them.
    /// </summary>
    int helpData_Trap;
    int helpData_MonsCount;
    int helpData_Bomb;

    /// <summary>
    /// Empties every buffer and counter before a new snapshot. isSaved, RelayUse and the run
    /// statistics are left alone, and Save overwrites the statistics right after.
    /// </summary>
    void Reset()
    {
        HeroBundleCount = 0;
        DeadHeroBundleCount = 0;
        mapEventObjCount = 0;
        anotherEventObjCount = 0;
        monsGroupsCount = 0;

        helpData_Shield = 0;
        helpData_Trap = 0;
        helpData_MonsCount = 0;
        helpData_Bomb = 0;

        for (int i = 0; i < 30; i++)
        {
            heroBundles[i] = SaveHeroBundle.Null;
            deadHeroBundles[i] = -1;
        }

        for (int i = 0; i < SkillsManager.MaxCount; i++)
        {
            skills[i] = SkillName.None;
        }

        for (int i = 0; i < maxEventObj; i++)
        {
            mapEventObj[i] = SaveEventState.Null;
            anotherEvenObj[i] = SaveEventState.Null;
        }

        for (int i = 0; i < maxMonsGroup; i++)
        {
            monsGroups[i] = SaveMonsGroup.Null;
        }
    }

    public void Save(Map _map, OBJ_Door _outDoor, OBJ_Pipe _outPipe)
    {
        // A snapshot is taken only up to stage index 10, only while fewer than two resumes have
        // been used, and only once at least 15 percent of the stage is cleared.
        if (10 < GameSetting.Now_StageIdx)
        {
            return;
        }

        if (2 <= RelayUse)
        {
            return;
        }

        //15% 이상 해야 사용 할 수 있다.
        if (MonoSingleton<StageManager>.instance.GetClearPercent() < 15)
        {
            return;
        }

        // If the hero count throws, the exception is swallowed and the save goes ahead; only a
        // count of zero or less stops it.
        try
        {
            //살아있는 용병이 아무도 없다면 저장하지 않는다.
            if (0 >= MonoSingleton<HeroManager>.instance.AllCount())
            {
                return;
            }
        }
        catch
        { }


        // Reset runs only after every check passes, so a refused save leaves the previous snapshot
        // and isSaved as they were.
        Reset();

        isSaved = true;
        SaveMap = _map;
        OutDoor = _outDoor;
        OutPipe = _outPipe;

        //save info
        clearTempCount = MonoSingleton<StageManager>.instance.clearTempCount;
        // Both stage counters are stored unchanged, and Load writes each of them back minus one.
        prevClearStageCount = MonoSingleton<StageManager>.instance.prevClearStageCount;
        PlayTime = GamePlayLog.PlayTime;
        Gold = GamePlayLog.Gold;
        Gem = GamePlayLog.Gem;
        KillMonster = GamePlayLog.KillMonster;
        DeadHero = GamePlayLog.DeadHero;
        DeadPrisoner = GamePlayLog.DeadPrisoner;
        SavePrisoner = GamePlayLog.SavePrisoner;
        BreakBox = GamePlayLog.BreakBox;
        SkillKill = GamePlayLog.SkillKill;
        TrapKill = GamePlayLog.TrapKill;
        FindSecretPlace = GamePlayLog.FindSecretZone;

        //save heroBundle
        for (int i = 0; i < MonoSingleton<HeroManager>.instance.heroBundles.Count; i++)
        {
            // Each bundle is reduced to its group, type, indices, grade and current HP, because
            // Load destroys the live hero objects.
            heroBundles[i] = new SaveHeroBundle(MonoSingleton<HeroManager>.instance.heroBundles[i]);
            HeroBundleCount++;
        }
        //save deadHeroBundle
        for (int i = 0; i < MonoSingleton<HeroManager>.instance.deadHeroBundles.Count; i++)
        {
            deadHeroBundles[i] = MonoSingleton<HeroManager>.instance.deadHeroBundles[i];
            DeadHeroBundleCount++;
        }
        //save skilBtns
        for (int i = 0; i < SkillsManager.MaxCount; i++)
        {
            // Records the skill on each button; SecretPlace.SetObject puts these skills into the
            // first item boxes of the bonus room.
            skills[i] = MonoSingleton<SkillsManager>.instance.skillBtns[i].GetSkillName();
        }

        //eventObj
        foreach (KeyValuePair<int, ObjItem> item in _map.objItem)
        {
			// Only items for which SetEventObj returns non-null are stored, and the class of each
			// stored object also feeds the help counters.
			if (item.Value.SetEventObj() != null)
            {
				mapEventObj[mapEventObjCount] = new SaveEventState(_map.Index, item.Value.thisEventObj);
				SetObjTrapType(item.Value.thisEventObj.oClass);
                mapEventObjCount++;
            }
        }
        foreach (KeyValuePair<int, EventConnect> item in _map.eventConnect)
        {
            for (int i = 0; i < item.Value.action.Count; i++)
            {
                // Only actions that target a different map are recorded. A pair of map index and
                // object idx that is already listed is skipped, so an object reached by several
                // connections is saved once.
                if (_map.Index != item.Value.action[i].MapIdx)
                {
                    bool isThere = false;
                    for (int cnt = 0; cnt < anotherEventObjCount; cnt++)
                    {
                        if (anotherEvenObj[cnt].MapIdx == item.Value.action[i].MapIdx)
                        {
                            if (anotherEvenObj[cnt].EventObj.idx == item.Value.action[i].obj.idx)
                            {
                                isThere = true;
                                break;
                            }
                        }
                    }
                    if (isThere)
                    {
                        continue;
                    }

                    anotherEvenObj[anotherEventObjCount] = new SaveEventState(item.Value.action[i].MapIdx, item.Value.action[i].obj);
                    anotherEventObjCount++;
                }
            }
        }


        //monsters
        foreach (var item in _map.monsGroupItem)
        {
            // Stores each group's show effect and state for Load, and adds its member count to
            // helpData_MonsCount.
            monsGroups[monsGroupsCount] = new SaveMonsGroup(item.Value);
            monsGroupsCount++;
            helpData_MonsCount += item.Value.MonsGroupMemCount;
        }
    }
    /// <summary>
    /// Called only from RelayGame. It writes the saved statistics back, removes every live hero and
    /// the dead list (PrisonBreak refills them later), calls Use on each skill button, rewinds
    /// saved objects and monster groups, hides smudge and hero-death effects on the saved map, and
    /// kills all summons.
    /// </summary>
    void Load()
    {
        isSaved = false;
        RelayUse++;
        //check Temp
        MonoSingleton<StageManager>.instance.clearTempCount = clearTempCount - 1;
        MonoSingleton<StageManager>.instance.prevClearStageCount = prevClearStageCount - 1;

        //load info
        GamePlayLog.PlayTime = PlayTime;
        GamePlayLog.Gold = Gold;
        GamePlayLog.Gem = Gem;
        GamePlayLog.KillMonster = KillMonster;
        GamePlayLog.DeadHero = DeadHero;
        GamePlayLog.DeadPrisoner = DeadPrisoner;
        GamePlayLog.SavePrisoner = SavePrisoner;
        GamePlayLog.BreakBox = BreakBox;
        GamePlayLog.SkillKill = SkillKill;
        GamePlayLog.TrapKill = TrapKill;
        GamePlayLog.FindSecretZone = FindSecretPlace;

        //reset heroBundle
        for (int i = 0; i < MonoSingleton<HeroManager>.instance.heroBundles.Count; i++)
        {
            // Hero objects are destroyed before the list is cleared so nothing from the failed
            // attempt stays in the scene; the copies in heroBundles are not touched.
            Destroy(MonoSingleton<HeroManager>.instance.heroBundles[i].hero.thisGobj);
        }

        //load heroBundle
        MonoSingleton<HeroManager>.instance.heroBundles.Clear();

        //load deadheroBundle
        MonoSingleton<HeroManager>.instance.deadHeroBundles.Clear();

        //load skillBtns
        for (int i = 0; i < SkillsManager.MaxCount; i++)
        {
            MonoSingleton<SkillsManager>.instance.skillBtns[i].Use();
        }

        //load mapEventObj
        for (int i = 0; i < mapEventObjCount; i++)
        {
            // Objects in the saved room get their recorded state and are moved back to their
            // original position. Objects on other maps only have their state reset, and only when
            // it differs.
            mapEventObj[i].EventObj.RelayGame(mapEventObj[i].OrgState);
            mapEventObj[i].EventObj.SetOrgState(mapEventObj[i].OrgState);
            mapEventObj[i].EventObj.thisTrans.position = mapEventObj[i].OrgPos;
        }
        //load anotherEveObj
        for (int i = 0; i < anotherEventObjCount; i++)
        {
            if (anotherEvenObj[i].EventObj.eState != anotherEvenObj[i].OrgState)
            {
                anotherEvenObj[i].EventObj.eState = anotherEvenObj[i].OrgState;
            }
        }

        //load monster
        for (int i = 0; i < monsGroupsCount; i++)
        {
            // Each group is reset with the show effect and state recorded at save time.
            monsGroups[i].Group.ResetMembers(monsGroups[i].ShowEffect, monsGroups[i].OrgState);
        }

        //charEffect
        MonoSingleton<SmudgeManager>.instance.HideToMap(SaveMap.Index);
        MonoSingleton<HeroDieManager>.instance.AllHideToMap(SaveMap.Index);

        //summon data clear
        for (int i = 0; i < SkillData.instance.Summons.Count; i++)
        {
            // Null entries are skipped, and the list is emptied afterwards either way.
            if (SkillData.instance.Summons[i] != null)
            {
                SkillData.instance.Summons[i].Dead();
            }
        }
        SkillData.instance.Summons.Clear();
    }

    /// <summary>
    /// Entry point for resuming. It does nothing without a snapshot; otherwise it restores through
    /// Load, hides the current map, and opens the bonus room with the given item and bonus-prisoner
    /// count.
    /// </summary>
    public void RelayGame(ItemType _itemType, int _heroCount)
    {
        if (!isSaved)
        {
            return;
        }

        SoundManager.instance.PlayBGM_Concept();

        Load();

        MonoSingleton<StageManager>.instance.NowMap().Hide();
        MonoSingleton<SecretPlace>.instance.SetupPlace(_itemType, _heroCount);

        MonoSingleton<TestResult>.instance.Hide();
    }
    /// <summary>
    /// Re-creates every saved bundle at _pos with its saved HP. Regular heroes come from their deck
    /// slot in Delivery, hero prisoners from their index and grade, and plain prisoners from
    /// TempResManager's list. The dead-bundle indices are then added back. Load leaves the buffers
    /// and counts in place, so this still works after isSaved is cleared.
    /// </summary>
    public void PrisonBreak(Vector2 _pos)
    {
        for (int i = 0; i < HeroBundleCount; i++)
        {
            switch (heroBundles[i].Types)
            {
                case HeroType.Hero:
                    {
                        GO_Character hero = MonoSingleton<HeroManager>.instance.AddHero(Delivery.heroDeliverys[heroBundles[i].DeckIdx].Item.GetHeroIdx(), _pos,
                            false, Delivery.heroDeliverys[heroBundles[i].DeckIdx].Item.GetLevel(), heroBundles[i].Group, heroBundles[i].DeckIdx, Delivery.heroDeliverys[heroBundles[i].DeckIdx].Item);
                        hero.go_State.Hp = heroBundles[i].NowHp;
                    }
                    break;
                case HeroType.HeroPrisoner:
                    {
                        GO_Character hero = MonoSingleton<HeroManager>.instance.AddPrisonerHero(new SaveChar(SaveType.Hero, heroBundles[i].HeroIdx, heroBundles[i].Grade), _pos, 0);
                        hero.go_State.Hp = heroBundles[i].NowHp;
                    }
                    break;
                case HeroType.Prisoner:
                    {
                        GO_Character hero = MonoSingleton<HeroManager>.instance.AddPrisoner(MonoSingleton<TempResManager>.instance.Prisoners[heroBundles[i].HeroIdx], _pos, 1, 0, 0);
                        hero.go_State.Hp = heroBundles[i].NowHp;
                    }
                    break;
            }
        }
        for (int i = 0; i < DeadHeroBundleCount; i++)
        {
            MonoSingleton<HeroManager>.instance.deadHeroBundles.Add(deadHeroBundles[i]);
        }
    }

    //help item randomly creater
    public void SetObjTrapType(ObjClass _class)
    {
        // A Cannon adds 100 to the shield counter and 1 to the trap counter. For example, one
        // Cannon plus ten Mines gives shield 110 and trap 11, which is enough for GetHelp_Item's
        // first check. Classes that are not listed add nothing.
        switch (_class)
        {
            case ObjClass.Cannon:
                helpData_Shield+=100;
                helpData_Trap++;
                break;
            case ObjClass.Stone:
                helpData_Bomb ++;
                break;

            case ObjClass.Mine:
            case ObjClass.Bomb:
            case ObjClass.FireWheel:
            case ObjClass.FireFloor:
            case ObjClass.DropStone:
            case ObjClass.PatternArea:
            case ObjClass.Trap_Floor:
            case ObjClass.Block_Thorn:
                helpData_Trap++;
                helpData_Shield++;
                break;

            case ObjClass.MoveGroup_Thorn:
                helpData_Trap+=5;
                helpData_Shield+=3;
                break;
        }
    }
    /// <summary>
    /// Checks the skills captured by the last Save, not the live buttons.
    /// </summary>
    bool CheckingSkillName(SkillName _name)
    {
        for (int i = 0; i < skills.Length; i++)
        {
            if (_name == skills[i])
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Checks run in a fixed order, and each one draws its own fresh roll; the first check that
    /// passes decides the branch. Inside the two monster branches, the earlier probability roll
    /// picks the item, skipping skills the team already has. Example: with 25 monsters, probability
    /// 0.5 and a passing 0.6 roll, ArrowRain is returned, or Meteor if ArrowRain is held. If no
    /// branch passes, or every fallback skill is held, the result is None.
    /// </summary>
    public ItemType GetHelp_Item()
    {
        float probability = Random.Range(0f, 1f);
        ItemType itemType = ItemType.None;

        // The shield branch and the trap branch both return Shield.
        if (helpData_Shield >= 110 && Random.Range(0f, 1f) < 0.6f)
        {
            itemType = ItemType.Shield;
        }
        else if (helpData_Trap >= 10 && Random.Range(0f, 1f) < 0.25f)
        {
            itemType = ItemType.Shield;
        }
        else if (
            helpData_Bomb >= 3 &&
            helpData_MonsCount >= 1 &&
            Random.Range(0f, 1f) < 0.12f &&
            CheckingSkillName(SkillName.Bomb) == false
            )
        {
            itemType = ItemType.Skill_Bomb;
        }
        else if (
            helpData_Trap >= 5 &&
            helpData_MonsCount >= 10 &&
            Random.Range(0f, 1f) < 0.15f &&
            CheckingSkillName(SkillName.Ice) == false
            )
        {
            itemType = ItemType.Skill_Ice;
        }
        else if (helpData_MonsCount >= 20 && Random.Range(0f, 1f) < 0.6f)
        {
            if (probability < 0.2f)
            {
                itemType = ItemType.Force;
            }
            else if (
                probability < 0.6f &&
                CheckingSkillName(SkillName.ArrowRain) == false
                )
            {
                itemType = ItemType.Skill_ArrowRain;
            }
            else if (
                probability < 0.9f &&
                CheckingSkillName(SkillName.Meteor) == false
                )
            {
                itemType = ItemType.Skill_Meteor;
            }
            else if (
                CheckingSkillName(SkillName.Heal) == false
                )
            {
                itemType = ItemType.Skill_Heal;
            }
        }
        else if (helpData_MonsCount >= 1 && Random.Range(0f, 1f) < 0.6f)
        {
            if (probability < 0.15f)
            {
                itemType = ItemType.Force;
            }
            else if (
                probability < 0.4f &&
                CheckingSkillName(SkillName.ArrowRain) == false
                )
            {
                itemType = ItemType.Skill_ArrowRain;
            }
            else if (
                probability < 0.9f &&
                CheckingSkillName(SkillName.Meteor) == false
                )
            {
                itemType = ItemType.Skill_Meteor;
            }
            else if (
                CheckingSkillName(SkillName.Heal) == false
                )
            {
                itemType = ItemType.Skill_Heal;
            }
        }

        return itemType;
    }
    /// <summary>
    /// Max is 85 percent of dead heroes plus dead prisoners, clamped to 3..15, and min is 80
    /// percent of max with a floor of 2. Unity's integer Random.Range excludes the max. Example: 10
    /// deaths give max 8 and min 6, so the result is 6 or 7; no deaths give max 3 and min 2, so the
    /// result is always 2.
    /// </summary>
    public int GetHelp_Prisoner()
    {
        int maxPrisoner = (int)((DeadHero + DeadPrisoner) * 0.85f);

        if (maxPrisoner <= 3)
        {
            maxPrisoner = 3;
        }
        else if (maxPrisoner >= 15)
        {
            maxPrisoner = 15;
        }

        int minPrisoner = (int)(maxPrisoner * 0.8f);

        if (minPrisoner <= 2)
        {
            minPrisoner = 2;
        }

        return Random.Range(minPrisoner, maxPrisoner);
    }
    /// <summary>
    /// Returns false until the first Save sets SaveMap.
    /// </summary>
    public bool IsLastRoom()
    {
        if (SaveMap != null)
        {
            if (SaveMap.isLastRoom)
            {
                return true;
            }
        }
        return false;
    }
}
/// <summary>
/// Pairs an event object with its map index, and with its state and original position at save time.
/// With a null object, the position is Vector3.one and the state is None, which is what Null
/// produces.
/// </summary>
public struct SaveEventState
{
    public int MapIdx;
    public GO_EventObj EventObj;
    public EventObjState OrgState;
    public Vector3 OrgPos;

    public SaveEventState(int _mapIdx, GO_EventObj _obj)
    {
        MapIdx = _mapIdx;
        EventObj = _obj;
		if (EventObj != null)
		{
            OrgPos = EventObj.GetOrgPos();
            OrgState = EventObj.eState;
		}
		else
		{
            OrgPos = Vector3.one;
            OrgState = EventObjState.None;
        }
    }

    public static SaveEventState Null { get { return new SaveEventState(-1, null); } }
}
public struct SaveMonsGroup
{
    public MonsGroup Group;
    public CharShowEffect ShowEffect;
    public EventObjState OrgState;

    public SaveMonsGroup(MonsGroup _group)
    {
        Group = _group;
        ShowEffect = _group.showeffectType;
        OrgState = _group.eState;
    }

    /// <summary>
    /// The bool is unused; it only selects this overload so that Null can build an empty entry.
    /// </summary>
    public SaveMonsGroup(bool a)
    {
        Group = null;
        ShowEffect = CharShowEffect.None;
        OrgState = EventObjState.None;
    }

    public static SaveMonsGroup Null { get { return new SaveMonsGroup(true); } }
}

/// <summary>
/// Null marks an empty slot with -1 for the group, the indices and HP.
/// </summary>
public struct SaveHeroBundle
{
    public int Group;
    public HeroType Types;
    public int HeroIdx;
    public int DeckIdx;
    public int NowHp;
    public HeroGrade Grade;

    public SaveHeroBundle(HeroBundle _bundle)
    {
        Group = _bundle.group;
        Types = _bundle.Types;
        HeroIdx = _bundle.HeroIdx;
        DeckIdx = _bundle.DeckIdx;
        NowHp = _bundle.hero.go_State.Hp;
        Grade = _bundle.Grade;
    }

    public SaveHeroBundle(bool a)
    {
        Group = -1;
        Types = HeroType.Hero;
        HeroIdx = -1;
        DeckIdx = -1;
        NowHp = -1;
        Grade = HeroGrade.Normal;
    }

    public static SaveHeroBundle Null { get { return new SaveHeroBundle(true); } }
}
