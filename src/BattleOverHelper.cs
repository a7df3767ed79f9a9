/*
 * Finishes a battle from the result data held in the static BattleOverData. After a flee it writes
 * the player units back into statHold and returns to the world map at once. Otherwise it zeroes
 * experience for dead units, stores the result as JSON in PlayerPrefs and asks ServerManager to
 * verify the connection. ConnectionVerified or a successful relogin in OnLogin then calls
 * SendBattleData, and Update polls statHold.battleResponseGiven to pick the next scene. Until that
 * response arrives, Update runs up to three reconnect attempts and finally loads a failure scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X;
using Sfs2X.Entities.Data;
using JsonFx.Json;

public class BattleOverHelper : MonoBehaviour {
    /// <summary>
    /// Only OnLogin sets this; while it is false and no response has come, Update keeps counting
    /// toward a reconnect or the give-up timeout.
    /// </summary>
    private bool sfsIsConnected = false;
    private bool verified = false;
    private SmartFox sfRef;
    /// <summary>
    /// Seconds since the last reconnect attempt, set back to 0 after each one.
    /// </summary>
    private float retryWait;
    /// <summary>
    /// Update allows an attempt while this is 0, 1 or 2, so three attempts in all.
    /// </summary>
    private int retryCount;
    public GameObject spinner;
    /// <summary>
    /// Countdown before the spinner appears, so a short wait shows no spinner.
    /// </summary>
    private float waitShowSpin = 1.5f;

    private void Start() {
        Resources.UnloadUnusedAssets();
        // A flee counts as a loss and nothing goes to the server; only team 0 units are written
        // back, dead ones marked dead and removed, living ones keeping their remaining corehp.
        if (BattleOverData.wasFlee) {
            BattleOverData.wasVictory = 0;
            if (BattleOverData.charResults != null) {
                foreach (var c in BattleOverData.charResults) {
                    if (c.teamID == 0) {
                        if (c.isAlive == 0) {
                            statHold.SetUnitAlive(c.id, 0);
                        } else if (c.isAlive != 0) {
                            statHold.SetUnitHP(c.id, c.corehp, 0);
                        }
                        // And if they died, KILL them, so they don't go to dungeon.
                        if (c.isAlive == 0) {
                            statHold.KillUserUnit(c.id);
                        }
                    }
                }
            }
            Application.LoadLevel("hexWorldLoader");

        } else {
            // Update takes this flag as the server's answer, so it is cleared before the request
            // goes out.
            statHold.battleResponseGiven = false;
            for (int j = 0; j < BattleOverData.charResults.Count; j++) {
                if (BattleOverData.charResults[j].isAlive == 0) {
                    // if a character lost, they get no exp.
                    BattleOverData.charResults[j].expGained = 0;
                }
            }

            // Construct json of the battle data and store it in player prefs.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("UnsentBattleData", string.Empty))) {
                // construct json
                BattleFailDataHold bdh = new BattleFailDataHold();
                bdh.completedQuestID = BattleOverData.completedQuestID;
                bdh.hexID = BattleOverData.hexID;
                bdh.mutliplayerBattleID = BattleOverData.mutliplayerBattleID;
                bdh.userID = statHold.userID;
                bdh.wasVictory = BattleOverData.wasVictory;
                bdh.numCoinsEarned = BattleOverData.numCoinsEarned;
                // One entry per result, in the same order, carrying the experience already zeroed
                // above for dead units.
                BattleFailUnit[] bfus = new BattleFailUnit[BattleOverData.charResults.Count];
                for (int j = 0; j < BattleOverData.charResults.Count; j++) {
                    BattleFailUnit bdf = new BattleFailUnit();
                    bdf.dbid = BattleOverData.charResults[j].id;
                    bdf.exp = BattleOverData.charResults[j].expGained;
                    bdf.isAlive = BattleOverData.charResults[j].isAlive;
                    bdf.hp = BattleOverData.charResults[j].corehp;
                    bdf.teamID = BattleOverData.charResults[j].teamID;
                    bdf.classID = BattleOverData.charResults[j].classID;
                    bdf.level = BattleOverData.charResults[j].level;
                    bfus[j] = bdf;
                }
                bdh.unitInfos = bfus;
                string jsonString = JsonWriter.Serialize(bdh);
                PlayerPrefs.SetString("UnsentBattleData", jsonString);
            }
            // Hidden at first; Update shows it once waitShowSpin runs out.
            spinner.SetActive(false);
            // Kept so Update can disconnect this client if it has to reconnect.
            sfRef = ServerManager.Instance.SFSmanager.getSmartfox();
            VerifyConnection();
        }
    }

    private void VerifyConnection() {
        FTUE_tutSendHelper.SendCollectData("verifying connection started", 1);
        ServerManager.Instance.VerifyConnection();
    }

    public void ConnectionVerified() {
        FTUE_tutSendHelper.SendCollectData("verifying connection success", 2);
        // Stops Update from starting any further reconnect attempt.
        this.verified = true;
        SendBattleData();
    }

    private void SendBattleData() {
        // OnLogin also calls this, so the flee case is checked here as well.
        if (BattleOverData.wasFlee) {
            return;
        }
        FTUE_tutSendHelper.SendCollectData("sending battle data", 3);
        ServerManager.Instance.BattleResult();
    }

    private void Update() {
        // After a flee, Start has already loaded another scene, so nothing here applies.
        if (BattleOverData.wasFlee) {
            return;
        }
        waitShowSpin -= Time.deltaTime;
        if (waitShowSpin < 0 && !spinner.active) {
            spinner.SetActive(true);
        }
        // A victory goes to the reward scene; any other result goes back to the world map.
        if (statHold.battleResponseGiven) {
            FTUE_tutSendHelper.SendCollectData("battle data result received", 4);
            if (BattleOverData.wasVictory == 1) {
                Application.LoadLevel("BattleReward");
            } else {
                Application.LoadLevel("hexWorldLoader");
            }
        } else {
            // If no battle response given yet, check for connection loss.
            if (!statHold.battleResponseGiven && !this.sfsIsConnected) {
                this.retryWait += Time.deltaTime;
                // Example: with no verification and no login, attempts fire at about 2.5 s, 5 s
                // and 7.5 s; retryCount is then 3, so only the second branch is left and it gives
                // up 8 s later, about 15.5 s in. Once verified, no reconnect is tried, but the 8 s
                // timeout still applies until a response arrives, because only OnLogin sets
                // sfsIsConnected.
                if (this.retryWait > 2.5f && this.retryCount <= 2 && !verified) {
                    // Disconnect and reconnect!
                    sfRef.Disconnect();
                    // Listeners come off before the client is replaced, so the old client's events
                    // no longer reach this object.
                    sfRef.RemoveAllEventListeners();
                    ServerManager.Instance.SFSmanager.resetSmartfox();
                    sfRef = ServerManager.Instance.SFSmanager.getSmartfox();
                    // Registered before Connect so that the connection event leads to Relogin.
                    sfRef.AddEventListener(SFSEvent.CONNECTION, onConnect);

                    HostData data = HostInfo.getHostData();
                    if (!sfRef.IsConnected) {
                        sfRef.Connect(data.host, data.port);
                    }

                    // Restarting the timer spaces the attempts 2.5 s apart.
                    this.retryWait = 0;
                    this.retryCount++;

                } else if (this.retryWait >= 8) {
                    D.Log("connection fail GIVING UP RETRYING");
                    // Battle data is cleared before the failure scene loads with code 801; the
                    // PlayerPrefs record written in Start is left in place.
                    BattleOverData.Clear();
                    BattleLoadData.Clear();
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("load_from", "BattleOver Verify connection");
                    eventData.Add("map_id", null);
                    eventData.Add("filename", null);
                    A.addEvent("load_connection_lost_scene", eventData);
                    DisconnectManager.loadFailConnectSceneWithCode("Connection Timed Out (#801)", 801);
                }
            }
        }
    }

    /// <summary>
    /// Fires on the client created in Update and logs in again at once, without waiting for
    /// verification.
    /// </summary>
    public void onConnect(BaseEvent e) {
        Relogin();
    }

    /// <summary>
    /// Logs in again on the new client. "lt" selects the login type: 5 for a Sollenex session and
    /// 4 for a stored user. If no userID is stored, nothing is sent.
    /// </summary>
    public void Relogin() {
        string zone = "Lionheart";
        string version = "0.000001u";
        // If neither condition holds, sfsIsConnected stays false and Update keeps retrying or
        // times out.
        if (KongLogChecker.kongLoggedIn && PlayerData.HasKey("userID")) {
            // sollenex login
            string pass = KongLogChecker.kongLHPass;
            string userName = KongLogChecker.kongLHUserName;
            ISFSObject loginData = new SFSObject();
            loginData.PutInt("lt", 5);
            // The stored userID is sent, falling back to 0.
            loginData.PutInt("userID", PlayerData.GetInt("userID", 0));
            loginData.PutUtfString("p", pass);
            loginData.PutUtfString("v", version);
            loginData.PutSFSObject("d", UserData.getSFSObject());
            // This branch registers the LOGIN and LOGIN_ERROR listeners, so OnLogin and OnLoginError
            // are called for it.
            sfRef.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfRef.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfRef.Send(new Sfs2X.Requests.LoginRequest(PlayerData.GetString("userName", null), pass, zone, loginData));
        } else if (PlayerData.HasKey("userID")) {
            // normal relogin
            int userID = PlayerData.GetInt("userID", 0);
            string pass = PlayerData.GetString("userPass", null);
            string userName = PlayerData.GetString("userName", null);
            // Copied into UserData before UserData.getSFSObject is called below.
            UserData.userID = userID;
            UserData.pass = pass;
            ISFSObject loginData = new SFSObject();
            loginData.PutInt("lt", 4);
            loginData.PutInt("userID", userID);
            loginData.PutUtfString("p", pass);
            loginData.PutUtfString("v", version);
            loginData.PutSFSObject("d", UserData.getSFSObject());
            sfRef.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfRef.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfRef.Send(new Sfs2X.Requests.LoginRequest(userName, pass, zone, loginData));
        }
    }

    public void OnLogin(BaseEvent e) {
        D.LogWarning("login done");
        // Setup runs before the send, and the flag is set last, which ends the reconnect loop in
        // Update.
        ServerManager.Instance.Setup();
        SendBattleData();
        this.sfsIsConnected = true;
    }

    public void OnLoginError(BaseEvent e) {
        // Any login failure ends the wait here: data is cleared and the failure scene loads with
        // code 802, with no further retries.
        D.LogWarning("login ERROR!!!!! " + e.ToString());
        BattleOverData.Clear();
        BattleLoadData.Clear();
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("load_from", "BattleOver Verify login");
        eventData.Add("map_id", null);
        eventData.Add("filename", null);
        A.addEvent("load_connection_lost_scene", eventData);
        DisconnectManager.loadFailConnectSceneWithCode("After Battle Relog Error (#802)", 802);
    }
}
