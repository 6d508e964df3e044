/*
 * Runs the prison-break draw screen. Show resets the prison pose, buttons and slots, chooses the
 * prison sprite from the current pull type and plays the show animation. Broken plays the break
 * animation only once per showing and blocks the escape key. EndBroken asks PrisonManager for the
 * pull and then either closes the screen or fades in the bottom buttons, which unblocks escape and
 * reports to the lobby tutorial. Hide, which is also registered as the escape action, removes that
 * action and hides the heroes and the content.
 */
using UnityEngine;
using System.Collections;

public class PrisonBreaken : MonoBehaviour
{
    [SerializeField]
    private GameObject thisContent;

    [SerializeField]
    private Animator thisAnim;

    [SerializeField]
    private Animator HeroAnim;

    [SerializeField]
    private Transform PrisonTrans;

    [SerializeField]
    private SpriteRenderer prisonSR;

    [SerializeField]
    private Sprite[] prisonSprites;

    [SerializeField]
    private ParticleSystem particle;

    [SerializeField]
    private CanvasGroup BotBtns;

    public PullItem[] RandPos;


    public void Show()
    {
        // Registers Hide for the escape key, and Hide calls RemoveAction, so each Show should be
        // matched by one Hide.
        EscapeKey.instance.AddAction(new EventDelegate(Hide));

        // The prison's transform and colour are restored so that every showing starts from the
        // same pose.
        PrisonTrans.localScale = Vector3.one;
        PrisonTrans.localPosition = new Vector3(0f,1.75f,0f);
        PrisonTrans.rotation = Quaternion.identity;
        prisonSR.color = Color.white;
        BotBtns.alpha = 0f;
        // The buttons stay invisible and ignore input until IEShowBtns runs.
        BotBtns.blocksRaycasts = false;
        RandPosAllHide();

        thisContent.SetActive(true);

        // The sprite index follows the pull type: Free 0, Gold 1, Gem_0 2 and Gem_1 3, so at least
        // four sprites are needed.
        switch(PrisonManager.instance.NowPullType)
        {
            case PrisonPullType.Free:
                prisonSR.sprite = prisonSprites[0];
                break;
            case PrisonPullType.Gold:
                prisonSR.sprite = prisonSprites[1];
                break;
            case PrisonPullType.Gem_0:
                prisonSR.sprite = prisonSprites[2];
                break;
            case PrisonPullType.Gem_1:
                prisonSR.sprite = prisonSprites[3];
                break;
        }

        // Lets Broken run again for this showing.
        isBroken = false;

        thisAnim.Play(AnimHash.Show, 0, 0f);

        HeroAnim.Play(AnimHash.Idle, 0, 0f);
        HeroAnim.gameObject.SetActive(false);
        SoundManager.instance.PlayOneShot(12);

    }

    public void RandPosAllHide()
    {
        for(int i =0; i < RandPos.Length; ++i)
        {
            RandPos[i].Hide();
        }
    }

    IEnumerator IEShowBtns()
	{
        BotBtns.alpha = 0f;
        // The buttons accept input as soon as the fade starts, even while their alpha is still 0.
        BotBtns.blocksRaycasts = true;

        yield return new WaitForSeconds(0.5f);

        float tempTime = 0f;
        float _time = 0.5f;

        // After a 0.5 second delay the alpha fades from 0 to 1 over 0.5 seconds, and it is set to
        // exactly 1 after the loop.
        while (tempTime <= _time)
        {
            yield return null;
            tempTime += Time.deltaTime;
            BotBtns.alpha = Mathf.Lerp(0f, 1f, tempTime / _time);
        }

        BotBtns.alpha = 1f;

        // Escape works again only once the buttons are fully shown.
        EscapeKey.instance.isStop = false;
        MonoSingleton<LobbyTutorial>.instance.CompleteAction(-1);
    }


    public void Hide()
    {
        EscapeKey.instance.RemoveAction();
        MonoSingleton<HeroInnerManager>.instance.AllHideHero();
        thisContent.SetActive(false);
    }


    public void HitActionHero()
    {
        HeroAnim.Play(AnimHash.Hit0, 0, 0f);
    }

    public void HitSound()
    {
        SoundManager.instance.PlayOneShot(4);
    }

    bool isBroken = false;

    public void Broken()
    {
        // This guard makes repeated calls within one showing play the break only once.
        if (isBroken)
            return;

        isBroken = true;

        thisAnim.Play(AnimHash.Broken, 0, 0f);
        SoundManager.instance.PlayOneShot(74);

        EscapeKey.instance.isStop = true;
    }

    public void EndBroken()
    {
        // When GetPull returns false, the screen closes without showing the buttons.
        if (!MonoSingleton<PrisonManager>.instance.GetPull())
        {
            EscapeKey.instance.isStop = false;
            Hide();
            return;
        }

        SoundManager.instance.PlayOneShot(18);
        StartCoroutine(IEShowBtns());
    }

    public void ParticlePlay()
    {
        particle.Play();
    }

    

    public Vector2 GetPrisonPos()
    {
        return PrisonTrans.position;
    }


    public void Btn_Info()
    {
        // The screen closes before the hero list opens.
        Hide();
        MonoSingleton<LUI_HeroList>.instance.Open();
    }

    public void Btn_Close()
    {
        Hide();
    }
}
