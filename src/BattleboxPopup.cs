/*
 * Shows a two-page church battle popup: ClosePressed moves from the church page to the priest
 * page, and the next press destroys the popup.
 */
using UnityEngine;

public class BattleboxPopup : MonoBehaviour {
    public enum PopupType {
        churchInfo, priestInfo
    }
    public SpriteText txtHead;
    public SpriteText txtBody;
    /// <summary>
    /// Lets ClosePressed tell which page is open.
    /// </summary>
    private PopupType currType;

    public void Setup(PopupType type) {
        currType = type;
        if (type == PopupType.churchInfo) {
            txtHead.Text = "Church Battle";
            txtBody.Text = "You're on your own this battle! Come up with the right tactics for victory!";

        } else if (type == PopupType.priestInfo) {
            txtHead.Text = "The Priest";
            txtBody.Text = "Keep him safe and use his shield skill to protect your allies.";
        }
    }

    public void ClosePressed() {
        if (currType == PopupType.churchInfo) {
            Setup(PopupType.priestInfo);

        } else {
            Destroy(gameObject);
        }
    }
}
