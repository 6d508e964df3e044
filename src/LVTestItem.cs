/*
 * Shows one hero entry from Pull_Data with a computed combat power, a hero sprite and a star
 * marker for special heroes. Reset hides the entry and frees it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class LVTestItem : MonoBehaviour {

	[SerializeField]
	GameObject thisGboj;

	[SerializeField]
	Text Text_Cp;

	[SerializeField]
	Image Image_Hero;

	[SerializeField]
	GameObject starGobj;

	public Pull_Data data;

	public UData_Hero_Item Hero;

	public bool isUse;

	public void Reset()
	{
		Hero = null;
		isUse = false;
		thisGboj.SetActive (false);
	}

	public void SetItem(Pull_Data _data, int _lv = 1)
	{
		data = _data;
		isUse = true;

		HeroState state = data.GetThisHeroState ();
		float ratio = state.GetHopeCpToRatio(data.Cp, data.GetThisHeroCorrenctionCP(), data.SpecialOption);
		// Stored as a prison recruit is, with its grade: a ratio of 1.2345 gives 12345. The hero's
		// level follows from that power, so _lv is not used.
		Hero = new UData_Hero_Item (data.HeroIdx, (int)(ratio * UData_Hero.vUnit), data.Grade, data.SpecialOption);

		Text_Cp.text = Hero.GetCp ().ToString();

		if (Hero.GetSpecialState () != SpecialOption.Normal) {
			starGobj.SetActive (true);
		} else {
			starGobj.SetActive (false);
		}

		Image_Hero.sprite =  Hero.GetUIImage ();

		thisGboj.SetActive (true);
	}
}
