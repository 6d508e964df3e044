/*
 * Unlocks shop sub-menu entries by stage progress, once in Start and again whenever Checking is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSubBtn : MonoSingleton<SetSubBtn>
{
	[SerializeField]
	GridLayoutGroup gridGroup;

	[SerializeField]
	GameObject UDG_Item;
	[SerializeField]
	GameObject Item_Hero;
	[SerializeField]
	GameObject Item_Prison;
	[SerializeField]
	GameObject Item_Shop;

	void Start()
	{
		Checking();
	}

	public void Checking()
    {
		// The gates build on each other. Before stage (0, 3) is cleared, the whole menu is hidden;
		// before (0, 4), the prison and shop entries are hidden; before (0, 6), only the shop
		// entry is hidden.
		if (!MonoSave<UData_Stage>.main.IsClearStage(0, 3))
		{
			gameObject.SetActive(false);
		}
		else if (!MonoSave<UData_Stage>.main.IsClearStage(0, 4))
		{
			Item_Prison.SetActive(false);
			Item_Shop.SetActive(false);
		}
		else if (!MonoSave<UData_Stage>.main.IsClearStage(0, 6))
		{
			Item_Prison.SetActive(true);
			Item_Shop.SetActive(false);
		}
		else
		{
			Item_Prison.SetActive(true);
			Item_Shop.SetActive(true);
		}

		// Runs whichever branch above applied; team level 3 or higher shows the extra entry and
		// sets the grid spacing to 12.
		if(MonoSave<UData_Info>.main.GetTeamLevel(-1) >= 3)
        {
			gridGroup.spacing = new Vector2(12, 0);
			UDG_Item.SetActive(true);
        }
	}
}
