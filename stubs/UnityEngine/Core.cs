// Stand-in for the Unity engine (UnityEngine): the object model. The engine itself is not rebuilt.
namespace UnityEngine
{
    public class Object { }
    public class Component : Object { }
    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }
    public class GameObject : Object { }
    public class Transform : Component { }
}
