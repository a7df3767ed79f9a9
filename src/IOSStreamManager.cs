/*
 * Clears the cache and starts one asset bundle download when the scene starts, then each frame
 * asks the download manager whether it is done and shows how many of the one expected file have
 * finished. LoadAvatarTest builds a test avatar from that bundle only after the download is done,
 * and loads the next scene either way.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class IOSStreamManager : MonoBehaviour
{

    public Text txtProgress;
    private HashSet<string> downloadItems = new HashSet<string>();
    private int numItems = 1;
	private bool isFileDone;
    private int numDone = 0;
    // Use this for initialization
    void Start()
    {
        Caching.CleanCache();
		DownloadManager.Instance.downloadAssetBundle ("http://assets.example/assetBundles/u46_avatars.unity3d","u46_avatars",1,"u46_avatars");
    }

	public void LoadAvatarTest(){
        if (isFileDone) {
            var objAvatar = Instantiate(Resources.Load("materials/avatarBig/avatarBig")) as GameObject;
            objAvatar.name = "test avatar";
            objAvatar.GetComponent<avatarLoader>().SetSpriteFromAssetBundle("avatar-archer-e");
        }
		Application.LoadLevel("ConnectingScene");
	}

    // Update is called once per frame
    void Update()
    {
        numItems = 1;
		isFileDone = DownloadManager.isDone("u46_avatars");
        // numDone is capped at one, matching numItems, and is never reset.
        if (isFileDone && numDone<1)
        {
            numDone++;
        }
		float overallProgress = DownloadManager.getProgress("u46_avatars");
        string txt = "";
        txt += numDone;
        txt += " / ";
        txt += numItems;
        txt += " files downloaded";

        txtProgress.text = txt;
          
    }
}
