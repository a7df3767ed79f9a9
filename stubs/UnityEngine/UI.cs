// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement): the UI
// components keep their text and colour and show them to the Player; the event system knows no pointer over the
// UI; the scene manager hands on to Application. The engine itself is not rebuilt.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    /// <summary>The scene's event system: the last one enabled is current.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>Whether a pointer is over a UI object: the Player's taps go to objects by name, never over the UI.</summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        protected virtual void OnEnable() { current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic, StandIn.IShowsText
    {
        public virtual string text { get; set; } = "";
        string StandIn.IShowsText.ShownText { get { return text; } }
    }

    public class Image : MaskableGraphic { }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class InputField : Selectable, StandIn.ITypeable, StandIn.IShowsText
    {
        public string text { get; set; } = "";
        void StandIn.ITypeable.Type(string typed) { text = typed ?? ""; }
        string StandIn.IShowsText.ShownText { get { return text; } }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>0 at the bottom, 1 at the top.</summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName }; }
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}
