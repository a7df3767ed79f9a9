/*
 * Shows a rating popup through the platform rate manager from LocalSettings and supplies the
 * button layout and image folder for the current screen quality. RETINA and NON_RETINA use the
 * tablet values, and PHONE and PHONE_NON_RETINA use the phone values.
 */
using JsonFx.Json;
using taldavio;
using UnityEngine;


	public class RateApp : MonoBehaviour
	{
		private static IRateAppManager rateManager;
	
		public static void showRatePopup(RatePopup.ButtonStruct[] buttons, string background_url, int unique_id )
		{
			// The manager is fetched lazily and fetched again on each call while it is still null.
			if ( rateManager == null )
			{
				rateManager = taldavio.Local.LocalSettings.getRateManager();
			}		
			
			if ( rateManager == null ) return;
			
			// Either preference set to a non-zero value stops the popup for good; both default to
			// 0.
			if( UserPrefKeys.GetInt("disableratemenotif", 0) == 0 && UserPrefKeys.GetInt("successratemenotif", 0) == 0 )
				rateManager.showRatePopup( buttons , background_url, unique_id);
			
		}
		
		
		public static RatePopup.ButtonStruct[] GetButtons()
		{
			// The three entries are structs, so any quality outside both groups returns zero
			// offsets and scales.
			RatePopup.ButtonStruct[] buttons = new RatePopup.ButtonStruct[3];
			//Retina
			if ( statHold.RetinaQuality == statHold.Quality.RETINA || statHold.RetinaQuality == statHold.Quality.NON_RETINA )
			{
				// Entry 0 is the wide top button; entries 1 and 2 sit side by side below it, left
				// and right.
				buttons[0].offset = new Vector2(13f, -303f);
				buttons[0].scale = new Vector2(500f, 112f);
				
				buttons[1].offset = new Vector2(-208f, -412f);
				buttons[1].scale = new Vector2(410f, 95f);
				
				buttons[2].offset = new Vector2(219f, -413f);
				buttons[2].scale = new Vector2(412f, 95f);
			}
			else if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA )
			{
				buttons[0].offset = new Vector2(7f, -165f);
				buttons[0].scale = new Vector2(275f, 60f);
			
				buttons[1].offset = new Vector2(-113f, -225f);
				buttons[1].scale = new Vector2(223.9f, 51.2f);
			
				buttons[2].offset = new Vector2(120f, -226f);
				buttons[2].scale = new Vector2(223.9f, 51.2f);
			}
	
			return buttons;			
		}
		
		/// <summary>
		/// Returns the base folder ending in a slash, with "and_tab/" added for tablet qualities,
		/// "and_ph/" for phone qualities, or nothing for any other quality.
		/// </summary>
		public static string BaseUrl()
		{
			string s =  "http://cdn.studio.example/img/rma2/";
			
			if ( statHold.RetinaQuality == statHold.Quality.RETINA || statHold.RetinaQuality == statHold.Quality.NON_RETINA )
			{
				s+="and_tab/";
			}
			else if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA )
			{
				s+="and_ph/";
			}
			return s; 
		}
	}
