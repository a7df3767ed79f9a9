using UnityEngine;
using System.Collections;//allows the use of ienumerator
using System.Collections.Generic;//allows the use of lists
using JsonFx.Json;//allows to turn JSON string into JSON objects

public class PopupInfo : GameMenu {

    public SpriteText txtHead;
    public SpriteText txtBody;

    /// <summary>
    /// Fills title and body from the info popup database; an unknown id leaves the texts as they
    /// were and only logs it.
    /// </summary>
    public void Setup(int infoPopupID)
    {
        var d = Database.infoPopupDB.GetInfo(infoPopupID);
        if (d != null)
        {
            txtHead.Text = d.title;
            txtBody.Text = d.desc;
        }
        else {
            D.Log("[POPUPINFO.CS] Cannot find an info for ID: " + infoPopupID);
        }
    }

    public void ClosePopup() {
        Destroy(this.gameObject);
    }
}
