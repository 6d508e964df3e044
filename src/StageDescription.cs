/*
 * The lobby's stage panel. PanelOn shows the chosen stage's number, its three missions and the
 * stars already won there, and registers Close for the Esc key. Close only plays the hide
 * animation, and Hide is what deactivates the panel. Btn_Start starts the stage through
 * LB_GameManager when a heart can be played, or opens HeartConfirm instead. The Stage itself puts
 * the heart at stake (ShotAlertManager): a victory clears it, and any other end has
 * UData_Info.CheckingHeartSpend take the heart back in the lobby or on a retry.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageDescription : MonoSingleton<StageDescription>
{
    [SerializeField] GameObject Panel;
    [SerializeField] Animator thisAnim;
    [SerializeField] Text Text_Title;
    [SerializeField] Text[] Text_Missions;
    /// <summary>
    /// One per star; the first Star of them show.
    /// </summary>
    [SerializeField] GameObject[] Gobj_Stars;

    int nowChapter;
    int nowStage;

    /// <summary>
    /// 스테이지 정보창 켜기     인터페이스 : key - Esc
    /// </summary>
    public void PanelOn(int _chapter, int _stage)
    {
        nowChapter = _chapter;
        nowStage = _stage;

        SCStruct _scs = LoadSCData.GetItem(_chapter, _stage);
        Text_Title.text = StringMaker.Append((_chapter + 1).ToString(), " - ", _stage.ToString());
        for (int i = 0; i < Text_Missions.Length; i++)
        {
            Text_Missions[i].text = _scs.missions[i].GetText();
        }

        // IsExsit first, since GetStage would add and save a record for a stage never tried.
        int _star = 0;
        if (MonoSave<UData_Stage>.main.IsExsit(_chapter, _stage))
            _star = MonoSave<UData_Stage>.main.Items[_chapter][_stage].Star;
        for (int i = 0; i < Gobj_Stars.Length; i++)
        {
            Gobj_Stars[i].SetActive(i < _star);
        }

        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        Panel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0);
    }

    public void Close()
    {
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        thisAnim.Play(AnimHash.Hide, 0, 0);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }

    public void Btn_Start()
    {
        if (!MonoSave<UData_Info>.main.CheckingPlayGamePossible())
        {
            MonoSingleton<HeartConfirm>.instance.Open();
            return;
        }

        LB_GameManager.instance.StartGame(nowChapter, nowStage, GameType.Base);
    }
}
