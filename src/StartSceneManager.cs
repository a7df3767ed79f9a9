/*
 * Runs the start scene as a coroutine. It downloads the settings and leaderboard files, then reads
 * the version, host and data settings. Next it downloads or locally loads each JSON data file, and
 * finally it moves on to the next scene. Each wait polls DownloadManager once per frame until
 * every file has finished. Every download goes through startDownload, which records the resource
 * name so that Update can show how many have completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class StartSceneManager : MonoBehaviour {
  
  DownloadManager downloadManager;
  HashSet<string> downloadItems = new HashSet<string>();
  public bool loadTestScene = false;
  public LoadScreenPicker lsp;

  IEnumerator Start() {
    D.Log("StartSceneManager.Start()");
    downloadManager = DownloadManager.Instance;

    statHold.holdtime = DateTime.Now;
    DownloadManager.reset();

    DownloadManager.loadResourceFile("Battle/Files/externalData.json", "LocalUnitExternalData");
    Resources.UnloadUnusedAssets();

    int settingsVersion = PlayerData.GetInt("settingsVersion", 0);
    // This stored counter goes up by one on each start, beginning from 0.
    PlayerData.SetInt("settingsVersion", settingsVersion + 1);

    string settingsFileName = taldavio.Local.LocalSettings.devSettings ? "https://dev.game-host.example/json/settingsDev.json?r=" : "https://cdn.game-host.example/json/settings.json";
    string settingsFN = taldavio.Local.LocalSettings.devSettings ? "settingsDev.json" : "settings.json";
    // The version passed is the current UTC tick count cast to int, so it changes from run to run.
    startDownload(settingsFileName, "settings", (int)DateTime.UtcNow.Ticks, settingsFN);

    string leaderboardFN = taldavio.Local.LocalSettings.devSettings ? "userLeaderboard2.json" : "userLeaderboard.json";
    string leaderboardFilename = taldavio.Local.LocalSettings.devSettings ? "https://dev.game-host.example/json/userLeaderboard2.json" : "https://cdn.game-host.example/json/userLeaderboard.json";
    startDownload(leaderboardFilename, "userLeaderboard", (int)DateTime.UtcNow.Ticks, leaderboardFN);

    yield return null;

    while (!DownloadManager.areAllFilesDoneDownloading()) {
      yield return null;
    }

    // Settings and host info are initialised only after the wait, once the settings file has
    // finished.
    common.Settings.init();
    HostInfo.init();

    string showKong = common.Settings.getSettingsValue("showKong");
    // The panel flag is set and the button prefab created only for the exact string "true". A null
    // setting leaves both off.
    if (showKong != null && showKong.Equals("true")) {
      statHold.SollenexPanelEnabled = true;
      GameObject.Instantiate(Resources.Load("prefabs/KongButtonSimple"));
    }

    string strMinClientVer = common.Settings.getSettingsValue("minClientVersion");
    // Parsed with the invariant culture so that "1.5" is read the same way on every locale. A
    // missing setting makes the comparison throw. The versions are compared part by part, so "1.10"
    // counts as higher than "1.9".
    // Clients older than the minimum are sent to RequestUpdateScene and nothing further is loaded.
    if (compareVersions(strMinClientVer, GameSettings.gameVersion ?? "0.0") > 0) {
      Application.LoadLevel("RequestUpdateScene");
      yield break;
    }

    //Load Unit External Data
    string jsonLocation = common.Settings.getSettingsValue("jsonLocation");
    GameSettings.sfsHost = common.Settings.getSettingsValue("sfsHost");
    // If a setting comes back null, Convert.ToInt32 turns it into 0 here and for externalDataVer
    // below.
    GameSettings.sfsPort = Convert.ToInt32(common.Settings.getSettingsValue("sfsPort"));
    // The file is registered under unitExternalData. The bundled copy loaded at the start used
    // LocalUnitExternalData.
    startDownload(jsonLocation + "externalData.json", "unitExternalData", Convert.ToInt32(common.Settings.getSettingsValue("externalDataVer")), "externalData.json");
    A.addCommonData("client_data_version", Convert.ToInt32(common.Settings.getSettingsValue("externalDataVer")));

    while (!DownloadManager.areAllFilesDoneDownloading()) {
      yield return null;
    }


    // Only json entries are handled. A local version of 3 against a remote version of 3 loads the
    // bundled file from Battle/Files, while a remote version of 4 downloads it from jsonLocation.
    // With no local entry the local version stays -1, so any remote version of 0 or more is
    // downloaded.
    foreach (Database.Unit_ExternalData eData in Database.Unit_ExternalDataDB.getAllData().Values) {
      if (!eData.resourceType.Equals("json")) {
        continue;
      }
      int localVersion = -1;
      Database.Unit_ExternalData localData = Database.Unit_ExternalDataDB.getLocalData(eData.id);
      if (localData != null) {
        localVersion = localData.version;
      }
      Debug.Log(eData.fileName + "... " + localVersion + "/" + eData.version);
      if (localVersion >= eData.version) {
        A.addEvent("load_json", new Dictionary<string, object>() { { "script", "StartScene" }, { "filename", eData.fileName }, { "reason", "versionMatch" }, { "version", eData.version }, { "localVersion", localVersion }, {"loadingLocally", true} });
        //load local version
        DownloadManager.loadResourceFile("Battle/Files/" + eData.fileName, eData.resourceName);
      } else {
        A.addEvent("load_json", new Dictionary<string, object>() { { "script", "StartScene" }, { "filename", eData.fileName }, { "reason", "noVersionMatch" }, { "version", eData.version }, { "localVersion", localVersion }, {"loadingLocally", false} });
        startDownload(jsonLocation + eData.fileName, eData.resourceName, eData.version, eData.fileName);
      }
    }

    while (!DownloadManager.areAllFilesDoneDownloading()) {
      yield return null;
    }

    // loadTestScene picks loadChoice instead of ConnectingScene, and the coroutine ends after
    // starting the asynchronous load.
    Application.LoadLevelAsync(loadTestScene ? "loadChoice" : "ConnectingScene");
  }

  /// <summary>
  /// A missing part counts as 0, so "2.0" against "2.0.0" gives 0 and "2.0.1" against "2.0" gives
  /// 1. A part that is not a whole number makes int.Parse throw.
  /// </summary>
  private static int compareVersions(string a, string b) {
    string[] pa = a.Split('.');
    string[] pb = b.Split('.');
    for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++) {
      int x = i < pa.Length ? int.Parse(pa[i], NumberStyles.Integer, CultureInfo.InvariantCulture) : 0;
      int y = i < pb.Length ? int.Parse(pb[i], NumberStyles.Integer, CultureInfo.InvariantCulture) : 0;
      if (x != y) {
        return x.CompareTo(y);
      }
    }
    return 0;
  }

  private void startDownload(string url, string resourceName, long version, string fn) {
    downloadManager.downloadFile(url, resourceName, version, fn);
    // The set ignores a repeated resource name, so that name is counted only once.
    downloadItems.Add(resourceName);
  }

  void Update() {
    // Both counts are rebuilt each frame, so the total grows as later stages register downloads:
    // "2 / 2" becomes "2 / 3".
    int Tcount = downloadItems.Count;
    int Dcount = 0;

    foreach (var dlMngrname in downloadItems) {
      bool done = DownloadManager.isDone(dlMngrname);
      if (done) { Dcount++; }
      float prog = DownloadManager.getProgress(dlMngrname);
    }

    lsp.SetText(Dcount + " / " + Tcount + " files downloaded");
  }
}
