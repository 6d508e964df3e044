/*
 * Holds the text label of a divider between stages; Init sets its text.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------
// Title  : 스테이지 간 구분선 처리
//---------------------------
public class DivisionLine : MonoBehaviour {

    [SerializeField] Text DivisionText ;

    public void Init( string _text )
    {
        DivisionText.text = _text;
    }
}
