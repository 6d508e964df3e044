/*
 * Answers the panel button with one alert popup of fixed UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvivalModeUI : MonoBehaviour {
    


    public void PanelOn()
    {
        LB_AlertPopups.instance.GetItem().Show(LoadTextData.Get_UI(132), 42);

	}
}
