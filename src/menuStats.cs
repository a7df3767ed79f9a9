/*
 * At Awake, reads the width and height of the child named menuBackground, taking them from its
 * Sprite or else its PackedSprite. The getters return those values, which stay 0 if the child or
 * both components are missing.
 */
using UnityEngine;

	public class menuStats : MonoBehaviour
	{
		Transform child;
		
		float width;
		float height;
		void Awake()
		{
			child = transform.Find("menuBackground");
			if(child != null)
			{
				if(child.GetComponent<Sprite>() != null)
				{
					width = child.GetComponent<Sprite>().width;
					height = child.GetComponent<Sprite>().height;
				}
				else if (child.GetComponent<PackedSprite>())
				{
					width = child.GetComponent<PackedSprite>().width;
					height = child.GetComponent<PackedSprite>().height;
				}
			}
			
			
		}
		
		public float getWidth()
		{
			return width;
		}
		
		public float getHeight()
		{
			return height;
		}
		
}
