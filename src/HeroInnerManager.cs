/*
 * Keeps one pre-built hero figure per character entry and shows them on request. Start
 * instantiates a figure for every entry in GetCharData and gives each its hero index and this
 * transform. The lookup methods search that array by HeroIdx. ShowOneHero hides all figures before
 * showing one and records it in nowIdx for PlayAnim. ShowHeroInMarket shows a figure without
 * hiding the others or changing nowIdx.
 */
using UnityEngine;
using UnityEngine.UI;


//---------------------------
// Title  : 유저 캐릭터 업그레이드시 다이렉션시 관리 매니저
//---------------------------
public class HeroInnerManager : MonoSingleton<HeroInnerManager> {

    [SerializeField] GameObject prefab_ChildHero;

    HeroRecruit_ChildHero[] Heroes;
    int nowIdx;

    private void Start()
    {
        Heroes = new HeroRecruit_ChildHero[GetCharData.instance.MaxCount];
        for (int i = 0; i < GetCharData.instance.MaxCount; i++)
        {
            Heroes[i] = Instantiate(prefab_ChildHero).GetComponent<HeroRecruit_ChildHero>();
            Heroes[i].Init(GetCharData.instance.Item[i].idx, transform);
        }
    }

    /// <summary>
    /// 영웅을 얻어옴
    /// </summary>
    /// <param name="_idx"></param>
    /// <returns></returns>
    public HeroRecruit_ChildHero GetHero(int _idx)
    {
        for (int i = 0; i < Heroes.Length; i++)
        {
            if ( Heroes[i].HeroIdx == _idx )
            {
                return Heroes[i];
            }
        }
        // An unknown index returns the first figure rather than null.
        return Heroes[0];
    }

    /// <summary>
    /// 하나의 영웅을 근접하게 보여줌
    /// </summary>
    /// <param name="_heroItem"></param>
    /// <param name="_pos"></param>
    /// <param name="_size"></param>
    /// <param name="_isStartAnim"></param>
    public HeroRecruit_ChildHero ShowOneHero(UData_Hero_Item _heroItem, Vector2 _pos, float _size = 2.4f, bool _isStartAnim = true)
    {
        // 모든 히어로들을 강제로 숨김 처리 한 다음 보여주기
        AllHideHero();
        for (int i = 0; i < Heroes.Length; i++)
        {
            if( Heroes[i].HeroIdx == _heroItem.GetHeroIdx())
            {
                // The animation flag is always true here; _isStartAnim only decides whether the
                // hit animation plays as well.
                Heroes[i].Show(_heroItem, _pos, _size, true);
                if(_isStartAnim)Heroes[i].HitAni();
                nowIdx = i;
                break;
            }
        }
        // If no figure matches, nowIdx still holds the previous pick (0 at first), and that figure
        // is returned while hidden by AllHideHero.
        return Heroes[nowIdx];
    }

    /// <summary>
    /// 영웅 뽑기 리스트시 정보 표시
    /// </summary>
    /// <param name="_heroItem"></param>
    /// <param name="_pos"></param>
    /// <param name="_size"></param>
    /// <param name="_isAni"></param>
    public void ShowHeroInMarket(UData_Hero_Item _heroItem, Vector2 _pos, float _size = 2f, bool _isAni = true)
    {
        for (int i = 0;i < Heroes.Length;i++)
        {
            if ( Heroes[i].HeroIdx == _heroItem.GetHeroIdx() )
            {
                Heroes[i].Show(_heroItem, _pos, _size, _isAni);
                break;
            }
        }
    }

    public void AllHideHero()
    {
        for( int i = 0;i < Heroes.Length;i++)
        {
            Heroes[i].Hide();
        }
    }
    /// <summary>
    /// Replays the hit animation on the figure last chosen by ShowOneHero.
    /// </summary>
    public void PlayAnim()
    {
        Heroes[nowIdx].HitAni();
    }
    public void PlayHitAnim(int _idx)
    {
        for (int i = 0; i < Heroes.Length; i++)
        {
            if (Heroes[i].HeroIdx == _idx)
            {
                Heroes[i].HitAni();
                break;
            }
        }
    }

}
