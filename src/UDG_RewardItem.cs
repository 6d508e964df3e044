/*
 * Shows one row of the per-floor reward list: the floor, a gem or gold icon with the amount, and a
 * claim button whose look follows the saved endless-dungeon progress. Pressing the button rechecks
 * the claim and hands the row index to Unlimited_Reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class UDG_RewardItem : MonoBehaviour
{
    [SerializeField] private RectTransform Rect_This;
    [SerializeField] private Text Text_Left;

    [SerializeField] private GameObject Gobj_Btn;
    [SerializeField] private GameObject Gobj_Right;

    [SerializeField] private RectTransform Rect_reward;
    [SerializeField] private Text Text_Reward;
    [SerializeField] private Image Image_Gem;
    [SerializeField] private Image Image_Btn;

    [SerializeField] private Sprite[] Sprite_icons;

    [SerializeField] private Material grayscale;

    private int nowIdx;
    private UDG_RewardType nowType;

    /// <summary>
    /// SetParent keeps the world transform by default, so scale and z are reset afterwards to stop
    /// the row inheriting a changed size or depth from the new parent.
    /// </summary>
    public void Init(Transform _parent) {
        this.transform.SetParent(_parent);
        this.transform.localScale = Vector3.one;
        Rect_This.anchoredPosition3D = new Vector3(Rect_This.anchoredPosition3D.x, Rect_This.anchoredPosition3D.y, 0);
    }

    public void SetItem(UDG_RewardType _rewardType, int _idx) {
        nowIdx = _idx;
        nowType = _rewardType;

        Text_Left.text = LoadTextData.Get_UI((int)TextData_UI.UDG_Floor, _rewardType.Floor.ToString());
        switch (_rewardType.type) {
            case RewardType.Gem:
                Image_Gem.sprite = Sprite_icons[0];
                break;
            case RewardType.Gold:
            default:
                Image_Gem.sprite = Sprite_icons[1];
                break;

        }

        Text_Reward.text = _rewardType.Value.ToString();

        // Counts the digits of the value, at least one, since the loop runs once even for 0. The
        // amount then shifts left 3.8 units per digit, so 250 has three digits and moves to x =
        // -11.4.
        int w = 0;
        int val = _rewardType.Value;
        do {
            val /= 10;
            w++;
        } while (val > 0);
        Rect_reward.anchoredPosition = new Vector2(-3.8f * w, 0);

        // A reached floor whose reward can be claimed gets a coloured button. If the saved
        // RewardIdx is past this index, the button is hidden and Gobj_Right is shown instead.
        // Anything else, including floors not yet reached, gets a grey button.
        if (MonoSave<UData_Stage>.main.UnDG.BestFloor >= _rewardType.Floor) {
            if (MonoSave<UData_Stage>.main.UnDG.CheckingReward(_rewardType, _idx)) {
                SetGrayScaleBtn(false);
            }
            else if (MonoSave<UData_Stage>.main.UnDG.RewardIdx > _idx) {
                Gobj_Btn.SetActive(false);
                Gobj_Right.SetActive(true);
            }
            else {
                SetGrayScaleBtn(true);
            }
        }
        else {
            SetGrayScaleBtn(true);
        }
    }

    public void SetGrayScaleBtn(bool _grayscale) {
        Gobj_Btn.SetActive(true);
        Gobj_Right.SetActive(false);

        if (_grayscale) {
            Text_Reward.material = grayscale;
            Image_Gem.material = grayscale;
            Image_Btn.material = grayscale;
        }
        else {
            Text_Reward.material = null;
            Image_Gem.material = null;
            Image_Btn.material = null;
        }
    }

    public void GetReward() {
        // The claim is checked again on press, so a grey button never triggers a claim.
        if (!MonoSave<UData_Stage>.main.UnDG.CheckingReward(nowType, nowIdx))
            return;

        MonoSingleton<Unlimited_Reward>.instance.GetReward(nowIdx);
    }
}
