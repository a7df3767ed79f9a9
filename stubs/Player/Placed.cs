// Stands in for a scene object's place as the scene's editor set it: the Player's scene table gives it as
// "Placed{x=..;y=..;z=..}" on the object.
using UnityEngine;

public class Placed : MonoBehaviour
{
	public float x, y, z;

	void Awake()
	{
		transform.position = new Vector3(x, y, z);
	}
}
