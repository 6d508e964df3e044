/*
 * Fades a full-screen image from opaque black to transparent over a given time, 0.5 seconds by
 * default. Calling Show again stops the running fade and starts over from black.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlackBG : MonoSingleton<BlackBG>
{
    const float cTime = 0.5f;
    Coroutine coroutine;

    [SerializeField] Image image;
    /// <summary>
    /// Transparent black, the colour the fade ends on.
    /// </summary>
    Color _showColor = new Color(0, 0, 0, 0f);

    public void Show(float _ctime = cTime)
    {
        if (coroutine != null) { StopCoroutine(coroutine); coroutine = null; }
        coroutine = StartCoroutine(IEShow(_ctime));
    }

    /// <summary>
    /// The last assignment lands exactly on the end colour when the final frame overshoots. A time
    /// of 0 skips the loop and clears the image at once.
    /// </summary>
    IEnumerator IEShow(float _ctime)
    {
        float _time = 0;
        image.color = Color.black;
        while (_time < _ctime)
        {
            yield return null;
            _time += Time.deltaTime;
            image.color = Color.Lerp(Color.black, _showColor, _time / _ctime);
        }

        image.color = _showColor;
    }
}
