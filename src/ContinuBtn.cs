/*
 * The continue button shown after a defeat, with a speech bubble listing the ways to continue:
 * free, a revive item, or heroes. SetSpeech stores these options and turns on the matching pieces;
 * ShowSpeech opens the bubble only if at least one option exists. Show and Hide both call Init,
 * which clears the item type, hero count and pieces, so SetSpeech has to come after Show.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContinuBtn : MonoBehaviour
{
    [SerializeField] GameObject SpeechMain = null;
    [SerializeField] GridLayoutGroup GridGroup = null;

    [SerializeField] Sprite[] itemSprite = null;
    [SerializeField] Text GemText = null;

    [SerializeField] Image itemImage = null;
    [SerializeField] Text SpeechHeroCount = null;

    [SerializeField] GameObject Speech_Free = null;
    [SerializeField] GameObject Speech_Item = null;
    [SerializeField] GameObject Speech_Hero = null;

    public bool isFree = false;
    public ItemType NowItemType = ItemType.None;
    public int HeroCount = 0;
    public int Gem = 30;

    public bool isRewardFree = false;

    /// <summary>
    /// isFree and Gem are not reset here.
    /// </summary>
    public void Init()
    {
        SpeechMain.SetActive(false);
        Speech_Free.SetActive(false);
        Speech_Item.SetActive(false);
        Speech_Hero.SetActive(false);
        NowItemType = ItemType.None;
        HeroCount = 0;
        isRewardFree = false;
    }

    public void Show()
    {
        Init();

        gameObject.SetActive(true);
    }

    public void ShowSpeech()
    {
        //무료 부활이 가능하거나, 부활권이 있거나, 히어로가 1명이상 있는 경우
        if (isFree || NowItemType != ItemType.None || HeroCount > 0)
        {
            SoundManager.instance.PlayOneShot(68);
            SpeechMain.SetActive(true);
        }
        else
        {
            SpeechMain.SetActive(false);
        }
    }

    public void Hide()
    {
        Init();

        gameObject.SetActive(false);
    }

    public void SetSpeech(bool _isFree, ItemType _itemType, int _prison, bool _isRewardFree = false)
    {
        isFree = _isFree;
        NowItemType = _itemType;
        HeroCount = _prison;
        isRewardFree = _isRewardFree;

        // The free piece shows only when being free is the sole option.
        if (_isFree && _itemType == ItemType.None && _prison <= 0)
        {
            Speech_Free.SetActive(true);
        }

        //빈 게임오브젝트 채우기(부활권표)
        if (_itemType != ItemType.None)
        {
            Speech_Item.SetActive(true);
            // itemSprite is indexed by the enum value; an index outside the array leaves the image
            // empty instead of throwing.
            try
            {
                itemImage.sprite = itemSprite[((int)_itemType)];
            }
            catch
            {
                itemImage.sprite = null;
            }
        }


        //빈 게임오브젝트 채우기(히어로 부활)
        if (_prison > 0)
        {
            Speech_Hero.SetActive(true);
            SpeechHeroCount.text = _prison.ToString();
        }


        //Speech, 그리드 그룹 편집
        if (_itemType == ItemType.None && _prison > 0)//부활권이 없고(채운 게임오브젝트가 하나 뿐인 경우) 부활 가능한 히어로가 있음
        {
            // A single hero piece gets a wider cell; every other mix uses 80.
            GridGroup.cellSize = new Vector2(100, 32);
        }
        else
        {
            GridGroup.cellSize = new Vector2(80, 32);
        }
    }

    public void SetGemValue(int _gem)
    {
        Gem = _gem;
        GemText.text = _gem.ToString();
    }
}
