/*
 * Drives the options screen. Setup shows or hides buttons based on platform checks and
 * LocalSettings flags, fills the version, user and sound labels, and wires the close button. On
 * Android, Update keeps the Google Play icon in step with sign-in each frame. The handlers toggle
 * sound through the "musicOn" PlayerData key that Setup also reads, sign in or show achievements,
 * open external pages, or start a battle for a typed quest ID.
 */
using UnityEngine;
using System;
using System.Collections;//allows the use of ienumerator
using System.Collections.Generic;//allows the use of lists
using JsonFx.Json;//allows to turn JSON string into JSON objects

public class OptionMenu : GameMenu
{
    public GameObject loadChoice;
    public GameObject cleardata;
    public GameObject questSkiper;
    public GameObject crownBuy;
    public GameObject buttGC;
    public GameObject buttGP;
    public GameObject qual_1;
    public GameObject qual_2;
    public GameObject qual_3;
    public GameObject qual_4;

    public PackedSprite iconMusic;
    public PackedSprite iconGooglePlay;

    public SpriteText txtMusic;
    public SpriteText txtUser;
    public SpriteText txtVersion;

    public UIButton closeButt;

    public UITextField questSkipTxt;

    static Action<bool> pv;

    private int testQuestComp = 7;

    public void Update()
    {
        //if its android, constantly check if signed in or not update google icon
        if (Application.platform == RuntimePlatform.Android)
        {
            // PlayAnim is called only when the current animation index is the one being checked,
            // so the animation is not restarted every frame while the sign-in state stays the
            // same.
            if (!Social.localUser.authenticated && iconGooglePlay.CurAnimIndex == 1)// gplus
            {
                iconGooglePlay.PlayAnim("gplus");
            }
            else if (Social.localUser.authenticated && iconGooglePlay.CurAnimIndex == 0)// google play
            {
                iconGooglePlay.PlayAnim("googplay");
            }
        }
    }

    public void Setup()
    {
        Backdrop.make(gameObject, this, Backdrop.MultiplayerMenu);

        if ((Application.platform != RuntimePlatform.Android) && (buttGP != null))
                buttGP.SetActive(false);

        //-------------------------  Init 
        txtVersion.Text = "ver: " + statHold.versionNumb;
        // The Game Center button is hidden when there is no instance or on Android. The Google
        // Play icon is set once here from the current sign-in state, and Update keeps it current
        // afterwards.
        if ((GameCenter.Instance == null) || (Application.platform == RuntimePlatform.Android))
        {
            if (buttGC != null)
                buttGC.SetActive(false);

            if (!Social.localUser.authenticated)
            {
                iconGooglePlay.PlayAnim("gplus");
            }
            else
            {
                iconGooglePlay.PlayAnim("googplay");
            }
        }

        //------  Buttons
        if (!taldavio.Local.LocalSettings.optionMenu_AllowLoadChoice && loadChoice != null)
            loadChoice.SetActive(false);
        if (!taldavio.Local.LocalSettings.optionMenu_AllowClearData && cleardata != null)
            cleardata.SetActive(false);
        // Crown buying, quest skipping and quality selection each need both their own flag and
        // devSettings, so turning devSettings off hides all three whatever their flags say.
        if ((!taldavio.Local.LocalSettings.optionMenu_AllowGems || !taldavio.Local.LocalSettings.devSettings) && crownBuy != null)
            crownBuy.SetActive(false);
        if ((!taldavio.Local.LocalSettings.optionMenu_AllowQuestSkip) || !taldavio.Local.LocalSettings.devSettings)
            questSkiper.SetActive(false);

        if ((!taldavio.Local.LocalSettings.optionMenu_AllowQualitySelect) || !taldavio.Local.LocalSettings.devSettings)
        {
            if (qual_1 != null)
                qual_1.SetActive(false);
            if (qual_2 != null)
                qual_2.SetActive(false);
            if (qual_3 != null)
                qual_3.SetActive(false);
            if (qual_4 != null)
                qual_4.SetActive(false);
        }

        txtUser.Text = statHold.userID.ToString();

        // A missing "musicOn" key reads as 1, so a first run shows sound on; ToggleMusic writes
        // the same key.
        if (PlayerData.GetInt("musicOn", 1) == 0)
        { // music off
            if (iconMusic != null)
                iconMusic.PlayAnim(iconMusic.GetAnim("sound_off"));
            txtMusic.Text = "SOUND OFF";
        }
        else
        {
            if (iconMusic != null)
                iconMusic.PlayAnim(iconMusic.GetAnim("sound_on"));
            txtMusic.Text = "SOUND ON";
        }

        if (closeButt != null)
        {
            // The close button finds CloseMe by its name string, so renaming that method breaks
            // the button.
            closeButt.scriptWithMethodToInvoke = this;
            closeButt.methodToInvoke = "CloseMe";
        }
    }

    public void SkipQuests()
    {
        int __tryQuest = 0;
        // TryParse leaves zero on empty or non-numeric text, and zero ends the method, so quest ID
        // 0 cannot be started from here.
        int.TryParse(questSkipTxt.Text, out __tryQuest);
        if (__tryQuest == 0) return;

        Hex __setCampaignHex = HexWorldMainManager.Instance.GetHexByID(Database.questDB.GetQuestByID(__tryQuest).hexID);
        if (__setCampaignHex == null) return;

        // Units are copied in roster order, and the break is checked after each add, so at most
        // seven are taken (indices 0 to 6). A roster of 10 gives 7; a roster of 3 gives 3.
        List<UnitStruct> unitBattleArray = new List<UnitStruct>();
        for (int uGrab=0; uGrab < statHold.userUnits.Count; uGrab++)
        {
            unitBattleArray.Add(statHold.userUnits[uGrab]);
            if (uGrab > 5) break;
        }

        //---- Go on to battle
        statHold.StartFight(unitBattleArray, __tryQuest, __setCampaignHex);
    }

    /// <summary>
    /// Clears the map menu's lock before destroying the menu, which CloseMe does not do; a backdrop
    /// click also routes here.
    /// </summary>
    public void CancelPressed()
    {
        //restore control to the map menu
        HexworldMenuManager.Instance.menuLocker = false;
        Destroy(gameObject);
    }

    public void backdropClicked() {
       CancelPressed();
    }

    public void ClearPressed()
    {
    }

    public void CloseMe()
    {
        Destroy(gameObject);
    }

    public void ToggleMusic()
    {
        // Flips the stored flag. Turning sound on also unmutes and starts the hex world music
        // clip, while turning it off only mutes everything.
        if (PlayerData.GetInt("musicOn", 1) == 0) //if music is off
        {
            PlayerData.SetInt("musicOn", 1);//turn it on
            D.Log("Music Enabled!");
            txtMusic.Text = "SOUND ON";
            if (iconMusic != null)
                iconMusic.PlayAnim(iconMusic.GetAnim("sound_on"));
            MusicManager.Instance.unMuteAll();
            MusicManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_music), true);
        }
        else
        {
            PlayerData.SetInt("musicOn", 0);
            D.Log("Music Disabled!");
            txtMusic.Text = "SOUND OFF\t";
            if (iconMusic != null)
                iconMusic.PlayAnim(iconMusic.GetAnim("sound_off"));
            MusicManager.Instance.muteAll();
        }
    }

    public void googlePlayPressed()
    {
        // When already signed in, this opens the achievements view. Otherwise it starts sign-in,
        // whose result is only logged, and on Android Update swaps the icon once authentication
        // succeeds.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                D.Log("SIGN IN SUCCESS:: " + success);
            });
        }
    }

    public void gamecenterPressed()
    {
        if (GameCenter.Instance != null)
        {
            // Authentication is requested before the achievements view, in that order on every
            // press.
            GameCenter.Instance.authenticate();
            GameCenter.Instance.showAchievements();
        }
    }

    /// <summary>
    /// Every link button goes through this single call, which hands the address to the platform.
    /// </summary>
    private void openURL(string url)
    {
        Application.OpenURL(url);
    }

    public void CreditsPressed()
    {
        openURL("https://www.facebook.com/ExampleStudio");
    }

    public void FBPressed()
    {
        openURL("https://www.facebook.com/ExampleStudio");
    }

    public void TwitPressed()
    {
        openURL("https://twitter.com/ExampleStudio");
    }

    public void WebsitePressed()
    {
        openURL("http://studio.example/");
    }
}
