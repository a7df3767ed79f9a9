// Stand-in for the Unity engine (UnityEngine.AssetBundle): a downloaded bundle of art. Bundles hold no art here,
// so an asset of a bundle is looked up among the project's resources by its name. The engine itself is not rebuilt.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private bool m_Unloaded;

        internal AssetBundle(string bundleName) { name = bundleName ?? ""; }

        /// <summary>The bundle read from a file; null when there is no such file.</summary>
        public static AssetBundle CreateFromFile(string path)
        {
            if (path == null || !System.IO.File.Exists(path)) return null;
            return new AssetBundle(System.IO.Path.GetFileNameWithoutExtension(path));
        }

        /// <summary>The bundle from bytes received; null when there are none.</summary>
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            if (binary == null || binary.Length == 0) return null;
            return new AssetBundle("");
        }

        /// <summary>The bundle's main asset: the one named like the bundle.</summary>
        public Object mainAsset { get { return Load(name); } }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        /// <summary>The asset of that name and type; null once the bundle is unloaded or when there is none.</summary>
        public Object Load(string name, Type type)
        {
            if (m_Unloaded || string.IsNullOrEmpty(name)) return null;
            return Resources.Load(name, type);
        }

        public void Unload(bool unloadAllLoadedObjects) { m_Unloaded = true; }
    }
}
