/*
 * Opens the app's store page, then calls UpdateLoader.loadUpdate.
 */
using UnityEngine;

public class UpdateOkButton : MonoBehaviour
{
	public void UpdatePressed()
	{
		Application.OpenURL("market://details?id=com.example.mobile.app");
		UpdateLoader.loadUpdate();
	}
}
