/*
 * A component whose OnGUI draws nothing, so attaching it shows nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadObbExample : MonoBehaviour {

	void OnGUI() {
	}
}
