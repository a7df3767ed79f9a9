/*
 * One reward row showing an item name and, for a positive class ID, a unit avatar; StartAnim drops
 * it in from triple size with a bounce and a short screen shake.
 */
using UnityEngine;

public class StoreRewardItem : MonoBehaviour
{
	public SpriteText txtName;
	public PackedSpriteSelector avatar;
	
	public void Setup(string itemName, int classID)
	{
		txtName.Text = itemName;
		if(classID > 0)
			avatar.SetSprite(Database.classDB.unitAvatars[classID]);
		else
			avatar.gameObject.SetActive(false);
	}
	
	public void StartAnim()
	{
		transform.localScale = new Vector3(3,3,3);
		AnimateIn();
		HexWorldMainManager.Instance.UIref.StartShake(0.3f, 12);
	}
	
	void AnimateIn()
	{
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1f,1f,1f), EZAnimation.bounceOut, 1f, 0);
	}
}
