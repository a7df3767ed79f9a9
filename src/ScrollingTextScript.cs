/*
 * Floating combat text that faces the camera, rises, fades and then removes itself. SetText sets
 * the text, colour, size, lifetime, rise distance and an optional icon. Awake applies placeholder
 * values, which a later SetText call replaces. Each frame, Update moves the text up while the
 * share of life left is at or above fadePercent, fades it from that point, and destroys the parent
 * once the lifetime runs out. It also turns and scales the parent to the camera.
 */
using UnityEngine;


	public class ScrollingTextScript : MonoBehaviour
	{
		
		public float lifetime;
		private  float yDist;
		private float holdLife;
		private Color origColor;
		private int numberOfUpdates;
		private float yIncEachFrame;
		public Camera mainCam;
		public int fadePercent;
		
		public SpriteText myTxt;
		public PackedSprite ps;
		public GameObject par;
		private string icon;

		void Awake()
		{
			mainCam = Camera.main;
			yIncEachFrame = 2000;
			
			
			// These placeholders make the object show something even if SetText is never called.
			SetText("1234", 10, Color.red, 400, 2000, null);
		}
		
		// Use this for initialization
		void Start()
		{
			// SetText only unhides the icon sprite, so without an icon the sprite is hidden here.
			if(string.IsNullOrEmpty(icon))
				ps.Hide(true);
		}
		
		// Update is called once per frame
		void Update()
		{
			// With life 400 and fadePercent 45, the text rises while lifetime is at least 180 and
			// fades once it drops to 180 or below.
			if((lifetime/holdLife * 100) >= fadePercent)
			{
            	transform.position = new Vector3(transform.position.x,transform.position.y + (yIncEachFrame * 2),transform.position.z);
			}
            lifetime -= Time.deltaTime;
            
            if(((lifetime/holdLife) * 100) <= fadePercent)
            {
				if(!ps.IsHidden())
				{
					ps.renderer.material.color  = Color.Lerp(origColor, new Color(origColor.r, origColor.g, origColor.b, 0), holdLife/lifetime/10);
				}
				renderer.material.color  = Color.Lerp(origColor, new Color(origColor.r, origColor.g, origColor.b, 0), holdLife/lifetime/10);
				
            }
			if(holdLife != 0)
			{
				if(lifetime <= 0)
				{ 
					// Destroying the parent removes this object with it.
					Destroy(this.gameObject.transform.parent.gameObject);
				}
			}
			// The parent is the one scaled and turned, so the text and icon sprite move as one.
			Transform holdTransform = transform.parent.transform;
			
			float scale = CamTargetHelper.getScale(mainCam.transform.position, mainCam.transform.eulerAngles, holdTransform.position);
			holdTransform.localScale = new Vector3(scale,scale,scale);
			holdTransform.LookAt(mainCam.transform.position, mainCam.transform.up);
		}


		public void SetText(string spriteText, float charSize, Color c, float life, float yInc, string icon)
		{			
			lifetime = life;
			holdLife = life;
			// Per-frame rise is the distance over the expected frame count. For example, life 2
			// with deltaTime 0.02 gives 100 updates, so a yInc of 50 gives 0.5 per frame.
			numberOfUpdates = (int)(lifetime/Time.deltaTime);
			myTxt.Text = spriteText;
			myTxt.color = c;
			myTxt.characterSize = charSize;
			origColor = c;
			yDist = yInc;
			yIncEachFrame = yDist/numberOfUpdates;
			myTxt.SetCharacterSize(charSize);
			this.icon = icon;
			
			if(!string.IsNullOrEmpty(icon))
			{
				ps.Hide(false);
				
				// The icon names pick frames of ps: crit 0, magic 1, block 2, dodge 3. Any other
				// non-empty name unhides the sprite without choosing a frame.
				if(icon == "crit")
				{
					ps.PlayAnim(0);
				}
				else if (icon == "dodge")
				{
					ps.PlayAnim(3);
				}
				else if (icon == "block")
				{
					ps.PlayAnim(2);	
				}
				else if (icon == "magic")
				{
					ps.PlayAnim(1);
				}
			}
			fadePercent = 45;
		}
		

	}
