/*
 * Scales a Text component's font size once in Awake by the width ratio from Size, using the Text
 * on the same object when none is assigned. The cast truncates, so size 25 with a ratio of 1.5
 * gives 37.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TextSize : MonoBehaviour {
    [SerializeField] Text targetText;

    void Awake()
    {
        if (targetText == null)
        {
            targetText = GetComponent<Text>();
        }
        if (targetText != null)
        {
            targetText.fontSize = (int)(targetText.fontSize * Size.baseRotio_Width);
        }
    }

}
