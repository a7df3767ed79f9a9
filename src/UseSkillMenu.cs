/*
 * Skill confirmation menu. Both buttons share one value-changed handler, which compares the sender
 * to tell use from cancel. It calls useSkillUsed or useSkillCanceled on MenuManager.Instance.gmc,
 * then destroys the menu.
 */
using UnityEngine;

	public class useSkillMenu : GameMenu 
	{
		public UIButton		useButt;
		public UIButton 	cancelButt;
		
		public SpriteText 	useSkillOn;
		public SpriteText	description;
		public GameObject 	SpriteHolder;
		
		public Material[]	mats;
		
		// Use this for initialization
		void Start ()
		{
			useButt.AddValueChangedDelegate(MyDelegate);
			cancelButt.AddValueChangedDelegate(MyDelegate);
		}
		
		private void MyDelegate(IUIObject obj)
		{
			if(obj == useButt)
			{
				MenuManager.Instance.gmc.useSkillUsed();
			}
			else if(obj == cancelButt)
			{
				MenuManager.Instance.gmc.useSkillCanceled();
			}
			Destroy(this.gameObject);
		}
	}
