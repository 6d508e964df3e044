/*
 * Draws a damage or heal number of up to three digits from sprites and floats it upward. Show
 * tints it by GO_NumColor, splits the value into digits on the child renderers, and sets the start
 * and end positions and the scale. It then restarts the Anim coroutine, which lerps the object up
 * and deactivates it when done. Init must run first so the object is parented and hidden. An
 * instance reused while still rising has its old animation stopped before the new one begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GO_Number : MonoBehaviour {

    [SerializeField]
    private GameObject		thisGobj;
    [SerializeField]
    private Transform		thisTrans;
    [SerializeField]
    private SpriteRenderer[]	childSpriteR = new SpriteRenderer[3];
    /// <summary>
    /// World units the number rises over the whole animation.
    /// </summary>
    const float			_howlongUp = 0.5f;
    const float			_moveTime = 0.4f;

    private Vector2			startPosition;
    private Vector2			endPosition;
    /// <summary>
    /// Kept so a new Show can stop the animation still running from the previous one.
    /// </summary>
    private Coroutine		currentRoutine;


    public void Init( Transform parent )
    {
	thisTrans.parent = parent;
	Hide();
    }

    public void Show(int _Num, Vector2 _pos, GO_NumColor _color)
    {
	int nums = -1;
	int numt = -1;
	int numf = -1;
	float tempo = 0;
	float tempscale = 1;
	Color tempColor;
	switch(_color)
	{
	    case GO_NumColor.Heal:
		tempColor = Color.green;
		break;
	    case GO_NumColor.Critical:
		tempColor = Color.yellow;
		break;
	    case GO_NumColor.Poison:
		tempColor = new Color(0.8f,0.1f,0.9f);
		break;
	    default:
		tempColor = Color.white;
		break;
	}
	// Values above 999 are capped and shown as 999, and values of 0 or below return early without
	// showing anything.
	if ( _Num > 999 )
	{
	    childSpriteR[0].enabled = true;
	    childSpriteR[1].enabled = true;
	    childSpriteR[2].enabled = true;
	    childSpriteR[0].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[9];
	    childSpriteR[1].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[9];
	    childSpriteR[2].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[9];
	    childSpriteR[0].color = tempColor;
	    childSpriteR[1].color = tempColor;
	    childSpriteR[2].color = tempColor;
	    tempscale = 1.2f;

	} else if ( _Num > 99 )
	{
	    // Renderer 0 takes the ones digit, 1 the tens and 2 the hundreds; for 345, numf is 5, _Num
	    // becomes 34, numt is 4, _Num becomes 3 and nums is 3.
	    numf = _Num%10;
	    _Num = (int)(_Num*0.1f);
	    numt = _Num%10;
	    _Num = (int)(_Num*0.1f);
	    nums = _Num%10;
	    childSpriteR[0].enabled = true;
	    childSpriteR[1].enabled = true;
	    childSpriteR[2].enabled = true;
	    childSpriteR[0].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[numf];
	    childSpriteR[1].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[numt];
	    childSpriteR[2].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[nums];
	    childSpriteR[0].color = tempColor;
	    childSpriteR[1].color = tempColor;
	    childSpriteR[2].color = tempColor;
	    tempscale = 1.2f;
	}else if (_Num > 9 ){
	    numf = _Num%10;
	    _Num = (int)(_Num*0.1f);
	    numt = _Num%10;
	    childSpriteR[0].enabled = true;
	    childSpriteR[1].enabled = true;
	    childSpriteR[2].enabled = false;
	    childSpriteR[0].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[numf];
	    childSpriteR[1].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[numt];
	    childSpriteR[0].color = tempColor;
	    childSpriteR[1].color = tempColor;
	    // Two digits shift left by 0.11 and one digit by 0.22, and neither is enlarged, while
	    // three-digit values get a 1.2 scale.
	    tempo = -0.11f;
	} else if (_Num > 0 )
	{
	    childSpriteR[0].enabled = true;
	    childSpriteR[1].enabled = false;
	    childSpriteR[2].enabled = false;
	    childSpriteR[0].sprite
		= MonoSingleton<ImageResource>.instance.Numbers[_Num];
	    childSpriteR[0].color = tempColor;
	    tempo = -0.22f;
	} else
	    return;
	startPosition
	    = new Vector2(_pos.x+tempo,_pos.y);
	endPosition
	    = new Vector2(_pos.x+tempo,_pos.y+_howlongUp);
	thisTrans.position = startPosition;
	thisTrans.localScale = new Vector3(tempscale,tempscale,1);

	if ( currentRoutine != null )
	{
	    StopCoroutine(currentRoutine);
	    currentRoutine = null;
	}
	thisGobj.SetActive(true);
	currentRoutine = StartCoroutine(Anim());
    }


    public void Hide()
    {
	thisGobj.SetActive(false);
    }


    private IEnumerator Anim()
    {
	float tempT = 0;
	while ( tempT < _moveTime )
	{
	    // Yielding first keeps the first frame at startPosition; the loop ends once elapsed time
	    // reaches _moveTime, so the last lerp uses a fraction just under 1.
	    yield return null;
	    thisTrans.position 
		= Vector2.Lerp(startPosition,endPosition,tempT/_moveTime);
	    tempT += Time.deltaTime;
	}
	thisGobj.SetActive(false);
    }
}
