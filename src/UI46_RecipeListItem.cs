using UnityEngine;
using UnityEngine.UI;
using Database;

/// <summary>
/// One recipe in the crafting menu's list, named after the item it makes. Pressing it shows the
/// recipe's needs and cost in the crafting menu.
/// </summary>
public class UI46_RecipeListItem : MonoBehaviour
{
	public Text txtName;
	public PackedSpriteSelector avatar;

	public gemrecipeDB.gemRecipeObject recipe;

	public void Setup(gemrecipeDB.gemRecipeObject rec)
	{
		recipe = rec;
		ItemStruct item = itemDB.GetItemInfoByID(rec.giveID);
		name = item.name;
		UIListItem li = GetComponent<UIListItem>();
		if (li != null)
		{
			li.scriptWithMethodToInvoke = this;
			li.methodToInvoke = "Pressed";
		}
		if (txtName != null)
		{
			txtName.text = item.name;
		}
		if (avatar != null)
		{
			avatar.SetSprite(itemDB.GetItemAvatar(rec.giveID));
		}
	}

	public void Pressed()
	{
		GameObject menu = GameObject.Find("UI46_CraftingMenu");
		if (menu != null && menu.GetComponent<UI46_CraftingMenu>() != null)
		{
			menu.GetComponent<UI46_CraftingMenu>().ShowRecipeInfo(recipe);
		}
	}
}
