/*
 * Creates the shared backdrop prefab under a menu and switches off a scene blocker; the static
 * floats are named per-menu values.
 */
using UnityEngine;

public class Backdrop
{
	public static float AllCharMenu = 1275;
	public static float MultiplayerMenu = 545;
	public static float Exclusive = 165;
	public static float WithMainButtons = 1350;
	
	/// <summary>
	/// Parents the backdrop at local (-3000, 3000) with the given depth and routes its button
	/// invocations to mono.
	/// </summary>
	public static void make(GameObject attachTo, MonoBehaviour mono, float depth = 0) {
		GameObject go = (Object.Instantiate(Resources.Load("HexFX/backdrop_prefab")) as GameObject);
		go.transform.parent = attachTo.transform;
		go.transform.localPosition = new Vector3(-3000, 3000, depth);
		UIButton but = go.GetComponent<UIButton>();
		but.scriptWithMethodToInvoke = mono;
	}
	public static void turnOffBlockers() {
		GameObject blocker = GameObject.Find("blocker");
		if(blocker != null) {
			blocker.SetActive(false);
		}
	}
}
