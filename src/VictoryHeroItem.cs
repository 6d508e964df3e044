/*
 * One battle-deck hero on a result screen. Show gives the hero the experience earned, which may
 * raise its level, and fills the row: portrait, level, the experience gained, the bar of
 * experience toward the next level, and a level-up mark when the level rose. Play starts the
 * row's show animation. The caller saves the hero data afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryHeroItem : MonoBehaviour
{
    [SerializeField] private GameObject thisGobj;
    [SerializeField] private Animator thisAnim;
    [SerializeField] private Image Image_Hero;
    [SerializeField] private Text Text_Level;
    [SerializeField] private Text Text_Exp;
    [SerializeField] private Transform Image_Exp;
    [SerializeField] private GameObject Gobj_LevelUp;

    public void Show(UData_Hero_Item _hero, int _exp)
    {
        int prevLevel = _hero.GetLevel();
        _hero.SetExp(_exp);

        Image_Hero.sprite = _hero.GetUIImage();
        Text_Level.text = StringMaker.Append("Lv.", _hero.GetLevel().ToString());
        Text_Exp.text = StringMaker.Append("EXP +", _exp.ToString());
        Image_Exp.localScale = new Vector3(_hero.GetFloatToExpPercent(), 1f, 1f);
        Gobj_LevelUp.SetActive(_hero.GetLevel() > prevLevel);
        thisGobj.SetActive(true);
    }

    public void Play()
    {
        thisAnim.Play(AnimHash.Show, 0, 0f);
    }
}
