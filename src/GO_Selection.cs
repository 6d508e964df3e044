/*
 * Shows a selection ring under a character. Init caches the components, puts the ring on the
 * character sorting layer behind the sprite and hides it. ChangeColor tints it by side and troop,
 * and Show activates it and plays either the select-and-hide animation or the lasting select
 * animation.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Animator))]
public class GO_Selection : MonoBehaviour {

    private GameObject		thisGobj;
    private SpriteRenderer	thisSpriteR;
    private Animator		thisAnim;

    private bool			isShow		= false;


    public void Init()
    {
	thisGobj	= gameObject;
	thisSpriteR = GetComponent<SpriteRenderer>();
	thisAnim	= GetComponent<Animator>();

	thisSpriteR.sortingLayerID = SortLayers.Character;
	thisSpriteR.sortingOrder = -10;

	Hide();
    }


    public void ChangeColor(GO_Discern _Discern,int _troop = 0)
    {
	// 색상 변경
	switch (_Discern)
	{
	    case GO_Discern.Me:
		// Only troops 0 to 3 have a color; any other value keeps the previous color.
		switch(_troop)
		{
		    case 0:
			this.thisSpriteR.color = new Color(0,1,0,0.6274f);
			break;
		    case 1:
			this.thisSpriteR.color = new Color(1,1,0,0.6274f);
			break;
		    case 2:
			this.thisSpriteR.color = new Color(0,1,1,0.6274f);
			break;
		    case 3:
			this.thisSpriteR.color = new Color(1,0,1,0.6274f);
			break;
		}
		break;

	    case GO_Discern.Ally:
		this.thisSpriteR.color = new Color(1,1,1,0.6274f);
		break;

	    default:
		this.thisSpriteR.color = new Color(1,0,0,0.6274f);
		break;
	}
    }


    public void Show(bool _awhile = true)
    {

	// isShow avoids reactivating a ring that is already visible, so Show can be called again just
	// to restart the animation.
	if(!isShow)
	{
	    isShow = true;
	    thisGobj.SetActive(true);
	}

	if(_awhile)
	{
	    thisAnim.Play(AnimHash.SelectAndHide);
	}else
	{
	    thisAnim.Play(AnimHash.Select);
	}
    }


    /// <summary>
    /// 애니메이션 이벤트용
    /// </summary>
    public void Select()
    {
	this.thisSpriteR.enabled	= true;
	// Adds 1 to alpha so the ring turns opaque; the next ChangeColor brings back the translucent
	// alpha.
	this.thisSpriteR.color		+= new Color(0,0,0,1);
    }


    /// <summary>
    /// 애니메이션 이벤트용
    /// </summary>
    public void SelectionEnd()
    {
    }


    public void Hide()
    {
	isShow = false;
	thisGobj.SetActive(false);
    }
}
