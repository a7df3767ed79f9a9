using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List row for one inventory item with its rank letter, avatar, sell price and an equipped marker;
/// sells are passed to the owning AllItem.
/// </summary>
public class AllItemListItem : MonoBehaviour 
{
	public int needItem1 = -10; 
	public int needItem2 = -10;
	public ItemStruct itemInfo;

	public UIButton  sellbutt;
	public UIButton	 equippedbutt;

	public PackedSprite rank;
	public SpriteText txtName;
	public SpriteText txtSellPrice;

	public bool isEquipped;
	public bool isUsable;

	private Vector3 equipIconPos; // equipped icon pos

	public PackedSpriteSelector avatar;

	public bool isSellable;
	private Vector3 sellPos; // sell butt pos
	private AllItem parent;

	private bool sellButtOn;

	/// <summary>
	/// Shows the sell button only when asked, the item can be sold, it is not equipped and the
	/// button is not already at its stored spot; otherwise it is pushed 9000 units back along z.
	/// The push only happens when a sell button is assigned, and it stacks on every call.
	/// </summary>
	public bool TryToEnableSellButt(bool b)
	{
		if (b && isSellable && sellbutt != null && sellbutt.transform.localPosition != sellPos && !isEquipped)
		{
			sellbutt.transform.localPosition = sellPos;
			sellButtOn = true;
			return true;
		}
		else
		{
			if (sellbutt != null)
			{
				sellbutt.transform.Translate(new Vector3(0, 0,-9000));
				sellButtOn = false;
			}
		}
		return false;
	}

	public void Setup(ItemStruct anItem, bool equipped, bool usable, AllItem parent)
	{
		this.parent = parent;

		if (avatar != null)
		{
			avatar.SetSprite("none");
		}

		// Only the first two recipe entries are kept; with fewer, the unused needItem fields stay
		// at -10.
		var recipe_list = Database.gemrecipeDB.GetNeededItemCombo(anItem.id);
		List<int> itemIDs = new List<int>();
		List<bool> itemHasTest = new List<bool>();

		// Get Sellprice
		int storeID =  Database.storeDB.GetStoreItemID(anItem.id, 2);
		if (storeID <= 0) 
		{
			isSellable = false;
			txtSellPrice.Text = string.Empty;
		}
		else
		{
			isSellable = true; 
			int resultValue = Database.storeDB.GetStoreItem(storeID).sellSilverPrice;
			txtSellPrice.Text = resultValue.ToString();
		}
		if (sellbutt != null)
		{
			sellbutt.scriptWithMethodToInvoke = this;
			sellbutt.methodToInvoke = "SellPressed";
			// The prefab's own button position is remembered so TryToEnableSellButt can move the
			// button back after hiding it.
			sellPos = sellbutt.transform.localPosition;
		}
		// Item level is zero based here, so level 0 shows the first rank letter.
		rank.PlayAnim(Database.classDB.GetRankLetter((int)(anItem.level + 1)));

		if (recipe_list.Count >= 1)
		{
			itemIDs.Add(recipe_list[0].id);
			needItem1 = recipe_list[0].id;
		}
		if (recipe_list.Count >= 2)
		{
			itemIDs.Add(recipe_list[1].id);
			needItem2 = recipe_list[1].id;
		}

		if (recipe_list.Count > 0)
		{
			itemHasTest = statHold.UserHasItems(itemIDs);
		}

		itemInfo = anItem;
		txtName.Text = itemInfo.name;

		var it_str = Database.itemDB.GetItemAvatar(anItem.id);
		if (!string.IsNullOrEmpty(it_str) && avatar != null)
		{
			avatar.SetSprite(it_str);
		}

		SetEquipped(equipped);
		SetUsable(usable);
		// Starts with the sell button hidden, after isEquipped is set so later show requests see
		// the right state.
		TryToEnableSellButt(false);
	}

	public void SetEquipped(bool isEquip)
	{
		isEquipped = isEquip;

		if (equippedbutt != null)
		{
			if (!isEquip)
			{
				equippedbutt.gameObject.SetActive(false);
			}
			else
			{
				equippedbutt.gameObject.SetActive(true);
			}
		}
	}

	public void SellPressed()
	{
		// Ignores presses that reach the button while it is moved out of view.
		if (!sellButtOn) return;
		parent.SellPressed(itemInfo.id);
	}
	public void SetUsable(bool u)
	{
		isUsable = u;
	}

}
