/*
 * Scales a RectTransform once in Awake by one screen ratio from Size, using the width or height
 * factor as Standard selects. The same factor is applied to both axes, so the aspect ratio is
 * kept.
 */
using UnityEngine;
// 강제 스케일 배율 조정( 비율을 지키지 않을 시 사이즈 오류 가능성이 높음 )
public class LB_UITuningSize : MonoBehaviour {

    public enum standardArrow{
        width = 0,
        height = 1
    }
    public standardArrow Standard;

	void Awake () {
        RectTransform thisRect = GetComponent<RectTransform>();
        Vector2 originValue = thisRect.sizeDelta;

        switch(Standard)
        {
            case standardArrow.height:
                thisRect.sizeDelta = new Vector2(originValue.x * Size.baseRotio_Height, originValue.y * Size.baseRotio_Height); 
                break;
            case standardArrow.width:
                thisRect.sizeDelta = new Vector2(originValue.x * Size.baseRotio_Width, originValue.y * Size.baseRotio_Width); 
                break;
        }
	}
}
