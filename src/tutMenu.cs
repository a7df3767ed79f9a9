/*
 * Pop-in animation for a tutorial panel. It starts at half scale and grows linearly to about 1.2
 * over 0.3 seconds. It then shrinks by 0.045 per frame while its scale is above 1. CloseMe
 * destroys the panel.
 */
using UnityEngine;

public class tutMenu : MonoBehaviour 
{
	private float maxTime;
	private float timeE;
	
	private float diff;
	private Vector3 finalScale;
	
	// Use this for initialization
	void Start () 
	{
		this.timeE = 0.0f;
		this.maxTime = 0.3f; //in seconds
		this.finalScale = this.transform.localScale;
		this.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(this.timeE < this.maxTime)
		{
			this.timeE += Time.deltaTime;
			
			// At timeE 0.15 the scale is 0.6. The last growth step can pass 1.2 slightly because
			// timeE overshoots maxTime.
			this.diff = 1.2f * (this.timeE / this.maxTime);
			this.transform.localScale = new Vector3(diff, diff, diff);
			
			
		}
		else if(this.timeE >= this.maxTime)
		{
			if(this.transform.localScale.x > 1.0f)
			{
				// Shrinking stops at the first frame where x is 1 or below, so the panel can
				// settle a little under 1.
				this.diff = this.transform.localScale.x - 0.045f;
				this.transform.localScale = new Vector3(diff, diff, diff);
			}
		}
	}
	
	public void CloseMe()
	{
		Destroy(this.gameObject);
	}
}
