using System;
using System.Collections.Generic;
using System.Linq;
using taldavio.Battle.Tile;
using taldavio.Battle.Interfaces;
using UnityEngine;
using taldavio.Battle;
using Battle.CustomMapEvents;
using Battle;
using taldavio.Battle.Helpers;
using taldavio.Battle.Actions;
using taldavio.Skills;

namespace taldavio.Battle.Characters
{
    /// <summary>
    /// Tracks the tile-drag cursor and two target sets. possibleTargets holds units hittable from
    /// the hovered tile. autoAttackTargets holds units hittable only after moving to a free
    /// movement tile, each paired with the nearest such tile.
    /// </summary>
    public class MovementManager : IMovementManager
    {
        /// <summary>
        /// Records the movement tile tid from which c can be hit, and distance, which is how far
        /// that tile is from the tile being evaluated.
        /// </summary>
        private class AutoTargetData
        {
            public int distance;
            public Character c;
            public TileID tid;
        }

        private bool tileSelectingDragInProgress = false;
        private List<ICharacter> possibleTargets = new List<ICharacter>();
        private Dictionary<Character, AutoTargetData> autoAttackTargets = new Dictionary<Character, AutoTargetData>();
        
        /// <summary>
        /// Indicates the tile.
        /// </summary>
        public GameObject movementIndicator;
        
        /// <summary>
        /// Hides the cursor when it is over tiles that can not be moved to
        /// </summary>
        private bool removeCursorOnNonMoveableTiles = false;
        
        /// <summary>
        /// Position of the movement indicator
        /// </summary>
        private Transform miTransform;
        
        /// <summary>
        /// Last tile the movement indicator was over
        /// </summary>
        private TileID lastTile;
        
        /// <summary>
        /// Stores the highlighted tiles and their color
        /// </summary>
        private Dictionary<TileID, TileColorPair> tileAndAttackColors;

        /// <summary>
        /// Registers itself as BattleHelper.movementManager, so constructing another instance
        /// replaces that reference.
        /// </summary>
        public MovementManager()
        {
            BattleHelper.movementManager = this;

            // set movement indicator
            this.movementIndicator = GameObject.Instantiate(Resources.Load("Battle/Prefabs/Misc/movementIndicator")) as GameObject;
            this.movementIndicator.name = "mooovementIndicator";
            // set the transform
            this.miTransform = movementIndicator.transform;
            // Must come after the Instantiate above, because disableMovement hides
            // movementIndicator.
            disableMovement();
        }

        public List<ICharacter> getAllPossibleTargets()
        {
            return possibleTargets;
        }

        /// <summary>
        /// True if either pass of highlightTargets found anything, direct or after a move.
        /// </summary>
        public bool anyTargetsAtAll()
        {
            if (possibleTargets != null && possibleTargets.Count > 0)
            {
                return true;
            }
            if (autoAttackTargets != null && autoAttackTargets.Count > 0)
            {
                return true;
            }
            return false;
        }

        public Dictionary<TileID, TileColorPair> getTileAndAttackColorsDictionary()
        {
            return tileAndAttackColors;
        }

        /// <summary>
        /// Keeps the caller's dictionary itself, not a copy. tileSelectionDraging calls ContainsKey
        /// on it without a null check, so it must be set before a drag reaches that point.
        /// </summary>
        public void setMovementTiles(Dictionary<TileID, TileColorPair> tiles)
        {
            tileAndAttackColors = tiles;
        }

        /// <summary>
        /// Updates the y position of the movement indicator
        /// </summary>
        public void updateY()
        {
            // Casts from y=1000 straight down over 2000 units, so ground anywhere between y 1000
            // and -1000 under the cursor's x,z is found.
            Ray heightRay = new Ray(new Vector3(miTransform.position.x, 1000f, miTransform.position.z), Vector3.down);
            RaycastHit rayHit;
            Physics.Raycast(heightRay, out rayHit, 2000f, 256);
            // When the ray hits nothing, rayHit keeps its default and point is Vector3.zero.
            miTransform.position = rayHit.point;
        }
		
        /// <summary>
        /// Disables movement
        /// </summary>
        public void disableMovement()
        {
            tileSelectingDragInProgress = false;
            movementIndicator.SetActiveRecursively(false);
        }

        /// <summary>
        /// When a click is finished
        /// </summary>
        /// <param hit="location"></param>
        public void tileSelectionDragEnd(Vector3 location)
        {

            //ignore when change cam type
            if (!tileSelectingDragInProgress)
            {
                return;
            }

            // Cleared before the checks below, so every early return still ends the drag.
            tileSelectingDragInProgress = false;

            if (!CustomMapEventManager.isTileDragSelectionAllowed())
            {
                return;
            }
            //fail
            if (BattleHelper.stateMachine.getCurrentChar() == null)
            {
                return;
            }


            // Highlights survive only when the drag ended on the character's own tile. A null
            // lastTile also counts as different here.
            if (BattleHelper.stateMachine.getCurrentChar().currentTile != lastTile)
            {
                removeHighlightsFromAllTargets();
            }

            //move the character if you have ended your drag, and the character is not on the same tile he started on

            if (lastTile != null && BattleHelper.stateMachine.getCurrentChar().currentTile != lastTile)
            {
                // A move is issued only for a real tile other than the one the character stands
                // on. It is sent as a click on the map container at that tile's world coordinates.
                BattleHelper.gameManager.mapContainerChildClicked(null, TileTools.getTileCoords(lastTile, true));
            }
            // disregard the highlight
            movementIndicator.SetActiveRecursively(false);
            // not in a drag anymore
            tileSelectingDragInProgress = false;
            // null last tile since we are done
            lastTile = null;

            // Spawned at the release point whether or not a move was issued.
            GameObject go2 = GameObject.Instantiate(Resources.Load("Battle/Prefabs/Misc/TapEffect")) as GameObject;
            if (go2 != null)
            {
                go2.transform.position = location;
            }
        }

        /// <summary>
        /// Pans when the click lands within 10% of a viewport edge. Viewport coordinates run 0..1,
        /// so y 0.95 is past 0.9 and gives moveDir = camUp * 2.
        /// </summary>
        private static void panCameraAtEdge(Vector3 clickLocation)
        {
            //transform position in world space
            Vector3 worldPoint = BattleHelper.mapManager.getMapContainerGameObject().transform.TransformPoint(clickLocation);
            // clickarea position
            Vector3 viewPoint = Camera.main.WorldToViewportPoint(worldPoint);
            // 10% of the screen from the edge
            float percScreen = 0.1f;
            // adjusted for the aspect of the screen
            float percScreenAspect = percScreen / Camera.main.aspect;
            // where we are anymore
            Vector3 curCamPos = CameraController.Instance.panEase.position;
            // move speed
            float camMoveScreenSpeed = 2.0f;
            // camera up directions can be related to where we look from
            Vector3 camUp = Camera.main.transform.up;
            // because the game is turned we need to have a horizontal axis outside of the transform up
            Vector3 camUpHoriz = new Vector3(-camUp.z, 0, camUp.x);
            // normalize it
            camUpHoriz.Normalize();

            // position vector
            Vector3 moveDir = Vector3.zero;
            // horizontal movement
            Vector3 horizontalDir = Vector3.zero;

            if (viewPoint.y > 1.0f - percScreen)
            {
                moveDir = camUp * camMoveScreenSpeed;
            }
            if (viewPoint.y < percScreen)
            {
                moveDir = -camUp * camMoveScreenSpeed;
            }
            // camUpHoriz is camUp turned 90 degrees about the vertical axis with its height
            // dropped, so left and right stay flat on the map.
            if (viewPoint.x > 1.0f - percScreen)
            {
                // make sure the horizontal is the transform up side 90 degree because we will not be parallell with camUp since the vision line is in another angle
                horizontalDir = -camUpHoriz * camMoveScreenSpeed;
            }
            if (viewPoint.x < percScreen)
            {
                horizontalDir = camUpHoriz * camMoveScreenSpeed;
            }
            // curCamPos was read before the ease is stopped, so the new target is offset from
            // where the ease stood at that moment.
            CameraController.Instance.stopPanEase();
            CameraController.Instance.moveCamToCoords(curCamPos + moveDir + horizontalDir, iTween.EaseType.linear);
        }

        /// <summary>
        /// When the finger is being dragged
        /// Check if you are over a tile if so highlight it
        /// </summary>
        /// <param name="location"></param>
        public void tileSelectionDraging(Vector3 clickLocation, GameObject clickedObj)
        {
            TileID tileClicked = TileTools.getTileIDFromCoords(clickLocation);

            if (CamTargetHelper.UseAutoPanning)
            {
                BattleManager.moveCamIfEdgeOfScreenClicked(clickLocation);
            }

            // just hover above the indocation if nothing changes
            if (tileClicked == lastTile)
            {
                // Leaving early on the same tile also skips the sound and re-highlighting, so both
                // happen once per new tile.
                return;
            }

            if (!CustomMapEventManager.isTileDragSelectionAllowed())
            {
                return;
            }

            // Only tiles colored blue8 or bluesquare8 take the cursor. Other colored tiles and
            // tiles outside the dictionary end the handler. They hide the cursor only when
            // removeCursorOnNonMoveableTiles is set, and it starts false.
            if (tileAndAttackColors.ContainsKey(tileClicked))
            {
                TileColorPair tcp;
                tileAndAttackColors.TryGetValue(tileClicked, out tcp);
                // only the movement tiles can take the cursor
                if (tcp == null || !tcp.color.Equals("blue8") && !tcp.color.Equals("bluesquare8"))
                {
                    if (removeCursorOnNonMoveableTiles)
                    {
                        // lastTile is reset so that coming back to a movement tile counts as a
                        // change and shows the cursor again.
                        iTween.Stop(movementIndicator);
                        lastTile = null;
                        movementIndicator.SetActiveRecursively(false);
                    }
                    return;
                }
            }
            else
            {
                // the tile could just be outside of the heighlited tiles
                if (removeCursorOnNonMoveableTiles)
                {
					iTween.Stop(movementIndicator);
					lastTile = null;
					movementIndicator.SetActiveRecursively(false);
                }
                return;
            }

            GameMap map = BattleHelper.mapManager.getGameMap();

            // ignore drags over the drag collider
            if (clickedObj == map.dragCollider)
            {
                return;
            }

            // Snaps x and z to the tile center but keeps the click's y; updateY then replaces y
            // with the ground hit below.
            Vector3 normalCoord = TileTools.getTileCoords(tileClicked, true);
            Vector3 cnv = new Vector3(normalCoord.x, clickLocation.y, normalCoord.z);
            // finally set the cursor
            movementIndicator.transform.position = cnv;

            // update height
            updateY();
			
			BattleSFXManager.Instance.playClip(BattleHelper.gameManager.getAudioClip(1));
			
            movementIndicator.SetActiveRecursively(true);
            // update the list and put the start point as the first move
            lastTile = tileClicked;

            // Targets are recomputed for the hovered tile. Passing null lets highlightSkillTargets
            // build the unit list from the team it checks.
            removeHighlightsFromAllTargets();
            // this means we should color characters in range of that tile too
            highlightTargets(lastTile,null);
        }

        /// <summary>
        /// Each unit's target look is undone before the sets are emptied; clearing first would
        /// leave tints on.
        /// </summary>
        public void removeHighlightsFromAllTargets()
        {
            foreach (Character c in possibleTargets)
            {
                c.unSetAsTarget();
            }
            foreach (Character c in autoAttackTargets.Keys)
            {
                c.unSetAsTarget();
            }

            possibleTargets.Clear();
            autoAttackTargets.Clear();
        }

        /// <summary>
        /// Keeps, per unit, the entry with the smallest move distance, and a tie keeps the first.
        /// Reached from tiles at distance 3 and then 2, the distance-2 tile wins.
        /// </summary>
        private void addCharToAutoTarget(Character t, TileID tid, int distance)
        {
            AutoTargetData ad = new AutoTargetData() { c = t, distance = distance, tid = tid };
            if (!autoAttackTargets.ContainsKey(t))
            {
                autoAttackTargets.Add(t, ad);
            }
            else
            {
                AutoTargetData old = autoAttackTargets[t];
                if (ad.distance < old.distance)
                {
                    autoAttackTargets[t] = ad;
                }
            }
        }

        /// <summary>
        /// Signals hit to any target in the horisontal and vertical axis
        /// </summary>
        public void highlightTargets(TileID charTile, Character[] chars)
        {
            // The first pass runs from charTile at full tint with autoAction false and fills
            // possibleTargets. The loop then runs from each free blue tile at half tint and fills
            // autoAttackTargets. Units already in possibleTargets are skipped there, so the auto
            // set holds only units that need a move.
            removeHighlightsFromAllTargets();

            Character currentChar = BattleHelper.stateMachine.getCurrentChar();
            // highlight on the users tile
            highlightSkillTargets(currentChar, charTile, 1f, false, 0,chars);

            // highlight for movement tiles for CPU
            if (tileAndAttackColors == null)
            {
                // With no movement tiles, only targets hittable from charTile are found.
                return;
            }
            foreach (TileColorPair tcp in tileAndAttackColors.Values)
            {
                if (!tcp.color.Equals("blue8") && !tcp.color.Equals("bluesquare8"))
                {
                    continue;
                }

                BattleTile tileToCheck = BattleHelper.mapManager.getTile(tcp.tileID);
                if (tileToCheck.isCharOnTile())
                {
                    // An occupied tile cannot be moved to, so nothing is evaluated from it.
                    continue;
                }

                // Distance from the movement tile back to charTile, so addCharToAutoTarget prefers
                // the nearest move.
                int distToq = tcp.tileID.getDistanceToTile(charTile);
                // go through each char to see if its in range
                highlightSkillTargets(currentChar, tcp.tileID, 0.5f, true, distToq, chars);
            }
        }

        /// <summary>
        /// For a multitile unit, returns the smallest distance to any tile of its square footprint.
        /// Size 3 gives radius (3-1)/2 = 1, a 3x3 scan. Even sizes round down: size 4 also gives
        /// radius 1.
        /// </summary>
        public static int getDistanceToTargetChar(TileID currentTile, ICharacter target)
        {
            TileID posi = target.getCurrentTile();

            if (!target.isMultitile())
            {
                return currentTile.getDistanceToTile(posi);
            }
            else
            {
                int dist = 999;
                int sizeInTiles = target.getAttributes().getSizeInTiles();
                sizeInTiles = (sizeInTiles - 1) / 2;
                for (int i = posi.Z - sizeInTiles; i <= posi.Z + sizeInTiles; i++)
                {
                    for (int j = posi.X - sizeInTiles; j <= posi.X + sizeInTiles; j++)
                    {
                        TileID checkTile = new TileID(j, i);
                        int checkDist = currentTile.getDistanceToTile(checkTile);
                        if (checkDist < dist)
                        {
                            dist = checkDist;
                        }
                    }
                }
                return dist;
            }
        }

        /// <summary>
        /// Tints and records units the selected action can reach from currentTile. Action 1 uses
        /// the attack skill; anything else uses selectedSkill.
        /// </summary>
        public void highlightSkillTargets(Character c, TileID currentTile, float colorAmount, bool autoAction, int moveDistance, Character[] chars)
        {
            if (currentTile == null)
            {
                return;
            }

            Skills.Skill s = null;
            if (c.selectedAction == 1)
            {
                s = c.getAttackSkill();
            }
            else
            {
                s = c.selectedSkill.skill;
            }

            // checkTeamID indexes getTeamsInBattle(). For skills used on 1 it maps 1 to 0 and any
            // other id to 1.
            int checkTeamID = c.team.teamID;
            if (s.isUsedOn(1))
            {
                // works only for 2 teams
                checkTeamID = ((checkTeamID == 1) ? 0 : 1);
            }

            // Skills used on 8 highlight nothing here.
            if (s.isUsedOn(8))
            {
                return;
            }
            // A caller-supplied chars array is used as given, with no team filter.
            if (chars == null)
            {
                ITeam checkTeam = BattleHelper.charManager.getTeamsInBattle()[checkTeamID];
                chars = new Character[checkTeam.getChars().Count];
                int cci = 0;
                foreach (ICharacter chari in checkTeam.getChars())
                {
                    chars[cci++] = chari as Character;
                }
            }

            BattleTile battleTS = BattleHelper.mapManager.getTile(currentTile);

            int wallLayer = 1 << 17;
            // Line of sight is tested between points one unit above caster and target.
            Vector3 casterHeadPos = new Vector3(c.cc.transform.position.x, c.cc.transform.position.y + 1f, c.cc.transform.position.z);
            int skillMaxRange = PassiveManager.getSkillMaxRange(c, s);

            for (int ic = 0; ic < chars.Length; ic++)
            {
                // if possible target contains the character, it will be checked in the auto action checkup so we should not do this everytime
                if (possibleTargets.Contains(chars[ic]))
                {
                    continue;
                }

                TileID charsTile = chars[ic].getCurrentTile();
                // For a multitile unit, this is the distance to its nearest footprint tile.
                int distToTargetChar = getDistanceToTargetChar(currentTile, chars[ic]);

                // the caster itself is handled after the loop
                if ((s.minRange <= 0) && (c == chars[ic]))
                {
                    // With minRange 0 or less the caster is skipped here and added after the loop,
                    // only for skills used on 2.
                    continue;
                }

                // Both bounds are inclusive: min 2 and max 4 accept distances 2, 3 and 4.
                if (distToTargetChar < s.minRange || distToTargetChar > skillMaxRange)
                {
                    continue;
                }

                // cant hit stealthy chars
                if (chars[ic].attributes.statuses.ContainsKey(77))
                {
                    continue;
                }

                BattleTile charBattleTS = BattleHelper.mapManager.getTile(charsTile);

                // This also drops the caster when minRange is above 0, a case the earlier check
                // lets through.
                if (charBattleTS.charOnTile == c)
                {
                    // cant hit yourself
                    continue;
                }

                // if we cant see it which means its not really in range
                if (!isHeightOK(battleTS, charBattleTS, s))
                {
                    continue;
                }

                Vector3 charTargetHeadPos = new Vector3(chars[ic].cc.transform.position.x, chars[ic].cc.transform.position.y + 1f, chars[ic].cc.transform.position.z);
                Vector3 dir = (charTargetHeadPos - casterHeadPos).normalized;

                // Any hit on wallLayer along the head-to-head segment makes the unit unreachable.
                if (Physics.Raycast(casterHeadPos, dir, Vector3.Distance(casterHeadPos, charTargetHeadPos), wallLayer))
                {
                    // can not see character because a wall is blocking
                }
                else
                {
                    // CPU-controlled casters get no tint but still record targets.
                    if (s.isUsedOn(2) && c.cpuController == null)
                    {
                        chars[ic].setAsTarget(new Color(0f, colorAmount, 0f, 1.0f));
                    }
                    else if (c.cpuController == null)
                    {
                        // dont want this to happen when its a CPU, will jam up the game
                        chars[ic].setAsTarget(new Color(colorAmount, 0f, 0f, 1.0f));
                    }

                    if (!autoAction)
                    {
                        possibleTargets.Add(chars[ic]);
                    }
                    else
                    {   
                        addCharToAutoTarget(chars[ic], currentTile, moveDistance);
                    }
                }
            }

            // if its supposed to heal allies, then include yourself
            if (s.isUsedOn(2) && !possibleTargets.Contains(c) && !autoAttackTargets.ContainsKey(c))
            {
                // but only if its minrange is not set to disable
                if (s.minRange <= 0)
                {
                    if (c.cpuController == null)
                    {
                        c.setAsTarget(new Color(0f, colorAmount, 0f, 1.0f));
                    }
                    // Added even in an auto pass. It is added only once, since the check above
                    // looks in both sets.
                    possibleTargets.Add(c);
                }
            }
        }

        /// <summary>
        /// Returns tiles within skill range of any movement tile, excluding the movement tiles
        /// themselves; the first tile found keeps its entry. A max range of 2 from (5,5) scans X
        /// and Z from 3 to 7 inclusive before the distance filter.
        /// </summary>
        public Dictionary<TileID, TileColorPair> getSkillRangeTiles(Character c, Dictionary<TileID, TileColorPair> movementTiles) {
            Skills.Skill s = null;
            if (c.selectedAction == 1)
            {
                s = c.getAttackSkill();
            }
            else
            {
                s = c.selectedSkill.skill;
            }
            int skillMaxRange = PassiveManager.getSkillMaxRange(c, s);
            int skillMinRange = s.minRange;
            Dictionary<TileID, TileColorPair> skillTiles = new Dictionary<TileID, TileColorPair>();

            int wallLayer = 1 << 17;
            Vector3 casterHeadPos = new Vector3(c.cc.transform.position.x, c.cc.transform.position.y + 1f, c.cc.transform.position.z);
            foreach (TileID start in movementTiles.Keys) {

                for (int i = start.X - skillMaxRange; i < start.X + skillMaxRange + 1; i++)
                {
                    for (int j = start.Z - skillMaxRange; j < start.Z + skillMaxRange + 1; j++)
                    {
                        TileID cur = new TileID(i, j);
                        if (movementTiles.ContainsKey(cur)) {
                            continue;
                        }
                        if (skillTiles.ContainsKey(cur))
                        {
                            continue;
                        }
                        if (cur.getDistanceToTile(start) > skillMaxRange)
                        {
                            continue;
                        }
                        if (cur.getDistanceToTile(start) < skillMinRange)
                        {
                            continue;
                        }

                        // Coordinates off the map give no tile and are skipped.
                        BattleTile bt = BattleHelper.mapManager.getTile(cur);
                        if (bt == null)
                        {
                            continue;
                        }
                        if (!isHeightOK(BattleHelper.mapManager.getTile(start), bt, s)){
                            continue;
                        }
                        if (bt.isCharOnTile())
                        {
                            Character toAttack = bt.charOnTile as Character;
                            // we cant attack friendlies
                            if (toAttack.getTeam().getTeamID() == c.getTeam().getTeamID() && s.isUsedOn(1))
                            {
                                continue;
                            }
                            // or the attacker
                            if (toAttack.getTeam().getTeamID() != c.getTeam().getTeamID() && s.isUsedOn(2))
                            {
                                continue;
                            }
                            if (s.isUsedOn(8)) {
                                continue;
                            }
                        }

                        Vector3 targetPos = TileTools.getTileCoords(cur, true);
                        Vector3 coord = new Vector3(targetPos.x, targetPos.y + 1f, targetPos.z);

                        Vector3 dir = (coord - casterHeadPos).normalized;

                        // Walls are tested from the caster's current head, not from the movement
                        // tile the range was measured from.
                        if (Physics.Raycast(casterHeadPos, dir, Vector3.Distance(casterHeadPos, coord), wallLayer))
                        {
                            continue;
                        }

                        if (!s.isUsedOn(8))
                        {
                            // Skills used on 2 give green8 and others red8; the used-on-8 branch
                            // below swaps the two.
                            string color = s.isUsedOn(2) ? "green8" : "red8";
                            TileColorPair tcp = new TileColorPair(cur, color);
                            if (!skillTiles.ContainsKey(cur)) {
                                skillTiles.Add(cur, tcp);
                            }
                        }
                        else
                        {
                            string color = s.isUsedOn(2) ? "red8" : "green8";
                            TileColorPair tcp = new TileColorPair(cur, color);
                            if (!skillTiles.ContainsKey(cur)) {
                                skillTiles.Add(cur, tcp);
                            }
                        }
                    }
                }
            }
            return skillTiles;
        }
        
        /// <summary>
        /// Checks whether the vertical difference between the tiles is within the reach of the skill
        /// </summary>
        /// <param name="charTile"></param>
        /// <param name="targetTile"></param>
        /// <param name="s"></param>
        public static bool isHeightOK(BattleTile charTile, BattleTile targetTile, Skills.Skill s)
        {
            // Symmetric band: with maxHeightDiff 2, diffs from -2 to 2 pass and 3 or -3 fail.
            decimal diff = charTile.height - targetTile.height;
            // diff is negative here if you are on a higher terrain than your target
            
            if (diff > s.maxHeightDiff || diff < s.maxHeightDiff * -1)
            {
                // out of reach
                return false;
            }
            return true;
        }

        public bool isTileSelectionInProgress()
        {
            return tileSelectingDragInProgress;
        }

        /// <summary>
        /// Returns true and sets the drag flag when a drag should begin. It may also switch the
        /// selected character first. Only game states 12, 6, 18 and 14 can start one.
        /// </summary>
        public bool isTileDragSelectionStarting(GameObject gameObjectClicked, Vector3 clickLocation)
        {
            if (BattleHelper.stateMachine.getGameState() != 12 &&
                BattleHelper.stateMachine.getGameState() != 6 &&
                BattleHelper.stateMachine.getGameState() != 18 &&
                BattleHelper.stateMachine.getGameState() != 14)
            {
                return false;
            }

            // Anything under the character container is expected to carry a CharController.
            if (gameObjectClicked.transform.IsChildOf(BattleHelper.charManager.getCharContainer().transform))
            {
                Character clickedChar = gameObjectClicked.GetComponent<CharController>().character as Character;

                //deselect current char and select the new one
                if (clickedChar != null && clickedChar.team.getTeamID() == BattleHelper.stateMachine.currentTeamTurn && !clickedChar.turnDone)
                {
                    // Switching selection goes through CustomMapEventManager.charClicked, which
                    // can refuse it.
                    if (BattleHelper.stateMachine.getCurrentChar() != null && BattleHelper.stateMachine.getCurrentChar() != clickedChar)
                    {
                        if (!CustomMapEventManager.charClicked(clickedChar))
                        {
                            return false;
                        }

                        BattleHelper.stateMachine.getCurrentChar().deselect(true);
                        clickedChar.showMovementAndInfo(false);
                    } else 
                    // if currentchar == null then this means you click while the enemie is moving
                    if (BattleHelper.stateMachine.getCurrentChar() != null && BattleHelper.stateMachine.getCurrentChar() == clickedChar
                        && BattleHelper.stateMachine.getGameState() != 14 && 
                        BattleHelper.stateMachine.getGameState() != 12)
                    {
                        // he is already selected
                        return false;
                    }
                    else if (BattleHelper.stateMachine.getCurrentChar() == null) {
                        if (!CustomMapEventManager.charClicked(clickedChar))
                        {
                            return false;
                        }
                        clickedChar.showMovementAndInfo(false);
                    }
                }


                // A unit whose turn is done starts a drag at once, without the convex hull test.
                if (clickedChar != null && clickedChar.turnDone)
                {
                    tileSelectingDragInProgress = true;
                    return true;
                }
            }
            //only our team is dragable
            else if (BattleHelper.stateMachine.getGameState() == 6 || 
                BattleHelper.stateMachine.getGameState() == 18
                )
            {
                // In states 6 and 18 only clicks on units can start a drag.
                return false;
            }

            TileID tid = TileTools.getTileIDFromCoords(clickLocation);
            // make sure we are not clicking on a tile thats not even useable
            if (!checkClickInConvexHull(clickLocation))
            {
                // The click must fall inside the screen-space outline of the highlighted tiles.
                return false;
            }

            //im clicking a enemie but what tile am i currently hoving above
            if (gameObjectClicked.transform.IsChildOf(BattleHelper.charManager.getCharContainer().transform))
            {
                Character clickedChar = gameObjectClicked.GetComponent<CharController>().character as Character;

                // if pressed on a enemy
                if (clickedChar != null && clickedChar.team.getTeamID() != BattleHelper.stateMachine.currentTeamTurn)
                {
                    // Clicking a unit of another team hides the cursor and ends any drag.
                    disableMovement();
                    return false;
                }
                else if (clickedChar == BattleHelper.stateMachine.getCurrentChar())
                {
                   
                    tileSelectingDragInProgress = true;
                    return true;
                }
            }

            tileSelectingDragInProgress = true;
            return true;
        }

        public void movementDone()
        {
            tileSelectingDragInProgress = false;
        }

        public bool isCharPossibleTarget(Character c)
        {
            if (possibleTargets.Contains(c))
            {
                return true;
            }
            return false;
        }

        public bool isCharAutoAttackTarget(Character c)
        {
            if (autoAttackTargets.ContainsKey(c))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a unit not in autoAttackTargets; check
        /// isCharAutoAttackTarget first.
        /// </summary>
        public TileID getAutoAttackMovementTile(Character c)
        {
            return autoAttackTargets[c].tid;
        }

        /// <summary>
        /// Projects every highlighted tile to screen space at y = height * 2 + 1 (height 1 gives 3)
        /// and tests the click against their convex hull. Fewer than two tiles leave no area, so
        /// the click is rejected.
        /// </summary>
        private bool checkClickInConvexHull(Vector3 clickPos)
        {
            List<Vector2> v2l = new List<Vector2>();
            if (tileAndAttackColors != null && tileAndAttackColors.Count <= 1)
            {
                return false;
            }
            
            foreach (KeyValuePair<TileID, TileColorPair> kvp in tileAndAttackColors)
            {
                Vector3 comp = TileTools.getTileCoords(kvp.Key, true);
                comp.y = (float)BattleHelper.mapManager.getTile(kvp.Key).height * 2f + 1f;
                Vector2 v2 = (Vector2)CameraController.Instance.cam.WorldToScreenPoint(comp);
                v2l.Add(v2);
            }
            List<Vector2> convexPoints = ConvexHull.boundingConvexHull(v2l);
            Vector2 clickV2 = (Vector2)CameraController.Instance.cam.WorldToScreenPoint(clickPos);

            return ConvexHull.insideConvexHullTest(clickV2, convexPoints);
        }
    }
}
