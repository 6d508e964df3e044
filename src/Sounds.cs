/*
 * Names for sound indices. Every value is a position in SoundManager's inspector arrays: Clips
 * for PlayOneShot and Play (0 or less plays nothing), BGMClip for PlayBGM. AudioBGMType, Sound and
 * Sound_Rule are int constants because the scripts pass them straight to those int parameters.
 * Where a script plays the same sound by a literal index, the name takes that index: the button
 * sound 68 (EscapeKey, HeroInfoManager), the result songs 1 and 2 (GameOverManager,
 * VictoryManager), the fire-trap hit 37 (OBJ_FireFloor) and the summon 34 (SkillData). The others
 * take indices that no script uses, and the BGM 5 that the concept tracks leave free.
 */

public enum SoundType
{
    Btn_Up = 68,
    Game_HeroShow = 9,
}

public enum Voice
{
    bombSolid = 5,
    fly = 6,
    iceShoot = 7,
}

public enum VoiceType
{
}

public enum MenuSoundType
{
    DefeatSong = 1,
    ClearSong = 2,
}

public static class AudioBGMType
{
    public const int Boss = 5;
}

public static class Sound
{
    public const int MapObj_Function0 = 37;
}

public static class Sound_Rule
{
    public const int Act_Summ = 34;
}
