// Stand-in for the game's server: the player's kills in the running PvP events (events and dungeons).
// The login reply's "eventKills" lists them ({eventID, numKills}, as loginAlt reads them); a PvP battle's
// report ("killedEnemyClassIDs" of hexworld.battleOver) adds one kill per enemy killed to each running
// PvP event, as the client's EventManager.addEventKills counts them.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>Kills per PvP event ID.</summary>
        public Dictionary<int, int> eventKills = new Dictionary<int, int>();
    }

    public partial class LocalGameServer
    {
        /// <summary>EventManager.EVENT_TYPE.PVP_EVENT.</summary>
        private const int PvpEventType = 2;

        internal SFSArray EventKills(PlayerState p)
        {
            SFSArray arr = new SFSArray();
            foreach (KeyValuePair<int, int> k in p.eventKills)
            {
                SFSObject o = new SFSObject();
                o.PutInt("eventID", k.Key);
                o.PutInt("numKills", k.Value);
                arr.AddSFSObject(o);
            }
            return arr;
        }

        internal partial class Session
        {
            /// <summary>A PvP battle's kills, counted to every PvP event that is still running.</summary>
            private void CountEventKills(ISFSObject p)
            {
                ISFSArray killed = p.ContainsKey("killedEnemyClassIDs") ? p.GetSFSArray("killedEnemyClassIDs") : null;
                if (killed == null || killed.Size() == 0) return;
                foreach (EventState e in Server.world.events)
                {
                    if (e.type != PvpEventType || (e.timeRemaining.HasValue && e.timeRemaining.Value <= 0)) continue;
                    int kills;
                    Player.eventKills.TryGetValue(e.ID, out kills);
                    Player.eventKills[e.ID] = kills + killed.Size();
                }
            }
        }
    }
}
