/*
 * Builds a ring pool of 100 GO_Number instances in Awake. Each Show uses the next slot, and the
 * count setter wraps 100 back to 0, so the 101st number reuses and restarts the first.
 */
using UnityEngine;

public class NumberManager : MonoSingleton<NumberManager> {

    private int		_count = 0;
    public int		count
    {
	get { return _count; }
	set 
	{ 
	    _count = value;
	    if ( _count >= PoolAmount )
	    {
		_count = 0;
	    }
	}
    }
    private const int	PoolAmount = 100;
    public GameObject	prefabDot;
    private GO_Number[]	items = new GO_Number[PoolAmount];


    private void Awake() 
    {
	for ( int i = 0 ; i < PoolAmount ; ++i )
	{
	    items[i] = Instantiate(prefabDot).GetComponent<GO_Number>();
	    items[i].Init(transform);
	}
    }

    public void Show(int _Num, Vector2 _pos, GO_NumColor _color)
    {
	items[count].Show(_Num,_pos,_color);
	count++;
    }
}
