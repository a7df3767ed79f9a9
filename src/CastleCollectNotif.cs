/*
 * On click, calls methodToInvoke by name on the target script of every child UIButton that has
 * one.
 */
using UnityEngine;

public class CastleCollectNotif : MonoBehaviour {
	void OnMouseUpAsButton() {
		UIButton[] stuff = transform.GetComponentsInChildren<UIButton>();
		for (int i = 0; i < stuff.Length; i++) {
			if (stuff[i] != null && stuff[i].scriptWithMethodToInvoke != null) {
				stuff[i].scriptWithMethodToInvoke.Invoke(stuff[i].methodToInvoke, 0f);
			}
		}
	}
}
