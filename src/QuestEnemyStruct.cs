/*
 * Data record for one enemy in a quest: its own ID, the quest it belongs to, and its class, level
 * and mp.
 */
using UnityEngine;

//Copy of quest item from Server Manager
public struct QuestEnemyStruct
{
    public int ID;
    public int questID;
    public int classID;
    public int level;
    public int mp;

    public QuestEnemyStruct(int ID, int questID, int classID, int level, int mp)
    {
        this.ID = ID;
        this.questID = questID;
        this.classID = classID;
        
        this.level = level;
        this.mp = mp;
    }
}
