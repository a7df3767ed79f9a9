using UnityEngine;

/// <summary>
/// The battle's "more info" box beside the combat menu; the menu closes it when it opens another.
/// </summary>
public class CombatInfoPopup : MonoBehaviour
{
	public void ClosePopup()
	{
		Destroy(gameObject);
	}
}
