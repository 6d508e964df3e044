/*
 * Plain stand-in for the ScrollSnap UI paging helper: nothing scrolls, so SnapToIndex does
 * nothing.
 */
using UnityEngine;

public class ScrollSnap : MonoBehaviour
{
    public void SnapToIndex(int index) { }
}
