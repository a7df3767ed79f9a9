// Stand-in for the Unity engine: the scripts that a prefab carries when they are not named like the prefab
// (the Player's table fills it, as the scene table says what a scene's objects carry).
using System.Collections.Generic;

namespace StandIn
{
    public static partial class Engine
    {
        /// <summary>Resources path of a prefab -> the project's MonoBehaviours that it carries besides the one named like it.</summary>
        public static readonly Dictionary<string, string[]> PrefabScripts = new Dictionary<string, string[]>(System.StringComparer.OrdinalIgnoreCase);
    }
}
