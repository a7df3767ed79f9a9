// The start's scene table, standing in for the Unity scenes: scene name -> the project's MonoBehaviours that
// the scene's root objects carry ("Type", or "Object name=TypeA+TypeB", a type with its inspector values as
// "Type{field=value;ref=@Object}"). Types are looked up by name when the scene loads, so an entry whose class
// is not in the build yet is logged and skipped.
using StandIn;

public static class Scenes
{
    public static void Install()
    {
        // Prefabs whose script is not named like them.
        Engine.PrefabScripts["menu/ServResponseBlock"] = new[] { "ServerBlockerWait" };
        // The battle's turn banner and floating texts, whose scripts are named otherwise than their prefabs.
        Engine.PrefabScripts["menu/turnStartingMenu"] = new[] { "TurnStartingMenu" };
        Engine.PrefabScripts["menu/ScrollingText"] = new[] { "ScrollingTextScript1" };
        // The chat panel: its slider opens and closes it, the post button sends what txt_posting holds, the two
        // tabs switch between global and guild chat. It and its rows are uGUI objects, placed by the RectTransform
        // that the prefab's root carries.
        Engine.AddPrefab("UI46/UI46_ChatMenu", "UI46_ChatMenu=RectTransform",
            "sliderObj=UIButton{methodToInvoke=ButtPress_OpenChat;scriptWithMethodToInvoke=@UI46_ChatMenu}",
            "buttPost=UIButton{methodToInvoke=PostMessage;scriptWithMethodToInvoke=@UI46_ChatMenu}",
            "buttImg_global=UIButton{methodToInvoke=ButtPress_TogglePublic;scriptWithMethodToInvoke=@UI46_ChatMenu}",
            "buttImg_guild=UIButton{methodToInvoke=ButtPress_ToggleGuild;scriptWithMethodToInvoke=@UI46_ChatMenu}");
        Engine.AddPrefab("UI46/UI46_ChatListItem", "UI46_ChatListItem=RectTransform", "blockButt=UIButton{methodToInvoke=BlockPressed;scriptWithMethodToInvoke=@UI46_ChatListItem}");
        // A dungeon's progress menu: the next battle, the harder modes and the list of its rewards.
        Engine.AddPrefab("menu/ResetDungeonProgress",
            "nextBattButton=UIButton{methodToInvoke=NextBattlePressed;scriptWithMethodToInvoke=@ResetDungeonProgress}",
            "buttNormalMode=UIButton{methodToInvoke=SetDifficultyNormal;scriptWithMethodToInvoke=@ResetDungeonProgress}",
            "buttHardMode=UIButton{methodToInvoke=SetDifficultyHard;scriptWithMethodToInvoke=@ResetDungeonProgress}",
            "buttHellMode=UIButton{methodToInvoke=SetDifficultyHell;scriptWithMethodToInvoke=@ResetDungeonProgress}",
            "buttRewards=UIButton{methodToInvoke=OpenRewards;scriptWithMethodToInvoke=@ResetDungeonProgress}");
        // The options: sound on and off, and the platform's achievements (Game Center, Google Play).
        Engine.AddPrefab("prefabs/Menus/OptionMenu",
            "buttMusic=UIButton{methodToInvoke=ToggleMusic;scriptWithMethodToInvoke=@OptionMenu}",
            "buttGC=UIButton{methodToInvoke=gamecenterPressed;scriptWithMethodToInvoke=@OptionMenu}",
            "buttGP=UIButton{methodToInvoke=googlePlayPressed;scriptWithMethodToInvoke=@OptionMenu}",
            // Credits, the studio's pages (the engine stand-in logs the page opened) and clear.
            "buttCredits=UIButton{methodToInvoke=CreditsPressed;scriptWithMethodToInvoke=@OptionMenu}",
            "buttFB=UIButton{methodToInvoke=FBPressed;scriptWithMethodToInvoke=@OptionMenu}",
            "buttTwit=UIButton{methodToInvoke=TwitPressed;scriptWithMethodToInvoke=@OptionMenu}",
            "buttWebsite=UIButton{methodToInvoke=WebsitePressed;scriptWithMethodToInvoke=@OptionMenu}",
            "cleardata=UIButton{methodToInvoke=ClearPressed;scriptWithMethodToInvoke=@OptionMenu}");
        // The new player pack's banner in the hub's event list: a tap opens the store at the pack.
        foreach (string pack in new[] { "newplayerpack_notif", "newplayerpack_notif_nonret", "newplayerpack_notif_IPhone" })
        {
            Engine.PrefabScripts["prefabs/playerpacks/" + pack] = new[] { "PlayerPromo" };
            Engine.AddPrefab("prefabs/playerpacks/" + pack, pack + "=UIButton{methodToInvoke=PointToPromo;scriptWithMethodToInvoke=@" + pack + "}");
        }
        // An event's notice row on the hub: the row that joins the hub's event list is the notice itself.
        Engine.AddPrefab("menu/ListItems/EventNoticeListItem", "EventNoticeListItem=EventNoticeListItem{myPar=@EventNoticeListItem}");
        Engine.AddPrefab("IPhone/event/EventNoticeListItem_IPhone", "EventNoticeListItem_IPhone=EventNoticeListItem{myPar=@EventNoticeListItem_IPhone}");
        // A news row of the multiplayer menu: its icon starts the revenge battle.
        Engine.AddPrefab("prefabs/ListItems/newsListItem", "buttIcon=UIButton{methodToInvoke=StartRematch;scriptWithMethodToInvoke=@newsListItem}");
        // The store's real-money rows (Android): a pack's buy button, and the new player pack's.
        Engine.AddPrefab("prefabs/ListItems/StoreListItem2", "myButt=UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@block1}");
        Engine.PrefabScripts["prefabs/ListItems/storeListItemNewPack"] = new[] { "StoreListItemSpecial" };
        Engine.AddPrefab("prefabs/ListItems/storeListItemNewPack", "buyButt=UIButton{methodToInvoke=BuyPressed;scriptWithMethodToInvoke=@storeListItemNewPack}");
        // The units' models (downloaded bundles, or the characters folder): each carries its controller.
        foreach (string model in new[] { "hero", "archer", "deathknight", "guardcat", "jackal" })
        {
            Engine.PrefabScripts[model] = new[] { "CharController" };
            Engine.PrefabScripts["Battle/Prefabs/Characters/" + model] = new[] { "CharController" };
            Engine.PrefabScripts["Battle/Prefabs/Characters/V2/" + model] = new[] { "CharController" };
        }
        // The boot: the versions are the values that the scene's inspector gives PreStart.
        Engine.AddScene("PreStart", "PreStart{currentVersion=1.0;externalVersion=1.0}");
        Engine.AddScene("startScene", "StartSceneManager");
        // The login path: connect, log in, and the scenes a failed or lost connection leads to. The
        // SFSManager of these scenes does not check the connection on waking: each handles a missing one.
        Engine.AddScene("ConnectingScene", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "ConnectionManager{sfsManager=@SFSManager}");
        Engine.AddScene("loginScreenTest", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "UICamera=Camera", "loginAlt{sfsManager=@SFSManager}",
            "ClearButton=UIButton{methodToInvoke=ClearPressed;scriptWithMethodToInvoke=@loginAlt}");
        // The login choice menu (the portal's login): its No button closes the overwrite question.
        Engine.AddPrefab("menu/LoginChoiceMenu", "yesNoSection/butt_no=UIButton{methodToInvoke=NoPressed;scriptWithMethodToInvoke=@LoginChoiceMenu}");
        // A client older than the settings' minClientVersion: the update scene, whose button opens the store page.
        Engine.AddScene("RequestUpdateScene", "UICamera=Camera", "UpdateOkButton=UpdateOkButton+UIButton{methodToInvoke=UpdatePressed;scriptWithMethodToInvoke=@UpdateOkButton}");
        Engine.AddScene("betweenConnect", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "connectionCheck{sfsManager=@SFSManager}");
        Engine.AddScene("BattleOverError", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "UICamera=Camera", "BattleOverHelper");
        Engine.AddScene("connFail", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "RetryButton=connFailButt+UIButton{methodToInvoke=RetryPressed;scriptWithMethodToInvoke=@RetryButton}");
        Engine.AddScene("KickScene", "KickScene");
        // A new player's story intro: its panels, paged by the Next button, then the hex world loader.
        Engine.AddScene("storyIntro", "Intro=tutorialScene", "NextButton=UIButton{methodToInvoke=nextPressed;scriptWithMethodToInvoke=@Intro}");
        Engine.AddScene("mockBattle", "TestBattleSceneManager", "UICamera=Camera", "UImanager=UIManager", "Canvas=Canvas");
        // The battle: its map object stands ready in the scene (tiles and heights come from the map's file, its
        // ground stands in for the map's art); the UI camera looks at the UI, away from the map.
        Engine.AddScene("battleScene", "map=GameMap+BattleMapArt", "BattleManager{preloadedMap=@map}", "Main Camera=Camera", "UICamera=Camera+Placed{y=-1000}", "UImanager=UIManager", "Canvas=Canvas");
        // The battle tutorials of quests 1-3: BattleManager spawns a tutorial's spawner, which loads its manager;
        // the manager's selector shows the page that the tutorial's steps ask for (a line of text: the steps are
        // taps and gestures), no page between them; each starts at its first page. The first one's sixth page opens
        // the story talk, its last (opened on the reward screen) collects the spoils.
        string[][] tutorialPages =
        {
            new[] { "Drag the map to look around.", "Pinch to zoom in.", "", "Turn the camera with two fingers.", "", "To arms!", "Tap your hero.",
                "Tap the marked tile to move there.", "", "Tap End Turn.", "", "The enemy takes its turn.", "", "Tap the enemy archer.", "", "Attack it!", "Collect your spoils." },
            new[] { "Tap your death knight.", "Tap the enemy archer to strike it.", "", "End his turn, then tap your hero.", "", "Tap the marked tile to move there.", "",
                "Tap End Turn.", "", "The enemy takes its turn.", "Tap your hero.", "Pick his skill.", "", "Tap the enemy archer.", "", "Win the battle!" },
            new[] { "Tap your guard cat.", "Tap the marked tile to move there.", "", "Now tap your archer.", "", "Tap the marked tile.", "", "Now tap your hero.", "",
                "Tap the marked tile.", "", "Tap End Turn.", "", "The enemy takes its turn.", "Your hero's limit bar is full: tap him.", "Pick Lion's Roar.", "",
                "Tap a jackal.", "", "Win the battle!" }
        };
        for (int b = 1; b <= 3; b++)
        {
            string dir = "Tutorial/Tutorials/Battles/00" + b + "/", manager = "Tutorial Manager B00" + b, paths = "";
            for (int p = 1; p <= tutorialPages[b - 1].Length; p++)
            {
                string text = tutorialPages[b - 1][p - 1], page = "B00" + b + " Page " + p;
                string extra = b > 1 ? "" : p == 6 ? "+TUT_openBattleCut" : p == 17 ? "+TUT_001_CollectLoot" : "";
                var parts = new System.Collections.Generic.List<string> { page + "=TutorialContainer" + extra, "txtTut=SpriteText{text=" + text + "}" };
                // The collect page's button turns the page, which presses the reward screen's collect button.
                if (b == 1 && p == 17) parts.Add("NextButton=UIButton{methodToInvoke=Next;scriptWithMethodToInvoke=@" + page + "}");
                if (text.Length > 0) Engine.AddPrefab(dir + page, parts.ToArray());
                paths += (p > 1 ? "," : "") + (text.Length > 0 ? dir + page : "");
            }
            Engine.AddPrefab(dir + manager, manager + "=TutorialSelector{m_TutorialType=battle;m_PlayerPrefKey=tutorial_batt_00" + b + ";m_CurrentTutorial=1;m_TutorialsByPath=" + paths + "}");
            Engine.AddPrefab(dir + "Tutorial B00" + b + " Spawner", "Tutorial B00" + b + " Spawner=Tutorial_Spawner{m_NormalTutorial_Path=" + dir + manager + "}");
        }
        // The battle's combat menu: its buttons call the menu's handlers, as its prefab wires them.
        Engine.AddPrefab("UI46/UI46_CombatMenu",
            "skillButt0=UIButton{methodToInvoke=Attack0Selected;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "skillButtLimit=UIButton{methodToInvoke=LimitBreakPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "endTurnButt=UIButton{methodToInvoke=EndTurnPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "autoPlayButton=UIButton{methodToInvoke=AutoBattlePressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "endTurnAllButt=UIButton{methodToInvoke=EndTurnAllPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "chatButton=UIButton{methodToInvoke=OpenChatPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "statsButt=UIButton{methodToInvoke=OpenStatsMenu;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "moreInfoButt=UIButton{methodToInvoke=MoreInfoPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            // The options button slides the option section in: flee, music and clear data.
            "optionsButt=UIButton{methodToInvoke=OptionsPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "optionSection/fleeButt=UIButton{methodToInvoke=FleePressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "optionSection/musicButt=UIButton{methodToInvoke=MusicPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}",
            "optionSection/clearDataButt=UIButton{methodToInvoke=ClearDataPressed;scriptWithMethodToInvoke=@UI46_CombatMenu}");
        // A unit's stats screen (a double tap on it), a canvas menu like the combat menu.
        Engine.AddPrefab("UI46/UI46_CombatStats", "UI46_CombatStats=RectTransform");
        // The promote menu's agree button, named as the promotion's tutorial page finds it.
        Engine.AddPrefab("prefabs/Menus/PromoteMenu", "buttPromote>PromoButtonInnerAgree=");
        // A quest tile's preview: its fight button opens the pre-battle select menu. The pre-battle menu's fight button
        // and its heal-all art (no handler in the code) carry the names that the map tutorials' pages find them by.
        Engine.AddPrefab("prefabs/Menus/TilePreview", "buttFight>button_fight=UIButton{methodToInvoke=FightPressed;scriptWithMethodToInvoke=@TilePreview}");
        Engine.AddPrefab("prefabs/Menus/PreBattleSelectMenu", "buttFight>preBatFightButt=", "healAllButt=");
        // After a won battle: the reward menu's collect button takes the spoils home (the first battle's tutorial
        // presses it by its name, collectButtEE, and the menu bloops it).
        Engine.AddPrefab("prefabs/Menus/HexBattleRewardMenu", "collectButt/collectButtEE=UIButton{methodToInvoke=CollectLoot;scriptWithMethodToInvoke=@HexBattleRewardMenu}+MouseBloop");
        Engine.AddPrefab("prefabs/Menus/HexBattleRewardMenu2", "collectButt=UIButton{methodToInvoke=CollectLoot;scriptWithMethodToInvoke=@HexBattleRewardMenu2}");
        // The hex world's menus: their buttons call the menus' handlers, as their prefabs wire them. Prefabs named
        // otherwise than their menu's script carry it from the start, so the buttons can name it.
        Engine.AddPrefab("prefabs/Menus/ChoicePopup",
            "button1=UIRadioBtn{methodToInvoke=Button1Pressed;scriptWithMethodToInvoke=@ChoicePopup}",
            "button2=UIRadioBtn{methodToInvoke=Button2Pressed;scriptWithMethodToInvoke=@ChoicePopup}",
            // The popup's art sits under its offset child, where a notice's added scripts put their labels.
            "offset=Transform");
        // The seasonal packs' menus: each buy button trades the event's tokens for a pack.
        Engine.PrefabScripts["menu/HalloweenBuyMenu"] = new[] { "HalloweenBuy" };
        foreach (string packMenu in new[] { "ChristmasBuyMenu", "HalloweenBuyMenu" })
            Engine.AddPrefab("menu/" + packMenu, "buyStandardButt=UIButton{methodToInvoke=TestBuyPack;scriptWithMethodToInvoke=@" + packMenu + "}",
                "buyGoldButt=UIButton{methodToInvoke=TestBuyPackGold;scriptWithMethodToInvoke=@" + packMenu + "}");
        // The new-user rewards, a uGUI object like the chat panel: the track's seven days (an earned mark each, six
        // links between them), the gauntlet that points at the next day, and the close button that claims it.
        var newUser = new System.Collections.Generic.List<string> { "UI46_NewUserRewards=RectTransform", "go_gauntlet=RectTransform", "buttClose=UIButton{methodToInvoke=CloseMenu;scriptWithMethodToInvoke=@UI46_NewUserRewards}" };
        var icons = new System.Collections.Generic.List<string>();
        var links = new System.Collections.Generic.List<string>();
        for (int day = 1; day <= 7; day++) { newUser.Add("rewEarnIcon" + day + "=RectTransform"); icons.Add("@rewEarnIcon" + day); }
        for (int day = 1; day <= 6; day++) { newUser.Add("linkImg" + day + "=Transform"); links.Add("@linkImg" + day); }
        newUser.Add("UI46_NewUserRewards=UI46_NewUserRewards{rewEarnIcon=" + string.Join(",", icons) + ";linkImgs=" + string.Join(",", links) + "}");
        Engine.AddPrefab("UI46/UI46_NewUserRewards", newUser.ToArray());
        Engine.PrefabScripts["prefabs/Menus/AllChars"] = new[] { "AllCharMenu" };
        Engine.AddPrefab("prefabs/Menus/AllChars",
            "promoButt>PromoteButtonMain!=UIRadioBtn{methodToInvoke=PromotePressed;scriptWithMethodToInvoke=@AllChars}",
            "fuseButt>FuseButtonMain!=UIRadioBtn{methodToInvoke=FusePressed;scriptWithMethodToInvoke=@AllChars}",
            "trainButt=UIRadioBtn{methodToInvoke=TrainPressed;scriptWithMethodToInvoke=@AllChars}",
            // The timer panel of a hero in training, promotion or revival: finish now for crowns.
            "speedBlockSection/speedButt=UIButton{methodToInvoke=SpeedupPressed;scriptWithMethodToInvoke=@speedBlockSection}",
            "helpButt=PopupIcon{popupID=1}+UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@helpButt}");
        Engine.AddPrefab("prefabs/Menus/CharacterInfo",
            "buttSlotW=UIButton{methodToInvoke=EquipWPressed;scriptWithMethodToInvoke=@CharacterInfo}",
            "buttSlotArm=UIButton{methodToInvoke=EquipArmPressed;scriptWithMethodToInvoke=@CharacterInfo}",
            "buttSlotA1=UIButton{methodToInvoke=EquipA1Pressed;scriptWithMethodToInvoke=@CharacterInfo}",
            "buttSlotA2=UIButton{methodToInvoke=EquipA2Pressed;scriptWithMethodToInvoke=@CharacterInfo}",
            // Each skill row's button, named as the training tutorial's page finds it.
            "sktier1/listItem1>skillListItem1=", "sktier2/listItem1>skillListItem1=", "sktier3/listItem1>skillListItem1=", "sktier4/listItem1>skillListItem1=",
            "sktier5/listItem1>skillListItem1=", "sktier6/listItem1>skillListItem1=", "sktier7/listItem1>skillListItem1=", "sktier8/listItem1>skillListItem1=");
        Engine.PrefabScripts["prefabs/Menus/AllItemMenu"] = new[] { "AllItem" };
        Engine.AddPrefab("prefabs/Menus/AllItemMenu", "buttEquip=UIButton{methodToInvoke=EquipPressed;scriptWithMethodToInvoke=@AllItemMenu}",
            "buttUnequip=UIButton{methodToInvoke=RemovePressed;scriptWithMethodToInvoke=@AllItemMenu}",
            "cancelButt=UIButton{methodToInvoke=BackPressed;scriptWithMethodToInvoke=@AllItemMenu}");
        Engine.AddPrefab("prefabs/Menus/FuseMenu", "buttFuse>fuse_buttonInner=UIButton{methodToInvoke=Fuse;scriptWithMethodToInvoke=@FuseMenu}",
            "myEffect/buttSkip=UIButton{methodToInvoke=EndEffectPressed;scriptWithMethodToInvoke=@myEffect}");
        Engine.PrefabScripts["menu/TrainPopup"] = new[] { "CharacterTrainPopup" };
        Engine.AddPrefab("menu/TrainPopup", "skillTrain=UIButton{methodToInvoke=TrainPressed;scriptWithMethodToInvoke=@TrainPopup}");
        Engine.AddPrefab("menu/FullInventoryMenu",
            "tabItems=UIButton{methodToInvoke=SortItem;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "buttSell=UIButton{methodToInvoke=SellPressed;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "tabWep=UIButton{methodToInvoke=SortWep;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "tabArmor=UIButton{methodToInvoke=SortArmor;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "tabHelmet=UIButton{methodToInvoke=SortHelmet;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "tabStone=UIButton{methodToInvoke=SortStone;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "tabCraft=UIButton{methodToInvoke=SortCraft;scriptWithMethodToInvoke=@FullInventoryMenu}",
            // Sell all asks first: yes sells the stack less the copies heroes wear.
            "buttSellAll=UIButton{methodToInvoke=SellAllPressed;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "confirmSellAll/buttYes=UIButton{methodToInvoke=SellAllPressedInner;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "confirmSellAll/buttNo=UIButton{methodToInvoke=NoSellAllPressed;scriptWithMethodToInvoke=@FullInventoryMenu}",
            "helpButt=PopupIcon{popupID=6}+UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@helpButt}");
        // The store's tabs and help, and its reward popups: view the new hero or item, leave to the store, buy again.
        Engine.AddPrefab("prefabs/Menus/StoreMenu",
            "bHero=UIRadioBtn{methodToInvoke=StoreHeroesSort;scriptWithMethodToInvoke=@StoreMenu}",
            "bVault=UIRadioBtn{methodToInvoke=StoreVaultSort;scriptWithMethodToInvoke=@StoreMenu}",
            "bItem=UIRadioBtn{methodToInvoke=StoreItemsSort;scriptWithMethodToInvoke=@StoreMenu}",
            "bStone=UIRadioBtn{methodToInvoke=StoreStoneSort;scriptWithMethodToInvoke=@StoreMenu}",
            "helpButt=PopupIcon{popupID=5}+UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@helpButt}");
        foreach (string popup in new[] { "StoreRewardPopup", "StoreRewardItemPopup" })
            Engine.AddPrefab("prefabs/Menus/" + popup, "buttView=UIButton{methodToInvoke=ViewPressed;scriptWithMethodToInvoke=@" + popup + "}",
                "buttLeave=UIButton{methodToInvoke=LeavePressed;scriptWithMethodToInvoke=@" + popup + "}",
                "buyButt>button_Again=UIButton{methodToInvoke=AgainPressed;scriptWithMethodToInvoke=@" + popup + "}");
        // The store's error popup: its okay button opens the store's tab (or, on a full roster, the hero cap's menu).
        Engine.AddPrefab("prefabs/Menus/ErrorPopup", "buttonOkay=UIButton{methodToInvoke=ShopPressed;scriptWithMethodToInvoke=@ErrorPopup}");
        // The hero cap's menu: the next cap bought with crowns or gold, or closed.
        Engine.AddPrefab("menu/AddUnitCapMenu", "butt_buyCrown=UIButton{methodToInvoke=BuyPressedCrown;scriptWithMethodToInvoke=@AddUnitCapMenu}",
            "butt_buyGold=UIButton{methodToInvoke=BuyPressedGold;scriptWithMethodToInvoke=@AddUnitCapMenu}",
            "buttCancel=UIButton{methodToInvoke=CancelPressed;scriptWithMethodToInvoke=@AddUnitCapMenu}");
        // The help popups' texts come from jsons/infoPopup.json; a menu's first-time info popup pages on or closes.
        Engine.AddPrefab("Tutorial/Tutorials_IPhone/tempInfoPopup", "buttDone=UIButton{methodToInvoke=Done;scriptWithMethodToInvoke=@tempInfoPopup}");
        Engine.PrefabScripts["prefabs/Menus/InfoPopup"] = new[] { "PopupInfo" };
        // The name menu (the multiplayer menu's first-time popup opens it): save sends the typed name, cancel goes back.
        Engine.AddPrefab("menu/KongNameMenu", "buttSave=UIButton{methodToInvoke=SavePressed;scriptWithMethodToInvoke=@KongNameMenu}",
            "buttCancel=UIButton{methodToInvoke=CancelPressed;scriptWithMethodToInvoke=@KongNameMenu}");
        // The castle's gold: the note over the castle once a quarter is stored, and the popup with its collect button.
        Engine.AddPrefab("prefabs/Menus/CastleCollectNotifButton", "CastleCollectNotifButton=CastleCollectNotif+UIButton{methodToInvoke=SpawnPopup}");
        Engine.AddPrefab("prefabs/Menus/CastleCollectPopup", "m_CollectButton=UIButton{methodToInvoke=CollectPressed;scriptWithMethodToInvoke=@CastleCollectPopup}");
        // The crafting menu's (uGUI) craft button starts the chosen recipe.
        Engine.AddPrefab("UI46/UI46_CraftingMenu", "butt_crafting=UIButton{methodToInvoke=StartCrafting;scriptWithMethodToInvoke=@UI46_CraftingMenu}");
        Engine.AddPrefab("prefabs/Menus/MultiplayerMenu", "buttBattle=UIButton{methodToInvoke=BattlePressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "buttDefenders=UIButton{methodToInvoke=DefenderSelectPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "buttLeaders=UIButton{methodToInvoke=normalLeadPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "buttGuildLeaders=UIButton{methodToInvoke=GuildPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            // The PvP event's panel, shown while one runs: it shows the player's kills; a tap opens the event's progress.
            "panelEventCOH/txtKillCount=SpriteText",
            "panelEventCOH=UIButton{methodToInvoke=EventInfoPressed;scriptWithMethodToInvoke=@MultiplayerMenu}+event_COH_multiPanel{txtKillCount=@txtKillCount}",
            "panelEventCOH/buttEventLeaders=UIButton{methodToInvoke=EventLeaderPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            // The guild event's panel: without a guild its prompt opens the guild browser, with one its rewards and leaders.
            "panelEventGuild/panelEvent_guildJoinPrompt/buttJoinGuild=UIButton{methodToInvoke=Guildevent_JoinPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "panelEventGuild/panelEvent_guildbuttons/buttGEventRewards=UIButton{methodToInvoke=Guildevent_RewardPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "panelEventGuild/panelEvent_guildbuttons/buttGEventLeaders=UIButton{methodToInvoke=Guildevent_LeadPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "panelEventGuild/txtGEventPoints=SpriteText",
            // The player's own rank (leaderboard bits) opens the boards; the me and news tabs close the open sub menu.
            "buttMyRank=UIButton{methodToInvoke=LeaderPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "buttLeagueRewards=UIButton{methodToInvoke=LeagueRewardsPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "buttMe=UIButton{methodToInvoke=MePressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "buttNews=UIButton{methodToInvoke=NewsPressed;scriptWithMethodToInvoke=@MultiplayerMenu}",
            "popupIcon=PopupIcon{popupID=3;xPerc=50;yPerc=50}+UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@popupIcon}");
        // The leaderboard's tabs (division, world, event), the guild event's member list and its close button.
        Engine.PrefabScripts["prefabs/Menus/Leaderboard Menu"] = new[] { "LeaderboardMenu" };
        Engine.AddPrefab("prefabs/Menus/Leaderboard Menu", "m_Leaderboardbutton=UIRadioBtn{methodToInvoke=SortDiv;scriptWithMethodToInvoke=@Leaderboard Menu}",
            "m_worldbutton=UIRadioBtn{methodToInvoke=SortWorld;scriptWithMethodToInvoke=@Leaderboard Menu}",
            "m_eventbutton=UIRadioBtn{methodToInvoke=SortEvents;scriptWithMethodToInvoke=@Leaderboard Menu}",
            "guildEventMembersObj/buttClose=UIButton{methodToInvoke=CancelPressedGEvent;scriptWithMethodToInvoke=@Leaderboard Menu}",
            "popupIcon=PopupIcon{popupID=4;xPerc=50;yPerc=50}+UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@popupIcon}");
        Engine.AddPrefab("prefabs/ListItems/LeaderboardItem", "guildJoinButt=UIButton{methodToInvoke=GuildJoinPressed;scriptWithMethodToInvoke=@LeaderboardItem}");
        Engine.PrefabScripts["prefabs/ListItems/leaderboardGuildItem"] = new[] { "LeaderboardGuildItem" };
        Engine.AddPrefab("prefabs/ListItems/leaderboardGuildItem", "buttJoin=UIButton{methodToInvoke=JoinPressed;scriptWithMethodToInvoke=@leaderboardGuildItem}");
        Engine.PrefabScripts["prefabs/ListItems/GuildEventMemberLI"] = new[] { "GuildeventmemberLI" };
        Engine.AddPrefab("prefabs/Menus/MultiplayerBattle", "buttFight=UIButton{methodToInvoke=FightPressed;scriptWithMethodToInvoke=@MultiplayerBattle}",
            "buttRefresh=UIButton{methodToInvoke=RefreshPressed;scriptWithMethodToInvoke=@MultiplayerBattle}",
            // The opponent's unit rows: three lists of two (nmyList_Max), six defenders at most.
            "nmyList1=UIScrollList", "nmyList2=UIScrollList", "nmyList3=UIScrollList",
            "MultiplayerBattle=MultiplayerBattle{nmyLists=@nmyList1,@nmyList2,@nmyList3}");
        Engine.AddPrefab("menu/LeagueCollectRewardMenu", "buttCollect=UIButton{methodToInvoke=CollectPressed;scriptWithMethodToInvoke=@LeagueCollectRewardMenu}");
        Engine.AddPrefab("prefabs/Menus/DefenderSelectMenu", "buttSetDef=UIButton{methodToInvoke=defenderSelected;scriptWithMethodToInvoke=@DefenderSelectMenu}",
            "buttClose=UIButton{methodToInvoke=closePressed;scriptWithMethodToInvoke=@DefenderSelectMenu}");
        // Gacha, prize wheel and guild menus: the draw, spin, create, search and join buttons.
        Engine.PrefabScripts["menu/TrueGacha"] = new[] { "TrueGatcha" };
        Engine.AddPrefab("menu/TrueGacha", "purchaseButton=UIButton{methodToInvoke=Purchase;scriptWithMethodToInvoke=@TrueGacha}");
        Engine.AddPrefab("menu/EventGachaMenu", "buybutton=UIButton{methodToInvoke=BuyPressed;scriptWithMethodToInvoke=@EventGachaMenu}");
        // The wheel's twelve prize slots, each showing its prize's picture on its first child.
        var spinner = new System.Collections.Generic.List<string> { "spinButt=UIButton{methodToInvoke=SpinPressed;scriptWithMethodToInvoke=@PrizeSpinner}",
            "crownButt=UIButton{methodToInvoke=CrownBuyPressed;scriptWithMethodToInvoke=@PrizeSpinner}" };
        var slots = new System.Collections.Generic.List<string>();
        for (int slot = 1; slot <= 12; slot++) { spinner.Add("rewObj" + slot + "/prize" + slot + "=PackedSprite"); slots.Add("@rewObj" + slot); }
        spinner.Add("PrizeSpinner=PrizeSpinner{rewObj=" + string.Join(",", slots) + "}");
        Engine.AddPrefab("menu/PrizeSpinner", spinner.ToArray());
        Engine.AddPrefab("menu/Guildmenu_browse", "buttCreate=UIButton{methodToInvoke=GuildCreatePressed;scriptWithMethodToInvoke=@Guildmenu_browse}",
            "buttSearch=UIButton{methodToInvoke=GuildSearchPressed;scriptWithMethodToInvoke=@Guildmenu_browse}",
            "joinConfirmBox=UIButton{methodToInvoke=JoinConfirm;scriptWithMethodToInvoke=@Guildmenu_browse}");
        Engine.AddPrefab("prefabs/ListItems/GuildBrowseListItem", "buttJoin=UIButton{methodToInvoke=JoinPressed;scriptWithMethodToInvoke=@GuildBrowseListItem}");
        Engine.AddPrefab("menu/Guildmenu_create", "buttCreateGuild=UIButton{methodToInvoke=CreatePressed;scriptWithMethodToInvoke=@Guildmenu_create}",
            "txtGStatus=SpriteText{text=Open}", "buttStatus=UIButton{methodToInvoke=StatusPressed;scriptWithMethodToInvoke=@Guildmenu_create}",
            "buttRank=UIButton{methodToInvoke=RankPressed;scriptWithMethodToInvoke=@Guildmenu_create}");
        // A flag: a row of the flag picker picks it; the menus showing the guild's flag point its button at their flag picker.
        Engine.AddPrefab("prefabs/ListItems/GuildFlagListItem", "GuildFlagListItem=UIButton{methodToInvoke=Clicked;scriptWithMethodToInvoke=@GuildFlagListItem}");
        Engine.AddPrefab("menu/Guildmenu_browse_search", "buttFind=UIButton{methodToInvoke=SearchGuilds;scriptWithMethodToInvoke=@Guildmenu_browse_search}");
        Engine.AddPrefab("prefabs/ListItems/GuildPendingInviteListItem", "buttJoin=UIButton{methodToInvoke=JoinPressed;scriptWithMethodToInvoke=@GuildPendingInviteListItem}",
            "buttCancel=UIButton{methodToInvoke=CancelInvite;scriptWithMethodToInvoke=@GuildPendingInviteListItem}");
        // The guild's main menu and its sub menus: options, invite, a member's promotion; a member row's promote and kick.
        Engine.AddPrefab("menu/Guildmenu_main", "buttOptions=UIButton{methodToInvoke=OptionsPressed;scriptWithMethodToInvoke=@Guildmenu_main}",
            "buttLeave=UIButton{methodToInvoke=LeaveGuildPressed;scriptWithMethodToInvoke=@Guildmenu_main}",
            "quitConfirmBox=UIButton{methodToInvoke=LeaveGuildConfirm;scriptWithMethodToInvoke=@Guildmenu_main}",
            "quitConfirmBox/buttCancel=UIButton{methodToInvoke=LeaveGuildCancel;scriptWithMethodToInvoke=@Guildmenu_main}",
            "buttChat=UIButton{methodToInvoke=GuildChatPressed;scriptWithMethodToInvoke=@Guildmenu_main}",
            "buttInfo=UIButton{methodToInvoke=InfoPressed;scriptWithMethodToInvoke=@Guildmenu_main}",
            "buttGLeads=UIButton{methodToInvoke=GuildLeadPressed;scriptWithMethodToInvoke=@Guildmenu_main}",
            "buttGevent=UIButton{methodToInvoke=GuildEventInfoPressed;scriptWithMethodToInvoke=@Guildmenu_main}",
            "buttTopUnit=GuildBreakInfo+UIButton{methodToInvoke=InfoPressed;scriptWithMethodToInvoke=@buttTopUnit}",
            "popupIcon=PopupIcon{popupID=2;xPerc=50;yPerc=50}+UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@popupIcon}");
        Engine.AddPrefab("menu/Guildmenu_main_options", "buttSave=UIButton{methodToInvoke=SavePressed;scriptWithMethodToInvoke=@Guildmenu_main_options}",
            "txtGStatus=SpriteText{text=Open}", "buttStatus=UIButton{methodToInvoke=StatusPressed;scriptWithMethodToInvoke=@Guildmenu_main_options}",
            "buttRank=UIButton{methodToInvoke=RankPressed;scriptWithMethodToInvoke=@Guildmenu_main_options}");
        Engine.AddPrefab("menu/Guildmenu_main_invite", "buttSearch=UIButton{methodToInvoke=SearchPressed;scriptWithMethodToInvoke=@Guildmenu_main_invite}");
        Engine.AddPrefab("menu/Guildmenu_main_promotion", "buttRecruit=UIButton{methodToInvoke=SetRecruit;scriptWithMethodToInvoke=@Guildmenu_main_promotion}",
            "buttNormal=UIButton{methodToInvoke=SetNormal;scriptWithMethodToInvoke=@Guildmenu_main_promotion}",
            "buttLoo=UIButton{methodToInvoke=SetLoo;scriptWithMethodToInvoke=@Guildmenu_main_promotion}");
        Engine.AddPrefab("prefabs/ListItems/GuildUserListItem", "gPromoteObj=UIButton{methodToInvoke=PromotePressed;scriptWithMethodToInvoke=@GuildUserListItem}",
            "gKickobj=UIButton{methodToInvoke=KickPressed;scriptWithMethodToInvoke=@GuildUserListItem}");
        // Before each battle: the battle's data and assets are loaded, then battleScene opens.
        Engine.AddScene("downloadAssets", "DownloadAssetsManager", "UICamera=Camera");
        Engine.AddScene("BattleReward", "BattleRewardManager", "UICamera=Camera", "UImanager=UIManager", "Canvas=Canvas");
        // The hex world: the loader between login or a battle and the map (tutorial battles, story talk), and
        // the map scene with its tiles (each with its ground, in the main camera's view), cameras, the hub (UI)
        // and the hub's buttons, each wired to the hub's method as the scene's inspector wires it. Referenced
        // objects come before the objects naming them.
        Engine.AddScene("hexWorldLoader", "SFSManager=SFSManager{manageDisconnection=true}", "UICamera=Camera", "UImanager=UIManager", "HexWorldLoader{sfs=@SFSManager;UIcamera=@UICamera;UImanagerGO=@UImanager}");
        Engine.AddScene("HexWorld",
            // The main camera carries the map camera's script switched off: its pan, zoom and clamp keep to the map art's rectangle, which the placeholder hexes do not fill.
            "SFSManager", "Main Camera=Camera+CameraScroll{isEnabled=false}", "UICamera=Camera", "UImanager=UIManager", "Canvas=Canvas",
            "Hex1=Hex{id=1;nodeID=1;hexMap=1;zone=1}+BoxCollider+Placed{x=-4;z=10;holds=CastleCollectButton}", "Hex2=Hex{id=2;nodeID=2;hexMap=1;zone=1}+BoxCollider+Placed{x=0;z=10}", "Hex3=Hex{id=3;nodeID=3;hexMap=1;zone=1}+BoxCollider+Placed{x=4;z=10}",
            // The church and the tavern (quests 4 and 5), named as the map tutorials' pages find them.
            "Summerlands #2 - Church=Hex{id=169;nodeID=169;hexMap=1;zone=1}+BoxCollider+Placed{x=-4;y=3;z=10}", "Summerlands #3 - Tavern=Hex{id=89;nodeID=89;hexMap=1;zone=1}+BoxCollider+Placed{x=0;y=3;z=10}",
            // The weekly dungeons (DungeonInfo's reset list), closed until quest 4 is done.
            "Hex181=Hex{id=181;nodeID=181;hexMap=1;zone=2;isRepeatableDungeon=true;repeatDungeonQUnlock=4}+BoxCollider+Placed{x=-6;y=-3;z=10}", "Hex185=Hex{id=185;nodeID=185;hexMap=1;zone=2;isRepeatableDungeon=true;repeatDungeonQUnlock=4}+BoxCollider+Placed{x=-3;y=-3;z=10}",
            "Hex247=Hex{id=247;nodeID=247;hexMap=1;zone=2;isRepeatableDungeon=true;repeatDungeonQUnlock=4}+BoxCollider+Placed{x=0;y=-3;z=10}", "Hex297=Hex{id=297;nodeID=297;hexMap=1;zone=2;isRepeatableDungeon=true;repeatDungeonQUnlock=4}+BoxCollider+Placed{x=3;y=-3;z=10}",
            // The black powder tower: the event dungeon that event type 14 opens (DungeonInfo's event list).
            "Hex238=Hex{id=238;nodeID=238;hexMap=1;zone=2;isRepeatableDungeon=true;eventType=14}+BoxCollider+Placed{x=6;y=-3;z=10}",
            // The player's castle on its hex (Hex1 holds it): a tap collects the gold stored (or shows the time to wait).
            "CastleCollectButton=CastleCollect+UIButton{methodToInvoke=SpawnPopup;scriptWithMethodToInvoke=@CastleCollectButton}",
            // The object that the server's notices name for their choice buttons (open heroes, open gacha).
            "GlobMessListener",
            "Map3=HexWorldMap{hexArray=@Hex1,@Hex2,@Hex3,@Summerlands #2 - Church,@Summerlands #3 - Tavern,@Hex181,@Hex185,@Hex247,@Hex297,@Hex238}",
            "uiL=EZScreenPlacement",
            "UI=UIControl{uiL=@uiL;UICam=@UICamera}",
            "HeroesButton=UIButton{methodToInvoke=HeroesPressed;scriptWithMethodToInvoke=@UI}",
            "ItemsButton=UIButton{methodToInvoke=FullInvPressed;scriptWithMethodToInvoke=@UI}",
            "ConsumeButton=UIButton{methodToInvoke=ConsumePressed;scriptWithMethodToInvoke=@UI}",
            "CraftButton=UIButton{methodToInvoke=CraftTest;scriptWithMethodToInvoke=@UI}",
            "ShopButtonMain=UIButton{methodToInvoke=ShopPressed;scriptWithMethodToInvoke=@UI}",
            "VaultButton=UIButton{methodToInvoke=AddCrownPressed;scriptWithMethodToInvoke=@UI}",
            "MultiButton=UIButton{methodToInvoke=MultiPressed;scriptWithMethodToInvoke=@UI}",
            "GuildButton=UIButton{methodToInvoke=GuildPressed;scriptWithMethodToInvoke=@UI}",
            // The gacha event's button (it hides while no gacha event runs): opens the event's gacha menu.
            "ClashPackButton=ClashPackButton+UIButton{methodToInvoke=ButtPressed;scriptWithMethodToInvoke=@ClashPackButton}",
            "PrizeButton=UIButton{methodToInvoke=PrizePressed;scriptWithMethodToInvoke=@UI}",
            "OptionsButton=UIButton{methodToInvoke=OptionsPressed;scriptWithMethodToInvoke=@UI}",
            "BackButton=UIButton{methodToInvoke=BackButtPressed;scriptWithMethodToInvoke=@UI}",
            "MapButton=UIButton{methodToInvoke=MapPressed;scriptWithMethodToInvoke=@UI}",
            "RecruitButton=UIButton{methodToInvoke=RecruitPressed;scriptWithMethodToInvoke=@UI}",
            "HeroItemsButton=UIButton{methodToInvoke=ItemsPressed;scriptWithMethodToInvoke=@UI}",
            "MultiRewardsButton=UIButton{methodToInvoke=MultiplayerRewardsPressed;scriptWithMethodToInvoke=@UI}",
            "HelpButton=PopupIcon{popupID=7}+UIButton{methodToInvoke=buttPressed;scriptWithMethodToInvoke=@HelpButton}",
            // The tutorials' guardian: the map's setup asks it to mend the tutorial quests and flags and to open a quest's tutorial box.
            "tutGuard=TutorialGuardian",
            // The Google billing events' listener, which HexWorld asks again for the purchases; a pack's tile finds HexWorld as "hexworld".
            "googlelistener=GoogleIABEventListener",
            "hexworld=HexWorld{UIcam=@UICamera}");
        // A quest's tutorial box: a portrait and a line on either side, its button over the page's target (it carries
        // a page's script only while the page adds one), the No buttons.
        Engine.AddPrefab("tutorial/TutorialBox", "placerL/iconL=PackedSpriteSelector", "placerR/iconR=PackedSpriteSelector", "holderObj/myButton!=",
            "butt_noL=UIButton{methodToInvoke=NoPressed;scriptWithMethodToInvoke=@TutorialBox}", "butt_noR=UIButton{methodToInvoke=NoPressed;scriptWithMethodToInvoke=@TutorialBox}");
    }
}
