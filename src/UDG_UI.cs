/*
 * Keeps the in-run HUD in step with UDG_UInfo: score, souls, next floor, hero count and the three
 * usable items. Each Change_ method reads the current value and redraws one element, and Reset
 * redraws them all on Awake. The item buttons check the count, spend one, apply the effect through
 * HeroManager and redraw that item, greying its icon once the count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UDG_UI : MonoSingleton<UDG_UI>
{
    [SerializeField] private Text Text_point;
    [SerializeField] private Animator Anim_point;

    [SerializeField] private Text Text_soul;
    [SerializeField] private Animator Anim_soul;

    [SerializeField] private Text Text_Dungeon;
    [SerializeField] private Text Text_Hero;

    [SerializeField] private Material grayScale;

    [SerializeField] private GameObject Gobj_UseItems;

    [SerializeField] private Text Text_Heart;
    [SerializeField] private Image Image_Heart;
    [SerializeField] private Image Image_HeartInner;

    [SerializeField] private Text Text_Shield;
    [SerializeField] private Image Image_Shield;
    [SerializeField] private Image Image_ShieldInner;

    [SerializeField] private Text Text_Force;
    [SerializeField] private Image Image_Force;
    [SerializeField] private Image Image_ForceInner;

    private void Awake() {
        Reset();
        SetGaming(true);
    }

    public void Reset() {
        Change_Point();
        Change_Soul();

        Change_Heart();
        Change_Shield();
        Change_Force();

        Change_Dungeon();
        Change_Hero();
    }

    public void Change_Dungeon() {
        // Shows the floor counter plus one, so a Now_UDG_Floor of 4 is shown as 5.
        Text_Dungeon.text = LoadTextData.Get_Common((int)TextData_Common.UDG_FloorInfo, (GameSetting.Now_UDG_Floor + 1).ToString());
    }

    public void Change_Hero() {
        // Shows the HeroManager count over UDG_UInfo.MaxHero, for example 3/6.
        Text_Hero.text = StringMaker.Append(MonoSingleton<HeroManager>.instance.AllCount().ToString(), "/", MonoSingleton<UDG_UInfo>.instance.MaxHero.ToString());
    }

    public void SetGaming(bool isGameing) {
        if (isGameing) {
            Gobj_UseItems.SetActive(true);
        }
        else {
            Gobj_UseItems.SetActive(false);
        }
    }

    /// <summary>
    /// Each redraw also restarts the point animation from time zero, so every call shows it again,
    /// even when the text is unchanged.
    /// </summary>
    public void Change_Point() {
        Text_point.text = MonoSingleton<UDG_UInfo>.instance.NowPoint.ToString("N0");
        Anim_point.Play(AnimHash.Play, 0, 0f);
    }

    public void Change_Soul() {
        Text_soul.text = MonoSingleton<UDG_UInfo>.instance.NowSoul.ToString("N0");
        Anim_soul.Play(AnimHash.Play, 0, 0f);
    }

    public void Change_Heart() {
        // The 5 appears only in the text; nothing here limits the count to it. Shield and force do
        // the same with 3.
        Text_Heart.text = StringMaker.Append(MonoSingleton<UDG_UInfo>.instance.Item_Heart.ToString(), "/", 5.ToString());
        // A count of zero or less greys both images. Any stock restores their default material.
        if(MonoSingleton<UDG_UInfo>.instance.Item_Heart <= 0) {
            Image_Heart.material = grayScale;
            Image_HeartInner.material = grayScale;
        }
        else {
            Image_Heart.material = null;
            Image_HeartInner.material = null;
        }
    }

    public void Change_Shield() {
        Text_Shield.text = StringMaker.Append(MonoSingleton<UDG_UInfo>.instance.Item_Shield.ToString(), "/", 3.ToString());
        if(MonoSingleton<UDG_UInfo>.instance.Item_Shield <= 0) {
            Image_Shield.material = grayScale;
            Image_ShieldInner.material = grayScale;
        }
        else {
            Image_Shield.material = null;
            Image_ShieldInner.material = null;
        }
    }

    public void Change_Force() {
        Text_Force.text = StringMaker.Append(MonoSingleton<UDG_UInfo>.instance.Item_Force.ToString(), "/", 3.ToString());
        if(MonoSingleton<UDG_UInfo>.instance.Item_Force <= 0) {
            Image_Force.material = grayScale;
            Image_ForceInner.material = grayScale;
        }
        else {
        Image_Force.material = null;
        Image_ForceInner.material = null;
        }
    }

    /// <summary>
    /// With no stock the button returns without sound or effect. Otherwise the count is lowered
    /// before HeroManager applies the effect, and the icon is redrawn last.
    /// </summary>
    public void Btn_Heart() {
        if (MonoSingleton<UDG_UInfo>.instance.Item_Heart <= 0)
            return;
        MonoSingleton<UDG_UInfo>.instance.Item_Heart--;
        MonoSingleton<HeroManager>.instance.Use_Heart();
        SoundManager.instance.PlayOneShot(15);
        Change_Heart();
    }
    public void Btn_Shield() {
        if (MonoSingleton<UDG_UInfo>.instance.Item_Shield <= 0)
            return;
        MonoSingleton<UDG_UInfo>.instance.Item_Shield--;
        MonoSingleton<HeroManager>.instance.Use_ShieldBuff();
        SoundManager.instance.PlayOneShot(16);
        Change_Shield();
    }
    public void Btn_Force() {
        if (MonoSingleton<UDG_UInfo>.instance.Item_Force <= 0)
            return;
        MonoSingleton<UDG_UInfo>.instance.Item_Force--;
        MonoSingleton<HeroManager>.instance.Use_ForceBuff();
        SoundManager.instance.PlayOneShot(13);
        Change_Force();
    }
}
