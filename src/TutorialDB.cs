/*
 * Holds a static table of scripted tutorials, each an ordered list of pages that point the player
 * at a map hex or a named scene object, and spawns the tutorial box prefab that plays one.
 * FindTutorialForQuest picks a tutorial by the quest that starts it, and FindQuestByPrefKey by its
 * completion key. Both skip tutorials whose completion key already stores a value above zero in
 * UserPrefKeys. Only one box is tracked at a time, through the shared tutObject field: the old box
 * is destroyed before a new one is instantiated, and TutHexClicked forwards hex clicks to it. The
 * phone quality settings select the phone prefab and, for quest 5, the entry flagged as the phone
 * variant.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TutorialDB
{
	/// <summary>
	/// One scripted tutorial. Entries 4 and 5 use -10 as their start quest, so they match no quest
	/// lookup unless -10 is passed as a quest ID; they are meant to be reached through
	/// FindQuestByPrefKey.
	/// </summary>
	public class TutEntry
	{
		/// <summary>
		/// Read through UserPrefKeys.GetInt with a default of 0, and a stored value of 0 or less
		/// means the tutorial is still pending. Entries 2 and 6 share "MapTut_002", so completing
		/// either one hides both.
		/// </summary>
		public string completeKey = string.Empty;
		public int startQuestID;
		public int tutID;
		public TutorialDB.TutEntryPage[] pages;
		/// <summary>
		/// Only entry 6 sets this flag. It repeats entry 2's quest ID and key, with an extra
		/// training-button page for the phone layout.
		/// </summary>
		public bool isIphoneVersion;
		
		public TutEntry(int t, int qID, string ck, TutorialDB.TutEntryPage[] p, bool iph = false)
		{
			this.startQuestID = qID;
			this.tutID = t;
			this.completeKey = ck;
			this.pages = p;
			this.isIphoneVersion = iph;
		}
	}
	
	/// <summary>
	/// One step of a tutorial: the speech text, the speaker avatar, the screen side ('l' or 'r' in
	/// the table), the hex or scene object to point at, an analytics label and an optional special
	/// script name.
	/// </summary>
	public class TutEntryPage
	{
		public int pageID;
		public int buttRotation;
		public string txt = string.Empty;
		public char side = 'l';
		/// <summary>
		/// -10 marks a page with no hex to focus. The table uses real hex IDs only on pages that
		/// select a map node (169 and 89).
		/// </summary>
		public int focusHex = -10;
		public string targetGameobject = string.Empty;
		public string analyticEntry = string.Empty;
		public string avatarIcon = "Q_Archer";
		public float percOfScreen;
		public string specialScript = string.Empty;
		
		/// <summary>
		/// The parameter order differs from the field order: hID goes to focusHex, tarObj to
		/// targetGameobject and analEntry to analyticEntry. Every field initializer is overwritten,
		/// so a page built without aScript holds null in specialScript rather than an empty string.
		/// </summary>
		public TutEntryPage(int p, char aside, float perc, int arot, string t, string av, int hID, string tarObj, string analEntry, string aScript = null)
		{
			this.buttRotation = arot;
			this.side = aside;
			this.percOfScreen = perc;
			this.specialScript = aScript;
			this.targetGameobject = tarObj;
			this.pageID = p;
			this.txt = t;
			this.avatarIcon = av;
			this.focusHex = hID;
			this.analyticEntry = analEntry;
		}
		
		public string GetDump()
		{
			// Debug text for a page. A null specialScript concatenates as nothing.
			return "txt: " + this.txt + " focus : " + this.focusHex + " tarGO: " + this.targetGameobject + " avatar: " + this.avatarIcon + " specScript: " + this.specialScript;
		}
	}
	
	/// <summary>
	/// The live tutorial box. Both Find methods replace it, and TutHexClicked reads it.
	/// </summary>
	public static GameObject tutObject;
	
	/// <summary>
	/// Starts at -10, the same no-hex value that pages use.
	/// </summary>
	public static int focusedHexID = -10;
	
	/// <summary>
	/// List order matters to FindTutorialForQuest, which stops at the first pending match. For
	/// quest 5 on a non-phone quality, entry 2 is found before entry 6; because both share a key,
	/// entry 6 is never reached there.
	/// </summary>
	public static List<TutorialDB.TutEntry> TutList =  new List<TutorialDB.TutEntry>
	{
		new TutorialDB.TutEntry(1, 4, "MapTut_001", new TutorialDB.TutEntryPage[]{
				new TutorialDB.TutEntryPage(0, 'l', 0f, 0, "marked the next battle on your map, my lord!", "Q_Archer", 169, "Summerlands #2 - Church", "battle node select")
				,new TutorialDB.TutEntryPage(1, 'l', 0f, 0, "steel yourself - this could be tough!", "Q_Guard", -10, "button_fight", "press fight button")
				,new TutorialDB.TutEntryPage(2, 'r', 0f, 0, "wounded? no problem, sir!", "Q_Guard", -10, string.Empty, "heal unit 1", "TUT_01_SelectUnitHealJ")
				,new TutorialDB.TutEntryPage(3, 'r', 0f, 0, "make sure all your heroes are healed.", "Q_Archer", -10, string.Empty, "heal unit 2", "TUT_01_SelectUnitHealJ")
				,new TutorialDB.TutEntryPage(4, 'r', 0f, 0, "select me for battle, sir!", "Q_Guard", -10, string.Empty, "select guard for battle", "TUT_SelectUnitJ")
				,new TutorialDB.TutEntryPage(5, 'l', 0f, 0, "at your command, lord!", "Q_Archer", -10, "preBatFightButt", "fight button pressed")
				}),
		
		new TutorialDB.TutEntry(2, 5, "MapTut_002", new TutorialDB.TutEntryPage[]{
				new TutorialDB.TutEntryPage(0, 'l', 0f, 180, "milord, our heroes need training for the battles ahead!", "Q_Priest", -10, "HeroesButton", "hero butt select")
				,new TutorialDB.TutEntryPage(1, 'r', 0f, 0, "training unlocks new skills, or strengthens old ones.", "Q_Archer", -10, string.Empty, "hero list select", "TUT_SelectUnitJ")
				,new TutorialDB.TutEntryPage(2, 'r', 0f, 0, "multishot allows me to deal even more damage in battle!", "Q_Archer", -10, "skillListItem1", "hero select skill")
				,new TutorialDB.TutEntryPage(3, 'r', 0f, 0, "I can’t battle while learning skills, lord.", "Q_Archer", -10, "skillTrain", "train skill pressed")
				,new TutorialDB.TutEntryPage(4, 'r', 0f, 0, "save up crowns to speed up training, sir!", "Q_Guard", -10, "speedButt", "buy train speedup")
				,new TutorialDB.TutEntryPage(5, 'l', 0f, 180, "let's go try it out", "Q_Archer", -10, "MapButton", "return to map")
				,new TutorialDB.TutEntryPage(6, 'l', 0f, 0, "the tavern is just ahead!", "Q_Archer", 89, "Summerlands #3 - Tavern", "click on tavern")
				,new TutorialDB.TutEntryPage(7, 'l', 0f, 0, "back to the frey, eh milord!", "Q_Priest", -10, "button_fight", "select fight button")
				,new TutorialDB.TutEntryPage(8, 'r', 0f, 0, "take me along – you’ll need my blessing!", "Q_Priest", -10, string.Empty, "select priest", "TUT_SelectUnitJ")
				,new TutorialDB.TutEntryPage(9, 'l', 0f, 0, "Heal up sire!", "Q_Priest", -10, "healAllButt", "healall")
				,new TutorialDB.TutEntryPage(10, 'l', 0f, 0, "ready for battle, milord.", "Q_Priest", -10, "preBatFightButt", "fight pressed")
				}),
		
		new TutorialDB.TutEntry(3, 6, "ShopTut", new TutorialDB.TutEntryPage[]{
				new TutorialDB.TutEntryPage(0, 'l', 0f, 280, "need heroes? lucky you got me.", "Q_Thief", -10, "ShopButtonMain", "shop selected")
				,new TutorialDB.TutEntryPage(1, 'l', 0f, 0, "ouch! well I guess we can spare a little coin...", "Q_Thief", -10, "tutBuyWoodHeroButton", "buy hero pack 1")
				,new TutorialDB.TutEntryPage(2, 'r', 0f, 0, "ugh, another archer?", "Q_Thief", -10, "button_Again", "buy hero pack 2")
				,new TutorialDB.TutEntryPage(3, 'r', 0f, 180, "hmm… i’ve got an idea...", "Q_Thief", -10, "HeroesButton", "switch to hero menu")
				,new TutorialDB.TutEntryPage(4, 'l', 0f, 180, "sacrifice one archer to power up a hero!", "Q_Thief", -10, "FuseButtonMain", "open fuse menu")
				,new TutorialDB.TutEntryPage(5, 'l', 0f, 0, "we don’t need this archer anyways, king!", "Q_Thief", -10, string.Empty, "pick fuse unit", "TUT_fuseSelect")
				,new TutorialDB.TutEntryPage(6, 'l', 0f, 0, "each hero has a max on their stats", "Q_Thief", -10, "fuse_buttonInner", "start fuse")
				,new TutorialDB.TutEntryPage(7, 'r', 0f, 0, "collect heroes and boost them to max out!", "Q_Thief", -10, string.Empty, "start fuse 2", "TUT_autoTimer")
				,new TutorialDB.TutEntryPage(8, 'l', 0f, 180, "that’s all sire! try out the next battles on your own!", "Q_Thief", -10, "MapButton", "fuse finished")
				}),
		
		new TutorialDB.TutEntry(4, -10, "FirstUnitDeadTuT", new TutorialDB.TutEntryPage[]{
				new TutorialDB.TutEntryPage(0, 'l', 0f, 180, "a fallen ally, milord? not likely!", "Q_Priest", -10, "HeroesButton", "heroes selected")
				,new TutorialDB.TutEntryPage(1, 'r', 0f, 0, "heroes will revive over time, but cannot battle.", "Q_Priest", -10, string.Empty, "select deadunit", "TUT_SelectUnitJ")
				,new TutorialDB.TutEntryPage(2, 'r', 0f, 0, "for now, we can spend saved crowns to revive instantly!", "Q_Priest", -10, "speedButt", "speed heal pressed")
				}),

		new TutorialDB.TutEntry(5, -10, "promoteTutorial", new TutorialDB.TutEntryPage[]{
				new TutorialDB.TutEntryPage(0, 'l', 0f, 180, "looks like it’s time to rank up, sir!", "Q_Guard", -10, "HeroesButton", "hero butt click")
				,new TutorialDB.TutEntryPage(1, 'r', 0f, 0, "next rank: novice! you’ll be far stronger, sir!", "Q_Guard", -10, "PromoteButtonMain", "promote butt clicked")
				,new TutorialDB.TutEntryPage(2, 'r', 0f, 0, "and way better looking, too!", "Q_Thief", -10, "PromoButtonInnerAgree", "promote started")
				,new TutorialDB.TutEntryPage(3, 'r', 0f, 0, "and way better looking, too!", "Q_Thief", -10, string.Empty, "promo wait", "TUT_autoTimer")
				,new TutorialDB.TutEntryPage(4, 'r', 0f, 0, "aw, I can’t wait! spend some crowns to finish it right away!", "Q_Thief", -10, "speedButt", "promo time skip", string.Empty)
				}),
		
		new TutorialDB.TutEntry(6, 5, "MapTut_002", new TutorialDB.TutEntryPage[]{
				new TutorialDB.TutEntryPage(0, 'l', 0f, 180, "milord, our heroes need training for the battles ahead!", "Q_Priest", -10, "HeroesButton", "hero butt select")
				,new TutorialDB.TutEntryPage(1, 'r', 0f, 0, "training unlocks new skills, or strengthens old ones.", "Q_Archer", -10, string.Empty, "hero list select", "TUT_SelectUnitJ")
				,new TutorialDB.TutEntryPage(2, 'l', 0f, 180, "select my multishot skill for training.", "Q_Archer", -10, "trainButtIPH", "train button select")
				,new TutorialDB.TutEntryPage(3, 'r', 0f, 0, "multishot allows me to deal even more damage in battle!", "Q_Archer", -10, "SkillListItem_IPhone", "hero select skill")
				,new TutorialDB.TutEntryPage(4, 'r', 0f, 0, "I can’t battle while learning skills, lord.", "Q_Archer", -10, "trainButtInner", "train skill pressed")
				,new TutorialDB.TutEntryPage(5, 'r', 0f, 0, "save up crowns to speed up training, sir!", "Q_Guard", -10, "speedButt", "buy train speedup")
				,new TutorialDB.TutEntryPage(6, 'l', 0f, 180, "let's go try it out", "Q_Archer", -10, "MapButton", "return to map")
				,new TutorialDB.TutEntryPage(7, 'l', 0f, 0, "the tavern is just ahead!", "Q_Archer", 89, "Summerlands #3 - Tavern", "click on tavern")
				,new TutorialDB.TutEntryPage(8, 'l', 0f, 0, "back to the frey, eh milord!", "Q_Priest", -10, "button_fight", "select fight button")
				,new TutorialDB.TutEntryPage(9, 'r', 0f, 0, "take me along – you’ll need my blessing!", "Q_Priest", -10, string.Empty, "select priest", "TUT_SelectUnitJ")
				,new TutorialDB.TutEntryPage(10, 'l', 0f, 0, "Heal up sire!", "Q_Priest", -10, "healAllButt", "healall")
				,new TutorialDB.TutEntryPage(11, 'l', 0f, 0, "ready for battle, milord.", "Q_Priest", -10, "preBatFightButt", "fight pressed")
				
				}, true),
	};
	
	/// <summary>
	/// Opens every pending tutorial whose completion key equals pk, always at page 0 and whatever
	/// its phone flag. The loop does not stop at a match, so each matching pending entry replaces
	/// the box built before it. For "MapTut_002" this ends on entry 6.
	/// </summary>
	public static void FindQuestByPrefKey(string pk)
	{
		foreach (TutorialDB.TutEntry tut in TutList)
		{
			if (tut.completeKey == pk && UserPrefKeys.GetInt(tut.completeKey, 0) <= 0)
			{
				if (TutorialDB.tutObject != null)
				{
					// Removes the previous box so that tutObject tracks only the new one.
					UnityEngine.Object.Destroy(TutorialDB.tutObject);
				}
				// Both phone quality levels use the phone-sized prefab; every other quality uses
				// the default prefab.
				if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
				{
					TutorialDB.tutObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("tutorial/TutorialBox_IPhone"));
				}
				else
				{
					TutorialDB.tutObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("tutorial/TutorialBox"));
				}
				// The box takes the whole entry and starts at its first page.
				TutorialDB.tutObject.GetComponent<TutorialBox>().Setup(tut, 0);
			}
		}
	}
	
	/// <summary>
	/// Opens the first pending tutorial whose start quest equals qID, passing forceToPage on so
	/// that the box can open at a later page.
	/// </summary>
	public static void FindTutorialForQuest(int qID, int forceToPage = 0)
	{
		bool lookingForIPhoneTutorial = false;
		// Only quest 5 has two variants, so the phone filter is armed only for that quest.
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			if (qID == 5)
			{
				lookingForIPhoneTutorial = true;
			}
		}
		foreach (TutorialDB.TutEntry tut in TutList)
		{
			if (tut.startQuestID == qID)
			{
				// Trace for qID 5 on a phone: entry 2 matches the ID but is not the phone version,
				// so it is skipped, and entry 6 is opened if "MapTut_002" is still 0.
				if (qID == 5)
				{
					if (lookingForIPhoneTutorial)
					{
						if (!tut.isIphoneVersion)
						{
							continue;
						}
					}
				}
				// A completed tutorial is passed over, and the search continues with later
				// entries.
				if (UserPrefKeys.GetInt(tut.completeKey, 0) <= 0)
				{
					if (TutorialDB.tutObject != null)
					{
						UnityEngine.Object.Destroy(TutorialDB.tutObject);
					}
					if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
					{
						TutorialDB.tutObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("tutorial/TutorialBox_IPhone"));
					}
					else
					{
						TutorialDB.tutObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("tutorial/TutorialBox"));
					}
					TutorialDB.tutObject.GetComponent<TutorialBox>().Setup(tut, forceToPage);
					// Stops after the first tutorial opened, so at most one box comes from a call.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// tutObject must already hold a box with a TutorialBox component. The hex ID argument is not
	/// passed on.
	/// </summary>
	public static void TutHexClicked(int hID)
	{
		TutorialDB.tutObject.GetComponent<TutorialBox>().HexClicked();
	}
}
