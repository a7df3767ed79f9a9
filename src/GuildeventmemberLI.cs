/*
 * Fills a guild event member row with a name and a point total.
 */
using UnityEngine;

public class GuildeventmemberLI : MonoBehaviour {
	 	
	public SpriteText txtName;
	public SpriteText txtPoints;

	public void Setup(string name, int points) {
		txtName.Text = name;
		txtPoints.Text = points.ToString();
	}	
}
