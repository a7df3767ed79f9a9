/*
 * Wraps a SpriteText that can be recolored, retitled, removed, or placed by screen percentage
 * using the orthographic camera named UICamera, found in Awake.
 */
using UnityEngine;

public class txtOutput : MonoBehaviour
{
	public SpriteText txt;
	int ID;
	
	private Camera uicamera;
	
	void Awake()
	{
		uicamera = GameObject.Find("UICamera").camera;
	}
	
	public void SetColor(Color c)
	{
		txt.SetColor(c);
	}
	public void SetText(string intxt)
	{
		txt.Text = intxt;
	}
	
	public void SetText(string intxt, float xPer, float yPer)
	{
		txt.Text = intxt;
		PlaceMenu(xPer, yPer);
	}
	
	public void Remove()
	{
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Clamps both percentages to 0..100 and maps them across the camera's view at z 90. Example: a
	/// camera at x 0 with size 5 and aspect 1.5 has width 15, so xPer 50 lands at x 0 and xPer 0 at
	/// x -7.5.
	/// </summary>
	private void PlaceMenu(float xPer, float yPer)
	{
		
		if (xPer < 0)
			xPer = 0;
		else if (xPer > 100)
			xPer = 100;
		
		if (yPer < 0)
			yPer = 0;
		else if (yPer > 100)
			yPer = 100;
		
		float z = 90;
		
		float wHeight = 2f * uicamera.orthographicSize;
		float wWidth = wHeight * uicamera.aspect;
		
		
		float lx = uicamera.transform.position.x - (wWidth/2);
		float rx = uicamera.transform.position.x + (wWidth/2);
		float usex = lx + (Mathf.Abs(lx-rx) * (xPer * .01f));
		
		float bottomy = uicamera.transform.position.y - uicamera.orthographicSize;
		float topy = uicamera.transform.position.y + uicamera.orthographicSize;
		float usey = bottomy + (Mathf.Abs(bottomy-topy) * (yPer * .01f));
		
		
		
		Vector3 putpos = new Vector3(usex,usey,z);
		
		gameObject.transform.position = putpos;
		
	}
}
