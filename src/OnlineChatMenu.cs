using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slide-out chat panel. One live instance is kept in _instance; message history lives in static
/// per-scope logs, so it outlives the panel and a reopened panel rebuilds from it.
/// </summary>
public class OnlineChatMenu : GameMenu 
{	
	/// <summary>
	/// One chat line. username already carries a colour tag prefix, and timestamp is the int form
	/// made by ToTimeStamp.
	/// </summary>
	public struct CHAT_LOG
	{
		public string username;
		public string message;
		public int timestamp;
	}
	
	//MODES
	public enum CHAT_SCOPE
	{
		NONE = 0,
		GUILD = 1,
		PUBLIC = 2,
		PRIVATE = 3
	};
	
	
	
	/////////////////////////////////////////////////
	//MEMBERS////////////////////////////////////////
	/////////////////////////////////////////////////
	public UITextField txtPost;
	public UIScrollList messageScrollList;
	public EZScreenPlacement ezplacer;
	public GameObject sliderObj;
	
	private const float moveSpeed = 80.0f;
	
	Vector3 startPos = new Vector3( 0,0,0 );
	/// <summary>
	/// Closed position: the slider moves 890 units left of startPos.
	/// </summary>
	Vector3 endPos = new Vector3( -890 ,0,0);
	
	/// <summary>
	/// 0 slides the panel to startPos (open), 1 slides it to endPos (closed).
	/// </summary>
	private int moveDirection = 0;
	
	/// <summary>
	/// Height kept for the top part; the bottom window gets the rest of the camera height.
	/// </summary>
	const float subTopPartSpace = 186;
	
	public GameObject topPart;
	public GameObject slideButton;

	
	//messages
	public window bottWindow;
	private static OnlineChatMenu _instance = null;
	/// <summary>
	/// Static, so logs persist across panel instances. Only PUBLIC and GUILD get lists, in Awake;
	/// any other scope would throw in DisplayMessage.
	/// </summary>
	private static Dictionary<CHAT_SCOPE, List<CHAT_LOG>> chat_logs = new Dictionary<CHAT_SCOPE, List<CHAT_LOG>>();
	/// <summary>
	/// Colour picked per user id, kept for the app session so a user keeps one colour.
	/// </summary>
	private static Dictionary<int, Color> user_colors = new Dictionary<int, Color>();
	private CHAT_SCOPE currentScope = OnlineChatMenu.CHAT_SCOPE.GUILD; //the current scope
	
	//object management
	private static int MAX_CHAT_MESSAGES = 50;
	private Object chatPrefab;
	
	/////////////////////////////////////////////////
	//METHODS////////////////////////////////////////
	/////////////////////////////////////////////////
	public static OnlineChatMenu Instance 
	{
		get { return _instance; }
	}
	
   	private void Awake() 
	{
		//LOAD the bundle depending on resolution
		if(statHold.RetinaQuality == statHold.Quality.RETINA || statHold.RetinaQuality == statHold.Quality.NON_RETINA){
			chatPrefab = Resources.Load("menu/OnlineChatMenuListItem");
		}
		else{
			chatPrefab = Resources.Load("menu/OnlineChatMenuListItem_IPhone");
		}
		
		//ENFORCE SINGLETON
		if(_instance != null) 
		{
			D.LogWarning("There should not be more than one chat menu open at once!");
			// The previous panel is destroyed before this one takes over as _instance.
			Destroy(_instance.gameObject);
		}
		_instance = this;

		//setup chat logs
		if(!chat_logs.ContainsKey(CHAT_SCOPE.PUBLIC)) 
		{
			chat_logs.Add(CHAT_SCOPE.PUBLIC, new List<CHAT_LOG>());
		}
		if(!chat_logs.ContainsKey(CHAT_SCOPE.GUILD)) 
		{
			chat_logs.Add(CHAT_SCOPE.GUILD, new List<CHAT_LOG>());
		}
		
	}
	
	private void Start() {
		
		float multi = 1.0f;
		//retina, size down
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			// Phone builds halve the local scale, so the window height is scaled back up by 5.1/2
			// = 2.55.
			multi = 5.1f/2.0f;
		}
		ezplacer.SetCamera(HexWorldMainManager.Instance.UIref.UICam);
		ezplacer.UpdateCamera();
		
		Vector3 camPos = HexWorldMainManager.Instance.UIref.UICam.transform.position;
		
		//set up position and sizing on chat messages
		topPart.transform.position = new Vector3(topPart.transform.position.x, camPos.y, topPart.transform.position.z);
		// Moves the top part to the top edge of the orthographic UI camera: centre y plus half
		// height.
		topPart.transform.Translate(new Vector3(0, HexWorldMainManager.Instance.UIref.UICam.orthographicSize, 0));
		
		// Example: an orthographic size of 400 gives 800 - 186 = 614 for the bottom window.
		float newHeight = (HexWorldMainManager.Instance.UIref.UICam.orthographicSize*2.0f)-subTopPartSpace;
		
		//set height to fit screen under top
		bottWindow.m_Height = newHeight*multi;
		bottWindow.Refresh();

		//phone and retina resets.
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			// Because of the halved scale, phones offset by a quarter of the height instead of a
			// half.
			messageScrollList.gameObject.transform.position = new Vector3(messageScrollList.gameObject.transform.position.x, bottWindow.gameObject.transform.position.y - (bottWindow.m_Height/4.0f), messageScrollList.gameObject.transform.position.z);
			slideButton.transform.Translate(new Vector3(0, 55, 0));
		}
		else{
			messageScrollList.gameObject.transform.position = new Vector3(messageScrollList.gameObject.transform.position.x, bottWindow.gameObject.transform.position.y - (bottWindow.m_Height/2.0f), messageScrollList.gameObject.transform.position.z);
		}
		
		//setup scroll list resrictions
		messageScrollList.viewableArea = new Vector2( messageScrollList.viewableArea.x, bottWindow.m_Height-33 );
		
		//setup commit of post delegate
		txtPost.SetCommitDelegate(PostMessageDelegate);
		
		// A zero-delay Invoke runs next frame, since messages can't be added during the startup
		// frame.
		Invoke("DelayedStart", 0.0f);
		
	}

	private void PostMessageDelegate(IKeyFocusable control)
	{
		D.Log("[MESSAGE POST] pressed");
		D.Log("[MESSAGE POST] control: " + control.Content);
		D.Log("[MESSAGE POST] txt: " + txtPost.Text);
		PostMessage();
	}
	
	//can't add messages during startup frame
	private void DelayedStart() {
		if( statHold.userInfo.guildInfo.guildID > 0 ) {
			currentScope = CHAT_SCOPE.NONE;
			EnableGuildChat();
		}
	}
	
	/////////////////////////////////////////////////
	public void ToggleOpen()
	{
		// The panel only opens for guild members; closing is always allowed.
		if(moveDirection == 1 && statHold.userInfo.guildInfo.guildID <= 0){
			HexworldMenuManager.Instance.OpenErrorPopup("Not in a guild!", "Join a guild to chat with friends.", 50f, 50f, 1, 0);
			return;
		}
		
		if(moveDirection == 0){
			moveDirection = 1; // Close
		}else{
			moveDirection = 0; // Open
		}
	}
	
	/////////////////////////////////////////////////
	private GameObject CreateNewTextEntry(CHAT_LOG message) {
		GameObject chatBalloon = Instantiate(chatPrefab) as GameObject;
		OnlineChatMenuListitem chatBalloonComponent = chatBalloon.GetComponentInChildren<OnlineChatMenuListitem>();
		if(chatBalloonComponent != null)
		{
			chatBalloonComponent.Setup(message.username, message.message, message.timestamp);
		}
		return chatBalloon;
	}
	
	/////////////////////////////////////////////////
	public void DisplayMessage(CHAT_LOG message, CHAT_SCOPE scope)
	{
		if(messageScrollList != null && chatPrefab != null)
		{
			GameObject newText = CreateNewTextEntry(message);
			// Computed but not read below.
			bool isBackall = false;
			if(messageScrollList.ScrollPosition == 1f || messageScrollList.UnviewableArea <= 0)
			{
				isBackall = true;
			}
			D.Log("Posting scope: " + scope.ToString() + " msg: " + message);
			// The message is logged even when its scope isn't on screen, so it shows up after a
			// scope switch.
			chat_logs[scope].Add(message);
			while(chat_logs[scope].Count > MAX_CHAT_MESSAGES)
			{
				chat_logs[scope].RemoveAt(0);
			}
			
			if( scope == currentScope ) {
				// Inserted at the end, so the list runs oldest first.
				messageScrollList.InsertItem( newText.GetComponentInChildren<UIListItemContainer>(), messageScrollList.Count );
			}
			else
			{
				Destroy(newText);
			}
		}
	}
	
	private void Update() {
		
		//pressing enter (KEY DOWN FEELS BETTER!), also seems to work across retina/android, but the clear event might also be a good idea...
		if( Input.GetKeyDown( KeyCode.Return ) ) {
			// Enter and a typed newline both post; PostMessage clears the field, so a second call
			// that frame finds it empty.
			PostMessage();
		}
		
		//always post on newline
		if( txtPost.Text.Contains( "\n" ) ) {
			PostMessage();
		}
		
		//allow dragging and slide
		if(moveDirection == 0 && sliderObj.transform.localPosition.x < startPos.x)
		{
			sliderObj.transform.Translate(new Vector3(moveSpeed,0,0)); // Goes to start position
			if(sliderObj.transform.localPosition.x > startPos.x)
			{
				sliderObj.transform.localPosition = startPos; // Finish start movement
			}
		}
		else if(moveDirection == 1 )
		{
			if( sliderObj.transform.localPosition.x > endPos.x)
			{
				sliderObj.transform.Translate(new Vector3(-moveSpeed,0,0)); // Goes to end position
				if(sliderObj.transform.localPosition.x < endPos.x)
				{
					sliderObj.transform.localPosition = endPos; // Finish end movement
				}
			}			
		}
	}
	
  /// <summary>
  /// Unhide the scroll bar.
  ///  NOTE* there is a bug when creating UIScrollList from a prefab, and needing
  ///  to activate the scroll bar manually, kind of a hassle, if it seems to be fully losing
  ///  activation we can have that hack here(or somewhere else), but for now this will work for when the system is behaving correctly.
  /// </summary>
	private void UnHideScrollBar() {
		
		//this should hopefully do it, renderer marks us as enabled, and I do not think we filled the scroll properly, something about the scroll list not properly activating when
		//created from a prefab, this is a hack, we may need to do something to clear its slider knob first which may have been created
		messageScrollList.slider.renderer.enabled = true;
		//also need to deal with dervied renderers
		foreach(Renderer renderer in messageScrollList.slider.GetComponentsInChildren<Renderer>()) {
			renderer.enabled = true;
		}
		
		if( messageScrollList.slider.GetKnob() != null ) {
			if( messageScrollList.slider.GetKnob().collider != null ) {
				// The knob's old collider is removed straight away so the new BoxCollider replaces
				// it and doesn't sit beside it.
				DestroyImmediate( messageScrollList.slider.GetKnob().collider );
				
			}
			messageScrollList.slider.GetKnob().gameObject.AddComponent<BoxCollider>();
		}
		
	}
	
	/////////////////////////////////////////////////
  /// hashing colors sucks a bit, so randomly generating new colors instead
	private Color GetUserChatColor(int userid) 
	{
		Color color = Color.black;
		string colorStr = string.Empty;
		if(!user_colors.ContainsKey(userid))
		{
			// Each channel is at least 0.25, which keeps names off near-black.
			color = new Color(Random.Range(0.25f, 1f), Random.Range(0.25f, 1f), Random.Range(0.25f, 1f));
			user_colors[userid] = color;
		}
		else
		{
			color = user_colors[userid];
		}
		return color;
	}

	/////////////////////////////////////////////////
	private void ReceivePublicMessage(string username, string message, int userid)
	{
	}
	
	public void ReceiveGuildMessage(string username, string message, int userid) {
		Color color = GetUserChatColor(userid);
		string colorStr = string.Empty;
		// Hex pieces are not zero-padded; channels under 16 give one digit, so the tag can be
		// shorter than six digits.
		colorStr += ((int)(color.r * 255)).ToString("x");
		colorStr += ((int)(color.g * 255)).ToString("x");
		colorStr += ((int)(color.b * 255)).ToString("x");
		
		CHAT_LOG newLog;
		newLog.username = "[#"+colorStr+"]"+ username;
		newLog.message = message;
		newLog.timestamp = System.DateTime.Now.ToTimeStamp();
		
		D.Log("ReceiveGuildMessage");
		DisplayMessage(newLog, CHAT_SCOPE.GUILD);
	}
	
	/////////////////////////////////////////////////
	public void PostMessage() {
		
		D.Log("MESSAGE POSTED");
		if(!string.IsNullOrEmpty(txtPost.Text))
		{
			if(currentScope == CHAT_SCOPE.GUILD)
			{
				ServerManager.Instance.SendGuildChatMessage(txtPost.Text);
			}
			else if(currentScope == CHAT_SCOPE.PUBLIC)
			{
				// With no chat room assigned the public post is dropped without showing it and the
				// text stays in the field.
				if(statHold.chatRoom > 0)
				{
					ServerManager.Instance.SendPublicChatMessage(txtPost.Text);
				}
				else
				{
					return;
				}
			}
			
			// Our own message is shown locally right after sending; it is not waited for from the
			// server.
			Color color = GetUserChatColor(statHold.userID);
			string colorStr = string.Empty;
			colorStr += ((int)(color.r * 255)).ToString("x");
			colorStr += ((int)(color.g * 255)).ToString("x");
			colorStr += ((int)(color.b * 255)).ToString("x");
			
			CHAT_LOG newLog;
			newLog.username = "[#"+colorStr+"]"+ statHold.userInfo.displayName;
			newLog.message = txtPost.Text;
			newLog.timestamp = System.DateTime.Now.ToTimeStamp();
			
			D.Log("void post message");
			DisplayMessage(newLog, currentScope);
			txtPost.Text = string.Empty;
		}
	}
	
	/////////////////////////////////////////////////
	private List<CHAT_LOG> GetMessagesFromLog(CHAT_SCOPE scope)
	{
		// Returns a copy so the caller loops safely, and an empty list for a scope with no log.
		List<CHAT_LOG> logs = new List<CHAT_LOG>();
		if(chat_logs.ContainsKey(scope))
		{
			for(int i=0; i<chat_logs[scope].Count; ++i)
			{
				logs.Add(chat_logs[scope][i]);
			}
		}
		return logs;
	}
	
	/////////////////////////////////////////////////
	public void EnableGuildChat()
	{
		// Does nothing if guild chat is already shown. A rebuild adds oldest first, then scrolls
		// to 1.
		if(currentScope != CHAT_SCOPE.GUILD) {
			if( messageScrollList.Count > 0 ) {
				messageScrollList.ClearList(true);
			}
			bool render = false;
			//reload the message list
			List<CHAT_LOG> logs = GetMessagesFromLog(CHAT_SCOPE.GUILD);
			foreach(CHAT_LOG log in logs)
			{
				messageScrollList.AddItem(CreateNewTextEntry(log));
				render = true;
			}
			// The scroll bar is re-enabled only when content overflows.
			if( render && messageScrollList.UnviewableArea > 0 ) {
				UnHideScrollBar();
			}
			messageScrollList.ScrollListTo( 1f );
			
			currentScope = CHAT_SCOPE.GUILD;
		}
	}
	
	
	/////////////////////////////////////////////////
	public void EnablePublicChat()
	{
		if(currentScope != CHAT_SCOPE.PUBLIC) 
		{
			if(statHold.chatRoom > 0)
			{
				messageScrollList.ClearList(true);
			}
			// With no room assigned yet, one is requested and the scope stays unchanged, so the
			// list is left as it is.
			if(statHold.chatRoom <= 0)
			{
				ServerManager.Instance.RequestChatRoom();
			}
			else
			{
				if( messageScrollList.Count > 0 ) {
					messageScrollList.ClearList(true);
				}
				bool render = false;
				//reload the message list
				List<CHAT_LOG> logs = GetMessagesFromLog(CHAT_SCOPE.PUBLIC);
				foreach(CHAT_LOG log in logs)
				{
					messageScrollList.AddItem(CreateNewTextEntry(log));
					render = true;
				}
				if( render && messageScrollList.UnviewableArea > 0 ) {
					UnHideScrollBar();
				}
				messageScrollList.ScrollListTo( 1f );
				
				currentScope = CHAT_SCOPE.PUBLIC;
			}
		}
	}
}
