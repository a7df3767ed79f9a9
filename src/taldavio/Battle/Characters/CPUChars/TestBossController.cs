/*
 * Runs a boss turn that summons on a fixed rhythm and attacks otherwise. setupTurn uses the first
 * skill on turns 1, 4, 7 and so on once its cooldown is over, placing it on a random free tile
 * within range. Every other turn scores each movement tile against the targets reachable with the
 * basic attack, or paths toward the nearest enemy once searching is on. doTurn locks the camera on
 * the boss and then casts or moves, and movementDone starts the attack or ends the turn; setChar
 * has to come first.
 */
using taldavio.Battle;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using taldavio.Skills;
using DeenGames.Utils.AStarPathFinder;
using System.Collections.Generic;
using UnityEngine;

namespace taldavio.Battle.Characters.CPUChars
{
    public class TestBossController : ICPUController
    {
        /// <summary>
        /// Target picked by setupTurn and consumed, then cleared, by movementDone.
        /// </summary>
        private ICharacter target;
        /// <summary>
        /// Destination for tryMove; left untouched on turns that return early with a summon tile.
        /// </summary>
        private TileID targetMoveTile;
        /// <summary>
        /// When set, a turn with no reachable target falls back to walking toward the nearest
        /// enemy.
        /// </summary>
        private bool searchForChars = false;
        private Character c;
        /// <summary>
        /// Summon tile for this turn, cleared at the start of setupTurn; doTurn casts on it in
        /// place of moving.
        /// </summary>
        private TileID targetSkillTile;
        private bool initialized = false;
        private int turnNum = 0;
        /// <summary>
        /// Flat list of (X, Z) offset pairs, read two entries at a time by selectTileForSummon.
        /// </summary>
        private int[] summonOfs = { -2, -2, -2, 2, 2, 2, 2, -2, -2, 0, 2, 0, 0, -2, 0, 2 };

        /// <summary>
        /// Returns false only when no target tile and no approach tile exist; true means doTurn has
        /// a summon tile or a move tile.
        /// </summary>
        public bool setupTurn()
        {
            float t0 = Time.realtimeSinceStartup;
            turnNum++;
            this.targetSkillTile = null;

            c.showMovementAndAttackTiles(false, false);

            // turnNum is incremented first, so the summon branch is open on turns 1, 4, 7, and so
            // on. The first skill is selected and a tile is picked without checking what the skill
            // targets.
            if (c.skills != null && c.skills.Count > 0 && c.skills[0] != null && c.skills[0].coolDownTurnsRemaining <= 0 && turnNum % 3 == 1)
            {
                c.skillSelected(1);
                this.targetSkillTile = this.selectRandomTileForSummon(c);
                if (this.targetSkillTile == null)
                {
                    // No free tile: fall back to an attack and continue with the normal tile
                    // search.
                    c.attackModeSelected();
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Off-rhythm turns and turns with the skill still cooling down always attack.
                c.attackModeSelected();
            }


            TileID newTargetMoveTile;
            newPickTileAndTarget(out target, out newTargetMoveTile);
            if (newTargetMoveTile == null && c.selectedAction == Character.ACTION_SKILL)
            {
                // switch to attack, nobody in skill range		
                c.attackModeSelected();
                // Rescan with the basic attack, replacing both out values.
                newPickTileAndTarget(out target, out newTargetMoveTile);
            }

            if (newTargetMoveTile == null && searchForChars)
            {
                // move to target directly (no line of sight)
                newTargetMoveTile = newClosestTileToNearestTarget();
            }
            else if (newTargetMoveTile != null && !searchForChars)
            {
                // line of sight found, activate search in adjacent chars
                // to move closer to newTargetMoveTile
                activateSearchForChars();
            }

            if (newTargetMoveTile == null)
            {
                // no options: can't we even move? do nothing.
                return false;
            }
            else
            {
                this.targetMoveTile = newTargetMoveTile;
            }

            return true;
        }

        /// <summary>
        /// Locks the camera on the boss model when it exists, then casts on the summon tile if one
        /// was chosen, or else moves to targetMoveTile.
        /// </summary>
        public void doTurn()
        {
            if (c.cc.model != null)
            {
                CameraController.Instance.lockOnToObject(c.cc.model);
            }

            if (this.targetSkillTile != null)
            {
                this.c.actionTileTargetSelected(this.targetSkillTile);
            }
            else
            {
                this.c.tryMove(targetMoveTile);
            }
        }

        /// <summary>
        /// Offsets are added to the previous candidate rather than to the summoner's tile, so from
        /// (5, 5) the first two candidates are (3, 3) and (1, 5). Returns the first existing,
        /// unoccupied candidate, or null when the last one tried is missing or occupied.
        /// </summary>
        private TileID selectTileForSummon(ICharacter summoner)
        {
            TileID origCoords = summoner.getCurrentTile();

            BattleTile target = null;
            for (int i = 0; i < summonOfs.Length / 2; i++)
            {
                origCoords = new TileID(origCoords.X + summonOfs[i * 2],
                        origCoords.Z + summonOfs[i * 2 + 1]);
                target = BattleHelper.mapManager.getTile(origCoords);
                if (target != null && !target.isCharOnTile())
                {
                    break;
                }
            }
            if (target == null || target.isCharOnTile())
            {
                origCoords = null;
            }
            return origCoords;
        }

        /** select a random tile for a soldier to spawn
         * if no tile can be found, return null
         */
        private TileID selectRandomTileForSummon(ICharacter summoner)
        {

            TileID origCoords = summoner.getCurrentTile();

            // The range comes from the selected skill, so skillSelected must have run first.
            Skill s = summoner.getSelectedSkill();
            int range = s.getMaxRange();
            int minRange = s.minRange;

            // Up to 100 tries. Each draws a grid-step distance between minRange and the maximum
            // range and splits it across X and Z with random signs. Example: minRange 2 and range
            // 4 with draws of 0.5 and 0.25 give round(1) + 2 = 3 and valX = round(0.75) = 1, an
            // offset of 1 on X and 2 on Z.
            for (int i = 0; i < 100; i++)
            {
                TileID t = new TileID(origCoords.X, origCoords.Z);

                // randomly go in directions
                int dx = (Random.value > 0.5) ? 1 : -1;
                int dz = (Random.value > 0.5) ? 1 : -1;

                int totalVal = Mathf.RoundToInt(Random.value * (range - minRange)) + minRange;
                int valX = Mathf.RoundToInt(Random.value * totalVal);

                t.X += dx * (valX);
                t.Z += dz * (totalVal - valX);
                BattleTile target = null;
                target = BattleHelper.mapManager.getTile(t);
                // Missing or occupied tiles cause another try; the first free one is returned.
                if (target != null && !target.isCharOnTile())
                {
                    return target.id;
                }
            }
            // Null here makes setupTurn switch to a basic attack.
            Debug.LogError("cannot find a suitable tile for summon!");
            return null;
        }
        /// <summary>
        /// Scores each candidate tile by the best target reachable from it and keeps the top tile.
        /// Strict comparison keeps the first tile on ties, and both outputs stay null when nothing
        /// is reachable.
        /// </summary>
        private void newPickTileAndTarget(out ICharacter bestTarget, out TileID bestTile)
        {
            // get a list of characters to target
            // if the action is an attack, search opposing team;
            // otherwise if it is a skill action, it may be beneficial to 
            // cast on team members, in which case we need to add both lists?
            Skill skill = (c.selectedAction == Character.ACTION_ATTACK) ? c.getAttackSkill() : c.selectedSkill.skill;
            int searchTeamID = c.team.teamID;
            if (skill == null)
            {
                skill = c.getAttackSkill();
            }

            if (skill.isUsedOn(Skill.TARGET_ENEMY))
            {
                // Enemy-targeting skills search the other team by swapping 0 and 1; other skills
                // search the boss's own team.
                searchTeamID = (searchTeamID == 1 ? 0 : 1);
            }

            // This array becomes the candidate set passed to highlightSkillTargets.
            Character[] charsToTarget = new Character[BattleHelper.charManager.getTeamsInBattle()[searchTeamID].getChars().Count];
            int charsToTargetIndex = 0;
            foreach (ICharacter tmp in BattleHelper.charManager.getTeamsInBattle()[searchTeamID].getChars())
            {
                charsToTarget[charsToTargetIndex++] = tmp as Character;
            }
            Dictionary<TileID, TileColorPair> tilesAndColors = BattleHelper.movementManager.getTileAndAttackColorsDictionary();

            int? bestPoints = null;
            bestTarget = null;
            bestTile = null;

            foreach (KeyValuePair<TileID, TileColorPair> pair in tilesAndColors)
            {
                // Tiles without the blue8 or bluesquare8 tag are skipped as standing spots.
                if (!(pair.Value.color.Equals("blue8") || pair.Value.color.Equals("bluesquare8")))
                    continue;
                TileID tid = pair.Key;

                int? tilePoints = null;
                ICharacter tileBestTarget = null;

                newPickBestTargetOnTile(tid, out tilePoints, out tileBestTarget, charsToTarget);
                if (tilePoints != null && (bestPoints == null || tilePoints > bestPoints))
                {
                    bestPoints = tilePoints;
                    bestTarget = tileBestTarget;
                    bestTile = tid;
                }
            }
        }
        /// <summary>
        /// Clears the movement manager's highlights, recomputes them from tid, and reads the
        /// resulting targets back, so the order of these three calls matters. The highlights left
        /// afterwards are those of the last tile tried.
        /// </summary>
        private void newPickBestTargetOnTile(TileID tid, out int? bestPoints, out ICharacter bestTarget, Character[] chars)
        {
            // check each target in range of skill/attack on tid
            bestPoints = null;
            bestTarget = null;
            BattleHelper.movementManager.removeHighlightsFromAllTargets();

            BattleHelper.movementManager.highlightSkillTargets(c, tid, 0, false, 0, chars);

            foreach (ICharacter ict in BattleHelper.movementManager.getAllPossibleTargets())
            {
                int points = 0;
                Character t = ict as Character;

                // distance to other char
                int distBetweenTiles = tid.getDistanceToTile(c.getCurrentTile());
                int distToTarget = tid.getDistanceToTile(ict.getCurrentTile());
                // Starting score rewards short moves and distance from the target: standing 4
                // steps away with the target 1 step beyond scores -4 + 1 = -3.
                points -= distBetweenTiles;
                points += distToTarget;


                if (c.selectedAction == Character.ACTION_ATTACK)
                {
                    points += getAttackPoints(ict);
                }
                else
                {
                    // A skill target outside its HP cutoff is skipped and cannot be chosen.
                    if (!canCharUseSkillOnTarget(ict))
                    {
                        continue;
                    }
                    points += getSkillPoints(ict);
                }

                points += getTileSafetyPoints(tid);
                // Strictly greater scores replace the best, so the earliest target wins ties.
                if (bestPoints == null || points > bestPoints)
                {
                    bestPoints = points;
                    bestTarget = ict;
                }

            }
        }

        /// <summary>
        /// Low-HP skill types score the target's rounded HP percentage, e.g. 45 of 50 HP gives 90;
        /// other types score 0.
        /// </summary>
        private int getSkillPoints(ICharacter ic)
        {
            int points = 0;
            Skill s = c.selectedSkill.skill;
            Character t = ic as Character;
            // have range of targeting
            switch (s.cpuSkillType)
            {
                case PriorityChecker.SKILLTYPE_LOW_HP_20:
                case PriorityChecker.SKILLTYPE_LOW_HP_10:
                case PriorityChecker.SKILLTYPE_LOW_HP_25:
                case PriorityChecker.SKILLTYPE_LOW_HP_50:
                    float hpPercent = ((float)t.attributes.HP) / t.attributes.MaxHP;
                    points += Mathf.RoundToInt(hpPercent * 100);
                    break;
            }
            return points;
        }

        /// <summary>
        /// Returns false when the target's HP fraction exceeds the cutoff tied to the skill's
        /// low-HP type, e.g. 20 of 100 HP (0.2) passes LOW_HP_25. Types with no cutoff accept
        /// anyone.
        /// </summary>
        private bool canCharUseSkillOnTarget(ICharacter ic)
        {
            Skill s = c.selectedSkill.skill;
            Character t = ic as Character;
            // have range of targeting
            float hpPercent = ((float)t.attributes.HP) / t.attributes.MaxHP;
            if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_20 && hpPercent > .05f)
            {
                return false;
            }
            else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_10 && hpPercent > .1f)
            {
                return false;
            }
            else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_25 && hpPercent > .25f)
            {
                return false;
            }
            else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_50 && hpPercent > .5f)
            {
                return false;
            }
            else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_90 && hpPercent > .9f)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expected damage is base damage times hit chance, rounded. Example: 30 at 0.5 gives 15.
        /// An expected counter of 10 from a target in range leaves 5, and if 15 is more than the
        /// target's HP a further 30 is added.
        /// </summary>
        private int getAttackPoints(ICharacter t)
        {
            int points = 0;
            Character c2 = t as Character;
            int ourLoss = (int)Mathf.Round(AttackManager.getBasicAttackDamage(c, c2, c.getAttackSkill().properties.Contains(Skill.PROPERTIES_AOE))
                                                * AttackManager.getCombinedChanceToHit(c, c2));
            int theirLoss = (int)Mathf.Round(AttackManager.getBasicAttackDamage(c2, c, c2.getAttackSkill().properties.Contains(Skill.PROPERTIES_AOE))
                                                * AttackManager.getCombinedChanceToHit(c2, c));

            points += ourLoss;
            // Range for the counterattack is checked from the boss's current tile, not the
            // candidate tile.
            int distance = c.currentTile.getDistanceToTile(c2.currentTile);
            if (distance <= c2.attributes.MaxAttackRange)
                points -= theirLoss;

            if (ourLoss > c2.attributes.HP)
            {
                points += ourLoss * 2;
            }
            return points;
        }

        /// <summary>
        /// Picks the enemy with the shortest pathfinder route and returns a movable tile along it,
        /// or null when no route exists or no tile on it is movable.
        /// </summary>
        private TileID newClosestTileToNearestTarget()
        {
            TileID returnMe = c.currentTile;
            int curDist = 1000000;
            ICharacter closestChar = null;
            Dictionary<TileID, TileColorPair> ck = null, witlo = null;
            c.pathfinder.getMovementTiles(out ck, out witlo, false, false, SelectionMode.MODE_MOVE, true);

            Dictionary<TileID, TileColorPair> tilesAndColors = BattleHelper.movementManager.getTileAndAttackColorsDictionary();

            HashSet<TileID> tilesThatCanBeMovedTo = new HashSet<TileID>();

            foreach (TileColorPair pair in tilesAndColors.Values)
            {
                if (!(pair.color.Equals("blue8") || pair.color.Equals("bluesquare8")))
                    continue;
                tilesThatCanBeMovedTo.Add(pair.tileID);
            }

            int searchTeamID = (c.getTeam().getTeamID() == 1 ? 0 : 1);
            LinkedList<ICharacter> charsToSearch = BattleHelper.charManager.getTeamsInBattle()[searchTeamID].getChars();

            List<PathFinderNode> pathToClosest = null;
            foreach (ICharacter ict in charsToSearch)
            {
                List<PathFinderNode> trialPath = c.pathfinder.getTestPath(ict.getCurrentTile());
                if (trialPath == null)
                {
                    continue;
                }
                // Step count is node count minus one; a strictly shorter route replaces the
                // current one.
                int length = trialPath.Count - 1;
                if (length < curDist)
                {
                    closestChar = ict;
                    pathToClosest = trialPath;
                    curDist = length;
                }
            }

            if (closestChar != null && pathToClosest != null)
            { // found a path
                // Iterating backwards and overwriting on each movable node leaves the movable node
                // with the smallest index; the grid offset converts path coordinates to tile IDs.
                for (int i = pathToClosest.Count - 1; i >= 0; i--)
                {

                    TileID tmpTile = new TileID(pathToClosest[i].X - c.pathfinder.gridOffset.X, pathToClosest[i].Y - c.pathfinder.gridOffset.Y);

                    if (tilesThatCanBeMovedTo.Contains(tmpTile))
                    {
                        returnMe = tmpTile;
                    }
                }
            }

            // Staying on the starting tile is reported as null, so setupTurn returns false.
            if (returnMe == c.currentTile)
                return null;
            return returnMe;
        }

        /** once a soldier sees another character, activate search
           * for chars in adjacent tiles so that this character
           * will contribute more greatly to the battle
           */
        private void activateSearchForChars()
        {
            // Turns on searching for every same-team character with a controller in the 7 by 7
            // square around the boss, the boss's own tile included.
            searchForChars = true;
            for (int x = c.currentTile.X - 3; x <= c.currentTile.X + 3; x++)
            {
                for (int z = c.currentTile.Z - 3; z <= c.currentTile.Z + 3; z++)
                {
                    TileID t = new TileID(x, z);
                    BattleTile bt = BattleHelper.mapManager.getTile(t);
                    if (bt == null)
                        continue;
                    if (!bt.isCharOnTile())
                        continue;
                    if (bt.charOnTile.getTeam().getTeamID() != c.getTeam().getTeamID())
                        continue;
                    Character ally = bt.charOnTile as Character;
                    if (ally.cpuController == null)
                        continue;
                    ally.cpuController.setSearchForChars(true);
                }
            }
        }
        /// <summary>
        /// Adds nothing to any tile score.
        /// </summary>
        private int getTileSafetyPoints(TileID tid)
        {
            return 0;
        }
        /// <summary>
        /// After movement, starts the attack on the target from setupTurn or ends the turn without
        /// one; target is then cleared.
        /// </summary>
        public void movementDone()
        {
            // unlock from character camera since we are not viewing it
            CameraController.Instance.releaseLockObject();
            c.actionCharTarget = target as Character;
            if (target != null)
            {
                c.startAction(c.actionCharTarget);
            }
            else
            {
                c.actionDone(false);
            }
            target = null;
        }
        public bool getSearchForChars()
        {
            // Returns true no matter what setSearchForChars stored.
            return true;
        }
        public void setSearchForChars(bool val)
        {
            searchForChars = val;
        }
        public Character getChar()
        {
            return c;
        }
        /// <summary>
        /// Has to run before setupTurn, doTurn or movementDone, which all dereference c.
        /// </summary>
        public void setChar(Character ch)
        {
            c = ch;
        }
    }
}
