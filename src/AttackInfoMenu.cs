/*
 * Attack confirmation menu: Attack calls startAttack and Cancel calls cancelAttack on
 * MenuManager.Instance.gmc, then either button destroys the menu object.
 */
using UnityEngine;

	public class attackInfoMenu : GameMenu 
	{
		
		public SpriteText side1;
		public SpriteText side2;
		public GameObject attackButt;
		public GameObject cancelButt;
		
		void Start()
		{
		}
		
		void Update()
		{
		}
		
		public void AttackPressed()
		{
			MenuManager.Instance.gmc.startAttack();
			Destroy(this.gameObject);
		}
		
		public void CancelPressed()
		{
			MenuManager.Instance.gmc.cancelAttack();

			Destroy(this.gameObject);
		}
	}
