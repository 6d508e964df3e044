/*
 * Coordinates the lobby's chapter list and the stage-select mode. UData_Stage.LastSelectedChapter
 * is the shared cursor: Init shows that chapter, and SCLeft and SCRight step it by one. When a
 * step stays in range, they drive the mountains, the sky colour and the chapter slide animations
 * from the old index to the new one. ShowStageSelect and CloseStageSelect pair the camera zoom,
 * the stage-select UI, the stage list and an Escape-key action. The zoom state decides whether
 * moving between chapters shows or hides the new chapter's stage list.
 */
using UnityEngine;

//---------------------------
// Title  : 스테이지 구성 처리 기능
//---------------------------
public class StageComposition : MonoSingleton<StageComposition>
{
    public ChapterItem[] Items;
    public bool isShowStage;

    // 초기 설정
    public void Init()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].Init(i);
        }

        // 초기 선택된 챕터 확인.
        if ( Items[UData_Stage.LastSelectedChapter] != null)
        {
            Items[UData_Stage.LastSelectedChapter].Show();
        }
        else
        {
            Items[0].Show();
        }
    }
    public void SetShowChapter(int _idx)
    {
        // Reselecting the shown chapter does nothing; otherwise the Show and Hide below would hit
        // the same item and hide it.
        if ( _idx == UData_Stage.LastSelectedChapter)
        {
            return;
        }

        if ( Items[_idx] != null)
        {
            Items[_idx].Show();
            Items[UData_Stage.LastSelectedChapter].Hide();
            UData_Stage.LastSelectedChapter = _idx;
        }
        else
        {
            Items[0].Show();
            Items[UData_Stage.LastSelectedChapter].Hide();
            UData_Stage.LastSelectedChapter = 0;
        }

    }

    /// <summary>
    /// 현재 표시중인 챕터의 정보 가져오기
    /// </summary>
    /// <returns></returns>
    public ChapterItem GetNowItem()
    {
        return Items[UData_Stage.LastSelectedChapter];
    }

    private void CheckingAnim(int excep0 = -1, int excep1 = -1)
    {
        // Hides every chapter from 0 up to, but not including, LastChapter, except the two about
        // to animate.
        for( int i = 0;  i < LoadSCData.LastChapter; i++)
        {
            if( i == excep0 || i == excep1 )continue;
            Items[i].Hide();
        }
    }
    /// <summary>
    /// 오른쪽으로 이동시 처리
    /// </summary>
    public void SCRight()
    {
        // 컴포지션이 영웅 뽑기 이동식 위치에 머물렀을시 리스트 띄우지 않게 처리
        if (!MonoSingleton<LB_Camera>.instance.isZoomIn)HideStage();

        // Valid targets run from 0 to LoadSCData.LastChapter inclusive, so Items must hold
        // LastChapter + 1 entries. Stepping right from the last chapter returns after the hiding
        // pass and leaves the cursor unchanged.
        int startIdx = UData_Stage.LastSelectedChapter;
        int EndIdx = UData_Stage.LastSelectedChapter + 1;
        CheckingAnim(startIdx, EndIdx);
        // 현재 채터 +1 이 전체 채터 + 1 보다 클경우return;
        if (EndIdx > LoadSCData.LastChapter) return;

        // The cursor is updated before ChangeStageText below, which reads it to build the label.
        UData_Stage.LastSelectedChapter = EndIdx;
        // 튜토리얼 이벤트 강제 진행시 처리를 위해 
        MonoSingleton<LB_FieldObj>.instance.AllSpringAnim();
        MonoSingleton<LB_FieldChars>.instance.AllSpringAnim(); 

        // Mountains and sky get explicit indices, so they blend from the old chapter to the new
        // one independently of the cursor.
        MonoSingleton<LB_Mountains>.instance.Move(startIdx, EndIdx);
        MonoSingleton<LB_SkyColor>.instance.Change(startIdx, EndIdx);
        Items[startIdx].SetAnimation(ChapterAnim.HideLeft);
        Items[EndIdx].SetAnimation(ChapterAnim.ShowRight);

        // Zoomed in means stage select is open, so the new chapter's list and title appear;
        // otherwise the list stays hidden.
        if(MonoSingleton<LB_Camera>.instance.isZoomIn)
        {
            Items[EndIdx].ShowStageList();
            MonoSingleton<LB_StageSelectUI>.instance.ChangeStageText();
        }
        else
        {
            Items[EndIdx].HideStageList();
        }
    }

    /// <summary>
    /// 왼쪽으로 이동시 처리
    /// </summary>
    public void SCLeft()
    {
        // 컴포지션이 영웅 뽑기 이동식 위치에 머물렀을시 리스트 띄우지 않게 처리
        if (!MonoSingleton<LB_Camera>.instance.isZoomIn) HideStage();

        int startIdx = UData_Stage.LastSelectedChapter;
        int EndIdx = UData_Stage.LastSelectedChapter - 1;
        CheckingAnim(startIdx, EndIdx);
        // 현재 채터 -1 이 0 보다 작을 경우return;
        if (EndIdx < 0) return;
        // Reached only when EndIdx is at least 0; stepping left from chapter 0 returns after the
        // hiding pass and leaves the cursor at 0.
        UData_Stage.LastSelectedChapter = EndIdx;
        // 튜토리얼 이벤트 강제 진행시 처리를 위해 
        MonoSingleton<LB_FieldObj>.instance.AllSpringAnim();
        MonoSingleton<LB_FieldChars>.instance.AllSpringAnim();

        MonoSingleton<LB_Mountains>.instance.Move(startIdx, EndIdx);
        MonoSingleton<LB_SkyColor>.instance.Change(startIdx, EndIdx );
        Items[startIdx].SetAnimation( ChapterAnim.HideRight );
        Items[EndIdx].SetAnimation( ChapterAnim.ShowLeft );
        
        if (MonoSingleton<LB_Camera>.instance.isZoomIn)
        {
            Items[EndIdx].ShowStageList();
            MonoSingleton<LB_StageSelectUI>.instance.ChangeStageText();
        }
        else
        {
            Items[EndIdx].HideStageList();
        }
    }

    /// <summary>
    /// 모든 스테이지 정보 숨기기
    /// </summary>
    private void HideStage()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].HideStageList();
        }
    }

    #region ..
    public void SCLeft_Btn()
    {
        // The buttons step chapters only while zoomed in; SCLeft and SCRight themselves also run
        // when zoomed out.
        if (!MonoSingleton<LB_Camera>.instance.isZoomIn) return;
        SCLeft();
    }
    public void SCRight_Btn()
    {
        if (!MonoSingleton<LB_Camera>.instance.isZoomIn) return;
        SCRight();
    }
    #endregion

    public void ShowStageSelect()
    {
        // Stage select cannot open while StarActionManager reports isPlay.
        if (MonoSingleton<StarActionManager>.instance.isPlay) return;

        isShowStage = true;
        // Registering CloseStageSelect lets the Escape key close this mode; both close methods
        // remove the action again.
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(CloseStageSelect));
        MonoSingleton<LB_Camera>.instance.ZoomIn();
        MonoSingleton<LB_StageSelectUI>.instance.Show();
        Items[UData_Stage.LastSelectedChapter].ShowStageList();
    }

    public void CloseStageSelect()
    {
        isShowStage = false;
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        MonoSingleton<LB_Camera>.instance.ZoomOut();
        MonoSingleton<LB_StageSelectUI>.instance.Hide();
        Items[UData_Stage.LastSelectedChapter].HideStageList();
    }
    // 버튼 체크에 대한 처리
    public void CloseStageSelect_Right()
    {
        isShowStage = false;
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        // Same teardown as CloseStageSelect, but ends the zoom with End_ZoomOut instead of
        // ZoomOut.
        MonoSingleton<LB_Camera>.instance.End_ZoomOut();
        MonoSingleton<LB_StageSelectUI>.instance.Hide();
        Items[UData_Stage.LastSelectedChapter].HideStageList();
    }

}
