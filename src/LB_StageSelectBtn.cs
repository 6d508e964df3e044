/*
 * Drives one stage button on the lobby map. Inits records the chapter and stage, looks up the
 * prerequisite stage, places the button on a zigzag layout and picks its number sprite. It then
 * calls Checking, which derives Lock, Open or Clear from saved clear data and swaps sprites only
 * when that state changes. The EndAnim_Star handlers finish a star-reveal animation by showing the
 * static star sprite. ThisTouch either shakes a locked button or opens the stage description.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//---------------------------
// Title  : 각자의 스테이지 선택 버튼 처리 기능
//---------------------------
public class LB_StageSelectBtn : MonoBehaviour
{
    const float startPosX = 0.5f;
    const float starPoxY = 0f;
    const float intervalY = 1.95f; // 0.65*3
    const float intervalX = 1.9f;

    public int ChapterIdx = 0;
    public int StageIdx = 0;

    /// <summary>
    /// Prerequisite chapter and stage; a chapter of -1 means the stage has no prerequisite and is
    /// never locked.
    /// </summary>
    int P_ChapterIdx;
    int P_StageIdx;

    public enum SBtnState
    {
        None,
        Lock, 
        Clear, 
        Open, 
    }
    /// <summary>
    /// Starts as None, which Checking never produces, so the first Checking call always applies
    /// sprites.
    /// </summary>
    SBtnState state; // 현재 버튼의 상태

    [SerializeField] Transform thisTrans;

    // 문구 부분
    [SerializeField] Sprite[] StarSprites;
    [SerializeField] Sprite contentSprite_base;  // 기본
    [SerializeField] Sprite contentSprite_Light0; // 밝음 color255
    [SerializeField] Sprite contentSprite_Light1; // 밝음 color255
    [SerializeField] Sprite contentSprite_Lock; // 잠금
    [SerializeField] GameObject panelGObj;
    [SerializeField] GameObject starGObj;
    [SerializeField] SpriteRenderer starSR;
    [SerializeField] GameObject AnimStarGObj;
    [SerializeField] GameObject contentGObj;
    [SerializeField] SpriteRenderer contentSR;
    [SerializeField] SpriteRenderer numberSR;
    [SerializeField] Animator thisAnim;
    [SerializeField] GameObject partalParticle;
    [SerializeField] Sprite[] numberSprites;
    [SerializeField] Sprite[] subNumberSprites;

    /// <summary>
    /// 초기 처리 기능
    /// </summary>
    /// <param name="_ChapterIdx"></param>
    /// <param name="_StageIdx"></param>
    /// <param name="_parent"></param>
    public Vector3 Inits(int _ChapterIdx, int _StageIdx, Transform _parent)
    {
        ChapterIdx = _ChapterIdx ;
        StageIdx = _StageIdx;
        // 선행 챕터 스테이지를 찾을 수 없을 시 -1더해준값으로 환원해줍니다.
        P_ChapterIdx = LoadSCData.GetItem(ChapterIdx, StageIdx).P_Chapter;
        P_StageIdx = LoadSCData.GetItem(ChapterIdx, StageIdx).P_Stage;

        thisTrans.SetParent( _parent);
        thisTrans.localPosition = GetStageBtnPos(ChapterIdx, StageIdx);
        thisTrans.localScale = Vector3.one;

        // Two-digit stages use subNumberSprites indexed by the tens digit minus one, so 10 gives
        // index 0 and 25 gives index 1. Single-digit stages use numberSprites at StageIdx - 1, so
        // 3 gives index 2. Any index outside an array, such as the one for stage 0, throws, and
        // the catch falls back to the first sprite.
        if (StageIdx >= 10)
        {
            try
            {
                numberSR.sprite = subNumberSprites[(int)(StageIdx * 0.1f) - 1];
            }
            catch
            {
                numberSR.sprite = subNumberSprites[0];
            }
        }
        else {
            try
            {
                numberSR.sprite = numberSprites[StageIdx - 1];
            }
            catch
            {
                numberSR.sprite = numberSprites[0];
            }
        }

         Checking();
        // 튜토리얼 체크 리스트에 추가
        if ( ChapterIdx == 0 ) switch(StageIdx)
            {
                // Stages 4, 5 and 6 of the first chapter are added to the lobby tutorial's
                // StageBtns list.
                case 4:
                case 5:
                case 6:
                    MonoSingleton<LobbyTutorial>.instance.StageBtns.Add(this);
                    break;
            }

        return thisTrans.localPosition;
    }

    /// <summary>
    /// 챕터와 스테이지에 대한 위치 정보를 얻어옵니다(연산)
    /// </summary>
    /// <param name="_chapterIdx"></param>
    /// <param name="_stageIdx"></param>
    /// <returns></returns>
    public static Vector3 GetStageBtnPos(int _chapterIdx, int _stageIdx)
    {
        // The x sign alternates per chapter and per stage. In an even chapter stage 1 gets -0.5
        // and stage 2 gets +0.5, and odd chapters mirror that. Y rises 1.95 units per stage, so
        // stage 1 is at 0 and stage 3 at 3.9.
        float posX = (_chapterIdx % 2 == 0) ? 1 : -1; // 짝수 인경우 왼쪽으로 시작

        if( _stageIdx < 10 )
        {
            posX = (_stageIdx % 2 == 0) ? posX : -posX;
            return new Vector3(posX * startPosX, intervalY * (_stageIdx - 1), 0f);
        }
        // 10의 자리로 넘어가는 숫자의 경우
        int subStageIdx = (int)(_stageIdx * 0.1f);
        posX = (subStageIdx % 2 == 0) ? posX : -posX;
        return new Vector3( posX * 2.4f,  intervalY * (subStageIdx - 1), 0f);
    }

    /// <summary>
    /// 잠금, 클리어, 오픈에 대한 체크 처리
    /// </summary>
    public void Checking()
    {
        // Open or Clear needs the prerequisite cleared or no prerequisite at all; otherwise the
        // button is locked whatever this stage's own record says.
        SBtnState nextState = SBtnState.None;
        // 해당 챕터 스테이지를 클리어 했으면
        if (MonoSave<UData_Stage>.main.IsClearStage(P_ChapterIdx, P_StageIdx) || P_ChapterIdx == -1 )
        {
            // 해당 스테이지를 체크해서 클리어 여부를 확인한다
            if (MonoSave<UData_Stage>.main.IsClearStage(ChapterIdx, StageIdx))
            {
                nextState = SBtnState.Clear;
            }
            else // 스테이지를 클리어 하지 않았을 경우
            {
                nextState = SBtnState.Open;
            }
        }
        else // 이전 챕터 스테이지를 클리어 하지 않았다면...
        {
            nextState = SBtnState.Lock;
        }

        // 같은 상태면 처리하지 않음
        if (nextState == state) return;
        // Reached only when the state differs, so repeated Checking calls do not reset sprites and
        // objects.
        state = nextState;
        // 상황에 따른 켜짐 / 꺼짐 처리
        switch (state)
        {
            case SBtnState.Lock:
                starGObj.SetActive(false);
                contentSR.sprite = contentSprite_Lock;
                break;
            case SBtnState.Open:
                starGObj.SetActive(false);
                partalParticle.SetActive(true);
                contentSR.sprite = contentSprite_Light0;
                break;
            case SBtnState.Clear:
                starGObj.SetActive(true);
                Struct_UData_Stage tData = MonoSave<UData_Stage>.main.GetStage( ChapterIdx, StageIdx);

                contentSR.sprite = contentSprite_base;

                // Star counts 0 to 3 pick the matching StarSprites entry, so the array needs four
                // sprites; any other value shows the zero-star sprite.
                switch (tData.Star)
                {
                    case 0:
                        starSR.sprite = StarSprites[0];
                        break;
                    case 1:
                        starSR.sprite = StarSprites[1];
                        break;
                    case 2:
                        starSR.sprite = StarSprites[2];
                        break;
                    case 3:
                        starSR.sprite = StarSprites[3];
                        break;
                    default:
                        starSR.sprite = StarSprites[0];
                        break;
                }

                break;
        }
    }
    /// <summary>
    /// 잠시 후 별 애니메이션을 재생하는 연출
    /// </summary>
    /// <param name="_hash"></param>
    IEnumerator PlayAnimStar(int _hash)
    {
        yield return new WaitForSeconds(0.7f);
        thisAnim.enabled = true;
        thisAnim.Play(_hash, 0, 0f);
    }

    public void EndAnim()
    {
        thisAnim.enabled = false;
    }

    /// <summary>
    /// Zero-star finish: shows the empty star sprite and plays no sound.
    /// </summary>
    public void EndAnim_StarZero()
    {
        starSR.sprite = StarSprites[0];
        starGObj.SetActive(true);
        AnimStarGObj.SetActive(false);
        thisAnim.enabled = false;
    }

    /// <summary>
    /// Each EndAnim_StarN shows N + 1 stars: Star0 sets StarSprites[1], Star1 sets [2] and Star2
    /// sets [3]. Each one swaps the animated star for the static one, stops the animator and plays
    /// a sound.
    /// </summary>
    public void EndAnim_Star0()
    {
        starSR.sprite = StarSprites[1];
        starGObj.SetActive(true);
        AnimStarGObj.SetActive(false);
        thisAnim.enabled = false;
        SoundManager.instance.PlayOneShot(79);
    }

    public void EndAnim_Star1()
    {
        starSR.sprite = StarSprites[2];
        starGObj.SetActive(true);
        AnimStarGObj.SetActive(false);
        thisAnim.enabled = false;
        SoundManager.instance.PlayOneShot(80);
    }

    public void EndAnim_Star2()
    {
        starSR.sprite = StarSprites[3];
        starGObj.SetActive(true);
        AnimStarGObj.SetActive(false);
        thisAnim.enabled = false;
        SoundManager.instance.PlayOneShot(81);
    }

    /// <summary>
    /// 선택했을 경우 동작
    /// </summary>
    public void ThisTouch()
    {
        // This check runs before the lock test, so while it fails neither the shake nor the panel
        // happens.
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_Stage(this)) return;

        if(state == SBtnState.Lock) // 잠금일 경우 흔들리는 연출 추가
        {
            thisAnim.enabled = true;
            thisAnim.Play(AnimHash.Shake, 0, 0f);
        }
        else
        {
            // Open and cleared stages both open the description panel, and the tutorial is then
            // told an action completed.
            MonoSingleton<StageDescription>.instance.PanelOn( ChapterIdx, StageIdx );
            MonoSingleton<LobbyTutorial>.instance.CompleteAction(-1);
        }
    }

}
