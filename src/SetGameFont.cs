/*
 * In Awake, sets the font of the Text on the same GameObject to FontManager's GameFont.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGameFont : MonoBehaviour
{
	void Awake()
	{
		GetComponent<Text>().font = FontManager.instance.GameFont;
	}
}
