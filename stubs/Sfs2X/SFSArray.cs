// Stand-in for the SmartFox 2X client library (Sfs2X): the typed list that requests and replies carry.
// Written from the game's calls; an element is read back only as the type it was added as.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray : IEnumerable
    {
        int Size();
        int Count { get; }
        bool IsNull(int index);
        object GetElementAt(int index);
        string GetDump();

        void AddNull();
        void AddBool(bool val);
        void AddInt(int val);
        void AddLong(long val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddSFSObject(ISFSObject val);
        void AddSFSArray(ISFSArray val);

        bool GetBool(int index);
        int GetInt(int index);
        long GetLong(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);
    }

    /// <summary>
    /// Enumerating gives the elements themselves, so `foreach (SFSObject o in array)` walks an array of
    /// objects. Reading past the end is an error, as is reading an element as another type.
    /// </summary>
    public class SFSArray : ISFSArray
    {
        private readonly List<object> items = new List<object>();

        public static SFSArray NewInstance()
        {
            return new SFSArray();
        }

        public int Size() { return items.Count; }
        public int Count { get { return items.Count; } }

        public bool IsNull(int index)
        {
            return items[index] == null;
        }

        public object GetElementAt(int index)
        {
            return items[index];
        }

        public void AddNull() { items.Add(null); }
        public void AddBool(bool val) { items.Add(val); }
        public void AddInt(int val) { items.Add(val); }
        public void AddLong(long val) { items.Add(val); }
        public void AddDouble(double val) { items.Add(val); }
        public void AddUtfString(string val) { items.Add(val); }
        public void AddSFSObject(ISFSObject val) { items.Add(val); }
        public void AddSFSArray(ISFSArray val) { items.Add(val); }

        private T GetValue<T>(int index) where T : struct
        {
            object v = items[index];
            if (!(v is T))
            {
                throw new InvalidCastException("SFSArray element " + index + " holds " + SFSDump.TypeName(v) + ", not " + typeof(T).Name);
            }
            return (T)v;
        }

        private T GetRef<T>(int index) where T : class
        {
            object v = items[index];
            if (v == null)
            {
                return null;
            }
            T t = v as T;
            if (t == null)
            {
                throw new InvalidCastException("SFSArray element " + index + " holds " + SFSDump.TypeName(v) + ", not " + typeof(T).Name);
            }
            return t;
        }

        public bool GetBool(int index) { return GetValue<bool>(index); }
        public int GetInt(int index) { return GetValue<int>(index); }
        public long GetLong(int index) { return GetValue<long>(index); }
        public double GetDouble(int index) { return GetValue<double>(index); }
        public string GetUtfString(int index) { return GetRef<string>(index); }
        public ISFSObject GetSFSObject(int index) { return GetRef<ISFSObject>(index); }
        public ISFSArray GetSFSArray(int index) { return GetRef<ISFSArray>(index); }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public string GetDump()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                SFSDump.DumpValue(sb, i.ToString(), items[i], 0);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return "[SFSArray, size: " + Size() + "]";
        }
    }
}
