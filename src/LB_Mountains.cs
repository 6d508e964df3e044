/*
 * Scrolls a row of tiled mountain sprites sideways and recolours them to match the selected
 * chapter's concept. Init clones the prefab enough times to cover every chapter offset and gathers
 * every renderer into one array. SetConcept then snaps the position and colour for one chapter.
 * Move snaps to the start chapter and arms a 0.35-second blend, which Update advances each frame,
 * interpolating position and colour toward the end chapter. Init must run before SetConcept,
 * SetColor or Move, because they all use the array it builds.
 */
using UnityEngine;

//---------------------------
// Title  : 산맥 처리 관련 스크립트
//---------------------------
public class LB_Mountains : MonoSingleton<LB_Mountains>
{
    /// <summary>
    /// Each chapter shifts the mountains left by this many world units, so chapter c sits at x =
    /// -c.
    /// </summary>
    const float moveSize = 1f;   // 이동 거리
    const float moveSpeed = 0.35f; // 이동 속도
    [SerializeField] GameObject prefab;    // 복제할 산맥 프리팹
    [SerializeField] Transform thisTrans; // 산맥전체를 이동시킬 트랜스폼
    [SerializeField] SpriteRenderer innerSR; // 산맥의 색상을 위한 스페트렌더러
    SpriteRenderer[] allSprites; // 산맥을 구성하는 모든 스페트 렌더러( 색상 제어를 위해 )
    int spriteCount; // 산맥  수

    // 이동 처리 관련
    bool isMove;
    Vector3 startVec3;
    Vector3 goalVec3;
    Color startColor;
    Color goalColor;
    float _tTime;

    public void Init()
    {
        // 마지막 챕터 위치를 산맥 사이즈로 나눠 갯수를 구해주고 +1을 해줍니다
        float oneRepeatSize = innerSR.bounds.size.x / moveSize;
        int lastChapter = LoadSCData.LastChapter;
        // Example: a sprite 8 units wide with LastChapter 20 gives 20 / 8 = 2.5, truncated to 2,
        // plus 1, so 3 copies at x = 8, 16 and 24; the row then covers up to 32 units when chapter
        // 20 moves it to x = -20.
        int repeatCount = (int)(lastChapter / oneRepeatSize) +1;
        
        // 원 프리팹은 처음 사용하고 2개 이상 계산해주기 + 1
        spriteCount = repeatCount + 1; // 1은 원객체
        allSprites = new SpriteRenderer[spriteCount]; // 스페트 렌더러 배열 생성
        allSprites[0] = innerSR;

        for (int i = 0; i < repeatCount; i++)
        {
            Transform addItem = GameObject.Instantiate(prefab).transform;
            addItem.SetParent(thisTrans);
            // Copies are laid end to end to the right of the original, each one sprite width
            // further on.
            addItem.position = new Vector3(innerSR.bounds.size.x * (i + 1), 0f, 0f);
            allSprites[i + 1] = addItem.GetComponent<SpriteRenderer>();
        }

        SetConcept( MonoSave<UData_Stage>.main.GetLastClearChapter() );
    }


    /// <summary>
    /// 챕터의 컨셉에 따라 원하는 위치로 이동하는 기능
    /// </summary>
    /// <param name="_Chapter"></param>
    public void SetConcept( int _Chapter)
    {
        thisTrans.position = new Vector3( - _Chapter * moveSize, 0f, 0f );
        SetColor( LB_Color.GetMountainColor( MonoSingleton<StageComposition>.instance.Items[_Chapter].Concept ) );
    }

    /// <summary>
    /// 색상을 모든 산맥 객체에 변경해주는 기능
    /// </summary>
    public void SetColor( Color _color)
    {
        for (int i = 0; i < spriteCount; i++)
        {
            allSprites[i].color = _color;
        }
    }

    /// <summary>
    /// 이동 처리 요청이 들어왔을 경우
    /// </summary>
    /// <param name="_startConcept"></param>
    /// <param name="_endConcept"></param>
    public void Move(int _startConcept, int _endConcept)
    {
        SetConcept(_startConcept);
        isMove = true;
        _tTime = 0f;
        startVec3 = thisTrans.position;
        goalVec3 = new Vector3( - _endConcept * moveSize, 0f, 0f);

        startColor = LB_Color.GetMountainColor(MonoSingleton<StageComposition>.instance.Items[_startConcept].Concept);
        goalColor = LB_Color.GetMountainColor(MonoSingleton<StageComposition>.instance.Items[_endConcept].Concept);
    }

    // 변경해주는 처리
    void Update()
    {
        if(isMove)
        {
            _tTime += Time.deltaTime;
            // Lerp clamps the fraction at 1, so the colour lands on the goal on the last frame
            // without a separate snap; only the position is snapped below.
            thisTrans.position = Vector3.Lerp(startVec3, goalVec3, _tTime / moveSpeed );
            SetColor( Color.Lerp( startColor, goalColor, _tTime / moveSpeed ) );
            if (_tTime >= moveSpeed)
            {
                isMove = false;
                thisTrans.position = goalVec3;
            }
        }
    }
}
