// Stand-in for the game's server (not in the repository): the state it keeps for each player, read
// from seed.json at first and saved with Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>A unit as the server keeps it. Times are Unix seconds; 0 means "not running".</summary>
    public class ServerUnit
    {
        public int ID;
        public string name;
        public int classID;
        public int level = 1;
        public int exp;
        public int w, arm, a1, a2;
        public int alive = 1;
        /// <summary>HP when last saved; null means full.</summary>
        public int? hp;
        public long hpSavedAt;
        /// <summary>Unlocked passive skills as the client sends them: "3,7".</summary>
        public string skills = string.Empty;
        /// <summary>Extra stats on top of the class's (from fusions).</summary>
        public int att, jump, skill, range, def, maxHP, movement;
        public double wepHit, crit, dodge, mag;

        public long promoteEndsAt;
        public int promoteClassID;
        public long reviveEndsAt;
        public int trainingSkillID;
        public long trainingEndsAt;
        public int fuseWithUnitID;
        public long fuseEndsAt;
    }

    public class ServerItem
    {
        public int itemID;
        public int q;
    }

    public class ServerKey
    {
        public int k;
        public int q;
    }

    /// <summary>One line of the player's battle news (someone attacked, or was attacked).</summary>
    public class ServerBattleEvent
    {
        public int battleID;
        public string attacker;
        public string defender;
        public int attackerUserID;
        public int userID;
        public int result;
        public int stolenCoins;
        public int trophiesWon;
        public int trophiesLost;
        public long time;
    }

    public partial class PlayerState
    {
        public int dbid;
        public string password;
        public string displayName;
        public int silver;
        public int gold;
        public int trophies;
        /// <summary>When the castle's gold was last collected, on the device's clock (the game counts the gold by it).</summary>
        public long lastCollectAt;
        public long shieldUntil;
        public List<int> completedQuests = new List<int>();
        public List<int> conqueredHexes = new List<int>();
        public List<ServerUnit> units = new List<ServerUnit>();
        public List<ServerItem> items = new List<ServerItem>();
        public List<ServerKey> keys = new List<ServerKey>();
        public List<int> defaultUnits = new List<int>();
        /// <summary>The profile JSON that the client saves and gets back at login as it is.</summary>
        public JToken userJSON;
        public int guildID;
        public List<int> guildInvites = new List<int>();
        public List<ServerBattleEvent> battleEvents = new List<ServerBattleEvent>();
    }

    /// <summary>Another player, met as an opponent or as a guild member.</summary>
    public class OtherPlayer
    {
        public int userID;
        public string displayName;
        public int trophies;
        public int silver;
        public List<ServerUnit> units = new List<ServerUnit>();
        public List<int> defaultUnits = new List<int>();
        public int guildID;
        public long shieldUntil;
        /// <summary>Kills and points per event ID, as an account's.</summary>
        public Dictionary<int, int> eventKills = new Dictionary<int, int>();
        public Dictionary<int, int> eventPoints = new Dictionary<int, int>();
    }

    public class GuildMessageState
    {
        public string message;
        public int rank;
        public string displayName;
        public int userID;
        public long time;
    }

    public class GuildState
    {
        public int guildID;
        public string guildName;
        public int icon;
        public int maxSize;
        public int minT;
        public int joinCode;
        public string desc;
        public bool isPublic = true;
        /// <summary>Member user IDs with their ranks (1 is the leader).</summary>
        public Dictionary<int, int> ranks = new Dictionary<int, int>();
        public List<GuildMessageState> messages = new List<GuildMessageState>();
    }

    /// <summary>A gacha as the login reply lists it: costs, time left and its prizes.</summary>
    public class GachaState
    {
        public int ID;
        public string name;
        public string json;
        public int silverCost;
        public int goldCost;
        /// <summary>Seconds left when the server first reads it; end: when it ends, fixed from tl at the server's clock.</summary>
        public long tl;
        public long end;
        public List<GachaPrize> arr = new List<GachaPrize>();
    }

    public class GachaPrize
    {
        public int ID;
        public int keyID;
        public int itemID;
    }

    /// <summary>An event; text1 holds its details as JSON, as the game's EventManager reads them.</summary>
    public class EventState
    {
        public int ID;
        public int type;
        public string name;
        public string description;
        public string icon;
        public string text1;
        public string text2;
        public string text3;
        /// <summary>Seconds left and gone when the server first reads the event (the seed's way of giving them).</summary>
        public long? timeRemaining;
        public long? timeElapsed;
        /// <summary>When it started and ends (Unix seconds), fixed from the two above at the server's clock; 0: not known.</summary>
        public long start, end;
    }

    /// <summary>A notice shown after login; json is read by the game as its NotificationMessageJson.</summary>
    public class NoticeState
    {
        public int id;
        public string json;
    }

    /// <summary>Everything the server holds: seed.json has this shape.</summary>
    public class WorldState
    {
        public List<PlayerState> accounts = new List<PlayerState>();
        /// <summary>What a new account starts with (dbid, password and name are set at creation).</summary>
        public PlayerState newAccount = new PlayerState();
        public List<OtherPlayer> others = new List<OtherPlayer>();
        public List<GuildState> guilds = new List<GuildState>();
        public List<GachaState> gacha = new List<GachaState>();
        public List<EventState> events = new List<EventState>();
        public List<NoticeState> globalMessages = new List<NoticeState>();
        public int nextUnitID = 1000;
        public int nextBattleID = 1;
        public int nextGuildID = 100;
        /// <summary>The server's clock when the state was last saved.</summary>
        public long clock;
    }
}
