/*
 * Plain data for a multiplayer battle map: its ID, unit cap and required key.
 */
using UnityEngine;

public class MultiplayerMap{
	public int mapID;		//battlemap ID
	public int maxUnits;
	public int reqKey;
}
