/*
 * Player-turn banner, timed like the enemy-turn banner. Start plays the player-turn sound. Update
 * brings the background alpha up over half a second, holds it for lifespan seconds and takes it
 * back down over half a second. It then calls turnStarting on MenuManager.Instance.gmc when that
 * caller is set, and destroys itself.
 */
using UnityEngine;
using taldavio;
using taldavio.Battle;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;


	public class TurnStartingMenu : GameMenu 
	{
		
			
		public TurnStartingMenu()
		{
			
		}
		
		public float lifespan;
		
		private float preSecond; 
		private float second = .5f; //this makes the menu stay on the screen longer.
		private float currSecond = .5f;
		
		private Color origColor;
		public PackedSprite myBack;
		void Start()
		{
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.battle_playerTurn));
			origColor = myBack.color;
			
		}
		
		
		void Update()
		{
			if(preSecond <= second)
			{
				myBack.SetColor(Color.Lerp(new Color(origColor.r, origColor.g, origColor.b, 0), origColor, (float)(preSecond/second)));
				preSecond +=Time.deltaTime;	
			}
			else
			{
				
				// lifespan is only counted once the fade-in is finished, so it is the hold time at
				// full alpha.
				if(lifespan > 0)
				{
					lifespan -= Time.deltaTime;	
				}
				else
				{
					if(currSecond > 0)
					{
						
						myBack.SetColor(Color.Lerp(new Color(origColor.r, origColor.g, origColor.b, 0), origColor, (float)(currSecond/ second)));
						currSecond -= Time.deltaTime;	
					}
					else
					{
						
						if(MenuManager.Instance.gmc != null)
						{
							MenuManager.Instance.gmc.turnStarting();	
						}
						Destroy(this.gameObject);
					}
				}
			}
		}
	}
