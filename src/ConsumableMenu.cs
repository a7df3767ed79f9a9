using UnityEngine;

/// <summary>
/// Lists the consumables (category 11) the user holds, one row per stack. A row's Consume asks
/// before the item is used up on the server.
/// </summary>
public class ConsumableMenu : GameMenu
{
	public UIScrollList itemList;
	public SpriteText txtEmpty;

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
		RefreshMenu();
	}

	public override void RefreshMenu()
	{
		itemList.ClearList(true);
		int count = 0;
		foreach (InvItemStruct iis in statHold.userInventory)
		{
			if (iis.item.category != 11 || iis.quantity <= 0)
			{
				continue;
			}
			GameObject go = (GameObject)Instantiate(itemPrefab);
			go.name = iis.item.name;
			consumableItemListItem cli = go.GetComponentInChildren<consumableItemListItem>();
			cli.Setup(iis);
			UIListItem li = go.GetComponentInChildren<UIListItem>();
			if (li != null)
			{
				li.scriptWithMethodToInvoke = cli;
				li.methodToInvoke = "Consume";
			}
			itemList.AddItem(go);
			count++;
		}
		if (txtEmpty != null)
		{
			txtEmpty.Text = count > 0 ? string.Empty : "You have no items to use.";
		}
	}

	public void CancelPressed()
	{
		CloseMenu();
	}
}
