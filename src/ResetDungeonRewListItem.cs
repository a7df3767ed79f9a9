/*
 * Shows one limited-item reward of a reset dungeon. It finds the item behind the limited-item ID,
 * instantiates an avatar prefab chosen by item category under avatarPlacement, then scales,
 * positions and sets its sprite. Categories 1 to 6, 13 and 17 use the item-avatar prefab, 7, 9, 10
 * and 11 the shop-item prefab, and 8 a big avatar keyed to a tavern unit's class; other categories
 * get no avatar. An earned mark is shifted when the user holds the item's key, and the floor text
 * is set last.
 */
using UnityEngine;

public class ResetDungeonRewListItem : MonoBehaviour
{
	public SpriteText txtName;
	public SpriteText txtFloor;
	public PackedSpriteSelector avatar;
    public PackedSpriteSelector avatarItems;
    public GameObject avatarPlacement;
    public avatarLoader avatarLoader;
    public GameObject imgEarned;
	
	public void Setup(int LIID, string floorStr)
	{
		// An unknown limited-item ID returns before anything is set, leaving name and floor text
		// as they were.
		if(Database.itemDB.GetLimitedItem(LIID) == null)
			return;

        ItemStruct iInfo = Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(LIID).iID);
		txtName.Text = iInfo.name;

        GameObject loadAvatar = null; 
        
        D.LogWarning("item: " + iInfo.name + " id:" + iInfo.id + " cat:" + iInfo.category + " avatar " + Database.itemDB.GetItemAvatar(iInfo.id));
        if ((iInfo.category >= 1 && iInfo.category <= 6) || iInfo.category == 13 || iInfo.category == 17)
        {
             loadAvatar = Instantiate(Resources.Load("prefabs/AvatarsFinal/avatarItems")) as GameObject; ;
        }
        else if (iInfo.category == 7 || iInfo.category == 9 || iInfo.category == 10 || iInfo.category == 11)
        {
            loadAvatar = Instantiate(Resources.Load("prefabs/AvatarsFinal/avatarShopItems")) as GameObject; ; 
        }
        else if (iInfo.category == 8)
        {
            loadAvatar = Instantiate(Resources.Load("materials/avatarBig/avatarBig")) as GameObject; 
        }

        if(loadAvatar != null)
        {
            // The prefab is parented and its local transform reset, so it sits at the placement's
            // origin until a category branch below overrides scale and position.
            loadAvatar.transform.parent = avatarPlacement.transform;
            loadAvatar.transform.localScale = Vector3.one; 
            loadAvatar.transform.localRotation = Quaternion.identity;
            loadAvatar.transform.localPosition = Vector3.zero;
           

            // Category 8 prefabs are driven through avatarLoader; every other category replaces
            // the avatar reference with the prefab's PackedSpriteSelector.
            if (iInfo.category != 8)
            {
            this.avatar = loadAvatar.GetComponentInChildren<PackedSpriteSelector>(); 
        }
            else
            {
            this.avatarLoader = loadAvatar.GetComponentInChildren<avatarLoader>(); 
        }

            // Category 17 is not listed here, so its prefab keeps unit scale at the origin and
            // gets no sprite set.
            if ((iInfo.category >= 1 && iInfo.category <= 6) || iInfo.category == 13)
            {
                loadAvatar.transform.localScale = new Vector3(1.8f, 1.8f, 1.0f);
                loadAvatar.transform.localPosition = new Vector3(loadAvatar.transform.localPosition.x, 132, loadAvatar.transform.localPosition.z);

                string loadAvatarStr = Database.itemDB.GetItemAvatar(iInfo.id);
                if (!string.IsNullOrEmpty(loadAvatarStr) && this.avatar != null)
                {
                    avatar.SetSprite(loadAvatarStr);
            }
            }
            else if (iInfo.category == 7 || iInfo.category == 9 || iInfo.category == 10 || iInfo.category == 11)
            {
                loadAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
                loadAvatar.transform.localPosition = new Vector3(loadAvatar.transform.localPosition.x, 115f, loadAvatar.transform.localPosition.z);

                string loadAvatarStr = Database.itemDB.GetItemAvatar(iInfo.id);
                // Category 11 uses a fixed sprite name instead of the item's avatar.
                if (iInfo.category == 11)
                {
                    loadAvatarStr = "shop-healall";
                }


                if (!string.IsNullOrEmpty(loadAvatarStr) && this.avatar != null)
                {
                    avatar.SetSprite(loadAvatarStr);
                }
            }
            else if (iInfo.category == 8)
                {
                // For category 8 the item's val1 is the tavern ID; the unit's classID picks the
                // big avatar, and nothing is set if no tavern unit is found.
                loadAvatar.transform.localPosition = new Vector3(0, -54f, -1f);
                loadAvatar.transform.localScale = new Vector3(1.25f, 1.25f, 1.0f);
                //get the tavern ID:
                TavernUnitStruct hold = statHold.GetFromTavID(iInfo.val1);
                if (hold != null && this.avatarLoader != null)
                {
                    this.avatarLoader.SetSprite(hold.classID);
                }
            }
        }

        // The earned mark is moved 35 along negative z only when the user owns the limited item's
        // key.
        if (statHold.UserHasKey(Database.itemDB.GetLimitedItem(LIID).kID))
            {
                imgEarned.transform.Translate(new Vector3(0, 0, -35));
            }

        txtFloor.Text = floorStr;
	}

}
