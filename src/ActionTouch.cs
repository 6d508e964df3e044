/*
 * Reuses a fixed set of tap markers in rotation, so a new tap doesn't cut off the previous
 * marker's animation.
 */
using UnityEngine;

public class ActionTouch : MonoSingleton<ActionTouch> {
	[SerializeField]
	private ActionTouchItem[] atItems;
	private int atCount;

	private int _nowItem;
	/// <summary>
	/// Each read advances the index and then wraps it, so the first marker used is index 1.
	/// </summary>
	private int nowItem{
		get{
			_nowItem++;
			if (_nowItem >= atCount) {
				_nowItem = 0;
			}
			return _nowItem;
		}
	}
	//************************************
	//Unity Awake
	//************************************
	private void Awake(){
		atCount = atItems.Length;
	}

	public void Show(Vector2 _pos, TouchType _type){
		atItems [nowItem].Show (_pos, _type);
	}
	public void Hide(){
		for (int i = 0; i < atCount; i++) {
			atItems [i].Hide ();
		}
	}
}
