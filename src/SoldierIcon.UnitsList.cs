/*
 * Holds one soldier's stats and sprites for display and tracks a short window after a click.
 * SetStats copies every value and shows the level in txtlvl. Unity's mouse callbacks and the
 * per-frame Update drive relaxTime and isDragging.
 */
using UnityEngine;

public class SoldierIcon : MonoBehaviour
{
	// Soldier Data
	public string name, aClass;
	public int id, level, expCurr, expMax, hp, def, hit, magDef, crit, agility, ovr;
	public Sprite smallIcon;
	public Sprite bigIcon;
	public Sprite classIcon;
	public SpriteText txtlvl;//only the text is displayed
	
	//timer to record time elapsed for the clickTime into party list
	public int relaxTime;
	public bool isDragging;
	
	
	public void SetStats(string iname,string iclass, int iid,int ilvl, int iexpcurr,
		int iexpmax,int ihp,int idef,int ihit,int imagDef,int icrit,int iagil, int iovr) 
	{
		name = iname;
		aClass = iclass;
		id = iid;
		level = ilvl;
		expCurr = iexpcurr;
		expMax = iexpmax;
		hp = ihp;
		def = idef;
		hit = ihit;
		magDef = imagDef;
		crit = icrit;
		agility = iagil;
		ovr = iovr;
		
		txtlvl.Text = ilvl.ToString();
	}
	
	public void Update()
	{
		if(relaxTime>0)
		{
			isDragging = true;
			relaxTime--;
		}
		else
		{
			relaxTime = 0;
			isDragging = false;
			
		}	
	}
	
	public void OnMouseDown()
	{
		relaxTime = 0;
		isDragging = false;
		
	}
	public void OnMouseUp()
	{
		// Keeps isDragging true for the next 10 Update frames, while relaxTime counts 10 down to
		// 1. The frame after that sets it back to false.
		relaxTime = 10;
	}
}
