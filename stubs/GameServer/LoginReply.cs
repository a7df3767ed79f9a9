// Stand-in for the game's server: the reply to a login, field by field as the game's loginAlt.OnLogin
// reads it ("initData" with the player's currencies, units, items, keys, guild, gachas and events).
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class LocalGameServer
    {
        internal ISFSObject LoginReply(PlayerState p)
        {
            long now = Now();
            StartEvents();
            SFSObject init = new SFSObject();
            init.PutInt("dbid", p.dbid);
            init.PutSFSObject("cur", Cur(p));
            init.PutLong("goldCollectTime", DeviceNow() - p.lastCollectAt);
            init.PutInt("completedQuests", p.completedQuests.Count);
            init.PutSFSArray("eventKills", EventKills(p));
            SFSObject currentEvents = new SFSObject();
            currentEvents.PutSFSArray("events", EventList());
            init.PutSFSObject("currentEvents", currentEvents);
            init.PutLong("serverTime", now);
            init.PutUtfString("userJSON", p.userJSON == null || p.userJSON.Type == Newtonsoft.Json.Linq.JTokenType.Null ? string.Empty : p.userJSON.ToString(Formatting.None));
            init.PutSFSObject("gacha", GachaList());

            SFSObject userInfo = new SFSObject();
            userInfo.PutUtfString("displayname", p.displayName);
            userInfo.PutInt("numTrophies", p.trophies);
            init.PutSFSObject("userInfo", userInfo);

            if (p.guildInvites.Count > 0)
            {
                SFSArray invites = new SFSArray();
                foreach (int gid in p.guildInvites)
                {
                    GuildState g = FindGuild(gid);
                    if (g == null) continue;
                    SFSObject inv = new SFSObject();
                    inv.PutUtfString("name", g.guildName);
                    inv.PutInt("guildID", g.guildID);
                    inv.PutInt("iconID", g.icon);
                    inv.PutInt("maxSize", g.maxSize);
                    inv.PutInt("minTrophies", g.minT);
                    invites.AddSFSObject(inv);
                }
                init.PutSFSArray("guildInvites", invites);
            }
            GuildState guild = FindGuild(p.guildID);
            if (guild != null)
            {
                SFSObject wrap = new SFSObject();
                wrap.PutSFSObject("guildInfo", GuildInfo(guild));
                init.PutSFSObject("guildInfo", wrap);
                init.PutSFSArray("guildEventInfo", GuildEventInfo(guild));
            }

            SFSArray items = new SFSArray();
            foreach (ServerItem it in p.items)
            {
                if (it.q <= 0) continue;
                SFSObject o = new SFSObject();
                o.PutInt("itemID", it.itemID);
                o.PutInt("q", it.q);
                items.AddSFSObject(o);
            }
            init.PutSFSArray("items", items);
            init.PutSFSArray("globalMessages", GlobalMessages());

            SFSArray units = new SFSArray();
            foreach (ServerUnit u in p.units)
            {
                units.AddSFSObject(UnitObject(u, now, true));
            }
            init.PutSFSArray("units", units);

            SFSArray keys = new SFSArray();
            foreach (ServerKey k in p.keys)
            {
                SFSObject o = new SFSObject();
                o.PutInt("k", k.k);
                o.PutInt("q", k.q);
                keys.AddSFSObject(o);
            }
            init.PutSFSArray("keys", keys);
            init.PutSFSArray("defaultUnits", DefaultUnits(p.defaultUnits));

            SFSObject data = new SFSObject();
            data.PutSFSObject("initData", init);
            return data;
        }

        internal static SFSObject Cur(PlayerState p)
        {
            SFSObject cur = new SFSObject();
            cur.PutInt("silver", p.silver);
            cur.PutInt("gold", p.gold);
            return cur;
        }

        internal static SFSArray DefaultUnits(List<int> ids)
        {
            SFSArray arr = new SFSArray();
            foreach (int id in ids)
            {
                SFSObject o = new SFSObject();
                o.PutInt("userUnitID", id);
                arr.AddSFSObject(o);
            }
            return arr;
        }

        /// <summary>
        /// A unit as the login reply and the opponent and guild-defender replies give it. The player's
        /// own units also carry their saved HP ("hp", with "hpTime" seconds of healing since) and the time
        /// left of a promotion.
        /// </summary>
        internal static SFSObject UnitObject(ServerUnit u, long now, bool own)
        {
            SFSObject o = new SFSObject();
            o.PutInt("ID", u.ID);
            o.PutUtfString("name", u.name);
            o.PutInt("classID", u.classID);
            o.PutInt("level", u.level);
            o.PutInt("exp", u.exp);
            o.PutInt("w", u.w);
            o.PutInt("arm", u.arm);
            o.PutInt("a1", u.a1);
            o.PutInt("a2", u.a2);
            o.PutInt("alive", u.alive);
            o.PutUtfString("skills", u.skills ?? string.Empty);
            o.PutInt("att", u.att);
            o.PutInt("jump", u.jump);
            o.PutInt("skill", u.skill);
            o.PutInt("range", u.range);
            o.PutInt("def", u.def);
            o.PutInt("maxHP", u.maxHP);
            o.PutInt("movement", u.movement);
            o.PutDouble("wepHit", u.wepHit);
            o.PutDouble("crit", u.crit);
            o.PutDouble("dodge", u.dodge);
            o.PutDouble("mag", u.mag);
            if (own)
            {
                if (u.hp.HasValue)
                {
                    o.PutInt("hp", u.hp.Value);
                    o.PutLong("hpTime", u.alive == 1 ? now - u.hpSavedAt : 0L);
                }
                o.PutLong("upgradeTimeLeft", u.promoteEndsAt > 0 ? u.promoteEndsAt - now : 0L);
            }
            return o;
        }

        internal SFSObject GachaList()
        {
            SFSArray list = new SFSArray();
            foreach (GachaState g in world.gacha)
            {
                SFSObject o = new SFSObject();
                o.PutInt("ID", g.ID);
                o.PutUtfString("name", g.name);
                o.PutUtfString("json", g.json ?? string.Empty);
                o.PutInt("silverCost", g.silverCost);
                o.PutInt("goldCost", g.goldCost);
                o.PutLong("tl", g.end - Now());
                SFSArray arr = new SFSArray();
                foreach (GachaPrize prize in g.arr)
                {
                    SFSObject po = new SFSObject();
                    po.PutInt("ID", prize.ID);
                    po.PutInt("keyID", prize.keyID);
                    po.PutInt("itemID", prize.itemID);
                    arr.AddSFSObject(po);
                }
                o.PutSFSArray("arr", arr);
                list.AddSFSObject(o);
            }
            SFSObject gacha = new SFSObject();
            gacha.PutSFSArray("items", list);
            return gacha;
        }

        internal GuildState FindGuild(int guildID)
        {
            if (guildID <= 0) return null;
            return world.guilds.Find(g => g.guildID == guildID);
        }

        /// <summary>A guild with its members, as the login, guild-info, join and accept replies give it.</summary>
        internal SFSObject GuildInfo(GuildState g)
        {
            SFSObject o = new SFSObject();
            o.PutInt("guildID", g.guildID);
            o.PutUtfString("guildName", g.guildName);
            o.PutInt("icon", g.icon);
            o.PutInt("maxSize", g.maxSize);
            o.PutInt("minT", g.minT);
            o.PutInt("joinCode", g.joinCode);
            o.PutUtfString("desc", g.desc ?? string.Empty);
            o.PutBool("public", g.isPublic);
            SFSArray members = new SFSArray();
            foreach (KeyValuePair<int, int> m in g.ranks)
            {
                string name;
                int trophies;
                bool online;
                if (!MemberInfo(m.Key, out name, out trophies, out online)) continue;
                SFSObject mo = new SFSObject();
                mo.PutUtfString("name", name);
                mo.PutInt("rank", m.Value);
                mo.PutInt("userID", m.Key);
                mo.PutBool("online", online);
                mo.PutInt("shields", trophies);
                mo.PutInt("power", Power(m.Key));
                members.AddSFSObject(mo);
            }
            o.PutSFSArray("members", members);
            return o;
        }

        internal bool MemberInfo(int userID, out string name, out int trophies, out bool online)
        {
            PlayerState acc = FindAccount(userID);
            if (acc != null)
            {
                name = acc.displayName;
                trophies = acc.trophies;
                online = Sessions().Exists(s => s.Player == acc);
                return true;
            }
            OtherPlayer other = world.others.Find(o => o.userID == userID);
            if (other != null)
            {
                name = other.displayName;
                trophies = other.trophies;
                online = false;
                return true;
            }
            name = null;
            trophies = 0;
            online = false;
            return false;
        }

        /// <summary>A member's power: the levels of the units the member defends with.</summary>
        private int Power(int userID)
        {
            List<ServerUnit> units;
            List<int> defaults;
            PlayerState acc = FindAccount(userID);
            if (acc != null)
            {
                units = acc.units;
                defaults = acc.defaultUnits;
            }
            else
            {
                OtherPlayer other = world.others.Find(o => o.userID == userID);
                if (other == null) return 0;
                units = other.units;
                defaults = other.defaultUnits;
            }
            int power = 0;
            foreach (ServerUnit u in units)
            {
                if (defaults.Contains(u.ID)) power += u.level;
            }
            return power;
        }

        /// <summary>The events: "data" with the event's texts, and the time left and gone by the server's clock when known.</summary>
        internal SFSArray EventList()
        {
            SFSArray arr = new SFSArray();
            foreach (EventState e in world.events)
            {
                SFSObject o = new SFSObject();
                if (e.end > 0) o.PutLong("timeRemaining", e.end - Now());
                if (e.start > 0) o.PutLong("timeElapsed", Now() - e.start);
                SFSObject d = new SFSObject();
                d.PutInt("ID", e.ID);
                d.PutInt("type", e.type);
                d.PutUtfString("name", e.name ?? string.Empty);
                d.PutUtfString("description", e.description ?? string.Empty);
                d.PutUtfString("icon", e.icon ?? string.Empty);
                d.PutUtfString("text1", e.text1 ?? string.Empty);
                d.PutUtfString("text2", e.text2 ?? string.Empty);
                d.PutUtfString("text3", e.text3 ?? string.Empty);
                o.PutSFSObject("data", d);
                arr.AddSFSObject(o);
            }
            return arr;
        }

        internal SFSArray GlobalMessages()
        {
            SFSArray arr = new SFSArray();
            foreach (NoticeState n in world.globalMessages)
            {
                SFSObject o = new SFSObject();
                o.PutInt("id", n.id);
                o.PutUtfString("json", n.json);
                arr.AddSFSObject(o);
            }
            return arr;
        }
    }
}
