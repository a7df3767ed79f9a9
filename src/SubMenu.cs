using UnityEngine;

/// <summary>
/// Base of the panels that the hero menu opens beside its unit list (info, fuse, inventory, train).
/// startPos is where the panel sits under the hero menu when it opens.
/// </summary>
public class SubMenu : MonoBehaviour
{
	public Vector3 startPos = Vector3.zero;
}
