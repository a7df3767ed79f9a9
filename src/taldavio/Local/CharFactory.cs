/*
 * Builds a Character from the given values, turning teamID into a Team with
 * StartingTeams.Instance.getTeam and passing every other argument through in the same order.
 */
using System.Collections.Generic;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using taldavio.Battle.Characters;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Skills;

namespace taldavio.Local
{
    public class CharFactory
    {
        public static ICharacter createChar(int id, string name, TileID tileID, int teamID, int externalDataID, CharAttributes attribs, 
            List<Skill> skills, string avatarName, string className, int overall, string missText, int limitBreak, HashSet<Skill> passiveSkills, Skill attackSkill,
            Skill critSkill, List<int> properties, Dictionary<int, int> weaknesses, int power, int rank, int classID, bool hasCombatAI, int race)
        {
            // The team is looked up at creation time, so StartingTeams must already hold it; what
            // happens for an unknown ID is up to getTeam.
            Team team = StartingTeams.Instance.getTeam(teamID);
            return new Character(id, name, tileID, team, externalDataID, attribs, skills, avatarName, className, overall, missText, limitBreak, 
                passiveSkills, attackSkill, critSkill, properties, weaknesses, power, rank, classID, hasCombatAI, race);
        }
    }
}
