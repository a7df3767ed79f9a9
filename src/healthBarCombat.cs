/*
 * World-space bar over a unit that turns toward the camera and scales with it every frame. Setup
 * and SetHP pass two fractions to a HealthBar_Droplet. Health is core HP over max. Mana is the HP
 * above core, over max, and is zero when current HP is below core. Setup stores the colour and
 * shows values almost at once at speed 99, while SetHP reuses that colour and animates at 2.5.
 * Awake calls Setup with placeholder values.
 */
using UnityEngine;

public class HealthBarCombat : GameMenu 
	{
		public int 		hpCurr;
		public int 		hpMax;
		public int		coreHP;
		public Camera	mainCam;
		public GameObject   inner;
		public HealthBar_Droplet hpBar;
		public Color	m_DefaultHealthColor = Color.red;
		public Color	m_DefaultManaColor = Color.blue;
		private Color mycolor;

	
		void Awake()
		{
			mainCam = Camera.main;
			Setup(50, 50, 100, m_DefaultHealthColor, true);
		}
	
		void Update()
		{
			// Get a height scale based on the distance from the camera
			float fHeightScale = .003f;
			transform.LookAt(mainCam.transform.position);
			float scale = CamTargetHelper.getScale(mainCam.transform.position, mainCam.transform.eulerAngles, transform.position);
			// The camera-based scale is multiplied by 0.003 × 0.07, which is 0.00021.
			scale *= fHeightScale *.07f;
			transform.localScale = new Vector3(scale,scale,scale);

			// The inner object copies the camera's rotation, while the whole bar only looks at the
			// camera's position.
			inner.transform.eulerAngles = mainCam.transform.eulerAngles;
		}


		
		public void SetHP(int ihpCurr, int iCorehp, int ihpMax)
		{
			// Example: current 80, core 50, max 100 gives health 0.5 and mana 0.3. Current 40 with
			// core 50 gives mana -10, so m_Mana becomes 0.
			float newHPpercent = (float)iCorehp/ihpMax;
			float mana = ihpCurr - iCorehp;
			float newMpPercent = mana/ ihpMax;
			
			hpBar.m_AnimationSpeed = 2.5f;
			hpBar.m_HealthColor = mycolor;
			hpBar.m_ManaColor = m_DefaultManaColor; 
			hpBar.m_Health = newHPpercent;
			
			if(mana >=0)
			{
				hpBar.m_Mana = newMpPercent;
			}
			else
			{
				hpBar.m_Mana =0;
			}
		}
	
	
		public HealthBarCombat()
		{
		}
		
		public void Setup(int ihpCurr, int coreHP,  int ihpMax, Color aColor, bool showText)
		{
			mycolor = aColor;
			float newHPpercent = (float)coreHP/ihpMax;
			float mana = ihpCurr - coreHP;
			float newMpPercent = mana/ ihpMax;
			
			
			hpBar.m_AnimationSpeed = 99;
			hpBar.m_HealthColor = aColor;
			hpBar.m_ManaColor = m_DefaultManaColor; 
			hpBar.m_Health = newHPpercent;
			
			if(mana >=0)
			{
				hpBar.m_Mana = newMpPercent;
			}
			else
			{
				hpBar.m_Mana =0;
			}
		}
}
