/*
 * Runs an in-game chat panel with two scopes, public and guild, each keeping its own capped
 * history of formatted messages. Posts typed into the input field and messages arriving from the
 * server both pass through DisplayMessage. It skips blocked senders, colours the sender name,
 * shows a short preview while the panel is closed, appends to the matching history and rebuilds
 * the visible list. DrawTextList destroys and re-creates one row per stored message of the current
 * scope, newest first, and each row calls back into the menu when its block button is pressed. The
 * open or closed state lives in moveDirection, which decides between a preview and scrolling to
 * the top, and sets the canvas sorting order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// NOTE: "public" chat is synonynmous with "global" chat, both are terms used throughout the game.
/// </summary>
public class UI46_ChatListItem : MonoBehaviour
{
	/// <summary>
	/// Set by Setup, and BlockPressed relies on it, so Setup must run before the row's block button
	/// is used.
	/// </summary>
	private UI46_ChatMenu myPar;
    public Text txtMessage;

    public int uID; //userID of the guy who posted this message, for use in blocks.
    public GameObject blockButt; //deactivate when is self chat message.

    /// <summary>
    /// Fills one row from a stored log entry and remembers the owning menu for the block callback.
    /// The block button is hidden when the entry is the local user's own, has an ID of zero or
    /// less, or has no username; otherwise it keeps the active state the prefab gave it.
    /// </summary>
    public void Setup(ChatData.CHAT_LOG aLog, UI46_ChatMenu par)
    {
        if (aLog.uID == statHold.userID || aLog.uID <= 0 || string.IsNullOrEmpty(aLog.username))
        {   //for system messages, server messages, and user messages
            blockButt.SetActive(false);
        }

        myPar = par;
        uID = aLog.uID;
        txtMessage.text = aLog.message;
    }

    /// <summary>
    /// Passes this row's sender ID to the menu, which records the block, removes that sender from
    /// both histories and rebuilds the list, destroying this row as well.
    /// </summary>
    public void BlockPressed()
    {
        myPar.UserWasBlocked(uID);
    }
}

public class UI46_ChatMenu : MonoBehaviour
{
    /// <summary>
    /// Cap for each history list; DisplayMessage drops the oldest entry once a list grows past it,
    /// so each list holds at most 50 entries.
    /// </summary>
    private const int MAX_MESSAGES = 50;

    public GameObject sliderObj;
    public GameObject previewObj;
    public GameObject timerObj;
    public RectTransform moveRect;
    public RectTransform scrollContent;
    public ScrollRect scrollPanel;
    public Text txt_ChatPreview;
    public InputField txt_posting;
    public Image buttImg_global;
    public Image buttImg_guild;


    public BoxCollider mybox;

    /// <summary>
    /// 1 while the panel is open and 0 while it is closed; only ButtPress_OpenChat changes it.
    /// </summary>
    private int moveDirection;
    private float moveSpeed = 80f;

    /// <summary>
    /// Seconds left before the preview text is cleared; ShowPreview resets it to previewCooldownMAX
    /// and Update counts it down.
    /// </summary>
    private float previewCooldown;
    private float previewCooldownMAX = 4f;

    /// <summary>
    /// Anchored positions for moveRect: startPos when the panel is closed, and endPos, 512 units
    /// lower, when it is open.
    /// </summary>
    private Vector3 startPos = new Vector3(0, 0, 0);
    private Vector3 endPos = new Vector3(0, -512, 0);
    /// <summary>
    /// Public history, oldest first; DrawTextList walks it backwards so the newest message appears
    /// at the top.
    /// </summary>
    private List<ChatData.CHAT_LOG> messages = new List<ChatData.CHAT_LOG>();
    private List<ChatData.CHAT_LOG> Gmessages = new List<ChatData.CHAT_LOG>(); //published to when the message comes from guild chat room

    private List<GameObject> chatGOlist = new List<GameObject>();
    /// <summary>
    /// Seconds before another post is accepted; each accepted post sets it to postCoolDownMAX, and
    /// Update counts it down and hides timerObj when it runs out.
    /// </summary>
    private float postCoolDown;
    private float postCoolDownMAX = 2f;

    /// <summary>
    /// Looked up and cached on first use by SetCanvasSortingOrder.
    /// </summary>
    private Canvas canvasRef = null;

    private string chatPrefab = "UI46/UI46_ChatListItem";

    /// <summary>
    /// Asks the server for a chat room when no room ID is known yet (zero or less), then resets the
    /// input text, the toggle colours, the timer and the box collider.
    /// </summary>
    public void Setup()
    {
        if (statHold.chatRoom <= 0)
        {
            ServerManager.Instance.RequestChatRoom();
        }
        txt_posting.text = "enter text";
        SetToggleButtonStates();
        timerObj.SetActive(false);
        mybox.enabled = false;
    }

    /// <summary>
    /// Each countdown stops once it reaches zero or below, so its hide or clear action runs once
    /// per cooldown; a 2 s post cooldown at 60 fps lasts about 120 frames before timerObj is
    /// hidden.
    /// </summary>
    void Update()
    {

        if (postCoolDown > 0f)
        {
            postCoolDown -= Time.deltaTime;
            if (postCoolDown <= 0f)
            {
                timerObj.SetActive(false);
            }
        }
        if (previewCooldown > 0f)
        {
            previewCooldown -= Time.deltaTime;
            if (previewCooldown <= 0f)
            {
                txt_ChatPreview.text = "";
            }
        }
    }

    public void TxtValueChanged()
    {
        // Strips newlines so a post is always a single line.
        txt_posting.text = txt_posting.text.Replace("\n", string.Empty);
    }
    void ShowPreview(string msg)
    {
        txt_ChatPreview.text = msg;
        previewCooldown = previewCooldownMAX;
    }

    /// <summary>
    /// The cooldown starts before the connection check, so a post made while disconnected still
    /// locks posting for two seconds and leaves the typed text in the field.
    /// </summary>
    public void PostMessage()
    {
        if (postCoolDown > 0f)
        { return; }
        if(string.IsNullOrEmpty(txt_posting.text))
        { return; }

        postCoolDown = postCoolDownMAX;
        timerObj.SetActive(true);
        if (!ServerManager.Instance.sf.IsConnected)
        {
            return;
        }

        if (!string.IsNullOrEmpty(txt_posting.text))
        {
            string outString = txt_posting.text;


            //strip out the empty tags before they get sent to the server.
            outString = ChatData.StripReservedTags(outString);
            outString = BadwordsFilter.CheckForBadWords(outString);

            string publicName = BadwordsFilter.CheckForBadWords(statHold.userInfo.displayName);

            publicName = ChatData.StripReservedTags(publicName);
            // The sender's own message is shown locally at once, under the unfiltered display
            // name, before anything is sent.
            DisplayMessage(statHold.userInfo.displayName, outString, statHold.userID, ChatData.currentScope);
            if (ChatData.currentScope == ChatData.CHAT_SCOPE.GUILD)
            {
                // In guild scope with no guild, the view switches to public and the method ends
                // without sending or clearing the input.
                if (statHold.userInfo.guildInfo.guildID <= 0)
                {
                    ButtPress_TogglePublic();
                    return;
                }
                ServerManager.Instance.SendGuildChatMessage(outString);
            }
            // Public messages are sent only once a room ID is known.
            if (ChatData.currentScope == ChatData.CHAT_SCOPE.PUBLIC && statHold.chatRoom > 0)
            {
                // The filtered sender name plus ChatData.hideChatNameStr is put in front of the
                // text; on receipt, ReceivePublicMessage takes the displayed name from
                // ChatData.ParseOutPublicNameTag.
                string attatchID = publicName + ChatData.hideChatNameStr;
                outString = outString.Insert(0, attatchID);
                ServerManager.Instance.SendPublicChatMessage(outString);//use server manager for sending public message here
            }
            
            txt_posting.text = "";

            //we post a new message, lets scroll up to see it and as knowledge that it has posted.
            //Currently we only do this if we are already open. if closed we just show a preview.
            if (moveDirection == 1)
            {
                ScrollToTop();
            }
        }
    }

    /// <summary>
    /// The uName argument is overwritten by the name that ParseOutPublicNameTag returns through its
    /// out parameter.
    /// </summary>
    public void ReceivePublicMessage(string uName, string msg, int uID)
    {
        msg = ChatData.ParseOutPublicNameTag(msg, out uName);
        DisplayMessage(uName, msg, uID, ChatData.CHAT_SCOPE.PUBLIC);
    }
    public void EnablePublicChat()
    {
        D.LogWarning("public chatroom joined! " + statHold.chatRoom);
    }
    /// <summary>
    /// Guild messages are dropped while the local user has no guild.
    /// </summary>
    public void ReceiveGuildMessage(string uName, string msg, int uID)
    {
        if (statHold.userInfo.guildInfo.guildID <= 0)
        {
            return;
        }
        DisplayMessage(uName, msg, uID, ChatData.CHAT_SCOPE.GUILD);
    }


    /// <summary>
    /// Toggles the panel. It does nothing while a tutorial is open or while the tutorial_batt_003
    /// preference is zero or less. Closing restores the preview, moves the panel to startPos and
    /// sets the canvas sorting order to -1. Opening hides the preview, moves the panel to endPos,
    /// scrolls to the newest message, sets the sorting order to 1, enables the box collider and, in
    /// the HexWorld scene, closes all other menus.
    /// </summary>
    public void ButtPress_OpenChat()
    {
		if (statHold.TutorialOpen || UserPrefKeys.GetInt("tutorial_batt_003", 0) <= 0) {
			return;
		}
        if (statHold.chatRoom <= 0)
        {
            ServerManager.Instance.RequestChatRoom();
        }
        if (moveDirection == 1)
        {
            previewObj.SetActive(true);
            moveRect.anchoredPosition = new Vector2(startPos.x, startPos.y);
            moveDirection = 0;
            SetToggleButtonStates();
            SetCanvasSortingOrder(-1);
            mybox.enabled = false;
        }
        else
        {
            previewObj.SetActive(false);
            moveRect.anchoredPosition = new Vector2(endPos.x, endPos.y);
            moveDirection = 1;
            SetToggleButtonStates();
            ScrollToTop();
            SetCanvasSortingOrder(1);
            mybox.enabled = true;
            if (Application.loadedLevelName == "HexWorld")
            {
                HexworldMenuManager.Instance.CloseAllMenus();
            }
        }
    }
    /// <summary>
    /// Acts only when the panel is open, so calling it while closed does nothing.
    /// </summary>
    public void CloseChat()
    {
        if (moveDirection == 1)
        {
            ButtPress_OpenChat();
        }

    }
    /// <summary>
    /// Switching to guild scope needs a guild ID above zero; otherwise the panel is closed and an
    /// error popup is shown.
    /// </summary>
    public void ButtPress_ToggleGuild()
    {
        if (statHold.userInfo.guildInfo.guildID > 0)
        {
            ChatData.currentScope = ChatData.CHAT_SCOPE.GUILD;
            ScrollToTop();
            SetToggleButtonStates();
            DrawTextList();
        }
        else
        {
            CloseChat();
            HexworldMenuManager.Instance.OpenErrorPopup("Not in a guild", "Join a guild to chat with friends and discuss strategies!", 50f, 50f, 1, 50, true);
        }
    }
    public void ButtPress_TogglePublic()
    {
        ChatData.currentScope = ChatData.CHAT_SCOPE.PUBLIC;
        ScrollToTop();
        SetToggleButtonStates();
        DrawTextList();
    }

    /// <summary>
    /// Finds the object named Canvas on the first call and reuses its Canvas component after that.
    /// </summary>
    void SetCanvasSortingOrder(int i)
    {
        if (canvasRef == null)
        {
            canvasRef = GameObject.Find("Canvas").GetComponent<Canvas>();
        }
        canvasRef.sortingOrder = i;

    }

    /// <summary>
    /// Green marks the active scope; any other scope value leaves both buttons white.
    /// </summary>
    void SetToggleButtonStates()
    {
        if (ChatData.currentScope == ChatData.CHAT_SCOPE.PUBLIC)
        {
            buttImg_global.color = Color.green;
            buttImg_guild.color = Color.white;
        }
        else if (ChatData.currentScope == ChatData.CHAT_SCOPE.GUILD)
        {
            buttImg_global.color = Color.white;
            buttImg_guild.color = Color.green;
        }
        else
        {
            buttImg_global.color = Color.white;
            buttImg_guild.color = Color.white;
        }
    }
    void ScrollToTop()
    {
        scrollPanel.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Rebuilds the list from scratch: every previous row is destroyed, then one prefab instance is
    /// made for each stored message of the current scope. Rows sit 42 units apart starting at y =
    /// -25, so with three messages the newest is at -25, the next at -67 and the oldest at -109.
    /// </summary>
    void DrawTextList()
    {
        string txt = "";
        float currentHeight = 0f;

        //clear out the existing objects to save space
        if (chatGOlist.Count > 0)
        {
            for (int i = 0; i < chatGOlist.Count; i++)
            {
                Destroy(chatGOlist[i]);
            }
            chatGOlist.Clear();
        }

        //make and place well named text items.        
        if (ChatData.currentScope == ChatData.CHAT_SCOPE.PUBLIC)
        {
            if (messages.Count <= 0)
            {
                return;
            }
            for (int i = messages.Count - 1; i >= 0; i--)
            {
                GameObject g = Instantiate(Resources.Load(chatPrefab)) as GameObject;
                RectTransform r = g.GetComponent<RectTransform>();
                r.transform.SetParent(scrollContent.transform);
                r.localScale = new Vector3(1,1,1);
                // Position and size are reset after parenting so that only anchoredPosition sets
                // where the row sits.
                r.localPosition = Vector3.zero;
                r.sizeDelta = Vector2.zero;
                r.anchoredPosition = new Vector2(0, -25f + currentHeight);
                chatGOlist.Add(g);
                currentHeight -= 42f;

                g.GetComponentInChildren<UI46_ChatListItem>().Setup(messages[i], this);
            }
        }
        else if (ChatData.currentScope == ChatData.CHAT_SCOPE.GUILD)
        {
            if (Gmessages.Count <= 0)
            {
                return;
            }
            for (int i = Gmessages.Count - 1; i >= 0; i--)
            {
                GameObject g = Instantiate(Resources.Load(chatPrefab)) as GameObject;
                RectTransform r = g.GetComponent<RectTransform>();
                r.transform.SetParent(scrollContent.transform);
                r.localScale = new Vector3(1, 1, 1);
                r.localPosition = Vector3.zero;
                r.sizeDelta = Vector2.zero;
                r.anchoredPosition = new Vector2(0, -25f + currentHeight);

                chatGOlist.Add(g);
                currentHeight -= 42f;

				g.GetComponentInChildren<UI46_ChatListItem>().Setup (Gmessages[i], this);
            }
        }
    }

    /// <summary>
    /// Adds the ID to ChatData's blocked users, then removes every entry from that sender in both
    /// histories. The index steps back after each removal so the element that slides into the freed
    /// slot is still checked; blocking B in [A,B,B,C] removes index 1, tests index 1 again, removes
    /// again and leaves [A,C].
    /// </summary>
    public void UserWasBlocked(int uID)
    {
        ChatData.CHAT_LOG log = new ChatData.CHAT_LOG();
        log.uID = uID;
        ChatData.AddBlockedUser(log);
        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i].uID == uID)
            {
                messages.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < Gmessages.Count; i++)
        {
            if (Gmessages[i].uID == uID)
            {
                Gmessages.RemoveAt(i);
                i--;
            }
        }
        DrawTextList();
    }

    /// <summary>
    /// Blocked senders are dropped before anything is shown or stored. The text goes through
    /// ChatData.ParseReservedTags, and the name is wrapped in a green rich-text colour tag for the
    /// local user or a cyan one for anyone else.
    /// </summary>
    void DisplayMessage(string name, string message, int uID, ChatData.CHAT_SCOPE scope)
    {
        if (ChatData.UserIsBlocked(uID))
        {
            return;
        }

        string outString = "";

        message = ChatData.ParseReservedTags(message);

        if (statHold.userID == uID)
        {   //green text for self
            outString = "<color=#00ff00ff>" + name + ": </color>"; ;
            outString += message;
        }
        else
        {   //cyan for other
            outString = "<color=#00ffffff>" + name + ": </color>"; ;
            outString += message;
        }

        // A preview appears only while the panel is closed and the message belongs to the active
        // scope.
        if (ChatData.currentScope == scope && moveDirection == 0)
        {
            ShowPreview(outString);
        }
        //add to list
        
        if (scope == ChatData.CHAT_SCOPE.PUBLIC)
        {
            ChatData.CHAT_LOG log = new ChatData.CHAT_LOG();
            log.message = outString;
            log.username = name;
            log.uID = uID;

            // Appending and then removing index 0 keeps the newest 50, so the 51st message pushes
            // out the first.
            messages.Add(log);
            if (messages.Count > MAX_MESSAGES)
            {
                messages.RemoveAt(0);
            }
        }
        else if (scope == ChatData.CHAT_SCOPE.GUILD)
        {
            ChatData.CHAT_LOG log = new ChatData.CHAT_LOG();
            log.message = outString;
            log.username = name;
            log.uID = uID;

            Gmessages.Add(log);
            if (Gmessages.Count > MAX_MESSAGES)
            {
                Gmessages.RemoveAt(0);
            }
        }
        // The list is rebuilt for every stored message, including one in a scope that is not
        // currently shown.
        DrawTextList();
    }
}
