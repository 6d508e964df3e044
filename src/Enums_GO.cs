/*
 * Kinds and states of the in-game objects (GO and its characters, traps and map objects): who an
 * object is and whom it sides with, what it is doing, how it attacks and animates, how others
 * interact with it, and the status effects and touch orders it receives. Only GO_TouchOrder and
 * SelectedHeroActionType have fixed values: they are passed as the int compel of
 * GO_Character.Move and HeroManager.ActionSelectedHero, where below 2 is a weak order that a
 * fighting unit ignores, so both are 2 like the player's own tap (GestureManager).
 */

public enum GO_Type
{
    None,
    Life,
}

public enum GO_CharType
{
    None,
    User,
    UserSummon,
    Hero,
    PrisonerHero,
    Prisoner,
    Mons,
    MonBoss,
    MonsSummon,
    Trap,
    Object,
    Object_BombDestory,
}

public enum GO_Discern
{
    Me,
    Ally,
    Neutral,
    Enemy,
    Obj,
    Obj_OnlyTouch,
    Obj_OnlyTouch_Enemy,
    Etc,
}

public enum GO_Condition
{
    None,
    Idle,
    Move,
    CompelMove,
    Battle,
    BattleMove,
}

public enum GO_ActionType
{
    Melee,
    Ranged,
    RangedParabola,
    Direct,
}

public enum GO_AnimationType
{
    Hit0,
    Hit1,
    Hit2,
    Skill0,
    Skill1,
    Skill2,
}

public enum GO_SkillConditionType
{
}

public enum GO_SkillType
{
}

/// <summary>
/// Indexes WordManager.Sprites.
/// </summary>
public enum GO_SkillWord
{
    AttackUp,
    DefenceUp,
}

public enum GO_InteractionType
{
    ReceiveDamage,
    TouchUse,
    ChangeToEnemy,
    SetBodyEnabled,
    SetBodyDisabled,
    ReceiveDamageTrap,
    TouchCancel,
    TouchRightUseCheck,
}

public enum GO_NumColor
{
    None,
    Heal,
    Critical,
    Poison,
}

public enum GO_ParticleLayer
{
    Garbage,
    ParticleBot,
    ParticleMid,
    ParticleTop,
}

public enum StatusChangeType
{
    None,
    ForceBuff,
    Attack,
    AttackSpeed,
    MoveSpeed,
    Shield,
    Slow,
    MoveSlow,
    Immovable,
    Stun,
    Poison,
}

public enum ParticleType
{
    Heal,
    ForceBuff,
    MoveSpeedBuff,
    Shield,
}

public enum TouchType
{
    Move,
    Attack,
    Use,
}

public enum HandActionType
{
    None,
    Touch,
    DoubleTouch,
    Drag,
}

public enum GO_TouchOrder
{
    Force = 2,
}

public enum SelectedHeroActionType
{
    Move = 2,
}

/// <summary>
/// Compel values for GO_Character.Move and HeroManager.MoveAllHero, which take an int.
/// </summary>
public static class GO_MoveType
{
    public const int Hurry = 2;
}
