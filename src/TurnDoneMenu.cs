/*
 * Enemy-turn banner. Start plays the enemy-turn sound. Update fades the background in over half a
 * second, holds it for lifespan seconds and fades it out over half a second. It then calls
 * turnEnding on MenuManager.Instance.gmc when that caller exists, and destroys the menu.
 */
using UnityEngine;
using taldavio;
using taldavio.Battle;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;


	public class TurnDoneMenu : GameMenu 
	{

		
		public TurnDoneMenu()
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
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.battle_enemyTurn));
			origColor = myBack.color;
			
		}
		
		
		void Update()
		{
			// preSecond counts up to second, so the Lerp factor goes from 0 to 1 and alpha rises.
			// Later currSecond counts down from 0.5, so alpha falls back to 0.
			if(preSecond <= second)
			{
				myBack.SetColor(Color.Lerp(new Color(origColor.r, origColor.g, origColor.b, 0), origColor, (float)(preSecond/second)));
				preSecond +=Time.deltaTime;	
			}
			else
			{
				
				if(lifespan > 0)
				{
					lifespan -= Time.deltaTime;	
				}
				else
				{
					if(currSecond > 0)
					{
						myBack.SetColor(Color.Lerp(new Color(origColor.r, origColor.g, origColor.b, 0), origColor,(float)(currSecond/ second)));
						currSecond -= Time.deltaTime;	
					}
					else
					{
						
						if(MenuManager.Instance.gmc != null)
						{
							MenuManager.Instance.gmc.turnEnding();	
						}
						Destroy(this.gameObject);
					}
				}
			}
		}
	}
