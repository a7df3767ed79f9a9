/*
 * Plays a tutorial entry page by page in a dialog that slides in from the left or right. Setup
 * locks the hex-world menu and starts a 0.5 second timer; Update counts waitTime down and calls
 * GotoPage for the next page when it drops below zero. Each page positions the dialog, sends an
 * analytics event, and lays myButton over a named target, keeping the target's click handler so
 * NextPressed can replay it. Going past the last page, or NoPressed, unlocks the menu, saves the
 * entry's completion key in both stores and destroys the box.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialBox : MonoBehaviour {

	
	/// <summary>
	/// Slide-in offset in local units and the slide duration in seconds.
	/// </summary>
	const float animShiftDistance = 1300f;
	const float animMaxTime = 0.45f;
	
	public PackedSpriteSelector characterIcon;
	public SpriteText txt;
	public SpriteText txtL;
	public SpriteText txtR;
	public int currPage;
	public TutorialDB.TutEntry myEntry;
	
	public EZScreenPlacement placerL;
	public EZScreenPlacement placerR;
	public UIButton myButton;
	public GameObject holderObj;
	public string holdButtonMethod;
	public MonoBehaviour holdButtonScript;
	
	public UIButton butt_noL;
	public UIButton butt_noR;
	
	public GameObject innerL;
	public GameObject innerR;
	
	float animMoveAmount;
	/// <summary>
	/// Seconds left before moving to the next page; a negative value such as -10 means no page
	/// change is pending.
	/// </summary>
	float waitTime = -10f;
	
	/// <summary>
	/// 'n' matches no page side, so the first shown page always slides in.
	/// </summary>
	char currSideOpen = 'n';
	float currAnimTime = -10;
	
	/// <summary>
	/// Name of a page target that was not found yet; Update retries the page until it appears.
	/// </summary>
	string safeFinder = string.Empty;

    public void Setup(TutorialDB.TutEntry e, int forceToPage = 0)
	{
		myEntry = e;
		
		HexworldMenuManager.Instance.menuLocker = true;
		statHold.TutorialOpen = true;
		
		SetSides('0', 0);
		// The timer later calls GotoPage(currPage + 1), so forceToPage 0 stores -1 and opens page
		// 0. A negative page also skips the cleanup in GotoPage.
		currPage =forceToPage - 1;
		waitTime = 0.5f;
		NoChoiceCheck();	
	
	}
	
	void NoChoiceCheck()
	{
		// The decline buttons appear only on tutorial 5 pages 1, 2 and 4 and on tutorial 4 page 2.
		if((myEntry.tutID == 5 && currPage ==4) || (myEntry.tutID == 5 && currPage == 1) || (myEntry.tutID == 5 && currPage == 2) || (myEntry.tutID == 4 && currPage == 2) )
		{
			butt_noL.gameObject.SetActive(true);
			butt_noR.gameObject.SetActive(true);
		}
		else
		{
			butt_noL.gameObject.SetActive(false);
			butt_noR.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Declining ends the tutorial the same way as finishing it, so it is saved as complete.
	/// </summary>
	public void NoPressed()
	{
		TutorialDB.focusedHexID = -10;
		HexworldMenuManager.Instance.menuLocker = false;
		statHold.TutorialOpen = false;
		UserPrefKeys.SetInt(myEntry.completeKey,1);
		PlayerData.SetInt(myEntry.completeKey,1);
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Pushes the visible side's inner panel 1300 units off its edge; Update slides it back over
	/// animMaxTime.
	/// </summary>
	void StartAnimIn()
	{
		currAnimTime = animMaxTime;
		if(placerL.gameObject.activeInHierarchy)
			innerL.transform.Translate(new Vector3(-animShiftDistance,0f,0f));
		else if(placerR.gameObject.activeInHierarchy)
			innerR.transform.Translate(new Vector3(animShiftDistance,0f,0f));
	}
	
	/// <summary>
	/// perc is a fraction of screen height, e.g. 0.25 on an 800-pixel screen gives y 200 for 'l'
	/// and -200 for 'r'. The chosen side also becomes the target for txt and characterIcon; any
	/// other char hides both sides.
	/// </summary>
	void SetSides(char side, float perc)
	{
		if(side == 'l')
		{
			placerL.gameObject.SetActive(true);
			placerR.gameObject.SetActive(false);
			placerL.SetCamera(GameObject.Find("UICamera").GetComponent<Camera>());
			float newscreenY = Screen.height*perc;
			placerL.screenPos = new Vector3(0f,newscreenY,0f);
			placerL.PositionOnScreen();
			BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
			characterIcon = placerL.GetComponentInChildren<PackedSpriteSelector>();
			txt = txtL;
		}else if(side == 'r')
		{
			
			placerL.gameObject.SetActive(false);
			placerR.gameObject.SetActive(true);
			placerR.SetCamera(GameObject.Find("UICamera").GetComponent<Camera>());
			float newscreenY = Screen.height*perc;
			placerR.screenPos = new Vector3(0f,-newscreenY,0f);
			placerR.PositionOnScreen();
			BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
			characterIcon = placerR.GetComponentInChildren<PackedSpriteSelector>();
			txt = txtR;
		}else
		{
			placerL.gameObject.SetActive(false);
			placerR.gameObject.SetActive(false);
		}
	}
	
	public void HexClicked()
	{
		NextPressed();
	}
	
	void GotoPage(int i)
	{
		// Removes the special script that the page being left added.
		if(currPage >= 0)
		{
			// Removes the TUT_base that the outgoing page's specialScript added, so only one
			// helper script acts on the button.
			if(myEntry.pages[currPage] != null)
			{
				if(!string.IsNullOrEmpty(myEntry.pages[currPage].specialScript))
				{
					Destroy(myButton.gameObject.GetComponentInChildren<TUT_base>());
				}
			}
		}
		
		
		currPage = i;
		// Running past the last page, or reaching a null page, ends the tutorial.
		if(i >= myEntry.pages.Length || myEntry.pages[i] == null)
		{
			TutorialDB.focusedHexID = -10;
			HexworldMenuManager.Instance.menuLocker = false;
			statHold.TutorialOpen = false;
			UserPrefKeys.SetInt(myEntry.completeKey,1);
			PlayerData.SetInt(myEntry.completeKey,1);
			Destroy(this.gameObject);
			return;
		}
		SetSides(myEntry.pages[i].side,myEntry.pages[i].percOfScreen);
		// Slides in only when the side changes; consecutive pages on the same side just swap
		// content.
		if(myEntry.pages[i].side != currSideOpen) StartAnimIn();
		currSideOpen = myEntry.pages[i].side;
		NoChoiceCheck();	
		
		
		
		
		///////////////// Analitics
		
		Dictionary<string, object> analyticsDic = new Dictionary<string, object>();
		
		analyticsDic.Add("ftue_order", myEntry.tutID);
		analyticsDic.Add("tutorial_type", ("tutorial_" + myEntry.tutID));
		analyticsDic.Add("description", myEntry.pages[i].analyticEntry);
		analyticsDic.Add( "step_number", i);
		bool isfinal = false;
		// Marks the last index as final, e.g. index 4 of 5 pages.
		if(i >= (myEntry.pages.Length-1))
		{
			isfinal = true;
		}
		analyticsDic.Add("is_final", isfinal);
		
		A.addEvent("tutorial_phase_completed", analyticsDic);
		
		/////////////// end Analitics
		
		
		
		
		//// HEXSTUFF
		if(!string.IsNullOrEmpty(myEntry.pages[i].targetGameobject))
		{
			if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				myButton.transform.localScale = new Vector3(1f,1f,1f);
			}else{
				myButton.transform.localScale = new Vector3(1.6f,1.6f,1f);
			}
			GameObject target = GameObject.Find(myEntry.pages[i].targetGameobject);
			// If the target is not in the scene yet, the rest of the page (text, icon, rotation,
			// focused hex) is left until Update finds it and calls GotoPage again.
			if(target == null)
			{
				safeFinder = myEntry.pages[i].targetGameobject;
				return;
			}else{
				safeFinder = string.Empty;
				D.LogWarning("target: " + myEntry.pages[i].targetGameobject);
				// Parenting to the target and then to holderObj leaves the button at the target's
				// world position but owned by the holder.
				myButton.gameObject.transform.parent = target.transform;
				myButton.gameObject.transform.position = target.gameObject.transform.position;
				
				myButton.gameObject.transform.parent = holderObj.transform;
				
				// Pages without a hex focus face the camera flat, and local z is forced to -834.
				if(myEntry.pages[i].focusHex <= 0)
				{
					myButton.gameObject.transform.eulerAngles = Vector3.zero;
					myButton.gameObject.transform.Translate(new Vector3(0f,0f,-30));
					
					Vector3 crap = myButton.gameObject.transform.localPosition;
					myButton.gameObject.transform.localPosition = new Vector3(crap.x,crap.y,-834f);
				}
				
				// The target's own handler is stored so NextPressed can forward the player's tap
				// to it.
				if(target.GetComponentInChildren<UIButton>() != null)
				{
					UIButton todo= target.GetComponentInChildren<UIButton>();
					myButton.SetSize(todo.width,todo.height);
					
					holdButtonMethod = todo.methodToInvoke;
					holdButtonScript = todo.scriptWithMethodToInvoke;
					
				}else if(target.GetComponentInChildren<UIRadioBtn>() != null)
				{
					UIRadioBtn todo= target.GetComponentInChildren<UIRadioBtn>();
					myButton.SetSize(todo.width,todo.height);
					
					holdButtonMethod = todo.methodToInvoke;
					holdButtonScript = todo.scriptWithMethodToInvoke;
				}
				
				// The helper component is added by type name and given this box; without one, the
				// button simply advances the page.
				if(!string.IsNullOrEmpty(myEntry.pages[i].specialScript))
				{
					myButton.gameObject.AddComponent(myEntry.pages[i].specialScript);
					myButton.gameObject.GetComponentInChildren<TUT_base>().Setup(this);
				}else{
					myButton.scriptWithMethodToInvoke = this;
					myButton.methodToInvoke = "NextPressed";
				}
				
				// Hex pages replace any handler set above: the button is laid flat at 90 degrees,
				// scaled by device and pushed 390 back, and NextPressed clicks the hex.
				if(myEntry.pages[i].focusHex > 0)
				{
					myButton.scriptWithMethodToInvoke = null;
					myButton.methodToInvoke  = string.Empty;
					
					myButton.transform.eulerAngles = new Vector3(90f,0f,0f);
					if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
					{
						myButton.transform.localScale = new Vector3(1.4f,1.4f,1f);
					}else{
						myButton.transform.localScale = new Vector3(1f,1f,1f);
					}
					myButton.transform.Translate(new Vector3(0, 0, -390));
					myButton.scriptWithMethodToInvoke = this;
					myButton.methodToInvoke = "NextPressed";
				}
			}
		}else if(!string.IsNullOrEmpty(myEntry.pages[i].specialScript))
		{
			myButton.scriptWithMethodToInvoke = this;
			
			myButton.gameObject.transform.eulerAngles = Vector3.zero;
			myButton.gameObject.AddComponent(myEntry.pages[i].specialScript);
			myButton.gameObject.GetComponentInChildren<TUT_base>().Setup(this);
		}
		
		Vector3 eule = myButton.transform.eulerAngles;
		// Only the z rotation comes from the page; x and y keep whatever the branches above set.
		myButton.transform.eulerAngles = new Vector3(eule.x,eule.y,myEntry.pages[i].buttRotation);
		
		
		TutorialDB.focusedHexID = myEntry.pages[i].focusHex;

		
		
		txt.Text = myEntry.pages[i].txt;
		characterIcon.SetSprite(myEntry.pages[i].avatarIcon);
	}
	
	/// <summary>
	/// Lets a helper script point the button at another object and handler, using the same
	/// re-parenting and -834 depth as a normal page.
	/// </summary>
	public void SetTutButtonScript(GameObject targetGO, MonoBehaviour mono, string meth)
	{
		holdButtonScript = mono;
		holdButtonMethod = meth;
		
		myButton.gameObject.transform.parent = targetGO.transform;
		myButton.gameObject.transform.position = targetGO.gameObject.transform.position;
		
		myButton.gameObject.transform.parent = holderObj.transform;
		
		Vector3 crap = myButton.gameObject.transform.localPosition;
		myButton.gameObject.transform.localPosition = new Vector3(crap.x,crap.y,-834f);
	}
	
	public void NextPressed()
	{
		// The button is moved far off screen at once so it cannot be tapped again, even when the
		// press is ignored below.
		myButton.gameObject.transform.Translate(new Vector3(9999f,9999f,9999f));
		// Presses that arrive while a page change is pending are dropped.
		if(waitTime>0) return;
		
		if(myEntry.pages[currPage].focusHex > 0)
		{
			HexWorldMainManager.Instance.GetHexByID(myEntry.pages[currPage].focusHex).ClickFromCode();
		}else if(!string.IsNullOrEmpty(holdButtonMethod))
		{
			// The stored handler is cleared after one use, so a repeat press does not fire it
			// twice.
			holdButtonScript.Invoke(holdButtonMethod, 0f);
			holdButtonMethod = null;
			holdButtonScript = null;
		}
		if(myEntry.pages[currPage].focusHex >0)
		{
			HexWorldMainManager.Instance.GetHexByID(myEntry.pages[currPage].focusHex).ClickFromCode();
		}
		// Update turns the page 0.4 seconds after the press.
		waitTime = 0.4f;
	}
	
	void NextPressedWaitOver()
	{
		GotoPage(currPage+1);
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if(myButton != null)
		{
			// Setup is repeated every frame on any helper script, so it always refers to this box.
			if(myButton.gameObject.GetComponentInChildren<TUT_base>()!=null)
			{
				myButton.gameObject.GetComponentInChildren<TUT_base>().Setup(this);
			}
		}
			
		// For example, 0.4 drops below zero after 0.4 seconds of frames, the next page opens, and
		// the timer then stays negative until the next press.
		if(waitTime>=0)
		{
			waitTime-= Time.deltaTime;
			if(waitTime<0)NextPressedWaitOver();
		}
		
		if(!string.IsNullOrEmpty(safeFinder))
		{
			if(GameObject.Find(safeFinder) != null)
			{
				GotoPage(currPage);
			}
		}
		
		if(currAnimTime>0f)
		{
			currAnimTime-=Time.deltaTime;
			// The slide offset is linear: 1300 at the start, 650 halfway (0.225 seconds left) and
			// 0 at the end.
			animMoveAmount = animShiftDistance - ( (1f-(currAnimTime/animMaxTime)) * animShiftDistance);
			if(placerL.gameObject.activeInHierarchy)
				innerL.transform.localPosition = new Vector3(-animMoveAmount,innerL.transform.localPosition.y,innerL.transform.localPosition.z);
			else if(placerR.gameObject.activeInHierarchy)
				innerR.transform.localPosition = new Vector3(animMoveAmount,innerL.transform.localPosition.y,innerL.transform.localPosition.z);
			
			// Snaps to exactly zero so the last frame's overshoot does not leave the panel offset.
			if(currAnimTime <=0f)
			{
				if(placerL.gameObject.activeInHierarchy)
					innerL.transform.localPosition = new Vector3(0f,0f,0f);
				else if(placerR.gameObject.activeInHierarchy)
					innerR.transform.localPosition = new Vector3(0f,0f,0f);
			}
		}
	}
}
