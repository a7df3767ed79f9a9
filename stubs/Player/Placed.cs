// Stands in for a scene object's place as the scene's editor set it: the Player's scene table gives it as
// "Placed{x=..;y=..;z=..}" on the object, and "holds=Name" puts the scene object of that name under it.
using UnityEngine;

public class Placed : MonoBehaviour
{
	public float x, y, z;
	public string holds;

	void Awake()
	{
		transform.position = new Vector3(x, y, z);
		if (!string.IsNullOrEmpty(holds)) GameObject.Find(holds).transform.SetParent(transform, false);
	}
}
