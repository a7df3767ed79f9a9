/*
 * Shows a limit-break meter as one frame of an animated bar sprite. Setup stores the picture's
 * animation name and shows the starting value, and SetNewPercent shows later values. Both clamp
 * their input to 0..100 first. Only at zero percent is the break button enabled and the limit
 * picture's animation played; any higher value disables the button.
 */
using UnityEngine;


public class LimitBreakBar : GameMenu 
	{

		public PackedSprite		theBar;
		public PackedSprite		limitPic;
		public string			holdAnimName;
		public GameObject 		breakButton;


		public void SetNewPercent(int ipercent)
		{

			if(ipercent < 0)
			{
				ipercent = 0;
			}
		
			if(ipercent > 100)
			{
				ipercent = 100;
			}

			// Maps 0 to 100 percent onto 13 frames; 0 percent gives index 0, 100 percent gives
			// 12.
			float newIndex = Mathf.RoundToInt(13 * (ipercent/100f));
			// Zero percent rounds to index 0 and is raised to 1 here, so that PlayAnim gets frame
			// 0 and not -1.
			if(newIndex == 0)
			{
				newIndex = 1;
			}
			theBar.PlayAnim((int)newIndex- 1);

			if(ipercent <= 0)
			{

				breakButton.GetComponent<UIButton>().controlIsEnabled = true;
				limitPic.PlayAnim(holdAnimName);
			}
			else
			{
		
				breakButton.GetComponent<UIButton>().controlIsEnabled = false;				
			}


		}
		
		public void Setup(int ipercent, string breakPic)
		{

			if(ipercent < 0)
			{
				ipercent = 0;
			}
		
			if(ipercent > 100)
			{
				ipercent = 100;
			}
			
			
			if(breakPic != null)
			{
				holdAnimName = breakPic;
			}
			else
			{
				// A null picture becomes the name "none", which is stored for SetNewPercent and
				// played at zero percent.
				breakPic = "none";
				holdAnimName = "none";
			}

				
			// This scales by the bar's own animation count, not a fixed 13. With 13 animations and
			// 40 percent, 5.2 rounds to 5 and frame 4 plays.
			float newIndex = Mathf.Round( ((theBar.animations.Length) * (ipercent * .01f ) ));
			
			if(newIndex == 0)
			{
				newIndex = 1;
			}
			if(newIndex > theBar.animations.Length)
			{
				D.Log("index out of bounds for animation",null);
				
			}

			theBar.PlayAnim((int)newIndex- 1);
			
			if(ipercent <= 0)
			{
				breakButton.GetComponent<UIButton>().controlIsEnabled = true;
				limitPic.PlayAnim(breakPic);
			}
			else
			{
				breakButton.GetComponent<UIButton>().controlIsEnabled = false;				
			}
		}

	}
