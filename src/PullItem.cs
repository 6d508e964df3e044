/*
 * Reveals one recruited hero in a result slot. Show fills in the name and power while the slot
 * stays invisible, and IEDelay waits out the stagger before making the hero's model jump from the
 * prison to this slot. JumpEnd runs when the jump ends: it shows the slot with a grade-colored
 * aura and plays its animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class PullItem : MonoBehaviour
{
    [SerializeField] GameObject thisGobj;
    [SerializeField] CanvasGroup CanvasGroup;
    [SerializeField] Animator thisAnim;
    [SerializeField] RectTransform Rect_CpGroup;
    [SerializeField] Text Text_Name;
    [SerializeField] Text Text_Cp;
    [SerializeField] GameObject Gobj_Aura;
    [SerializeField] Image[] Image_Auras;
    UData_Hero_Item _hItem;
    public bool isShow;
    public void Show(UData_Hero_Item _i, float _delay)
    {
        isShow = true;
        _hItem = _i;
        // Alpha 0 keeps the active slot hidden until JumpEnd.
        CanvasGroup.alpha = 0f;

        
        Text_Name.text = _hItem.GetName();
        Text_Cp.text = _hItem.GetCp().ToString();
        Gobj_Aura.SetActive(false);
        thisGobj.SetActive(true);
        StartCoroutine(IEDelay(_delay));
    }

    IEnumerator IEDelay(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        MonoSingleton<HeroInnerManager>.instance.GetHero(_hItem.GetHeroIdx()).Jump(_hItem, MonoSingleton<PrisonManager>.instance.prisonBreaken.GetPrisonPos(), thisGobj.transform.position, new EventDelegate(JumpEnd));
    }

    public void JumpEnd()
    {
        // Normal heroes get no aura; other grades tint both aura images with the grade color.
        if(_hItem.grade != NewHeroGrade.Normal)
        {
            Gobj_Aura.SetActive(true);
            Image_Auras[0].color = _hItem.GetGradeColor();
            Image_Auras[1].color = _hItem.GetGradeColor();
        }
        else
        {
            Gobj_Aura.SetActive(false);
        }

        thisAnim.Play(AnimHash.Play, 0, 0);
        CanvasGroup.alpha = 1f;
    }

    public void Hide()
    {
        isShow = false;
        thisGobj.SetActive(false);
    }
}
