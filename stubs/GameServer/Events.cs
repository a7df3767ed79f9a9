// Stand-in for the game's server: the events' start and end on the server's clock, the player's kills in
// the running PvP events and the guild members' kills and points in a running guild event (events and dungeons).
// The login reply's "eventKills" lists them ({eventID, numKills}, as loginAlt reads them); a PvP battle's
// report ("killedEnemyClassIDs" of hexworld.battleOver) adds one kill per enemy killed to each running
// PvP event, as the client's EventManager.addEventKills counts them.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>Kills per PvP or guild event ID.</summary>
        public Dictionary<int, int> eventKills = new Dictionary<int, int>();
        /// <summary>Points per guild event ID.</summary>
        public Dictionary<int, int> eventPoints = new Dictionary<int, int>();
    }

    public partial class LocalGameServer
    {
        /// <summary>EventManager.EVENT_TYPE.PVP_EVENT.</summary>
        private const int PvpEventType = 2;
        /// <summary>EventManager.EVENT_TYPE.GUILD_EVENT.</summary>
        private const int GuildEventType = 12;

        /// <summary>
        /// Fixes the start and end of the events and gachas that the state gives by their seconds left and gone,
        /// at the server's clock when it first reads them (at its start, or an event added since at the next use).
        /// </summary>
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

        /// <summary>A player's kills and points in an event, whether one of the accounts or another player.</summary>
        private void EventScore(int userID, int eventID, out int kills, out int points)
        {
            PlayerState acc = FindAccount(userID);
            OtherPlayer other = acc == null ? world.others.Find(o => o.userID == userID) : null;
            kills = points = 0;
            if (acc != null || other != null)
            {
                (acc != null ? acc.eventKills : other.eventKills).TryGetValue(eventID, out kills);
                (acc != null ? acc.eventPoints : other.eventPoints).TryGetValue(eventID, out points);
            }
        }

        /// <summary>A guild's points in an event: its members' points.</summary>
        private int GuildEventPoints(GuildState g, int eventID)
        {
            int sum = 0;
            foreach (int userID in g.ranks.Keys)
            {
                int kills, points;
                EventScore(userID, eventID, out kills, out points);
                sum += points;
            }
            return sum;
        }

        /// <summary>The player's guild's points in each running guild event ({pts} rows, as loginAlt reads "guildEventInfo").</summary>
        internal SFSArray GuildEventInfo(GuildState g)
        {
            SFSArray arr = new SFSArray();
            foreach (EventState e in world.events)
            {
                if (e.type != GuildEventType || !Running(e)) continue;
                SFSObject row = new SFSObject();
                row.PutDouble("pts", GuildEventPoints(g, e.ID));
                SFSArray rows = new SFSArray();
                rows.AddSFSObject(row);
                arr.AddSFSArray(rows);
            }
            return arr;
        }

        internal partial class Session
        {
            /// <summary>
            /// A PvP battle's kills, counted to every PvP event that is still running; in a running guild event a
            /// guild member's battle also earns 3 points and one per kill, as the client counts them.
            /// </summary>
            private void CountEventKills(ISFSObject p)
            {
                ISFSArray killed = p.ContainsKey("killedEnemyClassIDs") ? p.GetSFSArray("killedEnemyClassIDs") : null;
                if (killed == null) return;
                Server.StartEvents();
                foreach (EventState e in Server.world.events)
                {
                    if (!Server.Running(e) || !(e.type == PvpEventType || (e.type == GuildEventType && Player.guildID > 0))) continue;
                    int kills, points;
                    Player.eventKills.TryGetValue(e.ID, out kills);
                    Player.eventKills[e.ID] = kills + killed.Size();
                    if (e.type != GuildEventType) continue;
                    Player.eventPoints.TryGetValue(e.ID, out points);
                    Player.eventPoints[e.ID] = points + 3 + killed.Size();
                }
            }
        }
    }
}
