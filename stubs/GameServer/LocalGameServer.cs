// Stand-in for the game's server (not in the repository, not rebuilt): a plain in-process server that the
// SmartFox replacement (stubs/Sfs2X) hands requests to. It keeps the players' state (seeded from
// seed.json), accepts the login requests that the game sends and answers its extension commands with the
// fields that the game's handlers read. It decides no game rule that the client does not compute itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using StandIn;

namespace GameServer
{
    public partial class LocalGameServer : ISfsServer
    {
        public const string Host = "127.0.0.1";

        private static LocalGameServer instance;
        private static readonly object registerLock = new object();

        private readonly WorldState world;
        private readonly List<Session> sessions = new List<Session>();

        /// <summary>Where the state is saved after each change; null keeps it in memory only.</summary>
        public string StateFile { get; set; }

        /// <summary>
        /// The server's clock in Unix seconds: it goes on from the wall clock (or from where the saved state left
        /// it, if later) by the game's time as the engine runs it, the clock of the game's own timers.
        /// </summary>
        public Func<long> Clock;

        /// <summary>The server that the game reaches at the host and port of its settings, once registered.</summary>
        public static LocalGameServer Instance { get { return instance; } }

        public LocalGameServer(WorldState world)
        {
            this.world = world;
            long start = Math.Max(DeviceNow(), world.clock) - (long)Engine.RealNow;
            Clock = () => start + (long)Engine.RealNow;
            StartEvents();
        }

        public WorldState World { get { return world; } }

        /// <summary>The seed data file of stubs/GameServer (one player's state and the world around it).</summary>
        public static WorldState LoadSeed()
        {
            Assembly asm = typeof(LocalGameServer).Assembly;
            using (Stream s = asm.GetManifestResourceStream("GameServer.seed.json"))
            using (StreamReader r = new StreamReader(s))
            {
                return JsonConvert.DeserializeObject<WorldState>(r.ReadToEnd());
            }
        }

        /// <summary>A server holding the saved state when there is one, else the seed.</summary>
        public static LocalGameServer FromFileOrSeed(string stateFile)
        {
            WorldState w = null;
            if (!string.IsNullOrEmpty(stateFile) && File.Exists(stateFile))
            {
                try
                {
                    w = JsonConvert.DeserializeObject<WorldState>(File.ReadAllText(stateFile));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[GameServer] saved state unreadable, starting from the seed: " + e.Message);
                }
            }
            LocalGameServer server = new LocalGameServer(w ?? LoadSeed());
            server.StateFile = stateFile;
            return server;
        }

        /// <summary>Listens at 127.0.0.1 and the port given.</summary>
        public void Register(int port)
        {
            SfsServerRegistry.Register(Host, port, this);
            ServeWebPages();
            ServeAssetBundles();
            ServeStore();
            lock (registerLock)
            {
                instance = this;
            }
        }

        /// <summary>
        /// Registers the stand-in at this machine on the port(s) that the game's settings files name
        /// (sfsPort in src/Resources/**/settings*.json[.txt]), unless it is registered already.
        /// </summary>
        public static void EnsureRegistered()
        {
            lock (registerLock)
            {
                if (instance != null)
                {
                    return;
                }
            }
            List<int> ports = SettingsPorts();
            if (ports.Count == 0)
            {
                Console.Error.WriteLine("[GameServer] no sfsPort in the game's settings; the stand-in is not listening");
                return;
            }
            LocalGameServer server = FromFileOrSeed(DefaultStateFile());
            foreach (int port in ports)
            {
                server.Register(port);
            }
        }

        /// <summary>Saved next to the engine stand-in's PlayerPrefs file, so the accounts live as long as the saved logins.</summary>
        private static string DefaultStateFile()
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Engine.PlayerPrefsPath)), "gameserver.json");
        }

        private static List<int> SettingsPorts()
        {
            List<int> ports = new List<int>();
            string res = ResourcesFolder();
            if (res == null)
            {
                return ports;
            }
            foreach (string file in Directory.EnumerateFiles(res, "settings*", SearchOption.AllDirectories))
            {
                if (!file.EndsWith(".json") && !file.EndsWith(".json.txt"))
                {
                    continue;
                }
                try
                {
                    JToken t = JToken.Parse(File.ReadAllText(file));
                    if (!(t is JArray))
                    {
                        continue;
                    }
                    foreach (JToken entry in (JArray)t)
                    {
                        if ((string)entry["settingsKey"] == "sfsPort")
                        {
                            int port;
                            if (int.TryParse((string)entry["settingsValue"], out port) && !ports.Contains(port))
                            {
                                ports.Add(port);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[GameServer] cannot read " + file + ": " + e.Message);
                }
            }
            return ports;
        }

        /// <summary>src/Resources, the folder that the engine stand-in's Resources.Load reads.</summary>
        internal static string ResourcesFolder()
        {
            return Engine.ResourcesPath;
        }

        public ISfsSession Accept(ISfsClientLink client)
        {
            Session s = new Session(this, client);
            lock (sessions)
            {
                sessions.Add(s);
            }
            return s;
        }

        /// <summary>Drops every connection, as a server going away or a network failure does.</summary>
        public void DropAll(string reason)
        {
            Session[] all;
            lock (sessions)
            {
                all = sessions.ToArray();
                sessions.Clear();
            }
            foreach (Session s in all)
            {
                s.Link.Drop(reason);
            }
            foreach (Session s in all)
            {
                s.Closed();
            }
        }

        internal void Forget(Session s)
        {
            lock (sessions)
            {
                sessions.Remove(s);
            }
        }

        internal List<Session> Sessions()
        {
            lock (sessions)
            {
                return new List<Session>(sessions);
            }
        }

        internal long Now()
        {
            return Clock();
        }

        /// <summary>The device's clock in Unix seconds (the wall clock), by which the game counts the castle's gold.</summary>
        internal static long DeviceNow()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        internal void Save()
        {
            if (string.IsNullOrEmpty(StateFile))
            {
                return;
            }
            try
            {
                world.clock = Now();
                string dir = Path.GetDirectoryName(Path.GetFullPath(StateFile));
                Directory.CreateDirectory(dir);
                File.WriteAllText(StateFile, JsonConvert.SerializeObject(world, Formatting.Indented));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] cannot save state: " + e.Message);
            }
        }

        internal PlayerState FindAccount(int dbid)
        {
            return world.accounts.Find(a => a.dbid == dbid);
        }

        /// <summary>A new account: the seed's starting state with the next free dbid and the client's password.</summary>
        internal PlayerState CreateAccount(string password)
        {
            int dbid = 1;
            foreach (PlayerState a in world.accounts)
            {
                dbid = Math.Max(dbid, a.dbid + 1);
            }
            foreach (OtherPlayer o in world.others)
            {
                dbid = Math.Max(dbid, o.userID + 1);
            }
            PlayerState p = JsonConvert.DeserializeObject<PlayerState>(JsonConvert.SerializeObject(world.newAccount));
            p.dbid = dbid;
            p.password = password;
            p.displayName = "User_" + dbid;
            p.lastCollectAt = DeviceNow();
            foreach (ServerUnit u in p.units)
            {
                u.ID = world.nextUnitID++;
            }
            world.accounts.Add(p);
            return p;
        }

        /// <summary>One client's connection.</summary>
        internal partial class Session : ISfsSession
        {
            internal readonly LocalGameServer Server;
            internal readonly ISfsClientLink Link;
            internal PlayerState Player;
            internal bool InChatRoom;

            internal Session(LocalGameServer server, ISfsClientLink link)
            {
                Server = server;
                Link = link;
            }

            public void Closed()
            {
                Server.Forget(this);
                if (Player != null)
                {
                    Server.TellGuild(Server.FindGuild(Player.guildID), "users.userOffline", Player.dbid, Player.displayName, Player.trophies, this);
                }
            }

            public void Receive(IRequest request)
            {
                lock (Server.world)
                {
                    try
                    {
                        if (request is LoginRequest)
                        {
                            Login((LoginRequest)request);
                        }
                        else if (request is ExtensionRequest)
                        {
                            ExtensionRequest ext = (ExtensionRequest)request;
                            if (Player != null)
                            {
                                Extension(ext.Command, ext.Parameters);
                            }
                        }
                        else if (request is PublicMessageRequest)
                        {
                            PublicMessage(((PublicMessageRequest)request).Message);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("[GameServer] request failed: " + e);
                    }
                    Server.Save();
                }
            }

            private void Login(LoginRequest req)
            {
                if (Player != null)
                {
                    Link.LoginFailed("Already logged in", 6);
                    return;
                }
                ISFSObject p = req.Parameters ?? new SFSObject();
                int userID = p.ContainsKey("userID") ? p.GetInt("userID") : 0;
                string pass = p.GetUtfString("p") ?? req.Password;
                int loginType = p.ContainsKey("lt") ? p.GetInt("lt") : 0;
                PlayerState account;
                if (userID == 0 && loginType == 4)
                {
                    if (string.IsNullOrEmpty(pass))
                    {
                        Link.LoginFailed("A new account needs a password", 2);
                        return;
                    }
                    account = Server.CreateAccount(pass);
                }
                else
                {
                    account = Server.FindAccount(userID);
                    if (account == null || account.password != pass)
                    {
                        Link.LoginFailed("Invalid user ID or password", 2);
                        return;
                    }
                }
                Player = account;
                Link.LoginDone(account.dbid, account.displayName, Server.LoginReply(account));
                Server.TellGuild(Server.FindGuild(account.guildID), "users.userOnline", account.dbid, account.displayName, account.trophies, this);
            }

            private void PublicMessage(string message)
            {
                if (Player == null || !InChatRoom || message == null)
                {
                    return;
                }
                foreach (Session s in Server.Sessions())
                {
                    if (s.InChatRoom)
                    {
                        s.Link.PublicMessage(Player.dbid, Player.displayName, message);
                    }
                }
            }
        }
    }
}
