/*
 * Shows one inventory stack in the full inventory menu: name, quantity, sell price and avatar. The
 * row is greyed when every copy is equipped. On click, it passes the stack to the menu together
 * with sell and equip flags, and SellSuccessUpdate lowers the count after a sale.
 */
using UnityEngine;
public class FullInvListItem : MonoBehaviour 
{
	public InvItemStruct myIIS;
	public SpriteText txtName;
	public SpriteText txtQuantity;
	public SpriteText txtSellPrice;
	public SpriteText txtEquipNum;

	public PackedSpriteSelector avatar;

	FullInventoryMenu myParent;

	public GameObject equippedObj;

	public PackedSprite rank;

	/// <summary>
	/// Number of copies of this item that are equipped.
	/// </summary>
	public int eNum;

	public UIListItem myLI;

	void TryShade()
	{
		// Shading applies once all copies are equipped: 2 equipped of 2 is greyed.
		if (eNum >= myIIS.quantity)
		{
			myLI.SetColor(Color.gray);
		}
	}

	public void Setup(InvItemStruct iis, FullInventoryMenu par, int equipNum)
	{
		eNum = equipNum;
		myParent = par;
		if (equipNum <= 0)
		{
			equippedObj.transform.Translate(new Vector3(0,0,90)); // phase out 
		}
		myIIS = iis;
		txtName.Text = iis.item.name;
		txtQuantity.Text = iis.quantity.ToString();
		rank.PlayAnim(Database.classDB.GetRankLetter((int)(iis.item.level+1)));
		int tmpID = Database.storeDB.GetStoreItemID(iis.item.id, 2);
		// "/" marks an item with no store entry. Selected reads it back to turn selling off.
		if (tmpID <= 0)
			txtSellPrice.Text = "/";
		else
		{
			int numPrice = Database.storeDB.GetStoreItem(tmpID).sellSilverPrice;
			txtSellPrice.Text = numPrice.ToString();
		}



		// Add script delegate for clicking
		(myLI as UIButton).scriptWithMethodToInvoke = this;
		(myLI as UIButton).methodToInvoke = "Selected";

		var str_avatar = Database.itemDB.GetItemAvatar(iis.item.id);
		if (!string.IsNullOrEmpty(str_avatar) && avatar != null)
		{
			avatar.SetSprite(str_avatar);
		}
		TryShade();
	}

	public void Selected()
	{
		// Without a parent from Setup, the menu is looked up by its GameObject name.
		if (myParent == null)
		{
			var findFIMenu = GameObject.Find("full inventory menu");
			if (findFIMenu != null)
			{
				if (findFIMenu.GetComponent<FullInventoryMenu>() != null)
				{
					myParent = findFIMenu.GetComponent<FullInventoryMenu>();
				}
			}
		}
		if (myParent == null)
			return; // return if we never found it

		bool sellsOn = true;
		bool equipOn = false;
		// When every copy is equipped, the equip action is offered and selling is not: quantity 2
		// with eNum 2 turns equip on and sell off. With nothing equipped, equip stays off.
		if (myIIS.quantity <= eNum && eNum != 0)
		{
			equipOn = true;
			sellsOn = false;
		}
		if (txtSellPrice.Text == "/")
		{
			sellsOn = false;
		}
		myParent.ItemSelected(myIIS, sellsOn, equipOn);
	}

	// returns amount left after a successful sell
	public int SellSuccessUpdate(int reduce)
	{
		// No lower bound is applied; the caller gets the remaining count.
		myIIS.quantity -= reduce;
		txtQuantity.Text = myIIS.quantity.ToString();
		return myIIS.quantity;
	}
}
