/*
 * Drives one consumable inventory row, showing the item's icon, name and quantity. Consume asks
 * the player to confirm through a choice popup, and the popup calls Yes or No on this script by
 * name. For the item ID checked in Consume, the popup only opens if at least one living unit is
 * hurt.
 */
using UnityEngine;
using Database;

public class consumableItemListItem : MonoBehaviour
{
	public InvItemStruct itemInfo;
	public SpriteText txtName;
	public SpriteText txtQuantity;
	public PackedSpriteSelector avatar;

	public void Setup(InvItemStruct anItem)
	{
		
		itemInfo = anItem;
		string spriteName = itemDB.GetItemAvatar( anItem.item.id );
		if ( string.IsNullOrEmpty( spriteName ) == false )
		{
			// This icon name is changed to another sprite name before use.
			if(spriteName == "shop-healall")
				spriteName = "healall";
			
			if( avatar != null)
				avatar.SetSprite( spriteName );
		}
		
		if( txtName != null)
			txtName.Text = anItem.item.name;
		
		if( txtQuantity != null)
			txtQuantity.Text = "x" + anItem.quantity;
	}
	
	public void Consume()
	{
		
		//heal all units
		if(	itemInfo.item.id == 2944)
		{
			bool hurtUnits = false;
			// Stops at the first living unit below its max HP. With no units, or none of them
			// hurt, an error is shown and no popup opens.
			for(int i = 0; i < statHold.userUnits.Count; i++)
			{
				if(statHold.userUnits[i].isAlive == 1)
				{
					if(statHold.userUnits[i].GetCurrHP() < statHold.userUnits[i].GetStatsWithItems().maxHP)
					{
						hurtUnits = true;
						break;
					}
				}
			}
			
			if(!hurtUnits)
			{
				HexworldMenuManager.Instance.OpenErrorPopup("Cannot Heal", "No surviving heroes are in need of healing.");
				return;
			}
		}
		
		HexworldMenuManager.Instance.OpenChoicePopup("Use Item","Would you like to apply "+itemInfo.item.name+"? \n"+Color.green+" (heals all living units who are hurt)",50f,50f,"Yes","No",this,"Yes",this,"No",1,string.Empty);
	}
	
	/// <summary>
	/// Only sends the request. Inventory and unit HP are not changed here.
	/// </summary>
	public void Yes()
	{
		ServerManager.Instance.ConsumeItem(itemInfo.item.id);
	}
	
	public void No()
	{
		//just close the dialog
	}
}
