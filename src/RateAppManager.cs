/*
 * Shows a rating popup built from a prefab and routes its three buttons back to this component.
 * showRatePopup places the prefab at the screen centre, wires buttons 0, 1 and 2 to YesSelected,
 * NoSelected and LaterSelected, and replaces any popup still held in activePopup. The handlers
 * store the choice in UserPrefKeys where needed and destroy the active popup.
 */
using System;
using UnityEngine;

public class RateAppManager : MonoBehaviour, IRateAppManager
{
    RatePopup activePopup;

    /// <summary>
    /// buttons needs at least three entries; if the prefab has no RatePopup component, the new
    /// object is destroyed and any earlier popup is kept.
    /// </summary>
    public void showRatePopup(RatePopup.ButtonStruct[] buttons, string background_url, int unique_id){
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/RatePopup"));
        go.name = "Rate Popup";
        PlaceMenu(go,50,50);
        RatePopup rp = go.GetComponent<RatePopup>();
        if(rp != null){
            buttons[0].target = this;
            buttons[1].target = this;
            buttons[2].target = this;
            buttons[0].function = "YesSelected";
            buttons[1].function = "NoSelected";
            buttons[2].function = "LaterSelected";
            rp.Setup(buttons, background_url, unique_id);
            // The earlier popup is cleaned up only after the new one is set up, and then
            // activePopup points to the new one.
            if(activePopup != null){
                activePopup.CleanUpDestroy();
            }
            activePopup = rp;
            
        }else{
            GameObject.Destroy(go);
        }

    }
    /// <summary>
    /// Opens the app's store listing and sets successratemenotif to 1, while NoSelected sets
    /// disableratemenotif instead.
    /// </summary>
    public void YesSelected(){
        Application.OpenURL("market://details?id=com.sollenex.mobile.lionhearttactics.google");
        UserPrefKeys.SetInt("successratemenotif",1);
        if(activePopup != null){
            GameObject.Destroy(activePopup);
        }
    }
    public void NoSelected(){
        UserPrefKeys.SetInt("disableratemenotif",1);
        if(activePopup != null){
            GameObject.Destroy(activePopup);
        }
    }
    public void LaterSelected(){
        if(activePopup != null){
            GameObject.Destroy(activePopup);
        }
    }

    /// <summary>
    /// Clamps both percentages to 0–100 and maps them across the orthographic camera's visible
    /// area. Example: orthographicSize 5, aspect 1.6 and the camera at the origin give a 16 by 10
    /// area, so 50%, 50% lands at (0, 0) and an x of 25% at -4.
    /// </summary>
    void PlaceMenu(GameObject obj, float xPer, float yPer){
        Camera mainCam = HexworldMenuManager.Instance.uicamera;
        if(xPer < 0){
            xPer = 0;
        }else if(xPer > 100){
            xPer = 100;
        }
        if(yPer < 0){
            yPer = 0;
        }else if(yPer > 100){
            yPer = 100;
        }
        // z is 90 for every object except one named "Action Menu", which goes to 100.
        float Zpos = 90;
        if(obj.name == "Action Menu"){
            Zpos = 100;
        }
        float height = 2f * mainCam.orthographicSize;
        float width = height * mainCam.aspect;

        float minX = mainCam.transform.position.x - width / 2;
        float maxX = mainCam.transform.position.x + width / 2;
        float goX = minX + Mathf.Abs(minX - maxX) * (xPer * .01f);

        float minY = mainCam.transform.position.y - mainCam.orthographicSize;
        float maxY = mainCam.transform.position.y + mainCam.orthographicSize;
        float goY = minY + Mathf.Abs(minY - maxY) * (yPer * .01f);

        Vector3 temp = new Vector3(goX, goY, Zpos);
        obj.transform.position = temp;
    }

}
