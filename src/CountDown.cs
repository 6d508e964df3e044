/*
 * Shows a count as four digit images from ImageResource.Numbers, after scaling it by 100, so 12.34
 * becomes 1, 2, 3, 4. Show sets the digits, activates the object, restarts the Show animation and
 * plays a sound. Hide zeroes the digits and plays the Hide animation, and EndAnimHide is what
 * finally deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Structs;

public class CountDown : MonoBehaviour
{

    const float baseShowTime = 4.8f;

    [SerializeField] GameObject thisGobj = null;
    [SerializeField] Animator thisAnim;
    [SerializeField] Image[] numbers;

    Coroutine coroutine;

    public void Show(float count)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // Digits are set before activation, so the first visible frame already shows them.
        SetImage(count);
        thisGobj.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0f);
        SoundManager.instance.PlayOneShot(28);
    }

    /// <summary>
    /// Negative counts show 0000, and scaled values above 9999 show 9999. Otherwise digits are
    /// taken from the right, and leading positions are filled with 0. For example, 7.25 becomes
    /// 725, giving 0, 7, 2, 5 from numbers[0] to numbers[3]. Fractions beyond hundredths are
    /// truncated, so 3.999 shows 0399.
    /// </summary>
    public void SetImage(float count)
    {
        if (count < 0) { count = 0; numbers[0].sprite = MonoSingleton<ImageResource>.instance.Numbers[0]; numbers[1].sprite = MonoSingleton<ImageResource>.instance.Numbers[0];
            numbers[2].sprite = MonoSingleton<ImageResource>.instance.Numbers[0]; numbers[3].sprite = MonoSingleton<ImageResource>.instance.Numbers[0]; return; }

        int count_int = (int)(count * 100);

        int count0 = -1;
        int count1 = -1;
        int count2 = -1;
        int count3 = -1;

        if(count_int > 9999)
        {
            numbers[0].sprite = MonoSingleton<ImageResource>.instance.Numbers[9];
            numbers[1].sprite = MonoSingleton<ImageResource>.instance.Numbers[9];
            numbers[2].sprite = MonoSingleton<ImageResource>.instance.Numbers[9];
            numbers[3].sprite = MonoSingleton<ImageResource>.instance.Numbers[9];
            return;
        }

        if (count_int > 999) {
            count3 = count_int % 10; count_int = (int)(count_int * 0.1f);
            count2 = count_int % 10; count_int = (int)(count_int * 0.1f);
            count1 = count_int % 10; count_int = (int)(count_int * 0.1f);
            count0 = count_int % 10;
        }
        else if(count_int > 99) {
            count3 = count_int % 10; count_int = (int)(count_int * 0.1f);
            count2 = count_int % 10; count_int = (int)(count_int * 0.1f);
            count1 = count_int % 10; 
            count0 = 0;
        }
        else if (count_int > 9) {
            count3 = count_int % 10; count_int = (int)(count_int * 0.1f);
            count2 = count_int % 10;
            count1 = 0;
            count0 = 0;
        }
        else { count3 = count_int;
            count2 = 0;
            count1 = 0;
            count0 = 0;
        }

        numbers[3].sprite = MonoSingleton<ImageResource>.instance.Numbers[count3];
        numbers[2].sprite = MonoSingleton<ImageResource>.instance.Numbers[count2];
        numbers[1].sprite = MonoSingleton<ImageResource>.instance.Numbers[count1];
        numbers[0].sprite = MonoSingleton<ImageResource>.instance.Numbers[count0];
    }

    public void EndAnimShow()
    {
        
    }

    public void Hide()
    {
        SetImage(0);
        thisAnim.Play(AnimHash.Hide, 0, 0f);
    }

    public void EndAnimHide()
    {
        thisGobj.SetActive(false);
    }
}
