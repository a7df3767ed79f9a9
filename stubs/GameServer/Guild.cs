// Stand-in for the game's server: the guild commands (create, find, join, invites, ranks, settings,
// message board, guild chat) over the guilds that the server keeps.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class LocalGameServer
    {
        /// <summary>Guild news (users.userJoined, userLeft, userOnline, userOffline) to the guild's members online.</summary>
        internal void TellGuild(GuildState g, string cmd, int userID, string name, int trophies, Session except)
        {
            if (g == null) return;
            foreach (Session s in Sessions())
            {
                if (s == except || s.Player == null || s.Player.dbid == userID || s.Player.guildID != g.guildID) continue;
                s.Reply(cmd, Session.GuildNews(userID, name, trophies));
            }
        }

        internal partial class Session
        {
            /// <summary>Handles a guild command; false when the command is not one.</summary>
            private bool Guild(string cmd, ISFSObject p, long now)
            {
                GuildState mine = Server.FindGuild(Player.guildID);
                switch (cmd)
                {
                    case "hexworld.createGuild":
                        Reply(cmd + "Response", CreateGuild(p));
                        return true;
                    case "hexworld.getGuildInfo":
                        {
                            GuildState g = Server.FindGuild(p.GetInt("guildID"));
                            SFSObject o = Ok();
                            if (g != null) o.PutSFSObject("guildInfo", Server.GuildInfo(g));
                            Reply(cmd + "Response", o);
                            return true;
                        }
                    case "hexworld.joinGuild":
                        {
                            GuildState g = Server.FindGuild(p.GetInt("guildID"));
                            // A private guild needs its join code.
                            if (g != null && !g.isPublic && p.GetInt("joinCode") != g.joinCode) g = null;
                            Reply(cmd + "Response", Join(g));
                            return true;
                        }
                    case "hexworld.acceptInvite":
                        {
                            int gid = p.GetInt("guildID");
                            GuildState g = Player.guildInvites.Contains(gid) ? Server.FindGuild(gid) : null;
                            SFSObject o = Join(g);
                            if (o.GetBool("success")) Player.guildInvites.Remove(gid);
                            Reply(cmd + "Response", o);
                            return true;
                        }
                    case "hexworld.declineInvite":
                        Player.guildInvites.Remove(p.GetInt("guildID"));
                        Reply(cmd + "Response", Ok());
                        return true;
                    case "hexworld.declineAllInvites":
                        Player.guildInvites.Clear();
                        Reply(cmd + "Response", Ok());
                        return true;
                    case "hexworld.leaveGuild":
                        if (mine == null)
                        {
                            Reply(cmd + "Response", Fail(1));
                            return true;
                        }
                        mine.ranks.Remove(Player.dbid);
                        Player.guildID = 0;
                        Reply(cmd + "Response", Ok());
                        Server.TellGuild(mine, "users.userLeft", Player.dbid, Player.displayName, Player.trophies, null);
                        return true;
                    case "hexworld.kickUserFromGuild":
                        {
                            int uid = p.GetInt("userID");
                            if (mine == null || !IsOfficer(mine) || uid == Player.dbid || !mine.ranks.ContainsKey(uid))
                            {
                                Reply(cmd + "Response", Fail(1));
                                return true;
                            }
                            string kickedName;
                            int kickedTrophies;
                            bool kickedOnline;
                            Server.MemberInfo(uid, out kickedName, out kickedTrophies, out kickedOnline);
                            mine.ranks.Remove(uid);
                            SetGuildOf(uid, 0);
                            Reply(cmd + "Response", Ok());
                            // The kicked player hears it too, as "left".
                            Server.TellGuild(mine, "users.userLeft", uid, kickedName, kickedTrophies, null);
                            foreach (Session s in Server.Sessions())
                            {
                                if (s.Player != null && s.Player.dbid == uid) s.Reply("users.userLeft", GuildNews(uid, kickedName, kickedTrophies));
                            }
                            return true;
                        }
                    case "hexworld.changeGuildRank":
                        {
                            int uid = p.GetInt("userID");
                            if (mine == null || !IsOfficer(mine) || !mine.ranks.ContainsKey(uid))
                            {
                                Reply(cmd + "Response", Fail(1));
                                return true;
                            }
                            mine.ranks[uid] = p.GetInt("newRank");
                            Reply(cmd + "Response", Ok());
                            return true;
                        }
                    case "hexworld.updateGuildSettings":
                        if (mine == null || !IsOfficer(mine))
                        {
                            Reply(cmd + "Response", Fail(1));
                            return true;
                        }
                        if (p.ContainsKey("minTrophies")) mine.minT = p.GetInt("minTrophies");
                        if (p.ContainsKey("iconID")) mine.icon = p.GetInt("iconID");
                        if (p.ContainsKey("priv")) mine.isPublic = !p.GetBool("priv");
                        if (p.GetUtfString("desc") != null) mine.desc = p.GetUtfString("desc");
                        Reply(cmd + "Response", Ok());
                        return true;
                    case "hexworld.postGuildMessage":
                        {
                            string msg = p.GetUtfString("msg");
                            if (mine == null || string.IsNullOrEmpty(msg))
                            {
                                Reply(cmd + "Response", Fail(1));
                                return true;
                            }
                            mine.messages.Add(new GuildMessageState { message = msg, rank = mine.ranks[Player.dbid], displayName = Player.displayName, userID = Player.dbid, time = now });
                            Reply(cmd + "Response", Ok());
                            return true;
                        }
                    case "hexworld.getGuildMessages":
                        {
                            if (mine == null)
                            {
                                Reply(cmd + "Response", Fail(1));
                                return true;
                            }
                            SFSArray msgs = new SFSArray();
                            // Newest first.
                            for (int i = mine.messages.Count - 1; i >= 0; i--)
                            {
                                GuildMessageState m = mine.messages[i];
                                SFSObject mo = new SFSObject();
                                mo.PutUtfString("message", m.message);
                                mo.PutInt("rank", m.rank);
                                mo.PutUtfString("displayName", m.displayName);
                                mo.PutInt("userID", m.userID);
                                mo.PutLong("minsAgo", (now - m.time) / 60);
                                msgs.AddSFSObject(mo);
                            }
                            SFSObject o = Ok();
                            o.PutSFSArray("msgData", msgs);
                            Reply(cmd + "Response", o);
                            return true;
                        }
                    case "hexworld.sendInvite":
                        {
                            int uid = p.GetInt("userID");
                            bool found = false;
                            if (mine != null)
                            {
                                PlayerState acc = Server.FindAccount(uid);
                                if (acc != null && acc.guildID == 0)
                                {
                                    if (!acc.guildInvites.Contains(mine.guildID)) acc.guildInvites.Add(mine.guildID);
                                    found = true;
                                }
                                else if (World.others.Exists(o => o.userID == uid))
                                {
                                    found = true;
                                }
                            }
                            SFSObject r = new SFSObject();
                            r.PutBool("success", found);
                            Reply(cmd + "Response", r);
                            return true;
                        }
                    case "hexworld.sendGuildIM":
                        {
                            string msg = p.GetUtfString("msg");
                            if (mine == null || string.IsNullOrEmpty(msg)) return true;
                            foreach (Session s in Server.Sessions())
                            {
                                if (s.Player == null || s.Player.guildID != mine.guildID) continue;
                                SFSObject im = new SFSObject();
                                im.PutInt("userID", Player.dbid);
                                im.PutUtfString("n", Player.displayName);
                                im.PutUtfString("msg", msg);
                                s.Reply("hexworld.guildIMReceived", im);
                            }
                            return true;
                        }
                    case "hexworld.getGuildDef":
                        {
                            SFSArray def = new SFSArray();
                            if (mine != null)
                            {
                                foreach (KeyValuePair<int, int> m in mine.ranks)
                                {
                                    ServerUnit best = BestDefender(m.Key);
                                    if (best == null) continue;
                                    SFSObject uo = UnitObject(best, 0, false);
                                    uo.PutInt("userID", m.Key);
                                    def.AddSFSObject(uo);
                                }
                            }
                            SFSObject o = new SFSObject();
                            o.PutSFSArray("def", def);
                            Reply(cmd + "Response", o);
                            return true;
                        }
                }
                return false;
            }

            /// <summary>Leader (rank 1) and officers (rank 2) manage the guild.</summary>
            private bool IsOfficer(GuildState g)
            {
                int rank;
                return g.ranks.TryGetValue(Player.dbid, out rank) && rank <= 2;
            }

            private void SetGuildOf(int userID, int guildID)
            {
                PlayerState acc = Server.FindAccount(userID);
                if (acc != null) acc.guildID = guildID;
                OtherPlayer other = World.others.Find(o => o.userID == userID);
                if (other != null) other.guildID = guildID;
            }

            /// <summary>The member's defender: the highest-level unit among its default units (else all).</summary>
            private ServerUnit BestDefender(int userID)
            {
                List<ServerUnit> units;
                List<int> defaults;
                PlayerState acc = Server.FindAccount(userID);
                if (acc != null) { units = acc.units; defaults = acc.defaultUnits; }
                else
                {
                    OtherPlayer other = World.others.Find(o => o.userID == userID);
                    if (other == null) return null;
                    units = other.units;
                    defaults = other.defaultUnits;
                }
                ServerUnit best = null;
                foreach (ServerUnit u in units)
                {
                    if (defaults.Count > 0 && !defaults.Contains(u.ID)) continue;
                    if (best == null || u.level > best.level) best = u;
                }
                return best;
            }

            private SFSObject CreateGuild(ISFSObject p)
            {
                string name = p.GetUtfString("guildName");
                int maxSize = p.GetInt("maxSize");
                int minT = p.GetInt("minTrophiesToJoin");
                if (Player.guildID > 0) return WithCur(Fail(1));
                if (string.IsNullOrEmpty(name) || name.Trim().Length == 0 || World.guilds.Exists(g => string.Equals(g.guildName, name, StringComparison.OrdinalIgnoreCase))) return WithCur(Fail(2));
                if (minT < 0) return WithCur(Fail(3));
                if (maxSize <= 0) return WithCur(Fail(4));
                if (Player.silver < GuildPrice) return WithCur(Fail(5));
                Player.silver -= GuildPrice;
                GuildState guild = new GuildState
                {
                    guildID = World.nextGuildID++,
                    guildName = name,
                    icon = p.GetInt("iconID"),
                    maxSize = maxSize,
                    minT = minT,
                    joinCode = 1000 + random.Next(9000),
                    desc = p.GetUtfString("desc") ?? string.Empty,
                    isPublic = !p.GetBool("private")
                };
                guild.ranks[Player.dbid] = 1;
                World.guilds.Add(guild);
                Player.guildID = guild.guildID;
                SFSObject o = WithCur(Ok());
                o.PutInt("guildID", guild.guildID);
                o.PutInt("joinCode", guild.joinCode);
                return o;
            }

            internal static SFSObject GuildNews(int userID, string name, int trophies)
            {
                SFSObject o = new SFSObject();
                o.PutInt("userID", userID);
                o.PutUtfString("name", name ?? string.Empty);
                o.PutInt("shields", trophies);
                return o;
            }

            /// <summary>Joins the guild: errCode 1 already in one, 2 full, 3 too few trophies, 5 not found.</summary>
            private SFSObject Join(GuildState g)
            {
                if (Player.guildID > 0) return Fail(1);
                if (g == null) return Fail(5);
                if (g.ranks.Count >= g.maxSize) return Fail(2);
                if (Player.trophies < g.minT) return Fail(3);
                Server.TellGuild(g, "users.userJoined", Player.dbid, Player.displayName, Player.trophies, null);
                g.ranks[Player.dbid] = 50;
                Player.guildID = g.guildID;
                SFSObject o = Ok();
                o.PutInt("guildID", g.guildID);
                o.PutSFSObject("guildInfo", Server.GuildInfo(g));
                return o;
            }
        }
    }
}
