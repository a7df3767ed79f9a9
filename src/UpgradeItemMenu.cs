/*
 * Shows an item's image and stats after adding a backdrop; clicking the backdrop, like CloseMenu,
 * destroys the menu.
 */
using UnityEngine;

public class UpgradeItemMenu : MonoBehaviour 
{
	ItemStruct myItem;
	
	public GameObject backdropAnchor;
	public PackedSpriteSelector itemImage_top;
	public SpriteText txtTopStats, txtTopPassives;
	
	public void Setup(ItemStruct currItem) 
	{
		Backdrop.make(backdropAnchor, this, 30);
		myItem = currItem;
		if (myItem != default(ItemStruct)) 
		{
			itemImage_top.SetSprite(Database.itemDB.GetItemAvatar(myItem.id));
			if (myItem.category != 5) 
			{
				txtTopStats.Text = myItem.GetStatString();
				if (myItem.val1 > 0) {
					txtTopPassives.Text = " todo: passive: " + myItem.val1;
				}
			}
		}	
	}
	
	public void UpgradePressed()
	{
		D.LogWarning("todo");
	}
	
	
	public void CloseMenu(){ Destroy(gameObject); }
	
	#region Backdrop
	public void backdropClicked() { CloseMenu(); }
	#endregion
}
