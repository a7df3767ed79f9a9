/*
 * Builds a reward row for one item ID: it looks the item up, instantiates an avatar prefab chosen
 * by shop category under avatarPlacement, then scales, positions and fills it. Equipment gets a
 * rank letter, a rank colour and an item sprite; shop goods get a sprite with the rank hidden;
 * heroes get a class avatar from the player's tavern unit. Items of any other category show only
 * their name.
 */
using UnityEngine;

public class HalloweenPackListItem : MonoBehaviour {
	
	public PackedSpriteSelector avatar;
	public PackedSpriteSelector avatarItems;
	public SpriteText txtName;
	public PackedSprite rank;
	public PackedSprite colorBack;
	public GameObject avatarPlacement;
	public avatarLoader avatarLoader;
	public AutoMaterialSwap myswapp;
	
	private ItemStruct item = default(ItemStruct);

	public void Setup(int iID) {
		item = Database.itemDB.GetItemInfoByID(iID);

		if (item != default(ItemStruct)) {
			txtName.Text = item.name;

			GameObject go = null;

			// Equipment is the category range weapons through helm plus boots; the same test is
			// repeated below to pick the layout, so both must change together.
			if (item.category >= (int)shopCategories.weapons && item.category <= (int)shopCategories.helm || item.category == (int)shopCategories.boots) { //items
				go = Instantiate(Resources.Load("prefabs/AvatarsFinal/avatarItems")) as GameObject;
			} else if (item.category == (int)shopCategories.longTimer || item.category == (int)shopCategories.resources || item.category == (int)shopCategories.scrolls || item.category == (int)shopCategories.healing) { //shop icons
				go = Instantiate(Resources.Load("prefabs/AvatarsFinal/avatarShopItems")) as GameObject;
			} else if (item.category == (int)shopCategories.hero) { //hero icon
				go = Instantiate(Resources.Load("materials/avatarBig/avatarBig")) as GameObject;
			}

			if (go != null) {
				// The new object is parented and reset locally before the category layout
				// overrides its scale and position.
				go.transform.parent = avatarPlacement.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;

				// The serialized avatar or avatarLoader reference is replaced by the component
				// found inside the new prefab.
				if (item.category != (int)shopCategories.hero) { //items
					avatar = go.GetComponentInChildren<PackedSpriteSelector>();
				} else {
					avatarLoader = go.GetComponentInChildren<avatarLoader>();
				}

				if (item.category >= (int)shopCategories.weapons && item.category <= (int)shopCategories.helm || item.category == (int)shopCategories.boots) { //items
					go.transform.localScale = new Vector3(1.8f, 1.8f, 1);
					go.transform.localPosition = new Vector3(go.transform.localPosition.x, 132, go.transform.localPosition.z);

					// The rank letter uses level plus one while the colour uses the raw level;
					// e.g. level 2 shows GetRankLetter(3) with the level 2 colour.
					if (rank != null)
						rank.PlayAnim(Database.classDB.GetRankLetter(item.level + 1));

					if (colorBack != null)
						colorBack.SetColor(eventItemListItem.RankColor(item.level));

					string iAvatar = Database.itemDB.GetItemAvatar(item.id);

					if (!string.IsNullOrEmpty(iAvatar) && avatar != null)
						avatar.SetSprite(iAvatar);
				} else if (item.category == (int)shopCategories.longTimer || item.category == (int)shopCategories.resources || item.category == (int)shopCategories.scrolls || item.category == (int)shopCategories.healing) { //shop icons
					go.transform.localScale = new Vector3(0.75f, 0.75f, 1);
					go.transform.localPosition = new Vector3(go.transform.localPosition.x, 115, go.transform.localPosition.z);

					if (rank != null)
						rank.gameObject.SetActive(false);

					string iAvatar = Database.itemDB.GetItemAvatar(item.id);

					// Healing items always use the shop-healall sprite, whatever the item table
					// holds.
					if (item.category == (int)shopCategories.healing) {
						iAvatar = "shop-healall";
					}

					if (!string.IsNullOrEmpty(iAvatar) && avatar != null)
						avatar.SetSprite(iAvatar);
				} else if (item.category == (int)shopCategories.hero) { //hero icon
					go.transform.localPosition = new Vector3(0, -54, -1);
					go.transform.localScale = new Vector3(1.25f, 1.25f, 1);

					TavernUnitStruct tus = statHold.GetFromTavID(item.val1);

					// If no tavern unit matches val1, the hero avatar stays empty and the rank is
					// not set.
					if (tus != default(TavernUnitStruct)) {
						if (rank != null)
							rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(tus.classID).rank));

						if (avatarLoader != null) {
							avatarLoader.SetSprite(tus.classID);
						}
					}
				}
			}
		}
	}
}
