/*
 * One record of mapTestData; Start uses only the first record's mapID.
 */
using UnityEngine;

public class mapIDObject {
	public int mapID;
}
