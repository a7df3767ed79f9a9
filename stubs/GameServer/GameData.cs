// Stand-in for the game's server: the game's own data files (src/Resources/jsons/*.json), read for the
// few numbers that the client computes as well (prices, durations, rewards), so server and client agree.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal static class GameData
    {
        private static readonly Dictionary<string, JToken> files = new Dictionary<string, JToken>();

        /// <summary>The records of a data file (an array, or the named array inside an object).</summary>
        internal static List<JObject> Records(string file, string arrayName = null)
        {
            JToken t = Load(file);
            if (arrayName != null && t is JObject)
            {
                t = ((JObject)t)[arrayName];
            }
            List<JObject> result = new List<JObject>();
            if (t is JArray)
            {
                foreach (JToken r in (JArray)t)
                {
                    if (r is JObject) result.Add((JObject)r);
                }
            }
            return result;
        }

        /// <summary>The first record whose field has the value, or null.</summary>
        internal static JObject Find(string file, string field, int value, string arrayName = null)
        {
            foreach (JObject r in Records(file, arrayName))
            {
                if (Int(r, field, int.MinValue) == value) return r;
            }
            return null;
        }

        internal static int Int(JObject r, string field, int fallback = 0)
        {
            if (r == null) return fallback;
            JToken v = r[field];
            if (v == null || v.Type == JTokenType.Null) return fallback;
            try { return (int)Math.Round((double)v); }
            catch (Exception) { return fallback; }
        }

        internal static double Double(JObject r, string field, double fallback = 0)
        {
            if (r == null) return fallback;
            JToken v = r[field];
            if (v == null || v.Type == JTokenType.Null) return fallback;
            try { return (double)v; }
            catch (Exception) { return fallback; }
        }

        internal static string Str(JObject r, string field)
        {
            if (r == null) return null;
            JToken v = r[field];
            return v == null || v.Type == JTokenType.Null ? null : (string)v;
        }

        private static JToken Load(string file)
        {
            lock (files)
            {
                JToken t;
                if (files.TryGetValue(file, out t)) return t;
                t = null;
                string res = LocalGameServer.ResourcesFolder();
                if (res != null)
                {
                    // Data files are kept as Unity text assets: name.json.txt.
                    string path = Path.Combine(res, "jsons", file);
                    if (!File.Exists(path)) path += ".txt";
                    if (File.Exists(path))
                    {
                        try
                        {
                            t = JToken.Parse(File.ReadAllText(path));
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("[GameServer] cannot read " + path + ": " + e.Message);
                        }
                    }
                }
                files[file] = t;
                return t;
            }
        }
    }
}
