/*
 * Fills one event-store row from an item: a kill or rank requirement, an earned badge, the avatar
 * and category from the item database, and the name, prefixed by a stone rank for type 19 items.
 */
using UnityEngine;

public class eventStoreListItem : MonoBehaviour
{
    public ItemStruct itemInfo;

    public ItemStarRating stars;

    public SpriteText txtName;
    public SpriteText txtType;
    public SpriteText txtKillNeeded;
    public PackedSpriteSelector avatar;
    public PackedSprite earnedBadge;
    public GameObject killCountPlate;

    public void Setup(ItemStruct anItem, int kCount, int topNeeded)
    {  
        itemInfo = anItem;

        // A positive rank requirement wins over the kill count: topNeeded 3 shows "top 3", while
        // kCount 5 with topNeeded 0 shows "5".
        if (topNeeded > 0)
        {
            txtKillNeeded.Text = "top " + topNeeded;
        }
        else
        {
            txtKillNeeded.Text = kCount.ToString();
        }

        if (kCount > 0 || topNeeded > 0)
        {
            earnedBadge.PlayAnim(1);
        }
        else
        {
            // With neither a kill count nor a rank requirement, the plate is shifted 45 units
            // along its z axis instead of the badge animation playing.
            killCountPlate.transform.Translate(new Vector3(0,0,45));
        }

        D.Log("bbb: " + anItem.id);
        string myAvatar = Database.itemDB.GetItemAvatar(anItem.id);
        if ( !string.IsNullOrEmpty(myAvatar) )
        {
            if ( avatar != null )
                avatar.SetSprite(myAvatar);
        }
        else
        {
            D.Log("itemDB does not contain key (" + anItem.type + ")");
        }

        if ( txtType != null )
            txtType.Text = Database.itemDB.GetCategory(anItem.category);

		//STONE CODE HERE
        txtName.Text = string.Empty;
        if(anItem.type == 19 && Database.itemDB.stoneRanks.ContainsKey(anItem.level) && Database.itemDB.stoneRanks[anItem.level] != null){
            txtName.Text += Database.itemDB.stoneRanks[anItem.level] + " ";
        }
        if ( txtName != null )
            txtName.Text += itemInfo.name;

    }
}
