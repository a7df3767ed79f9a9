/*
 * Edits the guild's settings: description, open or private status, minimum league division and
 * flag. Setup loads the current values from statHold and the multiplayer database. Status toggles
 * through its label text, rank cycles through divisions, and the flag picker reports back through
 * FlagUpdated. SavePressed writes changed values into the cached guild info, sends them to the
 * server and closes.
 */
using UnityEngine;

public class Guildmenu_main_options : GameMenu
{
	private string submenu_FlagPick = "menu/Guildmenu_create_flagPick";
	public UITextField txtfield_desc;
	public SpriteText txtGStatus;
	public SpriteText txtGRank;
	public SpriteText txtJoinCode;
	
	public GameObject flagAnchor;
	
	/// <summary>
	/// Index into the divisions array, equal to the division ID minus one.
	/// </summary>
	private int currDivSelection;
	public PackedSpriteSelector rankIcon;
	private PackedSprite currFlag;
	
	public PackedSprite icon_StatusPrivate;
	public PackedSprite icon_StatusPublic;
	
	public UIButton buttRank;
	
	/// <summary>
	/// Upper bound for rank cycling. Setup resets it to the index of the user's own division, so
	/// the chosen minimum cannot go past it.
	/// </summary>
	private int  maxDivSelection = Database.multiplayerDB.divisions.Length;
	
	public void Setup()
	{
		if(statHold.userInfo.guildInfo != null)
		{
			// Subtracting 1 turns the division ID into an array index; a result below 0 is clamped
			// to 0 just below.
			currDivSelection = Database.multiplayerDB.GetDivision(
				statHold.userInfo.guildInfo.minTrophies).ID-1;
		}
		
		if(currDivSelection < 0)
		{
			currDivSelection = 0;
		}
		
		D.LogWarning("TROPHY TEST: " + statHold.userInfo.trophies + " VS " + 
		Database.multiplayerDB.divisions[0].minTrophies);
		// Users below the first division's minimum only get a grey rank button; RankPressed does
		// not check this.
		if(statHold.userInfo.trophies < Database.multiplayerDB.divisions[0].minTrophies)
		{
			buttRank.SetColor(Color.grey);
		}
		
		txtGRank.Text = Database.multiplayerDB.divisions[ currDivSelection ].name;
		
		if(rankIcon != null)
			rankIcon.SetSprite(Database.multiplayerDB.divisions[ currDivSelection ].resource);
		
		// Status is held as the label text itself; StatusPressed flips it, and UpdateStatusIcons
		// and SavePressed read it back.
		if(!statHold.userInfo.guildInfo.isPublic ){
			txtGStatus.Text = "Private";
		}
		
		UpdateStatusIcons();		
		
		txtJoinCode.Text = "invite code: " + statHold.GetGuildJoinCode();
		
		GameObject tempF = (GameObject)Instantiate(Resources.Load ("prefabs/ListItems/GuildFlagListItem"));
		tempF.transform.parent = flagAnchor.transform;
		// Tapping the flag calls SelectFlag by name, which opens the picker.
		tempF.GetComponentInChildren<UIButton>().scriptWithMethodToInvoke = this;
		tempF.GetComponentInChildren<UIButton>().methodToInvoke = "SelectFlag";
		
		tempF.transform.localScale = new Vector3(0.8f , 0.8f , 1f); 
		
		// The sprite's current animation index is the working flag choice: FlagUpdated changes it,
		// and SavePressed compares it with the stored iconID.
		currFlag = tempF.GetComponentInChildren<PackedSprite>();
		currFlag.PlayAnim(statHold.userInfo.guildInfo.iconID);
		
		tempF.transform.localPosition = Vector3.zero;
		
		txtfield_desc.Text = statHold.userInfo.guildInfo.desc;
		txtfield_desc.AddFocusDelegate(statHold.TextfieldClearOnSelect );
		
		maxDivSelection = Database.multiplayerDB.GetDivision(
				statHold.userInfo.trophies).ID-1;
		
		if(PlayerPrefs.GetInt("infotut_guildmainOptions",0) == 0)
		{
			D.LogWarning("opening tip menus");
			PlayerPrefs.SetInt("infotut_guildmainOptions",1);
			HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.guild_mainOptions);
		}
	}
	
	void UpdateStatusIcons(){
		// Icon references that are not set are skipped.
		if(txtGStatus.Text == "Open")
		{
			if(icon_StatusPrivate != null)
				icon_StatusPrivate.gameObject.SetActive(false);
			if(icon_StatusPublic != null)
				icon_StatusPublic.gameObject.SetActive(true);
		}
		else
		{
			if(icon_StatusPrivate != null)
				icon_StatusPrivate.gameObject.SetActive(true);
			if(icon_StatusPublic != null)
				icon_StatusPublic.gameObject.SetActive(false);
		}
	}
	
	public void CloseMenu(){
		Destroy(this.gameObject);	
	}
	
	public void StatusPressed(){
		
		if(txtGStatus.Text == "Open"){
			txtGStatus.Text = "Private";	
		}else{
			txtGStatus.Text = "Open";
		}
		
		UpdateStatusIcons();
	}
	
	public void SelectFlag(){
		
		OpenSubmenu(submenu_FlagPick);
		subMenu.GetComponent<Guildmenu_create_flagPick>().Setup(currFlag.CurAnimIndex, this);
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			subMenu.transform.localScale = new Vector3(0.6f , 0.6f , 1f);
		}
	}
	
	public void FlagUpdated(int i){
		currFlag.PlayAnim(i);
	}
	
	public void RankPressed(){
		// Wraps to 0 after passing maxDivSelection. Example: with maxDivSelection 2, presses go 1,
		// 2, 0.
		currDivSelection++;
		if(currDivSelection > maxDivSelection)
		currDivSelection = 0;
		
		txtGRank.Text = Database.multiplayerDB.divisions[ currDivSelection ].name;
		
		if(rankIcon != null)
			rankIcon.SetSprite(Database.multiplayerDB.divisions[ currDivSelection ].resource);
	}
	
	public void SavePressed(){
		
		// For GuildSaveOptions, -10 and null mark unchanged values; privacy is always sent.
		int newIconID = -10;
		int newMinTrohpies = -10;
		bool newIsPrivate = false;
		string newDesc = null;
		
		
		// Each changed value is also written to statHold straight away, so the cache matches what
		// is sent.
		if(statHold.userInfo.guildInfo.desc != txtfield_desc.Text)
		{
			newDesc = txtfield_desc.Text;
			statHold.userInfo.guildInfo.desc = newDesc;
		}
		
		if(statHold.userInfo.guildInfo.minTrophies != Database.multiplayerDB.divisions[ currDivSelection ].minTrophies)
		{
			newMinTrohpies = Database.multiplayerDB.divisions[ currDivSelection ].minTrophies;
			statHold.userInfo.guildInfo.minTrophies = newMinTrohpies;
		}
		
		if(statHold.userInfo.guildInfo.iconID != currFlag.CurAnimIndex )
		{
			newIconID =currFlag.CurAnimIndex;
			statHold.userInfo.guildInfo.iconID = newIconID;
		}
		
		if(txtGStatus.Text == "Private"){
			newIsPrivate = true;
		}
		
		statHold.userInfo.guildInfo.isPublic = !newIsPrivate;
		
		ServerManager.Instance.GuildSaveOptions(newIsPrivate, newMinTrohpies, newIconID, newDesc);
		
		CloseMenu();
	}
	
	
}
