/*
 * Tints every assigned background sprite with the sky colour of a chapter's concept. Init applies
 * the colour of the chapter currently shown. Change applies the start chapter's colour at once and
 * arms a 0.35-second blend to the end chapter's colour, which Update advances each frame until the
 * time is used up.
 */
using UnityEngine;

//---------------------------
// Title  : 배경 색상 관리
//---------------------------
public class LB_SkyColor : MonoSingleton<LB_SkyColor>
{
    const float moveSpeed = 0.35f; // 이동 속도
    [SerializeField] SpriteRenderer[] sprites;

    // 이동 처리 관련
    bool isMove;
    Color startColor;
    Color goalColor;
    float _tTime;

    public void Init()
    {
        SetColor(LB_Color.GetSkyColor(MonoSingleton<StageComposition>.instance.GetNowItem().Concept));
    }

    /// <summary>
    /// 색상을 모든 배경 객체에 변경해주는 기능
    /// </summary>
    public void SetColor(Color _color)
    {
        for (int i = 0, lengh = sprites.Length; i < lengh; i++)
        {
            sprites[i].color = _color;
        }
    }

    /// <summary>
    /// 이동 처리 요청이 들어왔을 경우
    /// </summary>
    public void Change(int _startConcept, int _endConcept)
    {
        SetColor(LB_Color.GetSkyColor(MonoSingleton<StageComposition>.instance.Items[_startConcept].Concept));
        isMove = true;
        _tTime = 0f;
        startColor = LB_Color.GetSkyColor(MonoSingleton<StageComposition>.instance.Items[_startConcept].Concept);
        goalColor = LB_Color.GetSkyColor(MonoSingleton<StageComposition>.instance.Items[_endConcept].Concept);
    }

    // 변경해주는 처리
    void Update()
    {
        if (isMove)
        {
            _tTime += Time.deltaTime;

            // Color.Lerp clamps the fraction at 1, so the final frame lands exactly on the goal
            // colour.
            SetColor(Color.Lerp(startColor, goalColor, _tTime / moveSpeed));
            if (_tTime >= moveSpeed)
            {
                isMove = false;
            }
        }
    }
}
