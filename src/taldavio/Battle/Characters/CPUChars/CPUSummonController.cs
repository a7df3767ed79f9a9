/*
 * Drives one computer-controlled character through a battle turn. setupTurn picks an action in a
 * fixed order: limit break, then first skill, then basic attack. A summon-type skill gets a random
 * free tile in range. Any other action scores every marked movement tile against the targets
 * reachable from it and keeps the best tile and target. When nothing is in reach and searching is
 * on, it falls back to a tile on the path to the nearest enemy. doTurn moves the camera and then
 * casts or moves, and movementDone starts the action on the stored target or ends the turn;
 * setChar must come before all of them.
 */
using taldavio.Battle.Actions;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using taldavio.Skills;
using DeenGames.Utils.AStarPathFinder;
using System.Collections.Generic;
using UnityEngine;

namespace taldavio.Battle.Characters.CPUChars {
    /// <summary>
    /// Holds per-character turn state; the fields written by setupTurn are read later by doTurn and
    /// movementDone.
    /// </summary>
    public class CPUSummonController : ICPUController {
        /// <summary>
        /// Character chosen by setupTurn; movementDone starts the action against it and then clears
        /// it.
        /// </summary>
        private ICharacter target;
        /// <summary>
        /// Destination passed to tryMove in doTurn; it is only overwritten when setupTurn finds a
        /// new tile, so a turn that returns early for a summon keeps the previous value.
        /// </summary>
        private TileID targetMoveTile;
        /// <summary>
        /// Once true, setupTurn paths toward the nearest enemy when no tile with a target exists;
        /// nearby allies can switch it on through setSearchForChars.
        /// </summary>
        private bool searchForChars = false;
        private Character c;
        /// <summary>
        /// Summon tile for this turn; when non-null, doTurn casts on it instead of moving. Cleared
        /// at the start of every setupTurn.
        /// </summary>
        private TileID targetSkillTile;
        private bool initialized = false;
        private int turnNum = 0;
        private List<int> skillTargetingTypes;

        public CPUSummonController() {
        }

        /// <summary>
        /// Returns false only when neither a target tile nor an approach tile exists; true means
        /// doTurn has a skill tile or move tile ready, or that the character was handed back to
        /// player control.
        /// </summary>
        public bool setupTurn() {
            float t0 = Time.realtimeSinceStartup;
            turnNum++;
            this.targetSkillTile = null;

            // A team-0 character on a non-CPU team without any PartnerUp status detaches this
            // controller and reports success without choosing anything.
            if (c.team.getTeamID() == 0 && !c.team.isCPU() && PassiveManager.getCombinedStatuses(c, StatusType.PartnerUp).Count <= 0) {
                c.cpuController = null;
                return true;
            }

            // Called before the tile searches below, which read the movement manager's tile and
            // color dictionary.
            c.showMovementAndAttackTiles(false, false);
            /** The order of the checks makes this AI act more like a boss and prioritize skills
              * 1. Check for LB
              * 2. If LB isn't ready, look for a skill to use
              * 3. If neither is ready, default to attack
             **/

            if (BattleHelper.limitBreakManager.isLimitBreakReady(c.team.getTeamID()) && c.limitBreak != null) {
                // Limit break branch, taken only when the team's limit break is ready and this
                // character has one.
                c.skillSelected(3);
            } else if (c.skills != null && c.skills.Count > 0 && c.skills[0] != null && c.skills[0].coolDownTurnsRemaining <= 0) {
                // Otherwise the first skill is chosen, but only once its cooldown has reached
                // zero.
                c.skillSelected(1);
            } else {
                c.attackModeSelected();
            }
            // Silence overrides every choice above, so a silenced character always attacks.
            if (PassiveManager.isSilenced(c)) {
                c.attackModeSelected();
            } else {
                if (PassiveManager.getCombinedStatuses(c, StatusType.PartnerUp).Count > 0 && c.selectedSkill != null) {
                    // While partnered, a selected skill that is used on type 2, 4 or 8 is swapped
                    // for a plain attack.
                    if (c.selectedSkill.skill.isUsedOn(2) || c.selectedSkill.skill.isUsedOn(4) || c.selectedSkill.skill.isUsedOn(8)) {
                        c.attackModeSelected();
                    }
                }

                // Type-8 skills are treated as summons: no targets are scored, a random free tile
                // is taken instead, and the turn setup ends here with success; with no free tile
                // the character attacks instead.
                if (c.selectedSkill != null && c.selectedSkill.skill.isUsedOn(8)) {

                    this.targetSkillTile = this.selectRandomTileForSummon(c);
                    if (this.targetSkillTile == null) {
                        c.attackModeSelected();
                    } else {
                        return true;
                    }
                }
            }

            TileID newTargetMoveTile;
            newPickTileAndTarget(out target, out newTargetMoveTile);
            if (newTargetMoveTile == null && c.selectedAction == Character.ACTION_SKILL) {
                // switch to attack, nobody in skill range        
                c.attackModeSelected();
                // Rescans with the basic attack, overwriting both the target and the tile.
                newPickTileAndTarget(out target, out newTargetMoveTile);
            }

            if (newTargetMoveTile == null && searchForChars) {
                // move to target directly (no line of sight)
                newTargetMoveTile = newClosestTileToNearestTarget();
            } else if (newTargetMoveTile != null && !searchForChars) {
                // line of sight found, activate search in adjacent chars
                // to move closer to newTargetMoveTile
                activateSearchForChars();
            }

            if (newTargetMoveTile == null) {
                // no options: can't we even move? do nothing.
                return false;
            } else {
                this.targetMoveTile = newTargetMoveTile;
            }

            return true;
        }

        /// <summary>
        /// With a move tile, the camera glides to that tile at the character's current height;
        /// otherwise it locks onto the model. A summon tile takes priority, so tryMove is skipped
        /// when targetSkillTile is set.
        /// </summary>
        public void doTurn() {
            if (targetMoveTile != null) {
                Vector3 targetPos = TileTools.getTileCoords(targetMoveTile, true);
                Vector3 charPos = this.c.cc.transform.position;
                CameraController.Instance.moveCamToCoords(targetPos.x, charPos.y, targetPos.z, iTween.EaseType.easeInOutQuad);
            } else if (c.cc.model != null) {
                CameraController.Instance.lockOnToObject(c.cc.model);
            }

            if (this.targetSkillTile != null) {
                this.c.actionTileTargetSelected(this.targetSkillTile);
            } else {
                this.c.tryMove(targetMoveTile);
            }
        }

        /** select a random tile for a soldier to spawn
         * if no tile can be found, return null
         */
        private TileID selectRandomTileForSummon(ICharacter summoner) {

            TileID origCoords = summoner.getCurrentTile();

            // Reads the selected skill's range, so the summon skill must already be selected.
            Skill s = summoner.getSelectedSkill();
            int range = s.getMaxRange();
            int minRange = s.minRange;

            // Up to 100 random attempts. Each draws a grid-step distance between minRange and the
            // maximum range, splits it between X and Z, and gives each axis a random sign.
            // Example: minRange 1 and range 3 with a draw of 0.6 give round(1.2) + 1 = 2. A second
            // draw of 0.4 gives valX = round(0.8) = 1, so with dx = 1 and dz = -1 the offset is
            // (+1, -1).
            for (int i = 0; i < 100; i++) {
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
                // A null tile or an occupied one triggers another attempt; the first free tile
                // wins.
                if (target != null && !target.isCharOnTile()) {
                    return target.id;
                }
            }
            // All attempts failed; setupTurn reacts to null by switching to a basic attack.
            Debug.LogError("cannot find a suitable tile for summon!");
            return null;
        }
        /// <summary>
        /// Scores the best target reachable from each candidate tile and keeps the highest-scoring
        /// tile; on a tie the first tile found stays, because the comparison is strict. Both
        /// outputs stay null when no tile yields a target.
        /// </summary>
        private void newPickTileAndTarget(out ICharacter bestTarget, out TileID bestTile) {
            // get a list of characters to target
            // if the action is an attack, search opposing team;
            // otherwise if it is a skill action, it may be beneficial to 
            // cast on team members, in which case we need to add both lists?
            Skill skill = (c.selectedAction == Character.ACTION_ATTACK) ? c.getAttackSkill() : c.selectedSkill.skill;
            // Starts from the character's own team and flips between 0 and 1 for enemy-targeting
            // skills.
            int searchTeamID = c.team.teamID;
            if (skill == null) {
                skill = c.getAttackSkill();
            }

            if (skill.isUsedOn(Skill.TARGET_ENEMY)) {
                searchTeamID = (searchTeamID == 1 ? 0 : 1);
            }

            // Copies the searched team into the array that highlightSkillTargets takes as its
            // candidate set.
            Character[] charsToTarget = new Character[BattleHelper.charManager.getTeamsInBattle()[searchTeamID].getChars().Count];
            int charsToTargetIndex = 0;
            foreach (ICharacter tmp in BattleHelper.charManager.getTeamsInBattle()[searchTeamID].getChars()) {
                charsToTarget[charsToTargetIndex++] = tmp as Character;
            }
            Dictionary<TileID, TileColorPair> tilesAndColors = BattleHelper.movementManager.getTileAndAttackColorsDictionary();

            int? bestPoints = null;
            bestTarget = null;
            bestTile = null;

            foreach (KeyValuePair<TileID, TileColorPair> pair in tilesAndColors) {
                // Only tiles tagged blue8 or bluesquare8 are tried as places to stand.
                if (!pair.Value.color.Equals("blue8") && !pair.Value.color.Equals("bluesquare8"))
                    continue;
                TileID tid = pair.Key;

                int? tilePoints = null;
                ICharacter tileBestTarget = null;

                newPickBestTargetOnTile(tid, out tilePoints, out tileBestTarget, charsToTarget);
                if (tilePoints != null && (bestPoints == null || tilePoints > bestPoints)) {
                    bestPoints = tilePoints;
                    bestTarget = tileBestTarget;
                    bestTile = tid;
                }
            }
        }
        /// <summary>
        /// Uses the movement manager as scratch space: it clears the highlights, recomputes them as
        /// if the character stood on tid, then reads them back through getAllPossibleTargets. These
        /// calls must stay in this order, and the highlights left behind belong to the last tile
        /// tested.
        /// </summary>
        private void newPickBestTargetOnTile(TileID tid, out int? bestPoints, out ICharacter bestTarget, Character[] chars) {
            // check each target in range of skill/attack on tid
            bestPoints = null;
            bestTarget = null;
            BattleHelper.movementManager.removeHighlightsFromAllTargets();

            BattleHelper.movementManager.highlightSkillTargets(c, tid, 0, false, 0, chars);

            foreach (ICharacter ict in BattleHelper.movementManager.getAllPossibleTargets()) {
                int points = 0;
                Character t = ict as Character;

                // distance to other char
                int distBetweenTiles = tid.getDistanceToTile(c.getCurrentTile());
                int distToTarget = tid.getDistanceToTile(ict.getCurrentTile());
                // Base score favors tiles near the character and far from the target; a tile 2
                // steps away with a target 3 steps beyond it starts at -2 + 3 = 1.
                points -= distBetweenTiles;
                points += distToTarget;

                if (c.selectedAction == Character.ACTION_ATTACK) {
                    points += getAttackPoints(ict);
                } else {
                    // Targets outside the skill's HP cutoff are dropped and can never become the
                    // best target.
                    if (!canCharUseSkillOnTarget(ict)) {
                        continue;
                    }
                    points += getSkillPoints(ict);
                }

                points += getTileSafetyPoints(tid);

                bool partnerTargetFound = false;
                // A target that is targetable, alive, and whose id matches a PartnerUp status's
                // val2 gains 9000 points. It then replaces the current best and ends the scan of
                // this tile at once.
                if (PassiveManager.getCombinedStatuses(c, StatusType.PartnerUp).Count > 0) {
                    foreach (CharStatus status in PassiveManager.getCombinedStatuses(c, StatusType.PartnerUp)) {
                        if (status.val2 == t.id && t.isTargetable() && t.coreHP > 0) {
                            points += 9000;
                            partnerTargetFound = true;
                            break;
                        }
                    }
                }
                if (partnerTargetFound) {
                    bestPoints = points;
                    bestTarget = ict;
                    break;
                }

                // Otherwise the strictly highest score wins, so on a tie the earlier target stays.
                if (bestPoints == null || points > bestPoints) {
                    bestPoints = points;
                    bestTarget = ict;
                }

            }
        }

        /// <summary>
        /// For the four listed low-HP types the score is the target's HP percentage rounded, e.g.
        /// 30 of 120 HP gives 25; other types add nothing.
        /// </summary>
        private int getSkillPoints(ICharacter ic) {
            int points = 0;
            Skill s = c.selectedSkill.skill;
            Character t = ic as Character;
            // have range of targeting
            switch (s.cpuSkillType) {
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
        /// Rejects a target whose HP fraction is above the cutoff for the skill's low-HP type, e.g.
        /// 60 of 100 HP (0.6) fails the LOW_HP_50 check; types without a cutoff accept every
        /// target.
        /// </summary>
        private bool canCharUseSkillOnTarget(ICharacter ic) {
            Skill s = c.selectedSkill.skill;
            Character t = ic as Character;
            // have range of targeting
            float hpPercent = ((float)t.attributes.HP) / t.attributes.MaxHP;
            if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_20 && hpPercent > .05f) {
                return false;
            } else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_10 && hpPercent > .1f) {
                return false;
            } else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_25 && hpPercent > .25f) {
                return false;
            } else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_50 && hpPercent > .5f) {
                return false;
            } else if (s.cpuSkillType == PriorityChecker.SKILLTYPE_LOW_HP_90 && hpPercent > .9f) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scores expected damage as damage times hit chance, rounded. Example: 20 damage at 0.75
        /// gives 15. If the target can hit back for an expected 8, that drops to 7, and since 15
        /// exceeds a target's remaining 12 HP, 30 more are added for 37.
        /// </summary>
        private int getAttackPoints(ICharacter t) {
            int points = 0;
            Character c2 = t as Character;
            int ourLoss = (int)Mathf.Round(AttackManager.getBasicAttackDamage(c, c2, c.getAttackSkill().properties.Contains(Skill.PROPERTIES_AOE))
                                                * AttackManager.getCombinedChanceToHit(c, c2));
            int theirLoss = (int)Mathf.Round(AttackManager.getBasicAttackDamage(c2, c, c2.getAttackSkill().properties.Contains(Skill.PROPERTIES_AOE))
                                                * AttackManager.getCombinedChanceToHit(c2, c));

            points += ourLoss;
            // Retaliation range is measured from the character's current tile, not from the
            // candidate tile being scored.
            int distance = c.currentTile.getDistanceToTile(c2.currentTile);
            if (distance <= c2.attributes.MaxAttackRange)
                points -= theirLoss;
            if (ourLoss > c2.attributes.HP) {
                points += ourLoss * 2;
            }
            return points;
        }

        /// <summary>
        /// Finds the enemy with the shortest pathfinder path and returns a movable tile on that
        /// path. Returns null when no enemy is reachable or no tile on the path is movable.
        /// </summary>
        private TileID newClosestTileToNearestTarget() {
            TileID returnMe = c.currentTile;
            int curDist = 1000000;
            ICharacter closestChar = null;
            Dictionary<TileID, TileColorPair> ck = null, witlo = null;
            // The two out dictionaries are not used; movable tiles are read from the movement
            // manager below.
            c.pathfinder.getMovementTiles(out ck, out witlo, false, false, SelectionMode.MODE_MOVE, true);

            Dictionary<TileID, TileColorPair> tilesAndColors = BattleHelper.movementManager.getTileAndAttackColorsDictionary();

            HashSet<TileID> tilesThatCanBeMovedTo = new HashSet<TileID>();

            foreach (TileColorPair pair in tilesAndColors.Values) {
                if (!pair.color.Equals("blue8") && !pair.color.Equals("bluesquare8"))
                    continue;
                tilesThatCanBeMovedTo.Add(pair.tileID);
            }

            int searchTeamID = (c.getTeam().getTeamID() == 1 ? 0 : 1);
            LinkedList<ICharacter> charsToSearch = BattleHelper.charManager.getTeamsInBattle()[searchTeamID].getChars();

            List<PathFinderNode> pathToClosest = null;
            foreach (ICharacter ict in charsToSearch) {
                List<PathFinderNode> trialPath = c.pathfinder.getTestPath(ict.getCurrentTile());
                if (trialPath == null) {
                    continue;
                }
                // Length counts steps, so a 4-node path is 3 long; the shortest wins, and on a tie
                // the first enemy stays.
                int length = trialPath.Count - 1;
                if (length < curDist) {
                    closestChar = ict;
                    pathToClosest = trialPath;
                    curDist = length;
                }
            }

            if (closestChar != null && pathToClosest != null) {
                // Walks the path from end to start and overwrites on every movable node, so the
                // movable node with the lowest index is the one kept. Node coordinates are shifted
                // back by the grid offset to form tile IDs.
                for (int i = pathToClosest.Count - 1; i >= 0; i--) {

                    TileID tmpTile = new TileID(pathToClosest[i].X - c.pathfinder.gridOffset.X, pathToClosest[i].Y - c.pathfinder.gridOffset.Y);

                    if (tilesThatCanBeMovedTo.Contains(tmpTile)) {
                        returnMe = tmpTile;
                    }
                }
            }

            // Finding nothing better than the starting tile yields null, which makes setupTurn
            // return false.
            if (returnMe == c.currentTile)
                return null;
            return returnMe;
        }

        /** once a soldier sees another character, activate search
           * for chars in adjacent tiles so that this character
           * will contribute more greatly to the battle
           */
        private void activateSearchForChars() {
            // Scans the 7 by 7 square centred on the character, including its own tile. Every
            // same-team character there that has a controller gets searching switched on.
            searchForChars = true;
            for (int x = c.currentTile.X - 3; x <= c.currentTile.X + 3; x++) {
                for (int z = c.currentTile.Z - 3; z <= c.currentTile.Z + 3; z++) {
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
        private int getTileSafetyPoints(TileID tid) {
            return 0;
        }
        /// <summary>
        /// Releases the camera lock and starts the action against the target from setupTurn, or
        /// ends the turn if there is none. Clearing target afterwards means a repeat call without a
        /// new setupTurn just ends the turn.
        /// </summary>
        public void movementDone() {
            CameraController.Instance.releaseLockObject();
            c.actionCharTarget = target as Character;
            if (target != null) {
                c.startAction(c.actionCharTarget);
            } else {
                c.actionDone(false);
            }
            target = null;
        }
        public bool getSearchForChars() {
            // Returns true regardless of the searchForChars field.
            return true;
        }
        public void setSearchForChars(bool val) {
            searchForChars = val;
        }
        public Character getChar() {
            return c;
        }
        /// <summary>
        /// Must be called before setupTurn, doTurn or movementDone, since they all dereference c.
        /// </summary>
        public void setChar(Character ch) {
            c = ch;
        }
    }
}
