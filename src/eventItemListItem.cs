/*
 * Drives one event reward row, showing the reward's icon, category, rank letter and rank colour,
 * and how many kills or what leaderboard place earns it. RankColor turns a rank into a background
 * tint.
 */
using UnityEngine;
using Database;

public class eventItemListItem : MonoBehaviour
{
	public ItemStruct itemInfo;
	public ItemStarRating stars;
	public SpriteText txtName;
	public SpriteText txtType;
	public SpriteText txtKillNeeded;
	public PackedSpriteSelector avatar;
	public PackedSprite rank;
	public PackedSprite colorBack;

	public PackedSprite earnedBadge;
	public GameObject killCountPlate;

	private static readonly Color RankColor_1 = new Color(1.0f * 0.9098039f, 1.0f * 0.83137256f, 1.0f * 0.18039216f, 1.0f );
	private static readonly Color RankColor_2 = new Color(1.0f * 0.18039216f, 1.0f * 0.909803900f, 1.0f * 0.41960785f, 1.0f );
	private static readonly Color RankColor_3 = new Color(1.0f * 0.49019608f, 1.0f * 0.180392160f, 1.0f * 0.9098039f, 1.0f );
	private static readonly Color RankColor_4 = new Color(1.0f * 0.18039216f, 1.0f * 0.800000000f, 1.0f * 0.9098039f, 1.0f );
	private static readonly Color RankColor_5 = new Color(1.0f * 0.90980390f, 1.0f * 0.180392160f, 1.0f * 0.18039216f, 1.0f );

	/// <summary>
	/// Ranks 1 to 5 map to the five fixed colours, and any other value gives white.
	/// </summary>
	public static Color RankColor(int rank)
	{
		switch(rank)
		{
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

	/// <summary>
	/// A positive topNeeded shows "top N" in place of the kill count. For example, kCount 0 with
	/// topNeeded 3 shows "top 3" and badge frame 1. When both are zero, the kill plate is pushed 45
	/// units back along z.
	/// </summary>
	public void Setup(ItemStruct anItem, int kCount, int topNeeded)
	{
		
		itemInfo = anItem;
		if (topNeeded > 0) {
			txtKillNeeded.Text = "top " + topNeeded.ToString();
		} else {
			txtKillNeeded.Text = kCount.ToString ();	
		}
		
		if(kCount > 0 || topNeeded > 0)
		{
			earnedBadge.PlayAnim( 1 );
		}
		else
		{
			this.killCountPlate.transform.Translate(new Vector3(0,0,45));
		}
		
		
		// The rank letter uses level + 1 while the colour uses level, so level 2 shows the letter
		// for rank 3 with RankColor_2.
		if( rank != null)
			rank.PlayAnim( classDB.GetRankLetter( anItem.level+1 ) );
		
		// Cleared first, so a missing icon leaves the row blank rather than showing the last
		// item's icon.
		avatar.SetSprite("none");
		if( colorBack != null)
			colorBack.SetColor( RankColor( anItem.level ) );
		
		string spriteName = itemDB.GetItemAvatar( anItem.id );
		if ( string.IsNullOrEmpty( spriteName ) == false )
		{
			if( avatar != null)
				avatar.SetSprite( spriteName );
		}
		else
		{
			D.Log("itemDB does not contain key (" + anItem.type  + ")");
		}
		
		if ( txtType != null )
			txtType.Text = itemDB.GetCategory(anItem.category);
		
		txtName.Text = string.Empty;
		// Items of this type get their stone-rank text and a space in front of the name, but only
		// when the level has an entry.
		if(anItem.type == 19)
		{
			if(itemDB.stoneRanks.ContainsKey(anItem.level))
			{
				if(itemDB.stoneRanks[anItem.level] != null)
				txtName.Text = itemDB.stoneRanks[anItem.level] + " ";
			}
		}
		
		if ( txtName != null )
			txtName.Text += itemInfo.name;
	}
}
