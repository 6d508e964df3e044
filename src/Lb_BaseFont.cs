/*
 * On start, sets the attached Text's font size to Size.FontSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lb_BaseFont : MonoBehaviour
{
    void Start()
    {
        GetComponent<Text>().fontSize = Size.FontSize;
    }
}
