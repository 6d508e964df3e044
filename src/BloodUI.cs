/*
 * Flashes a full-screen blood image when the player is hit, at most once per second. Each flash
 * fades in to a random opacity over 0.15 s and back out over 0.4 s.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class BloodUI : MonoSingleton<BloodUI>
{
    [SerializeField] private Image bloodImage;
    private const float delay = 1f;
    private const float speedShow = 0.15f;
    private const float speedHide = 0.4f;
    private float lastShow = 0f;

    /// <summary>
    /// Calls within 1 s of the last accepted one are ignored, so rapid hits do not stack flashes.
    /// </summary>
    public void Show()
    {
        if (lastShow + delay > Time.time)
            return;

        lastShow = Time.time;

        StartCoroutine(IEShow(Random.Range(0.7f, 1f)));
    }

    /// <summary>
    /// Mathf.Lerp clamps its t, so the last frame of each phase lands exactly on its target. With a
    /// peak of 0.8, alpha is about 0.4 after 0.075 s and returns to 0 after 0.4 s of fading.
    /// </summary>
    System.Collections.IEnumerator IEShow(float _size)
    {
        float _time = 0f;

        while (true)
        {
            yield return null;
            _time += Time.deltaTime;

            bloodImage.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, _size, _time / speedShow));

            if (_time > speedShow)
                break;
        }

        _time = 0f;

        while (true)
        {
            yield return null;
            _time += Time.deltaTime;

            bloodImage.color = new Color(1f, 1f, 1f, Mathf.Lerp(_size, 0f, _time / speedHide));

            if (_time > speedHide)
                break;
        }
    }
}
