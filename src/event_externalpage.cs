/*
 * Handles a notification message by opening its external page URL and then destroying the popup
 * the message spawned. A message without a non-empty URL is ignored.
 */
using UnityEngine;

public class event_externalpage : MonoBehaviour {

	private void PassMessage(object message_obj) {
		NotificationMessage message = message_obj as NotificationMessage;
		
		if(message != null && message.Json != null && message.Json.externalpage != null && !string.IsNullOrEmpty(message.Json.externalpage.url)) {
			Application.OpenURL(message.Json.externalpage.url);
			Destroy(message.SpawnedPopup.gameObject);
		}
	}
}
