// Stand-in for the game's server: the zone extension's commands. Each answers with the command name
// and the fields that the game's handler for it (ServerManager.ExtensionResponse and the menus it calls)
// reads, from the player's state and the request's values. Where the client shows a price or a time it
// computes itself, the same data file or formula gives the server's number; nothing else is decided here.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class LocalGameServer
    {
        internal partial class Session
        {
            private static readonly Random random = new Random();

            private WorldState World { get { return Server.world; } }

            internal void Reply(string cmd, ISFSObject data)
            {
                Link.ExtensionResponse(cmd, data);
            }

            private static SFSObject Ok()
            {
                SFSObject o = new SFSObject();
                o.PutBool("success", true);
                return o;
            }

            private static SFSObject Fail(int errCode)
            {
                SFSObject o = new SFSObject();
                o.PutBool("success", false);
                o.PutInt("errCode", errCode);
                return o;
            }

            private SFSObject WithCur(SFSObject o)
            {
                o.PutSFSObject("cur", Cur(Player));
                return o;
            }

            private ServerUnit Unit(int id)
            {
                return Player.units.Find(u => u.ID == id);
            }

            internal void Extension(string cmd, ISFSObject p)
            {
                long now = Server.Now();
                switch (cmd)
                {
                    case "cka":
                        // Keep-alive: nothing to answer.
                        return;
                    case "hexworld.vc":
                        Reply("vcr", new SFSObject());
                        return;
                    case "hexworld.saveUserJSON":
                        SaveUserJson(p);
                        break;
                    case "hexworld.addClientKey":
                        AddClientKeys(p);
                        break;
                    case "hexworld.saveUnitEquipment":
                        SaveEquipment(p);
                        break;
                    case "hexworld.setDefaultUnits":
                        SetDefaultUnits(p);
                        break;
                    case "hexworld.changeName":
                        {
                            ServerUnit u = Unit(p.GetInt("unitID"));
                            string name = p.GetUtfString("newName");
                            if (u == null || string.IsNullOrEmpty(name)) { Reply(cmd + "Response", Fail(1)); return; }
                            u.name = name;
                            break;
                        }
                    case "hexworld.changeAccountName":
                        {
                            string name = p.GetUtfString("newName");
                            if (string.IsNullOrEmpty(name)) { Reply(cmd + "Response", Fail(1)); return; }
                            Player.displayName = name;
                            break;
                        }
                    case "hexworld.getUnitInfo":
                        Reply("hexworld.getUnitInfoResponse", UnitInfo(now));
                        return;
                    case "hexworld.getHexMapData":
                        Reply("hexworld.loadHexMapResponse", HexMapData(now));
                        return;
                    case "hexworld.getLatestEvents":
                        Reply("hexworld.getLatestEventsResponse", LatestEvents(now));
                        return;
                    case "battle.updateHP":
                        BattleHP(p, now);
                        return;
                    case "battle.battleDeath":
                        BattleDeaths(p, now);
                        return;
                    case "hexworld.consumeItem":
                        Reply(cmd + "Response", ConsumeItem(p, now));
                        return;
                    case "hexworld.collectFreeCoins":
                        Reply(cmd + "Response", CollectFreeCoins(DeviceNow()));
                        return;
                    case "hexworld.buyAttackShield":
                        Reply(cmd + "Response", BuyAttackShield(p, now));
                        return;
                    case "hexworld.healUnitSpeedup":
                        Reply(cmd + "Response", HealSpeedup(p));
                        return;
                    case "skill.unlockSkill":
                        Reply(cmd + "Response", UnlockSkill(p, now));
                        return;
                    case "skill.completeSkill":
                        Reply(cmd + "Response", CompleteSkill(p, now));
                        return;
                    case "church.revive":
                        Reply(cmd + "Response", StartRevive(p, now));
                        return;
                    case "church.completeRevive":
                        Reply(cmd + "Response", CompleteRevive(p, now));
                        return;
                    case "crafting.start":
                        Reply(cmd + "Response", Craft(p));
                        return;
                    case "hexworld.buyItem":
                        Reply(cmd + "Response", BuyItem(p, now));
                        return;
                    case "hexworld.sellItem":
                        Reply(cmd + "Response", SellItem(p));
                        return;
                    case "hexworld.getFItem":
                        Reply(cmd + "Response", LimitedItem(p, now));
                        return;
                    case "hexworld.buyGacha":
                        Reply(cmd + "Response", BuyGacha(p, now));
                        return;
                    case "hexworld.startFusion":
                        Reply(cmd + "Response", StartFusion(p));
                        return;
                    case "hexworld.startPromotion":
                        Reply(cmd + "Response", StartPromotion(p, now));
                        return;
                    case "hexworld.completeProgression":
                        Reply(cmd + "Response", CompleteProgression(p, now));
                        return;
                    case "hexworld.completeQuest":
                        Reply(cmd + "Response", CompleteQuest(p, now));
                        return;
                    case "hexworld.battleOver":
                        CountEventKills(p);
                        Reply(cmd + "Response", BattleOver(p, now));
                        return;
                    case "hexworld.getMatchMakingOpponent":
                        Reply(cmd + "Response", MatchMaking(p));
                        return;
                    case "hexworld.attackPlayer":
                        Reply(cmd + "Response", AttackPlayer(p, now));
                        return;
                    case "hexworld.goldPurchased":
                    case "hexworld.goldPurchasedGoogle":
                        // Only Google packs that the billing stand-in holds as paid (a test's own call) give crowns.
                        {
                            int gold = cmd == "hexworld.goldPurchasedGoogle" ? Server.PaidPackGold(Player.dbid) : 0;
                            Player.gold += gold;
                            SFSObject o = WithCur(gold > 0 ? Ok() : Fail(1));
                            o.PutBool("successful", gold > 0);
                            Reply("hexworld.goldPurchasedResponse", o);
                            return;
                        }
                    case "hexworld.updateCur":
                        // The balance as it stands: an unconfirmed payment adds nothing.
                        Reply(cmd + "Response", WithCur(new SFSObject()));
                        return;
                    case "hexworld.joinChatRoom":
                        {
                            InChatRoom = true;
                            SFSObject o = Ok();
                            o.PutInt("roomID", 1);
                            Reply(cmd + "Response", o);
                            return;
                        }
                    case "hexworld.leaveChatRoom":
                        InChatRoom = false;
                        break;
                    default:
                        if (Guild(cmd, p, now))
                        {
                            return;
                        }
                        Console.Error.WriteLine("[GameServer] unknown command: " + cmd);
                        return;
                }
                Reply(cmd + "Response", Ok());
            }

            private void SaveUserJson(ISFSObject p)
            {
                string json = p.GetUtfString("json");
                if (string.IsNullOrEmpty(json)) return;
                try
                {
                    Player.userJSON = JToken.Parse(json);
                }
                catch (Exception)
                {
                    Player.userJSON = new JValue(json);
                }
            }

            private void SetKey(int keyID, int q)
            {
                ServerKey k = Player.keys.Find(x => x.k == keyID);
                if (k == null)
                {
                    Player.keys.Add(new ServerKey { k = keyID, q = q });
                }
                else
                {
                    k.q = q;
                }
            }

            private int KeyQuantity(int keyID)
            {
                ServerKey k = Player.keys.Find(x => x.k == keyID);
                return k == null ? 0 : k.q;
            }

            private void AddClientKeys(ISFSObject p)
            {
                ISFSArray keys = p.GetSFSArray("keys");
                if (keys == null) return;
                for (int i = 0; i < keys.Size(); i++)
                {
                    ISFSObject k = keys.GetSFSObject(i);
                    SetKey(k.GetInt("keyID"), k.GetInt("q"));
                }
            }

            private void SaveEquipment(ISFSObject p)
            {
                ISFSArray units = p.GetSFSArray("units");
                if (units == null) return;
                for (int i = 0; i < units.Size(); i++)
                {
                    ISFSObject o = units.GetSFSObject(i);
                    ServerUnit u = Unit(o.GetInt("unitID"));
                    if (u == null) continue;
                    // A slot that is not sent is empty.
                    u.w = o.ContainsKey("w") ? o.GetInt("w") : 0;
                    u.arm = o.ContainsKey("arm") ? o.GetInt("arm") : 0;
                    u.a1 = o.ContainsKey("a1") ? o.GetInt("a1") : 0;
                    u.a2 = o.ContainsKey("a2") ? o.GetInt("a2") : 0;
                }
            }

            private void SetDefaultUnits(ISFSObject p)
            {
                ISFSArray list = p.GetSFSArray("unitList");
                if (list == null) return;
                Player.defaultUnits.Clear();
                for (int i = 0; i < list.Size(); i++)
                {
                    int id = list.GetInt(i);
                    if (Unit(id) != null) Player.defaultUnits.Add(id);
                }
            }

            private SFSObject UnitInfo(long now)
            {
                SFSArray units = new SFSArray();
                foreach (ServerUnit u in Player.units)
                {
                    SFSObject o = new SFSObject();
                    o.PutInt("ID", u.ID);
                    o.PutInt("alive", u.alive);
                    if (u.hp.HasValue)
                    {
                        o.PutInt("hp", u.hp.Value);
                        o.PutLong("hpTime", u.alive == 1 ? now - u.hpSavedAt : 0L);
                    }
                    units.AddSFSObject(o);
                }
                SFSObject data = new SFSObject();
                data.PutSFSArray("units", units);
                return data;
            }

            private SFSObject HexMapData(long now)
            {
                SFSArray tiles = new SFSArray();
                foreach (int hex in Player.conqueredHexes)
                {
                    SFSObject t = new SFSObject();
                    t.PutInt("hexID", hex);
                    t.PutInt("isConquered", 1);
                    tiles.AddSFSObject(t);
                }
                SFSArray church = new SFSArray();
                SFSArray skills = new SFSArray();
                foreach (ServerUnit u in Player.units)
                {
                    if (u.reviveEndsAt > 0)
                    {
                        SFSObject o = new SFSObject();
                        o.PutInt("unitID", u.ID);
                        o.PutLong("timeLeft", u.reviveEndsAt - now);
                        church.AddSFSObject(o);
                    }
                    if (u.trainingEndsAt > 0)
                    {
                        SFSObject o = new SFSObject();
                        o.PutInt("unitID", u.ID);
                        o.PutInt("skillUpgradeID", u.trainingSkillID);
                        o.PutLong("timeLeft", u.trainingEndsAt - now);
                        skills.AddSFSObject(o);
                    }
                }
                SFSObject data = new SFSObject();
                data.PutSFSArray("tiles", tiles);
                data.PutSFSArray("churchInProgress", church);
                data.PutSFSArray("skillsInProgress", skills);
                return data;
            }

            private SFSObject LatestEvents(long now)
            {
                SFSArray events = new SFSArray();
                foreach (ServerBattleEvent e in Player.battleEvents)
                {
                    SFSObject o = new SFSObject();
                    o.PutUtfString("attacker", e.attacker);
                    o.PutUtfString("defender", e.defender);
                    o.PutInt("attackerUserID", e.attackerUserID);
                    o.PutInt("userID", e.userID);
                    o.PutInt("result", e.result);
                    o.PutInt("battleID", e.battleID);
                    o.PutInt("stolenCoins", e.stolenCoins);
                    o.PutInt("trophiesWon", e.trophiesWon);
                    o.PutInt("trophiesLost", e.trophiesLost);
                    o.PutLong("elapsedTime", now - e.time);
                    events.AddSFSObject(o);
                }
                SFSObject data = new SFSObject();
                data.PutSFSArray("userEvents", events);
                return data;
            }

            private void SetHP(ServerUnit u, int hp, long now)
            {
                u.hp = hp;
                u.hpSavedAt = now;
            }

            private void BattleHP(ISFSObject p, long now)
            {
                ISFSArray c = p.GetSFSArray("c");
                if (c == null) return;
                for (int i = 0; i < c.Size(); i++)
                {
                    ISFSObject o = c.GetSFSObject(i);
                    ServerUnit u = Unit(o.GetInt("id"));
                    if (u != null) SetHP(u, Math.Max(0, o.GetInt("hp")), now);
                }
            }

            private void BattleDeaths(ISFSObject p, long now)
            {
                ISFSArray c = p.GetSFSArray("c");
                if (c == null) return;
                for (int i = 0; i < c.Size(); i++)
                {
                    ServerUnit u = Unit(c.GetInt(i));
                    if (u == null) continue;
                    u.alive = 0;
                    SetHP(u, 0, now);
                }
            }

            private int ItemQuantity(int itemID)
            {
                ServerItem it = Player.items.Find(x => x.itemID == itemID);
                return it == null ? 0 : it.q;
            }

            private void AddItem(int itemID, int q)
            {
                if (q == 0) return;
                ServerItem it = Player.items.Find(x => x.itemID == itemID);
                if (it == null)
                {
                    it = new ServerItem { itemID = itemID, q = 0 };
                    Player.items.Add(it);
                }
                it.q += q;
                if (it.q <= 0) Player.items.Remove(it);
            }

            private SFSObject ConsumeItem(ISFSObject p, long now)
            {
                int itemID = p.GetInt("itemID");
                if (ItemQuantity(itemID) <= 0) return Fail(1);
                AddItem(itemID, -1);
                // Item 2944 fully heals every living unit that is not promoting or training, as the
                // client applies it.
                if (itemID == 2944)
                {
                    foreach (ServerUnit u in Player.units)
                    {
                        if (u.alive == 1 && u.promoteEndsAt == 0 && u.trainingEndsAt == 0) u.hp = null;
                    }
                }
                SFSObject o = Ok();
                o.PutInt("itemID", itemID);
                return o;
            }

            /// <summary>The castle's gold as the client's CastleCollectPopup counts it: full after four hours.</summary>
            internal static int CastleCoins(long secondsSinceCollect, int pveWon)
            {
                double percent = secondsSinceCollect / 3600.0 / 4.0;
                if (percent < 0) percent = 0;
                if (percent > 1) percent = 1;
                int won = Math.Min(pveWon, 398);
                int max = (int)(370f + (float)Math.Pow(won * 25f, 0.81f));
                max = (int)Math.Round(max / 10.0, MidpointRounding.AwayFromZero) * 10;
                return (int)(max * percent);
            }

            private SFSObject CollectFreeCoins(long now)
            {
                int coins = CastleCoins(now - Player.lastCollectAt, Player.completedQuests.Count);
                Player.silver += coins;
                Player.lastCollectAt = now;
                SFSObject o = WithCur(Ok());
                o.PutInt("freeCoins", coins);
                return o;
            }

            private SFSObject BuyAttackShield(ISFSObject p, long now)
            {
                int cost = p.GetInt("goldCost");
                int hours = p.GetInt("shieldHours");
                if (Player.gold < cost) return WithCur(Fail(2));
                Player.gold -= cost;
                Player.shieldUntil = Math.Max(Player.shieldUntil, now) + hours * 3600L;
                SFSObject o = WithCur(Ok());
                o.PutInt("shieldHours", hours);
                return o;
            }

            private SFSObject HealSpeedup(ISFSObject p)
            {
                ServerUnit u = Unit(p.GetInt("unitID"));
                int cost = p.GetInt("cost");
                if (u == null || u.alive != 1) return WithCur(Fail(1));
                if (cost < 0 || Player.gold < cost) return WithCur(Fail(2));
                Player.gold -= cost;
                u.hp = null;
                SFSObject o = WithCur(Ok());
                o.PutInt("unitID", u.ID);
                return o;
            }

            private SFSObject UnlockSkill(ISFSObject p, long now)
            {
                int sgItemID = p.GetInt("sgItemID");
                ServerUnit u = Unit(p.GetInt("unitID"));
                JObject item = GameData.Find("skillGroupItem.json", "ID", sgItemID);
                if (u == null || item == null) return WithCur(Fail(1));
                if (u.alive != 1 || u.trainingEndsAt > 0 || u.promoteEndsAt > 0 || u.reviveEndsAt > 0) return WithCur(Fail(3));
                int cost = GameData.Int(item, "silverCost");
                if (Player.silver < cost) return WithCur(Fail(2));
                Player.silver -= cost;
                int time = Math.Max(0, GameData.Int(item, "buildTime"));
                u.trainingSkillID = sgItemID;
                u.trainingEndsAt = now + time;
                SFSObject o = WithCur(Ok());
                o.PutInt("unitID", u.ID);
                o.PutInt("skillUpgradeID", sgItemID);
                o.PutInt("collectTime", time);
                return o;
            }

            private SFSObject CompleteSkill(ISFSObject p, long now)
            {
                int skillUpgradeID = p.GetInt("skillUpgradeID");
                bool speedUp = p.GetBool("speedUp");
                int cost = p.GetInt("cost");
                ServerUnit u = Player.units.Find(x => x.trainingEndsAt > 0 && x.trainingSkillID == skillUpgradeID);
                if (u == null) return WithCur(Fail(1));
                if (speedUp)
                {
                    if (cost < 0 || Player.gold < cost) return WithCur(Fail(2));
                    Player.gold -= cost;
                }
                else if (u.trainingEndsAt > now)
                {
                    return WithCur(Fail(3));
                }
                List<string> skills = new List<string>((u.skills ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                if (!skills.Contains(skillUpgradeID.ToString())) skills.Add(skillUpgradeID.ToString());
                u.skills = string.Join(",", skills);
                u.trainingEndsAt = 0;
                u.trainingSkillID = 0;
                SFSObject o = WithCur(Ok());
                o.PutInt("unitID", u.ID);
                o.PutInt("sgItemID", skillUpgradeID);
                return o;
            }

            private static int ClassRank(int classID)
            {
                return GameData.Int(GameData.Find("classList.json", "id", classID), "rank", 1);
            }

            /// <summary>Seconds to a finished revive: the class rank's revive time (classDB.GetRankMod(rank, 2)).</summary>
            private static int ReviveSeconds(int classID)
            {
                return Math.Max(0, GameData.Int(GameData.Find("unitClassRank.json", "ID", ClassRank(classID)), "expMod2"));
            }

            /// <summary>The crowns that finishing a timer early costs (the client's formulaHold.GetTimeCost).</summary>
            internal static int TimeCost(long seconds)
            {
                int v = (int)(float)Math.Pow(seconds / 60f, 0.8f);
                return v <= 0 ? 1 : v;
            }

            private SFSObject StartRevive(ISFSObject p, long now)
            {
                ServerUnit u = Unit(p.GetInt("unitID"));
                if (u == null || u.alive != 0) return WithCur(Fail(1));
                if (u.reviveEndsAt == 0)
                {
                    u.reviveEndsAt = now + ReviveSeconds(u.classID);
                }
                // Starting the timer costs nothing: no currency goes with the answer (it may come outside the hex world).
                SFSObject o = Ok();
                o.PutInt("unitID", u.ID);
                return o;
            }

            private SFSObject CompleteRevive(ISFSObject p, long now)
            {
                ServerUnit u = Unit(p.GetInt("unitID"));
                bool speedup = p.GetBool("speedup");
                if (u == null || u.alive != 0 || u.reviveEndsAt == 0) return WithCur(Fail(1));
                long left = u.reviveEndsAt - now;
                if (left > 0)
                {
                    if (!speedup) return WithCur(Fail(3));
                    int cost = TimeCost(left);
                    if (Player.gold < cost) return WithCur(Fail(2));
                    Player.gold -= cost;
                }
                u.alive = 1;
                u.hp = null;
                u.reviveEndsAt = 0;
                SFSObject o = WithCur(Ok());
                o.PutInt("unitID", u.ID);
                return o;
            }

            private SFSObject Craft(ISFSObject p)
            {
                int rID = p.GetInt("rID");
                JObject recipe = GameData.Find("RecipeList.json", "ID", rID);
                if (recipe == null) return Fail(1);
                List<int> needs = new List<int>();
                foreach (string f in new string[] { "reqItem1", "reqItem2", "reqItem3" })
                {
                    int id = GameData.Int(recipe, f);
                    if (id > 0) needs.Add(id);
                }
                foreach (int id in needs)
                {
                    if (ItemQuantity(id) < needs.FindAll(x => x == id).Count) return WithCur(Fail(2));
                }
                int cost = GameData.Int(recipe, "silverCost");
                int gcost = GameData.Int(recipe, "goldCost");
                if (Player.silver < cost || Player.gold < gcost) return WithCur(Fail(3));
                Player.silver -= cost;
                Player.gold -= gcost;
                foreach (int id in needs) AddItem(id, -1);
                int made = GameData.Int(recipe, "giveItemID");
                AddItem(made, 1);
                SFSObject done = Ok();
                done.PutInt("itemID", made);
                SFSObject o = WithCur(Ok());
                o.PutInt("rID", rID);
                o.PutSFSObject("completeResponse", done);
                return o;
            }

            private ServerUnit NewUnit(int classID, string name, int level, int exp, int w, int arm, int a1, int a2)
            {
                ServerUnit u = new ServerUnit
                {
                    ID = World.nextUnitID++,
                    name = name,
                    classID = classID,
                    level = Math.Max(1, level),
                    exp = Math.Max(0, exp),
                    w = Math.Max(0, w),
                    arm = Math.Max(0, arm),
                    a1 = Math.Max(0, a1),
                    a2 = Math.Max(0, a2)
                };
                Player.units.Add(u);
                return u;
            }

            /// <summary>
            /// What an item gives when bought or won: a recruit (category 8, the tavern unit of its val1),
            /// coins (category 9, val1 of them), or the item itself. Recruits' gear goes to the inventory too.
            /// </summary>
            private void Give(int itemID, int q, SFSArray giveUnits, SFSObject giveItems)
            {
                JObject item = GameData.Find("itemList.json", "ID", itemID, "items");
                int cat = GameData.Int(item, "cat");
                int val1 = GameData.Int(item, "v1");
                if (cat == 8)
                {
                    JObject tav = GameData.Find("tavernUnit.json", "ID", val1);
                    for (int i = 0; i < q; i++)
                    {
                        int w = GameData.Int(tav, "weapon"), arm = GameData.Int(tav, "armour"), a1 = GameData.Int(tav, "accessory1"), a2 = GameData.Int(tav, "accessory2");
                        ServerUnit u = NewUnit(GameData.Int(tav, "classID"), GameData.Str(tav, "name") ?? "Recruit", GameData.Int(tav, "level", 1), GameData.Int(tav, "exp"), w, arm, a1, a2);
                        foreach (int g in new int[] { w, arm, a1, a2 })
                        {
                            if (g > 0) AddItem(g, 1);
                        }
                        SFSObject o = new SFSObject();
                        o.PutInt("itemID", itemID);
                        o.PutInt("dbid", u.ID);
                        giveUnits.AddSFSObject(o);
                    }
                    return;
                }
                if (cat == 9 && val1 > 0)
                {
                    Player.silver += val1 * q;
                    return;
                }
                AddItem(itemID, q);
                string key = itemID.ToString();
                ISFSObject prev = giveItems.GetSFSObject(key);
                SFSObject entry = new SFSObject();
                entry.PutInt("q", (prev == null ? 0 : prev.GetInt("q")) + q);
                giveItems.PutSFSObject(key, entry);
            }

            private void PutGifts(SFSObject o, SFSArray giveUnits, SFSObject giveItems)
            {
                if (giveUnits.Size() > 0) o.PutSFSArray("giveUnits", giveUnits);
                if (giveItems.Size() > 0) o.PutSFSObject("giveItems", giveItems);
            }

            private SFSObject BuyItem(ISFSObject p, long now)
            {
                int storeItemID = p.GetInt("storeItemID");
                JObject store = GameData.Find("store.json", "ID", storeItemID);
                if (store == null) return WithCur(Fail(1));
                int silver = GameData.Int(store, "silverCost");
                int gold = GameData.Int(store, "goldCost");
                if (Player.silver < silver || Player.gold < gold) return WithCur(Fail(2));
                Player.silver -= silver;
                Player.gold -= gold;
                SFSArray units = new SFSArray();
                SFSObject items = new SFSObject();
                Give(GameData.Int(store, "itemID"), 1, units, items);
                SFSObject o = Ok();
                o.PutInt("storeItemID", storeItemID);
                PutGifts(o, units, items);
                return WithCur(o);
            }

            private SFSObject SellItem(ISFSObject p)
            {
                int storeItemID = p.GetInt("storeItemID");
                int q = p.ContainsKey("q") ? p.GetInt("q") : 1;
                JObject store = GameData.Find("store.json", "ID", storeItemID);
                if (store == null || q <= 0) return WithCur(Fail(1));
                int itemID = GameData.Int(store, "itemID");
                if (ItemQuantity(itemID) < q) return WithCur(Fail(2));
                AddItem(itemID, -q);
                Player.silver += GameData.Int(store, "sellSilverPrice") * q;
                Player.gold += GameData.Int(store, "sellGoldPrice") * q;
                SFSObject o = Ok();
                o.PutInt("storeItemID", storeItemID);
                if (p.ContainsKey("q")) o.PutInt("q", q);
                return WithCur(o);
            }

            /// <summary>A limited item: once per key (a free one, or one paid with the keys sent), giving its item.</summary>
            private SFSObject LimitedItem(ISFSObject p, long now)
            {
                int id = p.GetInt("id");
                JObject lim = GameData.Find("itemList.json", "ID", id, "LimItems");
                SFSObject o = new SFSObject();
                o.PutInt("id", id);
                if (lim == null)
                {
                    o.PutInt("k", 0);
                    return WithCur(o);
                }
                int keyID = GameData.Int(lim, "kID");
                ISFSArray keys = p.GetSFSArray("keys");
                if (keys != null)
                {
                    // Keys that the client spends on the item are taken off.
                    for (int i = 0; i < keys.Size(); i++)
                    {
                        ISFSObject k = keys.GetSFSObject(i);
                        SetKey(k.GetInt("keyID"), k.GetInt("q"));
                    }
                }
                o.PutInt("k", keyID);
                SetKey(keyID, KeyQuantity(keyID) + 1);
                SFSArray units = new SFSArray();
                SFSObject items = new SFSObject();
                Give(GameData.Int(lim, "iID"), 1, units, items);
                PutGifts(o, units, items);
                return WithCur(o);
            }

            /// <summary>
            /// A draw: one of the gacha's prizes not yet won. The last of them is answered with key 0, as the
            /// client's TrueGatcha takes it: it credits the last key itself, then starts the collection over,
            /// and so does the server. A collection already complete starts over at once.
            /// </summary>
            private SFSObject BuyGacha(ISFSObject p, long now)
            {
                GachaState g = World.gacha.Find(x => x.ID == p.GetInt("gID"));
                if (g == null) return WithCur(Fail(1));
                if (Player.silver < g.silverCost || Player.gold < g.goldCost) return WithCur(Fail(2));
                Player.silver -= g.silverCost;
                Player.gold -= g.goldCost;
                List<GachaPrize> left = g.arr.FindAll(x => KeyQuantity(x.keyID) == 0);
                if (left.Count == 0)
                {
                    foreach (GachaPrize x in g.arr) SetKey(x.keyID, 0);
                    left = g.arr;
                }
                SFSObject o = Ok();
                SFSArray units = new SFSArray();
                SFSObject items = new SFSObject();
                GachaPrize prize = left[random.Next(left.Count)];
                bool last = left.Count == 1;
                SetKey(prize.keyID, 1);
                if (last) foreach (GachaPrize x in g.arr) SetKey(x.keyID, 0);
                o.PutInt("giveKey", last ? 0 : prize.keyID);
                Give(prize.itemID, 1, units, items);
                PutGifts(o, units, items);
                return WithCur(o);
            }

            private SFSObject StartFusion(ISFSObject p)
            {
                ServerUnit u = Unit(p.GetInt("unitID"));
                ServerUnit donor = Unit(p.GetInt("unitID2"));
                if (u == null || donor == null || u == donor) return WithCur(Fail(1));
                JObject bonus = GameData.Find("fuseBonus.json", "classID", donor.classID);
                int cost = GameData.Int(bonus, "coinCost");
                // The client asks for strictly more coins than the cost.
                if (Player.silver <= cost) return WithCur(Fail(2));
                Player.silver -= cost;
                u.maxHP += GameData.Int(bonus, "maxHP");
                u.att += GameData.Int(bonus, "att");
                u.def += GameData.Int(bonus, "def");
                u.jump += GameData.Int(bonus, "jump");
                u.skill += GameData.Int(bonus, "skill");
                u.movement += GameData.Int(bonus, "movement");
                u.range += GameData.Int(bonus, "range");
                u.mag += GameData.Double(bonus, "mag");
                u.crit += GameData.Double(bonus, "crit");
                u.dodge += GameData.Double(bonus, "dodge");
                u.wepHit += GameData.Double(bonus, "wepHit");
                if (u.hp.HasValue) u.hp += GameData.Int(bonus, "maxHP");
                Player.units.Remove(donor);
                Player.defaultUnits.Remove(donor.ID);
                SFSObject o = WithCur(Ok());
                o.PutInt("unitID", u.ID);
                o.PutInt("unitID2", donor.ID);
                o.PutInt("time", GameData.Int(bonus, "fusionTime"));
                return o;
            }

            private SFSObject StartPromotion(ISFSObject p, long now)
            {
                ServerUnit u = Unit(p.GetInt("unitID"));
                if (u == null || u.promoteEndsAt > 0) return Fail(1);
                JObject info = GameData.Find("PromoInfo.json", "classID", u.classID);
                if (info == null) return Fail(2);
                List<int> needs = new List<int>();
                foreach (JObject r in GameData.Records("itemPromotion.json"))
                {
                    if (GameData.Int(r, "classID") != u.classID) continue;
                    for (int i = 0; i < GameData.Int(r, "quantity"); i++) needs.Add(GameData.Int(r, "itemID"));
                }
                foreach (int id in needs)
                {
                    if (ItemQuantity(id) < needs.FindAll(x => x == id).Count) return Fail(3);
                }
                foreach (int id in needs) AddItem(id, -1);
                int time = Math.Max(0, GameData.Int(info, "promotionTime"));
                u.classID = GameData.Int(info, "toClassID");
                u.hp = null;
                u.promoteEndsAt = now + time;
                SFSObject o = Ok();
                o.PutInt("unitID", u.ID);
                o.PutInt("classID", u.classID);
                o.PutInt("time", time);
                return o;
            }

            private SFSObject CompleteProgression(ISFSObject p, long now)
            {
                ServerUnit u = Unit(p.GetInt("unitID"));
                bool speedup = p.GetBool("speedup");
                if (u == null || u.promoteEndsAt == 0) return WithCur(Fail(1));
                long left = u.promoteEndsAt - now;
                if (left > 0)
                {
                    if (!speedup) return WithCur(Fail(3));
                    int cost = TimeCost(left);
                    if (Player.gold < cost) return WithCur(Fail(2));
                    Player.gold -= cost;
                }
                u.promoteEndsAt = 0;
                u.exp = 1;
                u.hp = null;
                SFSObject o = WithCur(Ok());
                o.PutInt("unitID", u.ID);
                return o;
            }

            /// <summary>A quest's rewards (QuestList, questRewardUnits, questRewardItems) the first time it is completed.</summary>
            private SFSObject CompleteQuest(ISFSObject p, long now)
            {
                int questID = p.GetInt("questID");
                int newUnitID = 0;
                if (!Player.completedQuests.Contains(questID))
                {
                    JObject quest = GameData.Find("QuestList.json", "ID", questID);
                    if (quest == null) return WithCur(Fail(1));
                    Player.completedQuests.Add(questID);
                    Player.silver += Math.Max(0, GameData.Int(quest, "rewardSilver"));
                    Player.gold += Math.Max(0, GameData.Int(quest, "rewardGold"));
                    foreach (JObject r in GameData.Records("questRewardUnits.json"))
                    {
                        if (GameData.Int(r, "questID") != questID) continue;
                        ServerUnit u = NewUnit(GameData.Int(r, "classID"), GameData.Str(r, "name") ?? "Recruit", GameData.Int(r, "level", 1), GameData.Int(r, "exp"),
                            GameData.Int(r, "weapon"), GameData.Int(r, "armour"), GameData.Int(r, "accessory1"), GameData.Int(r, "accessory2"));
                        foreach (int g in new int[] { u.w, u.arm, u.a1, u.a2 })
                        {
                            if (g > 0) AddItem(g, 1);
                        }
                        if (newUnitID == 0) newUnitID = u.ID;
                    }
                    foreach (JObject r in GameData.Records("questRewardItems.json"))
                    {
                        if (GameData.Int(r, "questID") == questID) AddItem(GameData.Int(r, "itemID"), GameData.Int(r, "quantity"));
                    }
                    int giveKey = GameData.Int(quest, "giveKey", -10);
                    if (giveKey > 0) SetKey(giveKey, Math.Max(1, KeyQuantity(giveKey)));
                }
                SFSObject o = WithCur(Ok());
                o.PutInt("newUnitID", newUnitID);
                o.PutInt("questID", questID);
                return o;
            }

            /// <summary>
            /// A battle's end as the client reports it: exp, HP and deaths of the player's units, the coins
            /// picked up, the quest keys, the conquered hex; for a PvP battle the trophies.
            /// </summary>
            private SFSObject BattleOver(ISFSObject p, long now)
            {
                int won = p.ContainsKey("r") ? p.GetInt("r") : 0;
                ISFSArray unitData = p.GetSFSArray("unitData");
                if (unitData != null)
                {
                    for (int i = 0; i < unitData.Size(); i++)
                    {
                        ISFSObject r = unitData.GetSFSObject(i);
                        ServerUnit u = Unit(r.GetInt("dbid"));
                        if (u == null) continue;
                        u.exp += Math.Max(0, r.GetInt("exp"));
                        if (r.GetInt("isAlive") == 0)
                        {
                            u.alive = 0;
                            SetHP(u, 0, now);
                        }
                        else
                        {
                            SetHP(u, Math.Max(0, r.GetInt("hp")), now);
                        }
                    }
                }
                if (won == 1)
                {
                    Player.silver += Math.Max(0, p.GetInt("giveCoins"));
                    ISFSArray keys = p.GetSFSArray("keys");
                    if (keys != null)
                    {
                        for (int i = 0; i < keys.Size(); i++)
                        {
                            int k = keys.GetInt(i);
                            SetKey(k, Math.Max(1, KeyQuantity(k)));
                        }
                    }
                    int hexID = p.ContainsKey("hexID") ? p.GetInt("hexID") : 0;
                    if (hexID > 0 && !Player.conqueredHexes.Contains(hexID)) Player.conqueredHexes.Add(hexID);
                }
                SFSObject o = WithCur(Ok());
                bool mp = p.ContainsKey("mp") && p.GetBool("mp");
                if (mp)
                {
                    int battleID = p.GetInt("battleID");
                    ServerBattleEvent ev = Player.battleEvents.Find(e => e.battleID == battleID);
                    SFSObject reward = new SFSObject();
                    reward.PutInt("oldTrophyCount", Player.trophies);
                    int win = ev == null ? 0 : ev.trophiesWon;
                    int lose = ev == null ? 0 : ev.trophiesLost;
                    reward.PutInt("winnerTrophies", win);
                    reward.PutInt("losingTrophies", lose);
                    Player.trophies = Math.Max(0, Player.trophies + (won == 1 ? win : -lose));
                    if (ev != null)
                    {
                        ev.result = won;
                        // The news row shows the coins that the attacker took home.
                        if (won == 1) ev.stolenCoins = Math.Max(0, p.GetInt("giveCoins"));
                    }
                    SFSObject mpData = new SFSObject();
                    mpData.PutSFSObject("reward", reward);
                    o.PutSFSObject("mp", mpData);
                }
                return o;
            }

            private OtherPlayer Other(int userID)
            {
                return World.others.Find(o => o.userID == userID);
            }

            private SFSObject MatchMaking(ISFSObject p)
            {
                int cost = p.ContainsKey("cost") ? p.GetInt("cost") : 0;
                if (cost < 0 || Player.silver < cost) return WithCur(Fail(2));
                int[] invalid = p.GetIntArray("invalidUserIDs") ?? new int[0];
                OtherPlayer opp = null;
                if (p.ContainsKey("oID"))
                {
                    opp = Other(p.GetInt("oID"));
                }
                if (opp == null)
                {
                    List<OtherPlayer> candidates = World.others.FindAll(o => Array.IndexOf(invalid, o.userID) < 0 && o.units.Count > 0);
                    if (candidates.Count == 0) candidates = World.others.FindAll(o => o.units.Count > 0);
                    if (candidates.Count == 0) return WithCur(Fail(1));
                    // The nearest in trophies.
                    candidates.Sort((a, b) => Math.Abs(a.trophies - Player.trophies).CompareTo(Math.Abs(b.trophies - Player.trophies)));
                    opp = candidates[0];
                }
                Player.silver -= cost;
                SFSArray units = new SFSArray();
                foreach (ServerUnit u in opp.units)
                {
                    units.AddSFSObject(UnitObject(u, 0, false));
                }
                SFSObject o = WithCur(Ok());
                o.PutInt("opponentID", opp.userID);
                o.PutSFSArray("units", units);
                o.PutSFSArray("defaultUnits", DefaultUnits(opp.defaultUnits));
                SFSObject info = new SFSObject();
                info.PutUtfString("displayname", opp.displayName);
                info.PutInt("numTrophies", opp.trophies);
                o.PutSFSObject("userInfo", info);
                SFSObject oppCur = new SFSObject();
                oppCur.PutInt("silver", opp.silver);
                o.PutSFSObject("oppCur", oppCur);
                o.PutSFSArray("gaeaStones", new SFSArray());
                return o;
            }

            /// <summary>
            /// Trophies that the winner of a PvP battle takes, as the client's MultiplayerBattle and reward menu
            /// show them: the base 38 / (1 + 10^((winner - loser) / 400)) + 1, shown one higher.
            /// </summary>
            internal static int TrophiesAtStake(int winnerTrophies, int loserTrophies)
            {
                return (int)(38f / (1f + (float)Math.Pow(10f, (winnerTrophies - loserTrophies) / 400f)) + 1f) + 1;
            }

            /// <summary>Starts a PvP battle against an opponent that has no shield up.</summary>
            private SFSObject AttackPlayer(ISFSObject p, long now)
            {
                OtherPlayer opp = Other(p.GetInt("userIDToAttack"));
                if (opp == null) return Fail(2);
                if (opp.shieldUntil > now) return Fail(1);
                SFSObject o = Ok();
                int battleID = World.nextBattleID++;
                Player.battleEvents.Add(new ServerBattleEvent
                {
                    battleID = battleID,
                    attacker = Player.displayName,
                    defender = opp.displayName,
                    attackerUserID = Player.dbid,
                    userID = opp.userID,
                    result = 0,
                    trophiesWon = TrophiesAtStake(Player.trophies, opp.trophies),
                    trophiesLost = TrophiesAtStake(opp.trophies, Player.trophies),
                    time = now
                });
                o.PutInt("battleID", battleID);
                return o;
            }
        }
    }
}
