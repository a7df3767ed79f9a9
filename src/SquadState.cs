/// <summary>
/// Holds one unit's combat tally within a team: ids, survival and damage dealt and taken, all set
/// by the constructor and publicly writable.
/// </summary>
public class SquadState
{
    
	public int teamID;
	public int unitID;
	public bool isAlive = true;
    public int damageDone;
    public int damageTaken;

    public SquadState(int teamID, int unitID, bool isAlive, int damageDone, int damageTaken)
    {
        this.unitID = unitID;
        this.teamID = teamID;
        this.isAlive = isAlive;
        this.damageDone = damageDone;
        this.damageTaken = damageTaken;
    }
}
