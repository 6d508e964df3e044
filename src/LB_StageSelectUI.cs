/*
 * Shows or hides the stage-select panel and labels it with the selected chapter. The label
 * converts the zero-based index to a one-based number, so chapter 0 reads "CHAPTER 1". Show
 * refreshes the label each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------
// Title  : 스테이지 선택 관련 UI 처리
//---------------------------
public class LB_StageSelectUI : MonoSingleton<LB_StageSelectUI>
{
    [SerializeField] GameObject Inner; // 전체 들어있는 객체
    [SerializeField] Text StageName; // 챕터의 이름(text)

    public void Show()
    {
        Inner.SetActive(true);
        ChangeStageText();
    }

    public void Hide()
    {
        Inner.SetActive(false);
    }
    public void ChangeStageText()
    {
        StageName.text = StringMaker.Append("CHAPTER ", (UData_Stage.LastSelectedChapter + 1).ToString());
    }
}
