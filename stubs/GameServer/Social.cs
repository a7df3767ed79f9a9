// Stand-in for the game's server: the web pages of its backend that the guild browser and the leaderboards
// read (the public guild list, the top guilds, the top killers of each PvP event, the guilds in a guild
// event, the players' board by division), served at the hosts that
// the game's code names, from the guilds and players that the server keeps; and the price of a new guild
// that the client asks for.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using StandIn;

namespace GameServer
{
    public partial class LocalGameServer
    {
        /// <summary>The host of the guild list (Guildmenu_browse) and of the guild leaderboard (LeaderboardMenu).</summary>
        public const string GuildListHost = "cdn.example";
        public const string LeaderboardHost = "game.cdn6.example";
        /// <summary>The host of the PvP event's kill leaderboard (LeaderboardMenu).</summary>
        public const string EventLeaderboardHost = "game.cdn1.example";

        /// <summary>Answers the backend's pages at their hosts (the engine stand-in's WWW reads them there).</summary>
        private void ServeWebPages()
        {
            Engine.WebHosts[GuildListHost] = (url, post) => Page(url);
            Engine.WebHosts[LeaderboardHost] = (url, post) => Page(url);
            Engine.WebHosts[EventLeaderboardHost] = (url, post) => Page(url);
        }

        private string Page(string url)
        {
            string path = new Uri(url).AbsolutePath;
            lock (world)
            {
                if (path.StartsWith("/json/guildList/"))
                {
                    return GuildListPage().ToString();
                }
                if (path.StartsWith("/json/guildLeaderboards/"))
                {
                    return GuildLeaderboardPage().ToString();
                }
                if (path.StartsWith("/json/guildEventLeaderboard/"))
                {
                    return GuildEventLeaderboardPage(int.Parse(System.Text.RegularExpressions.Regex.Match(url, "eventID=(\\d+)").Groups[1].Value)).ToString();
                }
                if (path.StartsWith("/json/EventKillLeaderboard"))
                {
                    return EventKillLeaderboardPage().ToString();
                }
            }
            return "{}";
        }

        /// <summary>A guild's points: the trophies of its members.</summary>
        private int GuildPoints(GuildState g)
        {
            int points = 0;
            foreach (int userID in g.ranks.Keys)
            {
                string name;
                int trophies;
                bool online;
                if (MemberInfo(userID, out name, out trophies, out online)) points += trophies;
            }
            return points;
        }

        /// <summary>The open guilds, as Guildmenu_browse.GuildImport reads them (counts as text).</summary>
        private JObject GuildListPage()
        {
            JArray list = new JArray();
            foreach (GuildState g in world.guilds)
            {
                if (!g.isPublic) continue;
                list.Add(new JObject
                {
                    ["guildID"] = g.guildID,
                    ["points"] = GuildPoints(g),
                    ["mintrophies"] = g.minT,
                    ["iconID"] = g.icon,
                    ["joinCode"] = g.joinCode,
                    ["name"] = g.guildName,
                    ["description"] = g.desc ?? string.Empty,
                    ["guildType"] = "Public",
                    ["memberCount"] = g.ranks.Count.ToString(),
                    ["maxSize"] = g.maxSize.ToString()
                });
            }
            return new JObject { ["guildList"] = list };
        }

        /// <summary>The guilds with the most points first, as LeaderboardMenu.gLeaders reads them.</summary>
        private JObject GuildLeaderboardPage()
        {
            List<GuildState> guilds = world.guilds.FindAll(g => g.ranks.Count > 0);
            guilds.Sort((a, b) => GuildPoints(b).CompareTo(GuildPoints(a)));
            JArray leaders = new JArray();
            foreach (GuildState g in guilds)
            {
                leaders.Add(new JObject
                {
                    ["guildID"] = g.guildID,
                    ["points"] = GuildPoints(g),
                    ["minTrophies"] = g.minT,
                    ["iconID"] = g.icon,
                    ["maxSize"] = g.maxSize,
                    ["memberCount"] = g.ranks.Count,
                    ["joinCode"] = g.joinCode,
                    ["name"] = g.guildName,
                    ["guildType"] = g.isPublic ? "public" : "private"
                });
            }
            return new JObject { ["leaders"] = leaders };
        }

        /// <summary>The guilds with their members' kills and points in a guild event, as LeaderboardMenu.GuildEventInfo reads them.</summary>
        private JObject GuildEventLeaderboardPage(int eventID)
        {
            JArray list = new JArray();
            foreach (GuildState g in world.guilds)
            {
                JArray members = new JArray();
                int sumKills = 0;
                foreach (int userID in g.ranks.Keys)
                {
                    string name;
                    int trophies, kills, points;
                    bool online;
                    if (!MemberInfo(userID, out name, out trophies, out online)) continue;
                    EventScore(userID, eventID, out kills, out points);
                    sumKills += kills;
                    members.Add(new JObject { ["displayName"] = name, ["numKills"] = kills, ["points"] = points });
                }
                if (members.Count == 0) continue;
                list.Add(new JObject
                {
                    ["guildID"] = g.guildID,
                    ["points"] = GuildPoints(g),
                    ["minTrophies"] = g.minT,
                    ["iconID"] = g.icon,
                    ["maxSize"] = g.maxSize,
                    ["joinCode"] = g.joinCode,
                    ["eventPoints"] = GuildEventPoints(g, eventID),
                    ["eventKills"] = sumKills,
                    ["name"] = g.guildName,
                    ["description"] = g.desc ?? string.Empty,
                    ["guildType"] = g.isPublic ? "public" : "private",
                    ["members"] = members
                });
            }
            return new JObject { ["guildList"] = list };
        }

        /// <summary>
        /// Each PvP event's players (the accounts and the others) with the most kills first, as LeaderboardMenu.etest
        /// reads them (numbers as text), from the kills that the server counts to the event.
        /// </summary>
        private JObject EventKillLeaderboardPage()
        {
            JArray boards = new JArray();
            foreach (EventState e in world.events)
            {
                if (e.type != PvpEventType) continue;
                List<int> players = world.accounts.ConvertAll(a => a.dbid);
                players.AddRange(world.others.ConvertAll(o => o.userID));
                List<JObject> top = new List<JObject>();
                foreach (int userID in players)
                {
                    string name;
                    int trophies, kills, points;
                    bool online;
                    EventScore(userID, e.ID, out kills, out points);
                    if (kills > 0 && MemberInfo(userID, out name, out trophies, out online))
                        top.Add(new JObject { ["u"] = userID.ToString(), ["k"] = kills.ToString(), ["n"] = name });
                }
                top.Sort((a, b) => ((int)b["k"]).CompareTo((int)a["k"]));
                boards.Add(new JObject { ["eventID"] = e.ID, ["topPlayers"] = new JArray(top) });
            }
            return new JObject { ["eventKills"] = boards };
        }

        /// <summary>
        /// The players of each division (jsons/divisions.json) with the most trophies first, as multiplayerDB
        /// reads userLeaderboard.json.
        /// </summary>
        private string UserLeaderboardPage()
        {
            lock (world)
            {
                List<JObject> players = new List<JObject>();
                foreach (PlayerState a in world.accounts) players.Add(LeaderUser(a.dbid, a.trophies, a.displayName, a.guildID));
                foreach (OtherPlayer o in world.others) players.Add(LeaderUser(o.userID, o.trophies, o.displayName, o.guildID));
                players.Sort((a, b) => ((int)b["t"]).CompareTo((int)a["t"]));
                JArray divisions = new JArray();
                foreach (JObject d in GameData.Records("divisions.json"))
                {
                    int min = GameData.Int(d, "minTrophies"), max = GameData.Int(d, "maxTrophies");
                    divisions.Add(new JObject
                    {
                        ["ID"] = GameData.Int(d, "ID"),
                        ["mn"] = min,
                        ["mx"] = max,
                        ["n"] = GameData.Str(d, "name"),
                        ["r"] = GameData.Str(d, "resource"),
                        ["u"] = new JArray(players.FindAll(u => (int)u["t"] >= min && (int)u["t"] <= max))
                    });
                }
                return divisions.ToString();
            }
        }

        private JObject LeaderUser(int userID, int trophies, string name, int guildID)
        {
            GuildState g = FindGuild(guildID);
            return new JObject { ["id"] = userID, ["t"] = trophies, ["gID"] = g == null ? 0 : g.guildID, ["n"] = name, ["gn"] = g == null ? string.Empty : g.guildName, ["jc"] = g == null ? 0 : g.joinCode };
        }

        internal partial class Session
        {
            /// <summary>The coins a new guild costs, as Guildmenu_create asks for them.</summary>
            internal const int GuildPrice = 10000;
        }
    }
}
