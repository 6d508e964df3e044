/*
 * Stretches this rect vertically by 1.361 while dividing its height by the same factor, so it
 * fills its parent's size.
 */
using UnityEngine;

public class BackgroundScaleMod : MonoBehaviour
{
    [SerializeField]
    private RectTransform ParentRect;

    private void Start()
    {
        base.GetComponent<RectTransform>().localScale = new Vector2(1f, 1.361f);
        base.GetComponent<RectTransform>().sizeDelta = new Vector2(ParentRect.sizeDelta.x, ParentRect.sizeDelta.y / 1.361f);
    }
}
