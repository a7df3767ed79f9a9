using UnityEngine;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle;

public class HealthBar : GameMenu
{
	public Camera mainCam;
	public GameObject theBar;
	public GameObject theStart;
	public GameObject theEnd;
	public int hpCurr;
	public int hpMax;
	public SpriteText txtHp;

	void Awake()
	{
		mainCam = Camera.main;
	}

	public void Setup(int ihpCurr, int ihpMax, bool showText)
	{
		hpCurr = ihpCurr;
		hpMax = ihpMax;

		// Bound it (just in case)
		if(hpCurr > hpMax)
		{
			hpCurr = hpMax;
		}

		// Example: 30 of 120 gives 0.25 and "25%".
		float hp = (float)hpCurr / (float)hpMax;
		int hpInt = (int)(hp * 100);
		// Bound it (just in case)
		if(hpInt > 100)
		{
			hpInt = 100;
		}

		// Update the text
		if(showText == false)
		{
			txtHp.Text = string.Empty;
		}
		else
		{
			txtHp.Text = hpInt.ToString() + "%";	
		}

		// Fully hidden
		if( hpCurr <= 0 )
		{
			theBar.SetActive(false);
			theEnd.SetActive(false);
			theStart.SetActive(false);
		}
		// Partially hidden
		else if( hp <= 0.05f )
		{
			theEnd.SetActive(false);
			theBar.SetActive(false);
		}
		// All Active
		else if( hp > 0.1f )
		{
			theBar.SetActive(true);
			theEnd.SetActive(true);
			theStart.SetActive(true);
			// The End Moves
			float pos = (48*hp) - 24;
			theEnd.transform.localPosition = new Vector3(pos, 0, -2);
			// The bar Scales
			float scale = 36*hp + 1;
			theBar.transform.localScale = new Vector3(scale, 1, 1);
		}
	}

	// Makes the healthBar face the camera all the time!
	void Update()
	{
		// Copies the camera's forward vector every frame so the bar always faces Camera.main.
		transform.forward = mainCam.transform.forward;
	}
}
