using UnityEngine;

/// <summary>
/// Offers one limited item (an event prize, an egg...) to collect: Collect asks the server for it
/// and closes; the server's answer adds the reward.
/// </summary>
public class CollectLimitedReward : GameMenu
{
	public SpriteText txtHead;
	public SpriteText txtBody;
	public SpriteText txtItemName;
	public PackedSpriteSelector avatar;
	public UIButton collectButt;

	private int myLIID;

	public void Setup(int LIID, string head, string body)
	{
		myLIID = LIID;
		txtHead.Text = HexworldMenuManager.ColorizeString(head);
		txtBody.Text = HexworldMenuManager.ColorizeString(body);

		Database.itemDB.LimItem lim = Database.itemDB.GetLimitedItem(LIID);
		if (lim != null)
		{
			ItemStruct item = Database.itemDB.GetItemInfoByID(lim.iID);
			if (txtItemName != null)
			{
				txtItemName.Text = item.name;
			}
			if (avatar != null)
			{
				avatar.SetSprite(Database.itemDB.GetItemAvatar(lim.iID));
			}
		}

		collectButt.scriptWithMethodToInvoke = this;
		collectButt.methodToInvoke = "CollectPressed";
	}

	public void CollectPressed()
	{
		ServerManager.Instance.BuyLimitedItem(myLIID, null);
		CloseMenu();
	}
}
