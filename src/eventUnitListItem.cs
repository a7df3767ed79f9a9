using UnityEngine;
using Database;

/// <summary>
/// A hero reward of an event's progress list: the hero, its level and the kills (or the top
/// placing) needed to earn it.
/// </summary>
public class eventUnitListItem : MonoBehaviour
{
	public SpriteText txtName;
	public SpriteText txtLevel;
	public SpriteText txtKillNeeded;
	public PackedSpriteSelector avatar;
	public PackedSprite rank;
	public PackedSprite earnedBadge;
	public GameObject killCountPlate;

	public int classID;

	public void Setup(int classID, string unitName, int unitLevel, int kCount, int topNeeded)
	{
		this.classID = classID;

		// A nonzero top-placement requirement replaces the kill count in the label.
		if (topNeeded > 0)
		{
			txtKillNeeded.Text = "top " + topNeeded.ToString();
		}
		else
		{
			txtKillNeeded.Text = kCount.ToString();
		}

		if (kCount > 0 || topNeeded > 0)
		{
			earnedBadge.PlayAnim(1);
		}
		else
		{
			// With nothing to earn, the count plate is moved back out of view.
			killCountPlate.transform.Translate(new Vector3(0, 0, 45));
		}

		if (rank != null)
		{
			rank.PlayAnim(classDB.GetRankLetter(classDB.GetClassInfoByID(classID).rank));
		}
		if (avatar != null && classDB.unitAvatarsSmall.ContainsKey(classID))
		{
			avatar.SetSprite(classDB.unitAvatarsSmall[classID]);
		}

		txtName.Text = unitName;
		if (txtLevel != null)
		{
			txtLevel.Text = "Lv " + unitLevel;
		}
	}
}
