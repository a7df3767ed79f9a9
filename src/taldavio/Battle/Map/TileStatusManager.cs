/*
 * Tracks timed status effects placed on map tiles and passes them on to characters through
 * PassiveManager. A tile holds at most one status per status id. When a character enters, each
 * status whose usedOn bits accept the character's team relative to the caster is copied onto it as
 * a CharStatus, and leaving strips the matching statuses again. onTurnStart counts every status
 * down and, on expiry, removes it from the tile and from whoever stands there. Tile validity and
 * occupants come from BattleHelper.mapManager.
 */
using taldavio.Battle.Actions;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using taldavio.Battle.Tile;

namespace taldavio.Battle.Map
{
    public class TileStatusManager
    {
        /// <summary>
        /// Per-tile status lists; a tile gets an entry on its first status and keeps that entry
        /// even after its list empties.
        /// </summary>
        private Dictionary<TileID, TileStatusList> tileStatuses;
        public TileStatusManager()
        {
            tileStatuses = new Dictionary<TileID, TileStatusList>();
        }

        public void addMultipleTileStatuses()
        { 
        }

        public void addTileStatus(TileID tid, TileStatus ts)
        {
            BattleTile tile = null;
            BattleHelper.mapManager.getAllTiles().TryGetValue(tid, out tile);
            if (tile == null)
            {
                //invalid tileid!
                return;
            }
            TileStatusList tsl;
            tileStatuses.TryGetValue(tid, out tsl);
            if (tsl != null)
            {
                //already contains the key! so add to the list
                bool alreadyHas = false;
                // Matching is by status id only, so a second status with the same id on that tile
                // is dropped and does not refresh the existing one's turns.
                foreach (TileStatus t in tsl.tsl)
                {
                    if (ts.status == t.status)
                    {
                        alreadyHas = true;
                        break;
                    }
                }
                if (!alreadyHas)
                    tsl.tsl.Add(ts);
            }
            else
            {
                //doesnt contain
                TileStatusList t = new TileStatusList();
                t.tsl.Add(ts);
                tileStatuses.Add(tid, t);
            }
        }

        public void removeTileStatus(TileID tid, int tileStatus)
        {
            TileStatusList tslist;
            tileStatuses.TryGetValue(tid, out tslist);
            // Does nothing when the tile has no statuses.
            if (tslist != null)
            {
                tslist.removeStatus(tileStatus);
            }
        }

        public void onCharacterLeaveTile(taldavio.Battle.Characters.Character c, TileID fromPos)
        {
            TileStatusList tsl;
            tileStatuses.TryGetValue(fromPos, out tsl);
            if (tsl != null)
            {
                // Unlike entering, no team check is made here: every status on the tile is removed
                // from the character by its CharStatus id.
                foreach (TileStatus ts in tsl.tsl)
                {
                    removeRelatedCharStatusFromChar(c, ts.cs.status);
                    ts.onCharLeave(c);
                }
            }
        }

        //removes the passive effect that is caused by the tile status effect from character, not to be confused with onCharacterLeaveTile
        private void removeRelatedCharStatusFromChar(taldavio.Battle.Characters.Character c, int statusId)
        {
            UnityEngine.Debug.Log("removing " + statusId + " from " + c.name);
            List<int> statuses = new List<int>();
            statuses.Add(statusId);
            PassiveManager.removeStatuses(c, statuses);
        }

        public void onCharacterEnterTile(taldavio.Battle.Characters.Character c, TileID toPos)
        {
            TileStatusList tsl;
            tileStatuses.TryGetValue(toPos, out tsl);
            if (toPos != null && tsl != null)
            {
                D.Log("checking statuses for tile: " + toPos.X + ", " + toPos.Z + " is: " + tsl.tsl.Count);
            }
            if (tsl != null)
            {
                foreach (TileStatus ts in tsl.tsl)
                {
                    D.LogWarning("tile status put!");
                    int casterTeam = ts.casterTeam;
                    int charTeam = c.getTeam().getTeamID();
                    // Each status is checked on its own, so one tile can apply some statuses to a
                    // character and not others.
                    if (isValidTarget(casterTeam, charTeam, ts.usedOn))
                    {
                        applyTileStatusToCharacter(ts, c);
                        ts.onCharEnter(c); 
                    }
                }
            }
        }

        private bool isValidTarget(int casterTeamId, int targetTeamId, int usedOn)
        {
            // usedOn is a bit set: bit 1 (value 2) allows the caster's own team and bit 0 (value
            // 1) allows other teams. With usedOn 2 and caster team 0, a team 0 character passes
            // and a team 1 character does not; usedOn 3 passes both and 0 passes neither.
            if ((usedOn & (1 << 1)) > 0 && casterTeamId == targetTeamId)
            {
                return true;
            }
            if ((usedOn & (1 << 0)) > 0 && casterTeamId != targetTeamId)
            {
                return true;
            }
            return false;
        }

        public void onTurnStart()
        {
            List<TileID> tilesToWipe = new List<TileID>(); //list of tiles that have no statuses left active
            List<TileStatus> removedStatuses = new List<TileStatus>(); //copy of all the statuses that expired this turn, on the same tile
            // Only the lists inside the values change, never the dictionary's keys, so walking
            // tileStatuses here stays valid.
            foreach (var e in tileStatuses)
            {
                TileID tid = e.Key;
                removedStatuses.Clear();
                foreach (TileStatus ts in e.Value.tsl)
                {
                    // Statuses count down at each turn start; one placed with turnsLeft 2 expires
                    // on the second call.
                    ts.turnsLeft--;
                    if (ts.turnsLeft <= 0)
                    {
                        // Queued before the occupant check, so an expired status on an empty tile
                        // is still removed from the tile.
                        removedStatuses.Add(ts);
                        //expire normal status effect stuff, like particles if any
                        ts.onExpire();
                        //remove passive effect from char
                        Character c = null;
                        BattleTile tile = null;
                        BattleHelper.mapManager.getAllTiles().TryGetValue(e.Key, out tile);
                        if (tile == null || tile.charOnTile == null)
                            continue;
                        Character c1 = tile.charOnTile as Character;

                        removeCharStatusFromCharacter(ts, c1);
                        removedStatuses.Add(ts);
                    }
                }
                foreach (TileStatus ts in removedStatuses)
                {
                    //shucks, we cant just remove the statuses in the iteration(theres a del version in battlehelper)
                    //so, ill make a cpy of the removed ones and remove them afterwards
                    BattleHelper.getTSM().removeTileStatus(tid, ts.status);
                }
            }
        }
        public void createAllTileStatusEffects()
        {
            foreach (KeyValuePair<TileID, TileStatusList> e in tileStatuses)
            {
                TileID tid = e.Key;
                foreach (TileStatus ts in e.Value.tsl)
                {
                    // Each status builds its own effect at the tile it sits on.
                    ts.createEffect(tid);
                }
            }
        }

        private void applyTileStatusToCharacter(TileStatus ts, taldavio.Battle.Characters.Character c)
        {
            D.Log("adding tile status " + ts + " to char: " + c.name);
            // A fresh CharStatus per character, filled from the status's template; its duration is
            // taken from the template's val1, which is also copied into val1.
            CharStatus status = new CharStatus();
            status.status = ts.cs.status;
            status.turnsLeft = ts.cs.val1;
            status.val1 = ts.cs.val1;
            status.val2 = ts.cs.val2;
            status.val3 = ts.cs.val3;
            status.val4 = ts.cs.val4;
            status.val5 = ts.cs.val5;
            status.c = c;
            // pce and csf come from clone() instead of pointing at the template's objects.
            status.pce = ts.cs.pce.clone();
            status.csf = ts.cs.csf.clone();
            PassiveManager.addStatusEffect(c, status);
        }

        private void removeCharStatusFromCharacter(TileStatus ts, taldavio.Battle.Characters.Character c)
        {
            List<int> statuses = new List<int>();
            // Removes by status id through PassiveManager, the same id that
            // applyTileStatusToCharacter gave the character.
            statuses.Add(ts.cs.status);
            PassiveManager.removeStatuses(c, statuses);
        }
    }
}
