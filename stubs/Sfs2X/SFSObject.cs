// Stand-in for the SmartFox 2X client library (Sfs2X): the typed key/value container that requests and
// replies carry. Written from the game's calls; a value is read back only as the type it was put as.
using System;
using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Only part of the library's interface is declared in this stub: the library also has typed
    /// puts and gets for bytes, shorts, text and more array kinds, and code that calls those does
    /// not compile against it.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool IsNull(string key);
        int Size();
        string[] GetKeys();
        string GetDump();

        void PutBool(string key, bool val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutIntArray(string key, int[] val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);

        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        int[] GetIntArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
    }

    /// <summary>
    /// Keys keep the order they were put in. Reading a key that is absent gives null for the reference
    /// types (text, arrays, objects) and an error for the value types, as does reading a value as
    /// another type than it was put as.
    /// </summary>
    public class SFSObject : ISFSObject
    {
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public bool IsNull(string key)
        {
            object v;
            return !values.TryGetValue(key, out v) || v == null;
        }

        public int Size()
        {
            return values.Count;
        }

        public string[] GetKeys()
        {
            return order.ToArray();
        }

        private void Put(string key, object val)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (!values.ContainsKey(key))
            {
                order.Add(key);
            }
            values[key] = val;
        }

        public void PutBool(string key, bool val) { Put(key, val); }
        public void PutInt(string key, int val) { Put(key, val); }
        public void PutLong(string key, long val) { Put(key, val); }
        public void PutFloat(string key, float val) { Put(key, val); }
        public void PutDouble(string key, double val) { Put(key, val); }
        public void PutUtfString(string key, string val) { Put(key, val); }
        public void PutIntArray(string key, int[] val) { Put(key, val); }
        public void PutSFSObject(string key, ISFSObject val) { Put(key, val); }
        public void PutSFSArray(string key, ISFSArray val) { Put(key, val); }

        private T GetValue<T>(string key) where T : struct
        {
            object v;
            if (!values.TryGetValue(key, out v) || v == null)
            {
                throw new KeyNotFoundException("SFSObject has no " + typeof(T).Name + " value for key '" + key + "'");
            }
            if (!(v is T))
            {
                throw new InvalidCastException("SFSObject key '" + key + "' holds " + SFSDump.TypeName(v) + ", not " + typeof(T).Name);
            }
            return (T)v;
        }

        private T GetRef<T>(string key) where T : class
        {
            object v;
            if (!values.TryGetValue(key, out v) || v == null)
            {
                return null;
            }
            T t = v as T;
            if (t == null)
            {
                throw new InvalidCastException("SFSObject key '" + key + "' holds " + SFSDump.TypeName(v) + ", not " + typeof(T).Name);
            }
            return t;
        }

        public bool GetBool(string key) { return GetValue<bool>(key); }
        public int GetInt(string key) { return GetValue<int>(key); }
        public long GetLong(string key) { return GetValue<long>(key); }
        public float GetFloat(string key) { return GetValue<float>(key); }
        public double GetDouble(string key) { return GetValue<double>(key); }
        public string GetUtfString(string key) { return GetRef<string>(key); }
        public int[] GetIntArray(string key) { return GetRef<int[]>(key); }
        public ISFSObject GetSFSObject(string key) { return GetRef<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return GetRef<ISFSArray>(key); }

        public string GetDump()
        {
            StringBuilder sb = new StringBuilder();
            SFSDump.DumpObject(sb, this, 0);
            return sb.ToString();
        }

        public override string ToString()
        {
            return "[SFSObject, size: " + Size() + "]";
        }

        internal object RawValue(string key)
        {
            object v;
            values.TryGetValue(key, out v);
            return v;
        }
    }

    /// <summary>The readable, indented listing that GetDump gives.</summary>
    internal static class SFSDump
    {
        internal static string TypeName(object v)
        {
            if (v == null) return "NULL";
            if (v is bool) return "BOOL";
            if (v is int) return "INT";
            if (v is long) return "LONG";
            if (v is float) return "FLOAT";
            if (v is double) return "DOUBLE";
            if (v is string) return "UTF_STRING";
            if (v is int[]) return "INT_ARRAY";
            if (v is ISFSObject) return "SFS_OBJECT";
            if (v is ISFSArray) return "SFS_ARRAY";
            return v.GetType().Name;
        }

        internal static void DumpObject(StringBuilder sb, SFSObject o, int depth)
        {
            foreach (string key in o.GetKeys())
            {
                DumpValue(sb, key, o.RawValue(key), depth);
            }
        }

        internal static void DumpValue(StringBuilder sb, string label, object v, int depth)
        {
            sb.Append(' ', depth * 2).Append('(').Append(TypeName(v).ToLowerInvariant()).Append(") ").Append(label);
            if (v is SFSObject)
            {
                sb.Append('\n');
                DumpObject(sb, (SFSObject)v, depth + 1);
                return;
            }
            if (v is SFSArray)
            {
                sb.Append('\n');
                SFSArray a = (SFSArray)v;
                for (int i = 0; i < a.Size(); i++)
                {
                    DumpValue(sb, i.ToString(), a.GetElementAt(i), depth + 1);
                }
                return;
            }
            sb.Append(": ");
            if (v is int[])
            {
                sb.Append('[').Append(string.Join(", ", (int[])v)).Append(']');
            }
            else if (v is bool)
            {
                sb.Append((bool)v ? "true" : "false");
            }
            else if (v is IFormattable)
            {
                sb.Append(((IFormattable)v).ToString(null, System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                sb.Append(v == null ? "null" : v.ToString());
            }
            sb.Append('\n');
        }
    }
}
