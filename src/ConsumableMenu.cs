using UnityEngine;

/// <summary>
/// Lists the consumables (category 11) the user holds, one row per stack. Use applies the chosen
/// row's item: its row asks first, then the server uses it up.
/// </summary>
public class ConsumableMenu : GameMenu
{
	public UIScrollList itemList;
	public SpriteText txtEmpty;
	public UIButton buttUse;
	public UIButton closeButt;

	private Object itemPrefab;

	public void Setup()
	{
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			itemPrefab = Resources.Load("IPhone/consumableItemListItem_IPhone");
		}
		else
		{
			itemPrefab = Resources.Load("prefabs/ListItems/consumableItemListItem");
		}
		buttUse.scriptWithMethodToInvoke = this;
		buttUse.methodToInvoke = "UsePressed";
		closeButt.scriptWithMethodToInvoke = this;
		closeButt.methodToInvoke = "CancelPressed";
		RefreshMenu();
	}

	public override void RefreshMenu()
	{
		itemList.ClearList(true);
		int count = 0;
		foreach (InvItemStruct iis in statHold.userInventory)
		{
			if (iis.item.category != (int)shopCategories.healing || iis.quantity <= 0)
			{
				continue;
			}
			GameObject go = (GameObject)Instantiate(itemPrefab);
			go.name = iis.item.name;
			go.GetComponentInChildren<consumableItemListItem>().Setup(iis);
			itemList.AddItem(go);
			count++;
		}
		// With a single stack there is nothing to choose between.
		if (count == 1)
		{
			itemList.SetSelectedItem(0);
		}
		txtEmpty.Text = count > 0 ? string.Empty : "You have no items to use.";
		buttUse.gameObject.SetActive(count > 0);
	}

	public void UsePressed()
	{
		if (itemList.SelectedItem == null)
		{
			txtEmpty.Text = "Choose an item first.";
			return;
		}
		itemList.SelectedItem.gameObject.GetComponentInChildren<consumableItemListItem>().Consume();
	}

	public void CancelPressed()
	{
		CloseMenu();
	}
}
