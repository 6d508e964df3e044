/*
 * Gathers the player's current progress from several MonoSave stores into one serializable object,
 * turns it into bytes and back, and totals earned stars. ReadySaveData must run before
 * GetByteArray, because the fields only take a snapshot when that method copies them. LoadData
 * rebuilds an instance from bytes produced by GetByteArray, and GetAllStar can then read its Stage
 * data without touching the live stores.
 */
using System;
using System.Collections.Generic;
using System.Text;

[Serializable]
public class GoogleSaveClass
{
    public Struct_UData_Info Info;
    public List<UData_Hero_Item> Hero;
    [NonSerialized]
    public Dictionary<int, int> HeroPoint; // 이제 안씀
    public Dictionary<int, List<HeroItemInfo>> Skin_Hat = new Dictionary<int, List<HeroItemInfo>>();
    public Dictionary<int, Dictionary<int, Struct_UData_Stage>> Stage;
    public UData_UnlimitedDG UnDG = new UData_UnlimitedDG();
    public Struct_Udata_Log Data;
    public Dictionary<int, Dictionary<int, int>> StageFixedLv = new Dictionary<int, Dictionary<int, int>>();
    public GoogleSaveClass()
    {
    }
    /// <summary>
    /// Only the outer lists and dictionaries are new copies: the inner stage dictionaries, hat
    /// lists and list elements are the same objects the stores hold. UnDG is rebuilt field by field
    /// from the stage store.
    /// </summary>
    public void ReadySaveData()
    {
        Info = MonoSave<UData_Info>.main.GetSaveStruct();
        Hero = new List<UData_Hero_Item>(MonoSave<UData_Hero>.main.Items);

        Skin_Hat = new Dictionary<int, List<HeroItemInfo>>(MonoSave<UData_Hero>.main.Skin_Hat);
        Stage = new Dictionary<int, Dictionary<int, Struct_UData_Stage>>(MonoSave<UData_Stage>.main.Items);
        UnDG = new UData_UnlimitedDG(MonoSave<UData_Stage>.main.UnDG.BestScore,
                                                MonoSave<UData_Stage>.main.UnDG.BestFloor,
                                                MonoSave<UData_Stage>.main.UnDG.LastFloor,
                                                MonoSave<UData_Stage>.main.UnDG.RewardIdx,
                                                MonoSave<UData_Stage>.main.UnDG.PastReward);
        Data = MonoSave<Udata_Log>.main.Data;
        StageFixedLv = new Dictionary<int, Dictionary<int, int>>(MonoSave<Udata_Log>.main.StageFixedLv);
    }

    public byte[] GetByteArray()
    {
        string SerializeData = Serializer.ObjectToStringSerialize(this);

        // The string is encoded with the ASCII encoding, and LoadData decodes with the same one,
        // so the two methods must change together.
        byte[] arrayData = UTF8Encoding.ASCII.GetBytes(SerializeData);
        return arrayData;
    }

    public static GoogleSaveClass LoadData(byte[] _byte)
    {
        try
        {
            string SerializedData = UTF8Encoding.ASCII.GetString(_byte);
            GoogleSaveClass ClassData = Serializer.Deserialize<GoogleSaveClass>(SerializedData);

            return ClassData;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Sums Star across every stage of every game mode, skipping null mode tables and stages still
    /// flagged IsNew, and returns 0 when Stage is null; for example, stars 3 and 2 plus a new stage
    /// holding 1 give 5.
    /// </summary>
    public int GetAllStar() // 구글 클라우드 별 개수 체크용
    {
        int starNum = 0;
        if (Stage != null)
        {
            foreach (int gameMode in Stage.Keys)
            {
                if (this.Stage[gameMode] != null)
                {
                    foreach (Struct_UData_Stage stageInfo in Stage[gameMode].Values)
                    {
                        if (!stageInfo.IsNew)
                        {
                            starNum += stageInfo.Star;   // 별 갯수
                        }
                    }
                }
            }
        }

        return starNum;
    }
}
