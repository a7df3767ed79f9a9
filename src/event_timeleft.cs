/*
 * Shows an event's remaining time as a text label. Awake builds the label from the font prefab,
 * parents it under the child named "offset", styles it (half size on phone) and hides its
 * renderer. PassMessage later fills in the text using the event ID from the notification JSON. If
 * the JSON lists an entry for the current quality, PassMessage moves the label to that entry's
 * position.
 */
using UnityEngine;

public class event_timeleft : MonoBehaviour {	
	
	public SpriteText txtTimeleft;
	
	// Use this for initialization
	void Awake () {
		GameObject go = (GameObject)Instantiate(Resources.Load("fonts/FontPrefab"));
		if (go != null) {
			txtTimeleft = go.GetComponentInChildren<SpriteText>();
			if (txtTimeleft != null) {
				// If no "offset" child exists, FindChild returns null and the label is left at the
				// scene root.
				txtTimeleft.transform.parent = transform.FindChild("offset");
				txtTimeleft.SetColor(Color.white);
				txtTimeleft.SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
				txtTimeleft.SetAlignment(SpriteText.Alignment_Type.Left);

				if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
					// Phone qualities use 25, half of the 50 used elsewhere.
					txtTimeleft.SetCharacterSize(25);
				} else {
					txtTimeleft.SetCharacterSize(50);
				}

				txtTimeleft.renderer.enabled = false;
			}
		}
	}
	
	void PassMessage(object message_obj) {
		NotificationMessage message = message_obj as NotificationMessage;
		
		if(message != null)
		{
			long timeLeft = (long)EventManager.GetTimeRemainingByID(message.Json.EventID);
			txtTimeleft.Text = statHold.GetTimerString((int)timeLeft);
			
			if (message.Json.qualities != null) {
				if (message.Json.qualities.Length > 0) {
					for(int i = 0; i < message.Json.qualities.Length; i++) {
						// Enum.Parse throws if a quality name is not a member of statHold.Quality,
						// and the match is case-sensitive.
						statHold.Quality quality = (statHold.Quality)System.Enum.Parse(typeof(statHold.Quality), message.Json.qualities[i].Quality);
						if (quality == statHold.RetinaQuality) {
							if (message.Json != null) {
								if (message.Json.qualities[i].timeleft != null) {
									if (message.Json.qualities[i].timeleft.position != null) {
										Vector2 offset = Vector2.zero;
										// The position is read as [x, y]. A missing element leaves
										// that axis at 0, and z is always -10.
										if (message.Json.qualities[i].timeleft.position.Length > 0) {
											offset.x = message.Json.qualities[i].timeleft.position[0];
										}
										if (message.Json.qualities[i].timeleft.position.Length > 1) {
											offset.y = message.Json.qualities[i].timeleft.position[1];
										}
										txtTimeleft.transform.localPosition = new Vector3(offset.x, offset.y, -10f);
									}
								}
							}
							// Stops at the first entry matching the current quality, even when
							// that entry has no position.
							break;
						}
					}
				}
			}
		}
	}
}
