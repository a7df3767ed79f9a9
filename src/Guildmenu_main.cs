/*
 * Builds and runs the main guild screen from the cached guild info in statHold. It shows the name,
 * description, open or private status, members against capacity, the flag, the member list, an
 * optional invite row and the message board. Setup lays all of this out and asks the server for
 * messages, which arrive later through GuildMessagesReceied and are appended to the news list.
 * Buttons open the promote, invite and options submenus through OpenSubmenu, scaled down on phone
 * quality settings. RefreshInfo clears both lists and runs Setup again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Guildmenu_main : GameMenu
{
    private string submenu_options = "menu/Guildmenu_main_options";
	private string submenu_promote = "menu/Guildmenu_main_promotion";
	private string submenu_invite = "menu/Guildmenu_main_invite";
	private string submenu_message = "menu/Guildmenu_main_postmessage";
	
	/// <summary>
	/// Setup swaps these two paths to phone variants on phone quality settings, so list items added
	/// after that use them.
	/// </summary>
	private string userPrefab = "prefabs/ListItems/GuildUserListItem";
	private string invitePrefab = "prefabs/ListItems/GuildInviteListItem";
	private string messagePost = "prefabs/ListItems/GuildMessageboardPost";
	public UIScrollList guildList;
	public UIScrollList newsList;
	
	public SpriteText txtGName;
	public SpriteText txtGDesc;
	public SpriteText txtGStatus;
	public SpriteText txtCapacity;
	
	public GameObject buttOptions;
	
	public GameObject quitConfirmBox;
	public GameObject buttGevent;
	public GameObject buttGLeads;
	
	public PackedSprite top_arrow;
	public PackedSprite bottom_arrow;
	
	public UITextField txtPost;
	
	public void PostMessage()
	{
		D.Log("POST MESSAGE INNER");
		
		// Empty text is never sent. Clearing the field after sending stops the newline check in
		// Update from posting the same text again next frame.
		if(!string.IsNullOrEmpty(txtPost.Text))
		{
			ServerManager.Instance.GuildPostMessage(txtPost.Text);
			txtPost.Text = string.Empty;
		}
	}
	
	/// <summary>
	/// Matches the text field's commit delegate signature; the control argument is ignored.
	/// </summary>
	public void PostMessageDelegate(IKeyFocusable control)
	{
		PostMessage();
	}
	
	public void Setup()
	{
		// The info popup shows once per device. The flag is stored before the popup opens, so
		// later Setup calls, including those from RefreshInfo, skip it.
		if(PlayerPrefs.GetInt("infotut_guildmain",0) == 0)
		{
			PlayerPrefs.SetInt("infotut_guildmain",1);
			HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.guild_main);
		}
		
		buttGevent.SetActive(false);
		
		Backdrop.make(gameObject, this, Backdrop.MultiplayerMenu);
		
		txtGName.Text = statHold.userInfo.guildInfo.name;
		txtGDesc.Text = statHold.userInfo.guildInfo.desc;
		
		
		txtPost.AddFocusDelegate(statHold.TextfieldClearOnSelect );	
		txtPost.SetCommitDelegate(PostMessageDelegate);
		
		if(statHold.userInfo.guildInfo.isPublic){
			txtGStatus.Text = "Open guild";	
		}else{
			txtGStatus.Text = "Private guild";
		}
		
		txtCapacity.Text = statHold.userInfo.guildInfo.users.Count + "/" + statHold.userInfo.guildInfo.maxSize;
		
		
		//FLAG
		GameObject tempF = (GameObject)Instantiate(Resources.Load ("prefabs/ListItems/GuildFlagListItem"));
		tempF.transform.parent = gameObject.transform;
		tempF.GetComponentInChildren<PackedSprite>().PlayAnim(statHold.userInfo.guildInfo.iconID);
		
		
		// NON_RETINA and RETINA use the larger flag position and 1.4 scale; every other setting
		// uses 0.6 scale and the phone list prefabs.
		if(statHold.RetinaQuality == statHold.Quality.NON_RETINA
		|| statHold.RetinaQuality == statHold.Quality.RETINA){
			tempF.transform.localPosition = new Vector3(-492f , 695 , -90);
			tempF.transform.localScale = new Vector3(1.4f , 1.4f , 1f);
		}else{
			userPrefab = "IPhone/GuildUserListItem_IPhone";
			messagePost = "IPhone/GuildMessageboardPost_IPhone";
			tempF.transform.localPosition = new Vector3(-194f , 283 , -90);
			tempF.transform.localScale = new Vector3(0.6f , .6f , 1f);
		}
		
		quitConfirmBox.SetActive(false);
		
		// Two passes put the current user's entry first and then everyone else in stored order;
		// the first loop stops at the first match.
		foreach(GuildUserStruct gs in statHold.userInfo.guildInfo.users){
			if(gs.userID == statHold.userID){
				AddToUserList(gs);
				break;
			}
		}
		
		foreach(GuildUserStruct gs in statHold.userInfo.guildInfo.users){
			if(gs.userID != statHold.userID){
				AddToUserList(gs);
			}
		}
		
		// Any rank above 1 hides the options button.
		if(statHold.userInfo.guildInfo.rank > 1)
		buttOptions.SetActive(false);
		
		// The invite row appears only when the member count is below maxSize and rank is below 50;
		// a private guild also needs rank 1 or 2. Example: rank 30 in an open guild with 8 of 10
		// members sees it, the same user in a private guild does not. guildList.Count here counts
		// member rows only, since the invite row is added after this check.
		bool showInvitePerm = true;
		if(guildList.Count >= statHold.userInfo.guildInfo.maxSize
		|| statHold.userInfo.guildInfo.rank >= 50)
		{
			showInvitePerm = false;
		}
		if(!statHold.userInfo.guildInfo.isPublic
		&& statHold.userInfo.guildInfo.rank > 2  )
		{
			showInvitePerm = false;
		}
		
		if(showInvitePerm)
		{
			GameObject tempI = (GameObject)Instantiate(Resources.Load(invitePrefab));
			// Tapping the row calls InvitePressed on this menu by name.
			tempI.GetComponentInChildren<UIListItem>().scriptWithMethodToInvoke = this;
			tempI.GetComponentInChildren<UIListItem>().methodToInvoke = "InvitePressed";
			guildList.AddItem(tempI);
		}
		
		
		ServerManager.Instance.GetGuildMessages();
		
		// While event 12 is active, the leaderboard button is replaced by the event button that
		// Setup hid earlier.
		if(EventManager.GetEventID(12) > 0)
			SetupForGuildEvent();
	}
	
	public void SetupForGuildEvent(){
		buttGLeads.SetActive(false);
		buttGevent.SetActive(true);
	}
	
	public void InfoPressed()
	{
		D.LogWarning("AN INFO PRESSSSSSSSSSSSSSSSSSED");
		
		HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.guild_main);
	}
	
	
	public void GuildChatPressed()
	{
		HexworldMenuManager.Instance.UI46_OpenChatMenu();	
	}
	
	void Update(){
		Global.UpdateListArrows(guildList, top_arrow ,bottom_arrow);
		
		
		// Both Return and a newline in the field lead to PostMessage, which clears the text so the
		// newline check does not repeat.
		if(Input.GetKeyDown ( KeyCode.Return ) )
		{
			D.LogWarning("POSTED EVENT!");
			PostMessage();
		}
		if(txtPost.Text.Contains("\n")){
			PostMessage();
		}	
	}
	
	/// <summary>
	/// Each message becomes a board post, added in the order received. Nothing is cleared here,
	/// which is why RefreshInfo clears the list before Setup asks again.
	/// </summary>
	public void GuildMessagesReceied(List<GuildMessage> messages){
		foreach (GuildMessage gm in messages){
			GameObject tempC = (GameObject)Instantiate(Resources.Load(messagePost));
			tempC.GetComponentInChildren<GuildMessageboardPost>().Setup(gm);
			newsList.AddItem(tempC);
		}
	}
	
	public void GuildEventInfoPressed(){
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, false, 50f ,50f,1,null);
		return;
	}
	
	/// <summary>
	/// The member and news lists are cleared before Setup rebuilds them; Setup also re-adds the flag
	/// object and requests messages again.
	/// </summary>
	public void RefreshInfo(){
		guildList.ClearList(true);
		newsList.ClearList(true);
		Setup();	
	}
	
	public void AddToUserList(GuildUserStruct gus){
		GameObject tempC = (GameObject)Instantiate(Resources.Load(userPrefab));
		tempC.GetComponentInChildren<GuildUserListItem>().Setup( this, gus );
		guildList.AddItem(tempC);
	}
	
	public void backdropClicked(){
		ClosePressed();	
	}
	
	public void ClosePressed(){
		HexWorldMainManager.Instance.UIref.SetAllButtonsToDefaultAnim();
		Destroy(this.gameObject);	
	}
	
	/// <summary>
	/// Only rank 1 or lower gets the promotion button that sets rank 2; the submenu hides it
	/// otherwise.
	/// </summary>
	public void OpenPromoteOption(GuildUserStruct gus){
		
		bool allowed = false;
		if(statHold.userInfo.guildInfo.rank <= 1)
		{
			allowed = true;
		}
		
		D.Log ("opening sub: " + allowed);
		
		OpenSubmenu(submenu_promote);
		subMenu.GetComponentInChildren<Guildmenu_main_promotion>().Setup(gus,allowed);
		
		// Both phone quality settings shrink submenus to 0.6, matching the smaller phone layout.
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			subMenu.transform.localScale = new Vector3(0.6f , 0.6f , 1f);
		}
	}
	
	public void InvitePressed(){
		OpenSubmenu(submenu_invite);
		subMenu.GetComponentInChildren<Guildmenu_main_invite>().Setup();
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			subMenu.transform.localScale = new Vector3(0.6f , 0.6f , 1f);
		}
	}
	
	public void LeaveGuildPressed(){
		quitConfirmBox.SetActive(true);
	}
	
	public void LeaveGuildConfirm(){
		ServerManager.Instance.GuildLeave();
	}
	public void LeaveGuildCancel(){
		quitConfirmBox.SetActive(false);
	}
	
	public void GuildLeadPressed(){
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, false, 50f ,50f,1, "guild");
		return;
	}
	
	public void OptionsPressed(){
		OpenSubmenu(submenu_options);
		subMenu.GetComponent<Guildmenu_main_options>().Setup();
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			subMenu.transform.localScale = new Vector3(0.6f , 0.6f , 1f);
		}
		
		return;
	}
	
	
}
