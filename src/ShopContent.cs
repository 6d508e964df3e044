/*
 * Sizes the shop's scroll content to its grid's height and moves it back to the start each time it
 * is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShopContent : MonoBehaviour {
	[SerializeField]
	RectTransform thisRect;

	[SerializeField]
	GridLayoutGroup gridLayoutGroup;


	void Awake()
	{
		StartCoroutine(CheckingLayoutGrid());
	}

	void OnEnable()
    {
		// Every time the panel is enabled, the content returns to the origin, so the list reopens
		// at its start.
		thisRect.anchoredPosition = Vector2.zero;
    }

	/// <summary>
	/// Checks once per frame until the grid reports a positive minimum height, then sets the rect's
	/// height to it and ends; the width delta stays 0.
	/// </summary>
	IEnumerator CheckingLayoutGrid()
	{
		while (true)
		{
			yield return null;
			if (gridLayoutGroup.minHeight > 0)
			{
				thisRect.sizeDelta = new Vector2(0, gridLayoutGroup.minHeight);
				yield break; // break out of the loop and end Coroutine
			}
		}
	}

}
