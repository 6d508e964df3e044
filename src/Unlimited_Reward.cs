/*
 * The lobby's endless-dungeon panel, reached from SetSubBtn's UDG_Item once the team is level 3.
 * Open builds one UDG_RewardItem row per entry of RewardFloor_Past on first use, refreshes them and
 * registers Close for the Esc key. GetReward pays a row through the saved UData_UnlimitedDG, which
 * pays each floor reward once and in order, and redraws the rows. Btn_Start starts an endless run.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unlimited_Reward : MonoSingleton<Unlimited_Reward>
{
    /// <summary>
    /// An endless run has no stage of its own. Chapter 1, stage 1 keeps it clear of the first
    /// chapter's tutorial stages (0 to 3) and of the boss rooms (above 10), which bring fixed
    /// heroes, so the run takes the battle deck.
    /// </summary>
    private const int RunChapter = 1;
    private const int RunStage = 1;

    /// <summary>
    /// Floors in rising order, each with the currency and amount it pays.
    /// </summary>
    public UDG_RewardType[] RewardFloor_Past;

    [SerializeField] GameObject Panel;
    [SerializeField] GameObject prefab_Item;
    [SerializeField] Transform Content;

    private List<UDG_RewardItem> items = new List<UDG_RewardItem>();

    public void Open()
    {
        for (int i = items.Count; i < RewardFloor_Past.Length; i++)
        {
            UDG_RewardItem _item = Instantiate(prefab_Item).GetComponent<UDG_RewardItem>();
            _item.Init(Content);
            items.Add(_item);
        }
        Refresh();

        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        Panel.SetActive(true);
    }

    public void Close()
    {
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        Panel.SetActive(false);
    }

    public void GetReward(int _idx)
    {
        if (MonoSave<UData_Stage>.main.UnDG.GetReward(RewardFloor_Past[_idx], _idx))
            Refresh();
    }

    public void Btn_Start()
    {
        LB_GameManager.instance.StartGame(RunChapter, RunStage, GameType.Unlimited);
    }

    private void Refresh()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetItem(RewardFloor_Past[i], i);
        }
    }
}
