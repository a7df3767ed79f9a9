using UnityEngine;

/// <summary>
/// A skill's rank shown as a row of stars: one star per possible rank, the earned ones filled.
/// </summary>
public class SkillListItemStars : MonoBehaviour
{
	/// <summary>
	/// Star sprites in order; frame 0 is an empty star, frame 1 a filled one.
	/// </summary>
	public PackedSprite[] stars = new PackedSprite[0];
	public SpriteText txtRank;

	public int currRank;
	public int maxRank;

	/// <summary>
	/// Stars past maxRank are hidden; the first currRank shown stars are filled.
	/// </summary>
	public void Setup(int currRank, int maxRank)
	{
		this.currRank = currRank;
		this.maxRank = maxRank;

		for (int i = 0; i < stars.Length; i++)
		{
			if (stars[i] == null)
			{
				continue;
			}
			stars[i].gameObject.SetActive(i < maxRank);
			if (i < maxRank)
			{
				stars[i].PlayAnim(i < currRank ? 1 : 0);
			}
		}

		if (txtRank != null)
		{
			txtRank.Text = currRank + "/" + maxRank;
		}
	}
}
