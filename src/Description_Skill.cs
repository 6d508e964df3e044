/*
 * Shows a one-time explanation popup for six skill types, using the same PlayerPrefs first-time
 * flag as Description_Item. Init pauses the game, hides all six preview objects, then shows the
 * icon, texts and preview for the given skill. Close only restores timeScale and hides the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class Description_Skill : MonoSingleton<Description_Skill>
{
    [SerializeField]
    private GameObject Canvas;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text Description;
    [SerializeField]
    private Image Icon;

    [SerializeField]
    private Sprite[] Icons;
    [SerializeField]
    private GameObject[] SkillObjs;

    public void Init(ItemType _type)
    {
        // The flag is written before anything shows, so a second call for the same type returns at
        // once and does not pause.
        if (PlayerPrefs.GetInt(_type.ToString(), 0) == 0)
        {
            PlayerPrefs.SetInt(_type.ToString(), 1);
        }
        else
        {
            return;
        }
        Time.timeScale = 0f;
        this.Canvas.SetActive(true);
        // Every preview is reset first because Close leaves the last shown preview active.
        // SkillObjs must hold at least six entries.
        for (int i = 0; i < 6; i++)
        {
            this.SkillObjs[i].SetActive(false);
        }
        switch (_type)
        {
            case ItemType.Skill_Meteor:
                // The name is built by passing the skill's own common text into common text 5
                // through LoadTextData.Get_Common.
                this.Name.text = LoadTextData.Get_Common(5, LoadTextData.Get_Common(6));
                this.Description.text = LoadTextData.Get_Common(20);
                this.Icon.sprite = this.Icons[0];
                this.SkillObjs[0].SetActive(true);
                break;
            case ItemType.Skill_ArrowRain:
                this.Name.text = LoadTextData.Get_Common(5, LoadTextData.Get_Common(7));
                this.Description.text = LoadTextData.Get_Common(21);
                this.Icon.sprite = this.Icons[1];
                this.SkillObjs[1].SetActive(true);
                break;
            case ItemType.Skill_Heal:
                this.Name.text = LoadTextData.Get_Common(5, LoadTextData.Get_Common(8));
                this.Description.text = LoadTextData.Get_Common(22);
                this.Icon.sprite = this.Icons[2];
                this.SkillObjs[2].SetActive(true);
                break;
            case ItemType.Skill_Summon:
                this.Name.text = LoadTextData.Get_Common(5, LoadTextData.Get_Common(9));
                this.Description.text = LoadTextData.Get_Common(23);
                this.Icon.sprite = this.Icons[3];
                this.SkillObjs[3].SetActive(true);
                break;
            case ItemType.Skill_Teleporting:
                this.Name.text = LoadTextData.Get_Common(5, LoadTextData.Get_Common(10));
                this.Description.text = LoadTextData.Get_Common(24);
                this.Icon.sprite = this.Icons[4];
                this.SkillObjs[4].SetActive(true);
                break;
            case ItemType.Skill_Ice:
                this.Name.text = LoadTextData.Get_Common(5, LoadTextData.Get_Common(11));
                this.Description.text = LoadTextData.Get_Common(25);
                this.Icon.sprite = this.Icons[5];
                this.SkillObjs[5].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Must follow every Init that displayed the popup; otherwise the game stays paused.
    /// </summary>
    public void Close()
    {
        Time.timeScale = 1f;
        this.Canvas.SetActive(false);
    }
}
