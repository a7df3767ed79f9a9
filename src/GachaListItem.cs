/*
 * Shows one gacha store offer: the item's name and description, the price text it is given, a
 * currency symbol, an optional badge and the item avatar. The price text is enlarged for big
 * offers at each quality level.
 */
using UnityEngine;

public class GachaListItem : MonoBehaviour 
{
	public Database.storeDB.StoreImport myItem;
	public SpriteText txtSellValue;
	public SpriteText txtName;
	public SpriteText txtDesc;
	public PackedSprite currencySymbol;
	public GameObject badgeIcon;
	public PackedSpriteSelector img;
	
	public void Setup(Database.storeDB.StoreImport si, string oldValue, string bIcon, string cur, int isBig)
	{
		// The badge stays visible only when bIcon is exactly "1".
		if (!string.IsNullOrEmpty(bIcon) && bIcon == "1")
		{
		}
		else
		{
			badgeIcon.SetActive(false);
		}

		// Big offers use character size 33 on phone quality levels and 56 on the others. The mesh
		// and size are rebuilt so the new size takes effect.
		if (isBig > 0)
		{
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				txtSellValue.characterSize = 33;
				txtSellValue.UpdateMesh();
				txtSellValue.CalcSize();
			}
			else if (statHold.RetinaQuality == statHold.Quality.RETINA || statHold.RetinaQuality == statHold.Quality.NON_RETINA)
			{
				txtSellValue.characterSize = 56;
				txtSellValue.UpdateMesh();
				txtSellValue.CalcSize();
			}
		}

		myItem = si;
		txtName.Text = Database.itemDB.GetItemInfoByID(si.itemID).name;
		txtDesc.Text = Database.itemDB.GetItemInfoByID(si.itemID).desc;
		txtSellValue.Text = oldValue;
		// The currency symbol shows frame 1 for "coin" and frame 0 for "crown". Any other value
		// pushes it 50 units back along z.
		if (cur == "coin")
		{
			currencySymbol.PlayAnim(1);
		}
		else if (cur == "crown")
		{
			currencySymbol.PlayAnim(0);
		}
		else
		{
			// i don't know why i don't just disable it at this point, but a simple phase out works here.
			currencySymbol.gameObject.transform.Translate(0, 0, 50);
		}
		ItemStruct itemV = Database.itemDB.GetItemInfoByID(si.itemID);
		var img_id = Database.itemDB.GetItemAvatar(itemV.id);
		// An item with no avatar shows the "none" sprite.
		if (img_id != null)
		{
			img.SetSprite(img_id);
		}
		else
		{
			img.SetSprite("none");
		}
	}
}
