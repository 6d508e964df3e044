/*
 * The play log's data as it is carried in the cloud save (GoogleSaveClass.Data, taken from
 * Udata_Log.Data): runs of stages not cleared before, by how they ended, with the continues used,
 * the heroes lost, the clear percents and the stars added up.
 */

[System.Serializable]
public struct Struct_Udata_Log
{
    public int Clear;
    public int Gameover;
    public int Stop;
    public int RelayUse;
    public int LostHero;
    public int Percent;
    public int Star;
}
