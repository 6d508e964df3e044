/*
 * One character freed from a prison: whether it is a hero or a plain prisoner, its hero or
 * prisoner index, and its grade. OBJ_Prison and SavePoint build it, HeroManager.AddPrisonerHero
 * spawns it and GamePlayLog counts it.
 */

public struct SaveChar
{
    public SaveType Type;
    public int Idx;
    public HeroGrade Grade;

    public SaveChar(SaveType _type, int _idx, HeroGrade _grade = HeroGrade.Normal)
    {
        Type = _type;
        Idx = _idx;
        Grade = _grade;
    }
}
