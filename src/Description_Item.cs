/*
 * Shows a one-time explanation popup for each item type. Init sets a PlayerPrefs flag, pauses the
 * game with timeScale 0, fills the icon and texts, and calls PlayInUI for the matching effect.
 * Because the game is paused, the particle effects are advanced by coroutines that simulate them
 * with unscaled frame time. Close stops that coroutine and sets timeScale back to 1, so every Init
 * that shows the popup needs a matching Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Description_Item : MonoSingleton<Description_Item>
{
    [SerializeField]
    private GameObject Canvas;
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text Description;

    [SerializeField]
    private Sprite[] icons;
    [SerializeField]
    private ParticleSystem HealParticle;
    [SerializeField]
    private ParticleSystem forceBuff;
    [SerializeField]
    private ParticleSystem forceBuff2;
    [SerializeField]
    private ParticleSystem SpeedBuff;
    [SerializeField]
    private Animator shieldAnim;
    /// <summary>
    /// The running simulation coroutine, if any; Close stops it. The shield case starts none.
    /// </summary>
    private Coroutine coroutine;

    public void PlayInUI(ParticleType _type)
    {
        // All five effects are hidden first so that only the requested one is visible.
        HealParticle.gameObject.SetActive(false);
        forceBuff.gameObject.SetActive(false);
        forceBuff2.gameObject.SetActive(false);
        SpeedBuff.gameObject.SetActive(false);
        shieldAnim.gameObject.SetActive(false);

        switch (_type)
        {
            case ParticleType.Heal:
                HealParticle.gameObject.SetActive(true);
                coroutine = base.StartCoroutine(this.IEAnim_Heal());
                break;
            case ParticleType.ForceBuff:
                forceBuff.gameObject.SetActive(true);
                forceBuff2.gameObject.SetActive(true);
                forceBuff2.playbackSpeed = 3f;
                coroutine = base.StartCoroutine(this.IEAnim_Force());
                break;
            case ParticleType.MoveSpeedBuff:
                SpeedBuff.gameObject.SetActive(true);
                SpeedBuff.playbackSpeed = 3f;
                coroutine = base.StartCoroutine(this.IEAnim_Speed());
                break;
            case ParticleType.Shield:
                shieldAnim.gameObject.SetActive(true);
                shieldAnim.Play(AnimHash.Show, 0, 0f);
                break;
        }
    }

    /// <summary>
    /// Loops until Close stops it. Each frame it advances the effect by the unscaled frame time
    /// without restarting it, since timeScale 0 would otherwise freeze it.
    /// </summary>
    private IEnumerator IEAnim_Heal()
    {
        while (true)
        {
            yield return null;
            HealParticle.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }

    private IEnumerator IEAnim_Speed()
    {
        while (true)
        {
            yield return null;
            SpeedBuff.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }

    private IEnumerator IEAnim_Force()
    {
        while (true)
        {
            yield return null;
            forceBuff.Simulate(Time.unscaledDeltaTime, true, false);
            forceBuff2.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }

    public void Close()
    {
        if (coroutine != null)
        {
            base.StopCoroutine(coroutine);
            coroutine = null;
        }
        Time.timeScale = 1f;
        this.Canvas.SetActive(false);
    }

    public void Init(ItemType _type)
    {
        // The flag is keyed by the item type's name and written before anything shows, so the
        // popup appears only on the first call for a type; later calls return without pausing.
        // Description_Skill uses the same key scheme.
        if (PlayerPrefs.GetInt(_type.ToString(), 0) == 0)
        {
            PlayerPrefs.SetInt(_type.ToString(), 1);
        }
        else
        {
            return;
        }
        Time.timeScale = 0f;
        this.Canvas.SetActive(true);
        switch (_type)
        {
            // icons must hold at least four sprites, in the order Heart, Force, MoveSpeed, Shield.
            case ItemType.Heart:
                this.PlayInUI(ParticleType.Heal);
                this.Icon.sprite = this.icons[0];
                this.Name.text = LoadTextData.Get_Common(26);
                this.Description.text = LoadTextData.Get_Common(30);
                break;
            case ItemType.Force:
                this.PlayInUI(ParticleType.ForceBuff);
                this.Icon.sprite = this.icons[1];
                this.Name.text = LoadTextData.Get_Common(27);
                this.Description.text = LoadTextData.Get_Common(31);
                break;
            case ItemType.MoveSpeed:
                this.PlayInUI(ParticleType.MoveSpeedBuff);
                this.Icon.sprite = this.icons[2];
                this.Name.text = LoadTextData.Get_Common(28);
                this.Description.text = LoadTextData.Get_Common(32);
                break;
            case ItemType.Shield:
                this.PlayInUI(ParticleType.Shield);
                this.Icon.sprite = this.icons[3];
                this.Name.text = LoadTextData.Get_Common(29);
                this.Description.text = LoadTextData.Get_Common(33);
                break;
        }
    }
}
