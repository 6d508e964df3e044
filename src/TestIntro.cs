/*
 * Developer helpers: one logs hope CP values from 50 to 2040 against the CP they turn back into,
 * and the other wipes saved preferences.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestIntro : MonoBehaviour {
	void Awake() {
	
	}

    void Test()
    {
        HInfo _hero = HeroBaseInfo.instance.GetInfo(0);

        for (int i = 0; i < 200; i++  )
        {
            int cpp = 50 + (i * 10);

            float f = _hero.State.GetHopeCpToRatio(cpp, _hero.correctionCP);

            UData_Hero_Item item = new UData_Hero_Item(0, (int)(f * 10000f), NewHeroGrade.Normal);


            Debug.Log("HopeCP : " + cpp + " // F : " + f + " // ReCP : " + item.GetCp());
        }
          
    }

    public void ResetCache()
    {
        // This also clears the First key, so the intro's first-stage path runs again.
        PlayerPrefs.DeleteAll();
    }

}
