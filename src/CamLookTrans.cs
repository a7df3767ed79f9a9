/*
 * Draws a cyan one-unit cube gizmo at this object's position.
 */
using UnityEngine;

public class CamLookTrans : MonoBehaviour
{
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawCube (transform.position, new Vector3 (1, 1, 1));
	}
}
