/*
 * One cell in the cosmetic item collection. SetUnLock shows an owned item with its level, a
 * grade-coloured frame and a check mark if it is in use. SetLock shows a dimmed black silhouette,
 * and Hide removes the cell. Used equips an unlocked item that is not yet in use through
 * HeroSkinManager. Every path past the tutorial gate calls CompleteAction, so the tutorial
 * advances even when the tap changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectItem : MonoBehaviour
{
    [SerializeField] GameObject thisGobj = null;
    [SerializeField] CanvasGroup cGroup = null;
    [SerializeField] Image Image_Item = null;
    [SerializeField] Image Image_Line = null;
    [SerializeField] GameObject Gobj_Checked = null;
    [SerializeField] Text Text_Lv = null;
    [SerializeField] Material _grayscaleMat = null;
    [SerializeField] Color[] LineColors = null;

    bool isUnlock = false;
    bool isUsed = false;
    public int heroItemIdx = 0;
    HeroItemType itemType;

    /// <summary>
    /// Base, Spacial, Unique and Legend map to LineColors 0 to 3; any other grade falls back to 0.
    /// A locked cell keeps the colour but drops alpha to 0.5.
    /// </summary>
    void SetGrade(CustomizeGrade _grade, bool _isLock)
    {
        int idx = 0;
        switch (_grade)
        {
            case CustomizeGrade.Base:
                idx = 0;
                break;
            case CustomizeGrade.Spacial:
                idx = 1;
                break;
            case CustomizeGrade.Unique:
                idx = 2;
                break;
            case CustomizeGrade.Legend:
                idx = 3;
                break;
        }

        if (_isLock)
            Image_Line.color = new Color(LineColors[idx].r, LineColors[idx].g, LineColors[idx].b, 0.5f);
        else
            Image_Line.color = LineColors[idx];
    }

    /// <summary>
    /// A black tint draws the sprite as a solid silhouette; white shows its own colours.
    /// </summary>
    void SetGrayscale(bool _on)
    {
        if (_on)
            Image_Item.color = Color.black;
        else
            Image_Item.color = Color.white;
    }

    public void Used()
    {
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_CollectItem(this)) return;

        if (!isUnlock)
        {
            MonoSingleton<LobbyTutorial>.instance.CompleteAction();
            return;
        }

        if (isUsed) { MonoSingleton<LobbyTutorial>.instance.CompleteAction(); return; }

        SoundManager.instance.PlayOneShot(68);

        MonoSingleton<HeroSkinManager>.instance.SetUsingItem(itemType, heroItemIdx);
        MonoSingleton<LobbyTutorial>.instance.CompleteAction();
    }

    /// <summary>
    /// heroItemIdx and itemType are what Used passes to HeroSkinManager. The item image is turned
    /// off when the sprite is null.
    /// </summary>
    public void SetUnLock(CustomizeGrade _grade, Sprite _sprite, int _heroItemIdx, string _level, bool _isUsed, HeroItemType _itemType)
    {
        isUnlock = true;
        isUsed = _isUsed;
        heroItemIdx = _heroItemIdx;
        itemType = _itemType;

        SetGrade(_grade, false);
        Image_Item.sprite = _sprite;
        if( Image_Item.sprite == null)
        {
            Image_Item.enabled = false;
        }
        else
        {
            Image_Item.enabled = true;
        }

        Text_Lv.text = _level;

        if (_isUsed)
            Gobj_Checked.SetActive(true);
        else
            Gobj_Checked.SetActive(false);

        SetGrayscale(false);
        cGroup.alpha = 1;
        thisGobj.SetActive(true);
    }

    /// <summary>
    /// itemType keeps its previous value; Used returns early for locked cells and never reads it.
    /// </summary>
    public void SetLock(CustomizeGrade _grade, Sprite _sprite)
    {
        isUnlock = false;
        isUsed = false;
        heroItemIdx = 0;

        SetGrade(_grade, true);
        Image_Item.sprite = _sprite;
        Text_Lv.text = string.Empty;
        Gobj_Checked.SetActive(false);

        SetGrayscale(true);
        cGroup.alpha = 0.7f;
        thisGobj.SetActive(true);
    }

    public void Hide()
    {
        thisGobj.SetActive(false);
    }
}
