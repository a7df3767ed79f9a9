using UnityEngine;
using System.Collections;//allows the use of ienumerator
using System.Collections.Generic;//allows the use of lists
using JsonFx.Json;//allows to turn JSON string into JSON objects

/// <summary>
/// Help button that opens the info popup for popupID.
/// </summary>
public class PopupIcon : MonoBehaviour {

    public int popupID;
    public int xPerc;
    public int yPerc;

    public void buttPressed()
    {
        // xPerc and yPerc are passed on as the popup's placement on screen.
        HexworldMenuManager.Instance.OpenInfoPopup(popupID, xPerc, yPerc, 1);
    }
	
}
