using UnityEngine;

/// <summary>
/// A uGUI image with several faces, one shown at a time by index (for example the end-turn
/// button's "end" and "end all" faces). Each face is a child object of its own.
/// </summary>
public class UI46_MultiImage : MonoBehaviour
{
	public GameObject[] images = new GameObject[0];

	public int current;

	/// <summary>
	/// Shows face index and hides the others; an index with no face hides them all.
	/// </summary>
	public void SetImage(int index)
	{
		current = index;
		for (int i = 0; i < images.Length; i++)
		{
			if (images[i] != null)
			{
				images[i].SetActive(i == index);
			}
		}
	}
}
