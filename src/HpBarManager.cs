/*
 * Keeps a registry of health bars and gives each one an id. Every 2 seconds it hides visible bars
 * whose lastTime has passed, so a bar may stay up to 2 seconds past it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HpBarManager : MonoSingleton<HpBarManager> {
    public Sprite		hpbarSprite;
    public Sprite		hpbarSpriteInner;
    public GameObject	UI_HpBar;

    private int			UniqIndex = 0;
    private List<GO_HpBar> HpBars = new List<GO_HpBar>();

    private void Awake() 
    {
	StartCoroutine(HpBarChecking());
    }

    public int Add(GO_HpBar _hb)
    {
	HpBars.Add(_hb);

	// Ids start at 1 and are never reused, even after Remove.
	UniqIndex++;
	return UniqIndex;
    }


    public void Remove(int _UniqIndex)
    {
	int count = HpBars.Count;
	for ( int i = 0 ; i < count ; ++i )
	{
	    if(HpBars[i].UniqIndex == _UniqIndex)
	    {
		// Only the first bar with a matching id is removed.
		HpBars.RemoveAt(i);
		break;
	    }
	}
    }


    private IEnumerator HpBarChecking()
    {
	int count;

	while(true)
	{
	    yield return new WaitForSeconds(2);

	    count = HpBars.Count;
	    for(int i=0;i < count;i++)
	    {
		if(HpBars[i].isShow)
		{
		    if(Time.time >= HpBars[i].lastTime)
			HpBars[i].Hide();
		}
	    }
	}
    }
}
