/*
 * Keeps a ring of 30 Word bubbles made in Awake and hands them out in turn.
 */
using UnityEngine;

public class WordManager : MonoSingleton<WordManager>
{
	const int PoolAmount = 30;

	[SerializeField] public Sprite[] Sprites;
	public GameObject prefab;

	private Word[] items = new Word[PoolAmount];

	private int _count;
	public int count
	{
		get{ return _count; }
		// Wraps at 30, so the 31st Show reuses the first bubble even if it is still on screen.
		set{ _count = value; if(_count >= PoolAmount) { _count = 0; } }
	}

	void Awake() {
		for( int i=0; i<PoolAmount; i++ ) {
			items[i] = Instantiate( prefab ).GetComponent<Word>();
			items[i].Init( transform );
		}
	}

	public void Show( Vector2 _pos, Sprite _sprite, string _anyType, bool _hasBalloon = true ) {
		items[count].Show( _pos, _sprite, _anyType, _hasBalloon );

		count++;
	}

}
