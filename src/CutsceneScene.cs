/*
 * Starts the cutscene scene. For phone qualities it sets the UI camera size to 320. It then
 * unloads unused assets, passes a menu_opened record to A.addEvent, and creates the phone or
 * standard cutscene prefab at the origin. Finally it calls Setup with the held current quest.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Logging;

using System.Collections.Generic;

public class CutsceneScene : MonoBehaviour {

	public Camera uicam;
	private float passedTime;

	private void Start () {
        D.Log("CUTSSCENE SCENE REACHED");
        if (statHold.RetinaQuality == statHold.Quality.PHONE
          || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            uicam.orthographicSize = 320;

		OpenCutsceneMenu();

	}	

	private void OpenCutsceneMenu () {
        // Runs before the prefab is loaded, so assets no longer referenced are freed first.
        Resources.UnloadUnusedAssets();
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("menu_name", "cutscene menu");
		data.Add("sub_menu_name", null);
		A.addEvent("menu_opened", data);
        GameObject menuObj;
        if (statHold.RetinaQuality == statHold.Quality.PHONE
          || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
        menuObj = (GameObject)Instantiate(Resources.Load("IPhone/CutScene_IPhone"));
        }
        else
        {
        menuObj = (GameObject)Instantiate(Resources.Load("prefabs/Menus/CutsceneMenu"));
      }

        menuObj.name = "cutscene menu";
        menuObj.transform.position = new Vector3(0, 0, 0);
		menuObj.GetComponent<CutsceneMenu>().Setup(statHold.holdCurrQuest, 0);
	}
}
