/*
 * Runs the soul-paid slot machine. Open clears the spin counter and shows the start view.
 * StartSlot pays the price for the current spin count, and PickItem rolls a prize. IEPlaySlot then
 * plays the spin, calls Reset to show the result view, and calls GainItem to hand the prize to
 * UDG_UInfo. isPlay blocks new spins while one runs, and continueCount both sets the price and
 * caps spins at three per opening. Close hides the machine and moves the run to the next room.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UDG_Slots : MonoSingleton<UDG_Slots>
{
    [SerializeField] private GameObject Gobj_Inner;
    [SerializeField] private GameObject Gobj_StartBtn;

    [SerializeField] private Animator Anim_SlotM;
    [SerializeField] private Animator Anim_Arrow;
    [SerializeField] private Animator Anim_Stars;

    [SerializeField] private GameObject Gobj_AContent, Gobj_SContent;

    [SerializeField] private RectTransform Rect_GoldBtnInner;

    [SerializeField] private GameObject Gobj_Content;
    [SerializeField] private Text Text_Content;
    [SerializeField] private GameObject Gobj_CloseBtn;
    [SerializeField] private Image Image_Content;

    [SerializeField] private Text Text_NeedSoul;

    [SerializeField] private ParticleSystem SlotGetEffect;

    [SerializeField] private Sprite[] sprites;

    /// <summary>
    /// Set for the whole spin by IEPlaySlot and cleared by Reset, so a second press during a spin
    /// does nothing.
    /// </summary>
    private bool isPlay = false;

    /// <summary>
    /// Counts spins made since Open. It drives the price, the Soul_Plus amount and the three-spin
    /// cap.
    /// </summary>
    public int continueCount = 0;
    /// <summary>
    /// False only until the first Reset after Open, which shows the start view. Every later Reset
    /// shows the last prize instead.
    /// </summary>
    private bool isContinue = false;

    private UData_Hero_Item nowPickHero;

    public void Open() {
        SoundManager.instance.PlayOneShot(28);
        Gobj_Inner.SetActive(true);

        isContinue = false;
        continueCount = 0;

        Reset();
    }

    /// <summary>
    /// Souls are taken, and a prize rolled, only when SpendSoul succeeds at the price for the spins
    /// made so far.
    /// </summary>
    public void StartSlot() {
        if (isPlay)
            return;

        if (MonoSingleton<UDG_UInfo>.instance.SpendSoul(UDG_UInfo.GetNeedSoul(continueCount))) {
            PickItem();
        }
    }

    /// <summary>
    /// Closing always advances the run to the next room, whether or not any spin was made.
    /// </summary>
    public void Close() {
        Gobj_Inner.SetActive(false);
        MonoSingleton<UnlimitedData>.instance.SetNextRoom();
    }

    /// <summary>
    /// Called on opening and at the end of each spin. It shows the price of the next spin, clears
    /// isPlay, returns the animators to Idle and brings back the close button.
    /// </summary>
    private void Reset() {
        SetPrice();

        isPlay = false;

        Anim_SlotM.Play(AnimHash.Idle, 0, 0f);
        Anim_Arrow.Play(AnimHash.Idle, 0, 0f);
        Anim_Stars.Play(AnimHash.Idle, 0, 0f);

        if (isContinue) {
            Gobj_SContent.SetActive(false);
            Gobj_Content.SetActive(true);
        }
        else {
            isContinue = true;
            Gobj_SContent.SetActive(true);
            Gobj_Content.SetActive(false);

        }

        Gobj_AContent.SetActive(false);

        // After the third spin, the start button stays hidden until the next Open.
        if (continueCount >= 3) {
            Gobj_StartBtn.SetActive(false);
        }
        else {
            Gobj_StartBtn.SetActive(true);
        }

        Gobj_CloseBtn.SetActive(true);
    }

    /// <summary>
    /// The count rises before the roll. As a result, SetPrice in the following Reset shows the next
    /// spin's price, and Soul_Plus already counts this spin.
    /// </summary>
    private void PickItem() {
        continueCount++;

        UDG_SlotItemType type = GetRandItem();
        // A roll that lands in a blocked band gives None. Up to ten rerolls are tried, and
        // Soule_50 is the fallback, so a spin never pays out nothing.
        for(int ii=0;ii<10;ii++) {
            if(type == UDG_SlotItemType.None) {
                type = GetRandItem();
            }
            else {
                break;
            }
        }
        if (type == UDG_SlotItemType.None)
            type = UDG_SlotItemType.Soule_50;

        StartCoroutine(IEPlaySlot(type));
    }

    /// <summary>
    /// The amount text is cleared first, so gold, hero and skill prizes show only their icon. value
    /// is what UDG_UInfo.GetItem receives.
    /// </summary>
    private void GainItem(UDG_SlotItemType _pickType) {
        Text_Content.text = string.Empty;
        int value = 0;
        switch (_pickType) {
            case UDG_SlotItemType.S_ArrowRain:
                Image_Content.sprite = sprites[0];
                break;
            case UDG_SlotItemType.S_Bomb:
                Image_Content.sprite = sprites[1];
                break;
            case UDG_SlotItemType.S_Heal:
                Image_Content.sprite = sprites[2];
                break;
            case UDG_SlotItemType.S_Ice:
                Image_Content.sprite = sprites[3];
                break;
            case UDG_SlotItemType.S_Meteo:
                Image_Content.sprite = sprites[4];
                break;
            case UDG_SlotItemType.S_Mummy:
                Image_Content.sprite = sprites[5];
                break;
            case UDG_SlotItemType.S_Teleport:
                Image_Content.sprite = sprites[15];
                break;
            case UDG_SlotItemType.Item_Heart:
                Image_Content.sprite = sprites[6];
                break;
            case UDG_SlotItemType.Item_Shield:
                Image_Content.sprite = sprites[7];
                break;
            case UDG_SlotItemType.Item_Force:
                Image_Content.sprite = sprites[8];
                break;
            case UDG_SlotItemType.Gold:
                Image_Content.sprite = sprites[9];
                // Gold prizes are shares of GetMaxGold, truncated to int: 7 percent here and 30
                // percent for Gold_10.
                value = (int)(MonoSingleton<UDG_UInfo>.instance.GetMaxGold() * 0.07f);
                break;
            case UDG_SlotItemType.Gold_10:
                Image_Content.sprite = sprites[10];
                value = (int)(MonoSingleton<UDG_UInfo>.instance.GetMaxGold() * 0.3f);
                break;
            case UDG_SlotItemType.Gem_3:
                Image_Content.sprite = sprites[11];
                value = 3;
                Text_Content.text = "3";
                break;
            case UDG_SlotItemType.Gem_6:
                Image_Content.sprite = sprites[12];
                value = 6;
                Text_Content.text = "6";
                break;
            case UDG_SlotItemType.Gem_30:
                Image_Content.sprite = sprites[13];
                value = 30;
                Text_Content.text = "30";
                break;
            // Both the granted value and the shown text are 70.
            case UDG_SlotItemType.Soule_50:
                Image_Content.sprite = sprites[14];
                value = 70;
                Text_Content.text = "70";
                break;
            // Grows with the spin count, which PickItem has already raised. The first spin gives 1
            // * 30 + 70 = 100, and the third gives 160.
            case UDG_SlotItemType.Soul_Plus:
                Image_Content.sprite = sprites[14];
                value = continueCount * 30 + 70;
                Text_Content.text = value.ToString();
                break;
            case UDG_SlotItemType.Soul_Good:
                Image_Content.sprite = sprites[14];
                value = 333;
                Text_Content.text = "333";
                break;
            case UDG_SlotItemType.Soul_Super:
                Image_Content.sprite = sprites[14];
                value = 777;
                Text_Content.text = "777";
                break;
            // For a hero, value is a random index into Delivery.heroDeliverys (the upper bound is
            // exclusive), and that entry's item supplies the icon.
            case UDG_SlotItemType.Hero:
                value = Random.Range(0, Delivery.heroDeliverys.Count);
                Image_Content.sprite = Delivery.heroDeliverys[value].Item.GetUIImage();
                break;
        }

        MonoSingleton<UDG_UInfo>.instance.GetItem(_pickType, value);
    }

    /// <summary>
    /// Makes a single roll with no retry. A first uniform draw picks a band and a second draw picks
    /// within it; the result is None when the band's flag is off. isFull on S_ArrowRain gates all
    /// seven skill items together. Gold also needs floor 5 and gems need floor 10.
    /// </summary>
    private UDG_SlotItemType GetRandItem() {
        bool galaNo = true;
        bool heart = true;
        bool shield = true;
        bool force = true;
        bool hero = true;
        bool gold = true;
        bool gem = true;

        if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.S_ArrowRain))
            galaNo = false;
        if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Heart))
            heart = false;
        if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Shield))
            shield = false;
        if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Force))
            force = false;
        if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Hero))
            hero = false;
        if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Gold) || GameSetting.Now_UDG_Floor < 5)
            gold = false;
        if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Gem_3) || GameSetting.Now_UDG_Floor < 10)
            gem = false;

        UDG_SlotItemType val = UDG_SlotItemType.None;

        float rand = Random.Range(0.0f, 1.0f);
        // Bands of the first draw: Soul_Super 1 percent, Soul_Plus 4, Soule_50 4, Soul_Good 2,
        // gems 4, gold 13, hero 21, heart, shield or force 26, and skills the remaining 25.
        if(rand < 0.01f) {                                                              val = UDG_SlotItemType.Soul_Super;                      }
        else if (rand < 0.05f) {                                                        val = UDG_SlotItemType.Soul_Plus;                       }
        else if (rand < 0.09f) {                                                        val = UDG_SlotItemType.Soule_50;                        }
        else if (rand < 0.11f) {                                                        val = UDG_SlotItemType.Soul_Good;                       }

        else if (rand < 0.15f) {
            // Within gems: Gem_3 50 percent, Gem_6 49.5, Gem_30 0.5. Gem_30 overall is therefore
            // 0.04 * 0.005 = 0.02 percent of rolls.
            if (gem) {
                float r = Random.Range(0.0f, 1.0f);
                if (r < 0.5f) {                                                         val = UDG_SlotItemType.Gem_3;                           }
                else if (r < 0.995f) {                                                  val = UDG_SlotItemType.Gem_6;                           }
                else {                                                                  val = UDG_SlotItemType.Gem_30;                          }
            }
            else {                                                                      val = UDG_SlotItemType.None;                            }
        }

        else if (rand < 0.28f) {
            if (gold) {
                float r = Random.Range(0.0f, 1.0f);
                // Within gold: Gold 85 percent and Gold_10 15.
                if (r < 0.85f) {                                                        val = UDG_SlotItemType.Gold;                            }
                else {                                                                  val = UDG_SlotItemType.Gold_10;                         }
            }
            else {                                                                      val = UDG_SlotItemType.None;                            }
        }

        else if (rand < 0.49f) {
            if (hero) {                                                                 val = UDG_SlotItemType.Hero;                            }
            else {                                                                      val = UDG_SlotItemType.None;                            }
        }

        else if (rand < 0.75f) {
            // Within items: heart 50 percent, shield 20, force 30. A full item gives None rather
            // than falling through to another item.
            float r = Random.Range(0.0f, 1.0f);
            if (r < 0.5f) {
                if (heart) {                                                            val = UDG_SlotItemType.Item_Heart;                      }
                else {                                                                  val = UDG_SlotItemType.None;                            }
            }
            else if (r < 0.7f) {
                if (shield) {                                                           val = UDG_SlotItemType.Item_Shield;                     }
                else {                                                                  val = UDG_SlotItemType.None;                            }
            }
            else {
                if (force) {                                                            val = UDG_SlotItemType.Item_Force;                      }
                else {                                                                  val = UDG_SlotItemType.None;                            }
            }
            
        }
        
        else {
            if (galaNo) {
                // Skills: ArrowRain, Bomb, Heal and Ice get 17 percent each, Meteo 19, Teleport 6
                // and Mummy 7.
                float r = Random.Range(0.0f, 1.0f);
                if (r < 0.17f) {                                                        val = UDG_SlotItemType.S_ArrowRain;                     }
                else if(r < 0.34f) {                                                    val = UDG_SlotItemType.S_Bomb;                          }
                else if (r < 0.51f) {                                                   val = UDG_SlotItemType.S_Heal;                          }
                else if (r < 0.68f) {                                                   val = UDG_SlotItemType.S_Ice;                           }
                else if (r < 0.87f) {                                                   val = UDG_SlotItemType.S_Meteo;                         }
                else if (r < 0.93f) {                                                   val = UDG_SlotItemType.S_Teleport;                      }
                else {                                                                  val = UDG_SlotItemType.S_Mummy;                         }
            }
            else {                                                                      val = UDG_SlotItemType.None;                            }
        }
        return val;
    }

    /// <summary>
    /// Plays one spin. It hides the start, prize and close views and plays the spin animations. It
    /// then ticks a sound every 0.1 s for 10 to 14 ticks (the integer upper bound is exclusive),
    /// which is about 1.0 to 1.4 s.
    /// </summary>
    private IEnumerator IEPlaySlot(UDG_SlotItemType _pickType) {
        isPlay = true;

        Gobj_AContent.SetActive(true);

        Gobj_SContent.SetActive(false);
        Gobj_Content.SetActive(false);
        Gobj_CloseBtn.SetActive(false);

        Anim_SlotM.Play(AnimHash.Play, 0, 0f);
        Anim_Arrow.Play(AnimHash.Play, 0, 0f);
        Anim_Stars.Play(AnimHash.Play, 0, 0f);

        int delay = Random.Range(10, 15);

        for(int i = 0;i<delay;i++) {
            SoundManager.instance.PlayOneShot(41);
            yield return new WaitForSeconds(0.1f);
        }

        // Reset clears isPlay and, because isContinue is now set, shows the prize view before
        // GainItem fills it. The prize is granted only here, after the ticks finish.
        Reset();
        Gobj_Content.SetActive(true);

        GainItem(_pickType);

        // The effect is moved onto the prize view and followed by three sounds 0.15 s apart.
        SlotGetEffect.transform.position = Gobj_Content.transform.position;
        SlotGetEffect.Play();
        SoundManager.instance.PlayOneShot(79);

        yield return new WaitForSeconds(0.15f);
        SoundManager.instance.PlayOneShot(80);

        yield return new WaitForSeconds(0.15f);
        SoundManager.instance.PlayOneShot(81);
    }

    private void SetPrice() {
        Text_NeedSoul.text = UDG_UInfo.GetNeedSoul(continueCount).ToString();
    }
}
