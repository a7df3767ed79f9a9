/*
 * Counts down about 1.8 seconds of frame time, then, only once, opens the battle cutscene, shows a
 * white flash, stops the music and plays the sword impact clip. contPressed advances the
 * TutorialContainer on the same object.
 */
using UnityEngine;

public class TUT_openBattleCut : MonoBehaviour {

	bool cutIsOpen = false;
	float startDelay = 1.8f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(startDelay<=0 && !cutIsOpen)
		{
			cutIsOpen = true;
			if(MenuManager.Instance!= null)
			{
				MenuManager.Instance.OpenBattleCutsceneForceFirst();
			}
			
			
			MenuManager.Instance.CreateWhiteFlash();
			MusicManager.Instance.stopMusic();
			MusicManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.sword_impact), false);
		}else{
			startDelay-=Time.deltaTime;
		}
	}

	public void contPressed()
	{
		GetComponent<TutorialContainer>().Next();
	}
}
