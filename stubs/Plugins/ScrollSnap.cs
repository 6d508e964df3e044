/*
 * Plain stand-in for the ScrollSnap UI paging helper: nothing scrolls; SnapToIndex keeps the page
 * it was sent to.
 */
using UnityEngine;

public class ScrollSnap : MonoBehaviour
{
    public int currentIndex { get; private set; }

    public void SnapToIndex(int index) { currentIndex = index; }
}
