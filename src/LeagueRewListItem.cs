/*
 * Fills a league reward row with the reward item's name and avatar, the division name and shield
 * threshold, and the earned, next and shaded sections. The avatar follows the same steps as
 * HalloweenPackListItem: a prefab chosen by shop category is instantiated under avatarPlacement,
 * then laid out per category. The bottom part stays only while the threshold is above the player's
 * trophies.
 */
using UnityEngine;

public class LeagueRewListItem : MonoBehaviour {
	
	public SpriteText txtName;
	public SpriteText txtSubname;
	public SpriteText txtShields;
	public PackedSprite rank;
	public GameObject bottPart;
	public GameObject shadedGO;
	public GameObject nextSection;
	public GameObject earnsection;
	
	public PackedSpriteSelector avatar;
	public PackedSpriteSelector avatarItems;
	
	public GameObject avatarPlacement;
	public avatarLoader avatarHero;
	
	// Use this for initialization
	public void Setup(int itemID, string divname, int shieldAmount, bool shaded, bool isNext) {
		
		ItemStruct itemAnim = Database.itemDB.GetItemInfoByID(itemID);
	
		// Each section that doesn't match the flags is translated 90 along z; e.g. isNext true and
		// shaded false moves earnsection and shadedGO but keeps nextSection.
		if(isNext || shaded)
			earnsection.transform.Translate(new Vector3(0, 0, 90));
		if(!isNext)
			nextSection.transform.Translate(new Vector3(0, 0, 90));
		if(!shaded)
			shadedGO.transform.Translate(new Vector3(0, 0, 90));
		
		// Dragon is shortened to D. and Caersteel to C.Steel, so 'Dragon II' shows as 'D. II'.
		if (divname.Contains("Dragon")) {
			divname = divname.Replace("Dragon", "D.");
		}
		
		if (divname.Contains("Caersteel")) {
			divname = divname.Replace("Caersteel", "C.Steel");
		}
				
		txtName.Text = itemAnim.name;


		GameObject go = null;

		// Equipment (weapons through helm, plus boots) loads avatarItems, shop goods load
		// avatarShopItems, and heroes load avatarBig; other categories get no avatar.
		if (itemAnim.category >= (int)shopCategories.weapons && itemAnim.category <= (int)shopCategories.helm || itemAnim.category == (int)shopCategories.boots) { //items
			go = Instantiate(Resources.Load("prefabs/AvatarsFinal/avatarItems")) as GameObject;
		} else if (itemAnim.category == (int)shopCategories.longTimer || itemAnim.category == (int)shopCategories.resources || itemAnim.category == (int)shopCategories.scrolls || itemAnim.category == (int)shopCategories.healing) { //shop icons
			go = Instantiate(Resources.Load("prefabs/AvatarsFinal/avatarShopItems")) as GameObject;
		} else if (itemAnim.category == (int)shopCategories.hero) { //hero icon
			go = Instantiate(Resources.Load("materials/avatarBig/avatarBig")) as GameObject;
		}

		if (go != null) {
			go.transform.parent = avatarPlacement.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localPosition = Vector3.zero;

			// The serialized avatar or avatarHero reference is replaced by the one inside the new
			// prefab, so the later steps fill the instantiated object.
			if (itemAnim.category != (int)shopCategories.hero) { //items
				avatar = go.GetComponentInChildren<PackedSpriteSelector>();
			} else {
				avatarHero = go.GetComponentInChildren<avatarLoader>();				
			}

			if (itemAnim.category >= (int)shopCategories.weapons && itemAnim.category <= (int)shopCategories.helm || itemAnim.category == (int)shopCategories.boots) { //items
				go.transform.localScale = new Vector3(1.8f, 1.8f, 1);
				go.transform.localPosition = new Vector3(go.transform.localPosition.x, 132, go.transform.localPosition.z);
				
				// Equipment rank letters use level plus one, e.g. level 0 calls GetRankLetter(1).
				if (rank != null)
					rank.PlayAnim(Database.classDB.GetRankLetter(itemAnim.level+1));
				
				string iAvatar = Database.itemDB.GetItemAvatar(itemAnim.id);

				if (!string.IsNullOrEmpty(iAvatar) && avatar != null)
					avatar.SetSprite(iAvatar);
			} else if (itemAnim.category == (int)shopCategories.longTimer || itemAnim.category == (int)shopCategories.resources || itemAnim.category == (int)shopCategories.scrolls || itemAnim.category == (int)shopCategories.healing) { //shop icons
				go.transform.localScale = new Vector3(0.75f, 0.75f, 1);
				go.transform.localPosition = new Vector3(go.transform.localPosition.x, 115, go.transform.localPosition.z);

				if (rank != null)
					rank.gameObject.SetActive(false);

				string iAvatar = Database.itemDB.GetItemAvatar(itemAnim.id);

				// Healing rewards use shop-healall regardless of the item table.
				if (itemAnim.category == (int)shopCategories.healing) {
					iAvatar = "shop-healall";
				}

				if (!string.IsNullOrEmpty(iAvatar) && avatar != null)
					avatar.SetSprite(iAvatar);				
			} else if (itemAnim.category == (int)shopCategories.hero) { //hero icon
				go.transform.localPosition = new Vector3(0, -54, -1);
				go.transform.localScale = new Vector3(1.25f, 1.25f, 1);

				// The hero is found among the player's tavern units by val1; with no match, no
				// rank or avatar is set.
				TavernUnitStruct tus = statHold.GetFromTavID(itemAnim.val1);

				if (tus != default(TavernUnitStruct)) {
					if (rank != null)
						rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(tus.classID).rank));

					if (avatarHero != null) {
						avatarHero.SetSprite(tus.classID);
					}
				}
			}
		}
		
		txtName.Text = itemAnim.name;
		
		// A threshold above the player's trophies shows the division and shields; otherwise the
		// bottom part is hidden, e.g. 1200 shields with 1500 trophies hides it.
		if(shieldAmount > statHold.userInfo.trophies) {
			txtSubname.Text = divname;			
			txtShields.Text = shieldAmount.ToString();
		} else {
			bottPart.SetActive(false);
		}
	}
}
