/*
 * Draws a green wire-sphere gizmo of radius one at this object's position.
 */
using UnityEngine;

public class CamMoveTrans : MonoBehaviour
{
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, 1);
	}
}
