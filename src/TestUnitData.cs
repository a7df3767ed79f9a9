/*
 * Record shape for reading unitTestChars in getReqFilesFromChars, which uses only name,
 * externalDataID, skills and limitBreak; fields absent from the JSON keep their defaults.
 */
using UnityEngine;

public class TestUnitData {
	public int id;
	public string name;
	public int teamID;
	public int avatarID;
	public int attackAni;
	public int classID;
	public int overall;
	public int externalDataID;
	public float speed;
	public int movementRange;
	public int maxAttackRange;
	public int hp;
	public int maxHP;
	public float aim;
	public float dodge;
	public int def;
	public int magAtt;
	public int magDef;
	public int att;
	public int learning;
	public float luck;
	public float crit;
	public int[] skills;
	public string missText;
	public int limitBreak;
	public string attackActionEffect;
}
