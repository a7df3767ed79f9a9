/*
 * Shows the reward for reaching a league division and lets the player collect it. Setup fills in
 * the division name, trophy range and rank icon and sets menuLocker. It then looks up the
 * division's reward item and keeps one of three display slots by the item's category, destroying
 * the others. CollectPressed reports the reward to analytics and buys the limited item when an
 * item ID was given. CancelPressed reopens the multiplayer menu instead.
 */
using UnityEngine;

public class LeagueCollectRewardMenu : GameMenu {

	public SpriteText txtNewLeague;
	public SpriteText txtShieldRange;
	public SpriteText txtName;
	private Database.multiplayerDB.Divisions myDiv;
	public PackedSpriteSelector avatar;
	public PackedSpriteSelector rankAvatar;
	public PackedSpriteSelector avatarItems;
	public avatarLoader avatarHero;
	
	int myItemID;
	
	public void Setup( Database.multiplayerDB.Divisions aDiv, int buyItemID ){
		myDiv = aDiv;
		myItemID = buyItemID;
		
		txtNewLeague.Text = myDiv.name;
		txtShieldRange.Text = myDiv.minTrophies.ToString() + " - " + myDiv.maxTrophies.ToString();
		rankAvatar.SetSprite(myDiv.resource);
		
		// The lock is set before the reward lookup, so it stays set even when the division has no
		// reward and Setup returns early.
		HexworldMenuManager.Instance.menuLocker = true;
		
		Database.multiplayerDB.LeagueRewardImport lr = Database.multiplayerDB.GetDivisionReward(myDiv.ID);
		
		D.LogWarning("LEAGUE REWARD CHECKER: " + aDiv.ID + " ITEM: " + buyItemID);
		
		if(lr == null)
			return;
		
		ItemStruct iff = Database.itemDB.GetItemInfoByID(lr.itemID);
		txtName.Text = iff.name;
		
		
		if(lr != null){
			
			// Categories 1 to 6 use the item slot, and the other selectors under its parent show a
			// rarity frame. A rarity outside 0 to 4 leaves those frames as they are.
			if(iff.category >= 1 &&
			iff.category <= 6)
			{
				
				if(avatar != null)
				{
					Destroy(avatar.gameObject);
				}
				if(avatarHero != null)
				{
					Destroy(avatarHero.gameObject);
				}
			
				avatarItems.SetSprite(Database.itemDB.GetItemAvatar(iff.id));
				foreach(PackedSpriteSelector pc in avatarItems.transform.parent.gameObject.GetComponentsInChildren<PackedSpriteSelector>())
				{
					if(pc != null && pc != avatarItems)
					{
						switch(iff.rarity){
						case 0: pc.SetSprite("Recruit"); break;
						case 1: pc.SetSprite("Novice"); break;
						case 2: pc.SetSprite("Elite"); break;
						case 3: pc.SetSprite("Master"); break;
						case 4: pc.SetSprite("Champion"); break;
						}
					}	
				}
	
			}
			else if(iff.category == 8)
			{
				if(avatar != null)
				{
					Destroy(avatar.gameObject);
				}
				if(avatarItems != null)
				{
					Destroy(avatarItems.gameObject);
				}
			
				// For category 8, val1 is a tavern ID whose unit class picks the hero sprite.
				TavernUnitStruct _tavUnit = statHold.GetFromTavID(iff.val1);
				avatarHero.SetSprite(_tavUnit.classID);
			}
			else
			{
				if(avatarHero != null)
				{
					Destroy(avatarHero.gameObject);
				}
				if(avatarItems != null)
				{
					Destroy(avatarItems.gameObject);
				}
				
				// Other categories use the plain avatar slot, which keeps its sprite when the item
				// has no avatar name.
				string av = Database.itemDB.GetItemAvatar (lr.itemID);
				
				if(!string.IsNullOrEmpty(av))
				{
					avatar.SetSprite(av);
				}
			}
		}
	}
	
	
	
	public void CollectPressed(){
		
		
		// An item ID of 0 closes without buying. The analytics currency value is val1 when it is
		// positive, otherwise 0.
		if(myItemID != 0){
			Database.multiplayerDB.LeagueRewardImport lr = Database.multiplayerDB.GetDivisionReward(myDiv.ID);
			ItemStruct iff = Database.itemDB.GetItemInfoByID(lr.itemID);
			int curr = 0;
			if(iff.val1 > 0){
				curr = iff.val1;
			}
			
			AnalyticHelper.SendGameEconomyOffer("LeagueReward", iff.name, 0, 0, null, 0, curr, null, true, "League Reward Collect Menu", false, null);
			ServerManager.Instance.BuyLimitedItem(myItemID, null);
		}
		
		Destroy (gameObject);	
	}
	
	public void CancelPressed(){
		
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, false, 50f , 50f, 1, null);
		Destroy (gameObject);	
	}
}
