/*
 * Kinds and states of a stage run: the game mode, how a run ended and where the lobby returns,
 * the stage missions, map concepts, map-object classes and their states as named in the map XML,
 * prisons and whom they free, alerts, and effect indices. Fixed values: GameType's Base, Normal,
 * Chapter and Story are one mode, since only Base is ever set while StageManager, GestureManager
 * and GameOverManager test the others; MissionType M0..M12 are 0..12 (StageMission stores the
 * int, and it indexes the mission texts); PrisonProbability is the map's int "pb"; EffectEnum is
 * an EffectManager effect index, apart from the literal ones the scripts play.
 */

public enum GameType
{
    Base = 0,
    Normal = Base,
    Chapter = Base,
    Story = Base,
    Unlimited = 1,
}

public enum GameResult
{
    None,
    Clear,
    Defeated,
}

public enum LobbyReturnType
{
    None,
    Home_Win,
    Home_Lose,
}

public enum StageResult
{
    None,
    Clear,
    Gameover,
    Stop,
}

public enum MissionType
{
    M0_EscapeDungeon = 0,
    M1_PrisonBreak = 1,
    M2_TimeAttack = 2,
    M3_AllMonsKill = 3,
    M4_ProgressClear = 4,
    M5_GetGold = 5,
    M6_MonsKill = 6,
    M7_TrapKill = 7,
    M8_SkillKill = 8,
    M9_ClearMemCount = 9,
    M10_NoDeath = 10,
    M11_BreakBox = 11,
    M12_SecretZone = 12,
}

public enum MapConcept
{
    Base,
    Desert,
    Ice,
    Fire,
    Cave,
}

public enum ChapterAnim
{
    None,
    ShowLeft,
    ShowRight,
    HideLeft,
    HideRight,
}

public enum ObjClass
{
    None,
    Gate_Bothend,
    Gate_Clear,
    Gate,
    Pipe,
    Switch_Push,
    FloorRune,
    Prison,
    Block_Toggle,
    BoxTrigger,
    SecretZone,
    Timer,
    CountDown,
    UI_Touch,
    UI_Skill,
    UI_Drag,
    Effect_Event,
    UI_StopText,
    Trap_Floor,
    Weight_Stone,
    Stone,
    Switch_Toggle,
    Block_Thorn,
    GameClear,
    ItemBox,
    ItemBoxHigh,
    ItemBronze,
    Text,
    Mine,
    Bomb,
    PatternArea,
    WindWall,
    Jumping,
    While,
    CameraFixed,
    Cannon,
    FireWheel,
    MoveGroup_Thorn,
    MoveGroup_Block,
    FloorERune,
    StarSwitch,
    SpiderWeb,
    FireFloor,
    DropStone,
}

public enum ObjDisplay
{
    None,
    On,
    Off,
}

public enum EventObjState
{
    None,
    On,
    Off,
    Active,
    Inactive,
    Destroy,
}

public enum AllType
{
    Object,
    Character,
}

public enum CharShowEffect
{
    None,
    Drop,
    Somke,
    ChainLeft,
    ChainRight,
}

public enum PrisonProbability
{
    Base = 0,
    Low = 1,
    High = 2,
    Tutorial_0 = 3,
    Tutorial_1 = 4,
    Tutorial_2 = 5,
}

public enum PrisonType
{
    Relay,
    Bonus,
}

public enum SaveType
{
    None,
    Hero,
    Prisoner,
}

public enum ShotAlertTextType
{
    None,
    Percent,
    Plus,
    String,
}

public enum EffectEnum
{
    SkyDropMeteor = 3,
    SkyDropMeteorCrash = 4,
    UnitDeadMeteorCrash = 5,
}

public enum EffectType
{
    CorpseExplosion,
    SnowExplosion,
}
