using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One prize of the gacha: the item, and the keys that stand for its copies. Each key held counts
/// one copy collected.
/// </summary>
public class gachaListItem : MonoBehaviour
{
	public SpriteText txtName;
	public SpriteText txtCount;
	public PackedSpriteSelector avatar;
	public GameObject completeBadge;

	public int itemID;
	public List<KeyStruct> keys = new List<KeyStruct>();
	/// <summary>
	/// How many of the keys the user holds, as of the last UpdateCount.
	/// </summary>
	public int _count;

	public void Setup(int itemID, List<int> keyIDs)
	{
		this.itemID = itemID;
		keys = new List<KeyStruct>();
		foreach (int kid in keyIDs)
		{
			keys.Add(new KeyStruct(kid, 0));
		}

		ItemStruct item = Database.itemDB.GetItemInfoByID(itemID);
		if (txtName != null)
		{
			txtName.Text = item.name;
		}
		if (avatar != null)
		{
			avatar.SetSprite(Database.itemDB.GetItemAvatar(itemID));
		}
		UpdateCount();
	}

	/// <summary>
	/// Reads each key's quantity from the user's keys again.
	/// </summary>
	public void UpdateCount()
	{
		_count = 0;
		for (int i = 0; i < keys.Count; i++)
		{
			int q = statHold.GetUserKey(keys[i].id).quantity;
			keys[i] = new KeyStruct(keys[i].id, q);
			if (q > 0)
			{
				_count++;
			}
		}
		if (txtCount != null)
		{
			txtCount.Text = _count + "/" + keys.Count;
		}
		if (completeBadge != null)
		{
			completeBadge.SetActive(keys.Count > 0 && _count == keys.Count);
		}
	}
}
