using UnityEngine;

/// <summary>
/// An item icon in a reward list (the tile preview's quest rewards); tapping it opens the item's
/// info box on the list's owner.
/// </summary>
public class SimpleItemListItem : MonoBehaviour
{
	public PackedSpriteSelector avatar;
	public PackedSprite rank;

	public ItemStruct itemInfo;
	private TilePreview par;

	public void Setup(int itemID, TilePreview par)
	{
		this.par = par;
		itemInfo = Database.itemDB.GetItemInfoByID(itemID);

		if (avatar != null)
		{
			avatar.SetSprite(Database.itemDB.GetItemAvatar(itemID));
		}
		if (rank != null)
		{
			rank.PlayAnim(Database.classDB.GetRankLetter(itemInfo.level + 1));
		}

		UIListItem li = GetComponent<UIListItem>();
		if (li != null)
		{
			li.scriptWithMethodToInvoke = this;
			li.methodToInvoke = "ItemPressed";
		}
	}

	public void ItemPressed()
	{
		if (par != null)
		{
			par.SpawnInfoBox(itemInfo, transform.position);
		}
	}
}
