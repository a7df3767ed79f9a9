/*
 * Stores a map ID and a unit cap, and shows the map name from the battle info table along with the
 * cap.
 */
using UnityEngine;

public class MultiMapListItem : MonoBehaviour {
	public SpriteText txtName;
	public SpriteText txtMaxUnits;
	
	public int mapID;
	public int maxUnits;
	
	public void Setup(int mapID, int maxUnits) {
		this.mapID = mapID;
		this.maxUnits = maxUnits;
		txtName.Text = Database.hexBattleInfoDB.GetMapName(mapID);
		txtMaxUnits.Text = maxUnits + " units max.";
	}
}
