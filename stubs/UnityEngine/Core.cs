// Stand-in for the Unity engine (UnityEngine): the object model. The engine itself is not rebuilt.
// Shells only for now; the classes are partial so that other files can add the engine's shortcuts.
namespace UnityEngine
{
    public partial class Object { }
    public partial class Component : Object { }
    public partial class Behaviour : Component { }
    public partial class MonoBehaviour : Behaviour { }
    public partial class GameObject : Object { }
    public partial class Transform : Component { }
}
