/*
 * Spawns one guild-flag list item per flag ID under listitem, five per row. Each item gets the
 * picker as its parent, and the container's list item is then sized to 700×400.
 */
using UnityEngine;

public class FlagRowContainer : MonoBehaviour 
{
	int row;
	int currRowPlace;
	public GameObject listitem;
	Vector3 currPlacePos = new Vector3(0f,0f,0f);
	int maxRowPlace = 5;
	float rowSpace = 200.0f; // Vertical distance between items
	float itemSpace = 180.0f;  // Horizonal distance (lateral)

	public void Setup(System.Collections.Generic.List<int> flagIDs, Guildmenu_create_flagPick parentRef)
	{
		foreach (var fID in flagIDs)
		{
			GameObject spawn = (GameObject) Instantiate(Resources.Load("prefabs/ListItems/GuildFlagListItem"));
			spawn.GetComponent<GuildFlagListItem>().Setup(fID, parentRef);
			spawn.transform.parent = listitem.transform;
			spawn.transform.localPosition = currPlacePos;
			currRowPlace++;
			if (currRowPlace >= maxRowPlace)
			{
				currRowPlace = 0;
				row++;
			}

			// Position of the next flag: the seventh flag gets row 1, place 1, which is (180,
			// -200).
			currPlacePos = new Vector3(currRowPlace * itemSpace, -row * rowSpace, 0f);
		}

		GetComponentInChildren<UIListItem>().SetSize(700,400);
	}
}
