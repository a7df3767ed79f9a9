// Stand-in for the game's server: the events' start and end on the server's clock, and the player's kills in
// the running PvP events (events and dungeons).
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

        /// <summary>Fixes the start and end of the events and gachas that the state gives by their seconds left and gone.</summary>
        private void StartEvents()
        {
            foreach (EventState e in world.events)
            {
                if (e.end == 0 && e.timeRemaining.HasValue) e.end = Now() + e.timeRemaining.Value;
                if (e.start == 0 && e.timeElapsed.HasValue) e.start = Now() - e.timeElapsed.Value;
            }
            foreach (GachaState g in world.gacha)
            {
                if (g.end == 0) g.end = Now() + g.tl;
            }
        }

        /// <summary>Not yet over by the server's clock.</summary>
        internal bool Running(EventState e)
        {
            return e.end == 0 || e.end > Now();
        }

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
                    if (e.type != PvpEventType || !Server.Running(e)) continue;
                    int kills;
                    Player.eventKills.TryGetValue(e.ID, out kills);
                    Player.eventKills[e.ID] = kills + killed.Size();
                }
            }
        }
    }
}
