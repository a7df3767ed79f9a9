using UnityEngine;

/// <summary>
/// Fills an inventory item row with a rank letter, a rank colour, an avatar sprite, category text
/// and a name taken from an item struct.
/// </summary>
public class ItemListItem : MonoBehaviour {
	
	public ItemStruct itemInfo;
	public ItemStarRating stars;
	
	public SpriteText txtName;
	public SpriteText txtType;
	public PackedSpriteSelector avatar;
	public PackedSprite rank;
	public PackedSprite colorBack;

	private static Color RankColor_1 = new Color(232 / 255f, 212 / 255f, 46 / 255f, 1f);
	private static Color RankColor_2 = new Color(46 / 255f, 232 / 255f, 107 / 255f, 1f);
	private static Color RankColor_3 = new Color(125 / 255f, 46 / 255f, 232 / 255f, 1f);
	private static Color RankColor_4 = new Color(46 / 255f, 204 / 255f, 232 / 255f, 1f);
	private static Color RankColor_5 = new Color(232 / 255f, 46 / 255f, 46 / 255f, 1f);
	
	/// <summary>
	/// Ranks 1 to 5 map to fixed colours; any other value, including 0, gives white.
	/// </summary>
	public Color RankColor(int rank) {
		switch (rank) {
			case 1:
				return RankColor_1;
			case 2:
				return RankColor_2;
			case 3:
				return RankColor_3;
			case 4:
				return RankColor_4;
			case 5:
				return RankColor_5;
			default:
				return Color.white;
		}
	}
	
	public void Setup(ItemStruct anItem) {
		itemInfo = anItem;
		
		// The rank letter uses level plus one while the colour uses the raw level; e.g. level 3
		// gives GetRankLetter(4) and RankColor_3.
		if (rank != null)
			rank.PlayAnim(Database.classDB.GetRankLetter(anItem.level+1));
		// Resetting to none first means an item with no avatar entry shows the none sprite.
		avatar.SetSprite("none");

		if (colorBack != null)
			colorBack.SetColor(RankColor(anItem.level));

		string iAvatar = Database.itemDB.GetItemAvatar(anItem.id);
	if (!string.IsNullOrEmpty(iAvatar)) {
			// In this list the shop icon name shop-healall is swapped for healall.
			if (iAvatar == "shop-healall") iAvatar = "healall";
			if (avatar != null)
				avatar.SetSprite(iAvatar);
		} else {
			D.Log("itemDB does not contain key ("+anItem.type+")");
		}
		
		
		if (txtType != null) {
			txtType.Text = Database.itemDB.GetCategory(anItem.category);
		}
		
		txtName.Text = string.Empty;
		// For type 19 items that have a stone rank entry for their level, that rank name prefixes
		// the item name.
		if (anItem.type == 19 && Database.itemDB.stoneRanks.ContainsKey(anItem.level) && Database.itemDB.stoneRanks[anItem.level] != null)
		{
			txtName.Text += Database.itemDB.stoneRanks[anItem.level] + " ";
		}
		if (txtName != null)
			txtName.Text+= itemInfo.name;
	}
}
