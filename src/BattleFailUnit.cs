using UnityEngine;

/// <summary>
/// Per-unit battle result, listed only for the player's own units.
/// </summary>
public class BattleFailUnit {

    public int dbid;                    // database unit ID
    public int exp;                     // Amount of exp to be given out - 0 if player didn't win
    public int isAlive;                 //1 for alive, 0 for dead
    public int hp;                      // current HP from battle
    /// <summary>
    /// Expected to be 1, 2 or 3.
    /// </summary>
    public int teamID;                  // 1,2,or 3
    public int classID;                 // class ID
    public int level;                   //level at beginning of battle
}
