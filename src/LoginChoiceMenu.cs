/*
 * Drives the login choice panel, which lets the player continue with local data or with a
 * Sollenex/Kong account, and optionally overwrite one save with the other. Setup receives the
 * login script and a mode that picks which buttons and message show. SetMenuState switches the
 * panel between its idle, confirmation and waiting layouts. The overwrite toggle changes what the
 * two login buttons do: with it on, each button opens a yes/no confirmation instead of logging in.
 * The confirmation's yes button is wired at runtime to OverwriteLocal or OverwriteKong, and those
 * hand off to the stored login script.
 */
using UnityEngine;

public class LoginChoiceMenu : MonoBehaviour {

    private loginAlt loginScriptRef;

    public SpriteText txtWait;
    public GameObject buttonHolder;
    public GameObject noKongGO;
    public GameObject alignHelper;
    public GameObject txtDeco;
    public GameObject butt_local;
    public GameObject butt_kong;
    public UIButton butt_yes;
    public UIStateToggleBtn ovrChoice;
    public GameObject yesNoSection;
    public SpriteText yesNoText;

    /// <summary>
    /// Every call first resets the toggle to off and hides the confirmation and no-Kong sections;
    /// only modes 2, 3 and 4 then change anything else, so any other value leaves the rest of the
    /// panel as it was.
    /// </summary>
    public void Setup(loginAlt la, int setupMode)
    {
        ovrChoice.SetToggleState("off");
        loginScriptRef = la;
        yesNoSection.SetActive(false);
        noKongGO.SetActive(false);

        if (setupMode == 2)
        {
            butt_kong.SetActive(false);
            butt_local.SetActive(true);
            txtWait.Hide(false);
            txtDeco.SetActive(false);
            txtWait.Text = "No lionheart data found for this Sollenex account! \n Your progress won't be saved to this Sollenex account.";
        }
        else if (setupMode == 3)
        {
            butt_kong.SetActive(false);
            butt_local.SetActive(true);
            txtWait.Hide(false);
            txtWait.Text = "Error (3) logging into kong account.";
        }
        else if (setupMode == 4)
        {
            butt_kong.SetActive(false);
            butt_local.SetActive(false);
            noKongGO.SetActive(true);
            txtWait.Hide(false);
            txtWait.Text = string.Empty;
        }
    }

    public void ToggleOverwriteChoice()
    {
        D.Log(ovrChoice.StateName);
    }

    public void SetWaitMode()
    {
        buttonHolder.SetActive(false);
        txtWait.Hide(false);
    }

    /// <summary>
    /// Takes one of "none", "deleteLocal", "deleteKong" or "waiting"; any other string changes
    /// nothing. The confirmation states bind the yes button by target object and method name, and
    /// "none" clears that binding so a stale confirmation cannot fire.
    /// </summary>
    private void SetMenuState(string choice)
    {
        if (choice == "none")
        {
            buttonHolder.SetActive(true);
            butt_kong.SetActive(true);
            butt_local.SetActive(true);
            txtWait.Hide(true);
            txtDeco.gameObject.SetActive(true);
            butt_yes.scriptWithMethodToInvoke = null;
            butt_yes.methodToInvoke = string.Empty;
            yesNoSection.SetActive(false);
            yesNoText.Text = string.Empty;
        }
        else if (choice == "deleteLocal")
        {
            yesNoSection.SetActive(true);
            yesNoText.Text = "You are about to delete your LOCAL data and sync it with your SOLLENEX data!";
            butt_yes.scriptWithMethodToInvoke = this;
            butt_yes.methodToInvoke = "OverwriteLocal";
        }
        else if (choice == "deleteKong")
        {
            yesNoSection.SetActive(true);
            yesNoText.Text = "You are about to delete your SOLLENEX data and sync it with your LOCAL data!";
            butt_yes.scriptWithMethodToInvoke = this;
            butt_yes.methodToInvoke = "OverwriteKong";
        }
        else if (choice == "waiting")
        {
            txtDeco.SetActive(false);
            yesNoSection.SetActive(false);
            buttonHolder.SetActive(false);
            txtWait.Hide(false);
            txtWait.Text = "Please wait";
        }
    }

    void Awake()
    {
        txtWait.Hide(true);
    }

    /// <summary>
    /// Shrinks the aligned content to 65% on both phone quality levels.
    /// </summary>
    void Start()
    {
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            alignHelper.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
        }
    }

    /// <summary>
    /// With the toggle on, a Kong press asks to replace the LOCAL save with Sollenex data, not the
    /// Kong one.
    /// </summary>
    public void LoginKong()
    {
        if (ovrChoice.StateName == "on")
        {
            preOverwriteLocal();
            return;
        }

        // Credentials come from static values on KongLogChecker, so they must already be filled in
        // before this button is usable.
        int tUser = int.Parse(KongLogChecker.kongLHUser);
        string tPass = KongLogChecker.kongLHPass;
        string tName = KongLogChecker.kongLHUserName;
        SetMenuState("waiting");
        loginScriptRef.LoginKong(tUser, tPass, tName);
    }

    /// <summary>
    /// The waiting layout is applied before the toggle check; on the overwrite path, deleteKong
    /// then shows the confirmation again without re-enabling the button holder.
    /// </summary>
    public void LoginLocal()
    {
        SetMenuState("waiting");

        if (ovrChoice.StateName == "on")
        {
            preOverwriteKong();
            return;
        }
        loginScriptRef.StandardLogin();
    }

    /// <summary>
    /// Returns to the idle layout and unbinds the yes button.
    /// </summary>
    public void NoPressed()
    {
        SetMenuState("none");
    }

    public void preOverwriteKong()
    {
        D.Log("hurrr");
        SetMenuState("deleteKong");
    }

    public void preOverwriteLocal()
    {
        D.Log("durr");
        SetMenuState("deleteLocal");
    }

    public void OverwriteKong()   //When "yes" is pressed for overwriting kong save
    {
        SetMenuState("waiting");
        loginScriptRef.LinkToSollenex();
    }

    public void OverwriteLocal()  //when "yes" is pressed for overwriting local save
    {
        SetMenuState("waiting");
        loginScriptRef.LoginKongAndOvewrite();
    }
}
