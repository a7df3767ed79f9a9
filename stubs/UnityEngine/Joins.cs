// Stand-in for the Unity engine: the members of the core classes (GameObject, Component, Transform, Input,
// Application, WWW, Debug) that take or give the types of the rest of the engine (KeyCode, Touch, Space, LogType,
// SendMessageOptions, RuntimePlatform, Texture2D, AssetBundle). The engine itself is not rebuilt.
using System;
using StandIn;

namespace UnityEngine
{
    public partial class GameObject
    {
        public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false, options == SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(this, methodName, value, true, options == SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Messages.Broadcast(this, methodName, null, false, options == SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Messages.Broadcast(this, methodName, parameter, true, options == SendMessageOptions.RequireReceiver);
    }

    public partial class Component
    {
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, parameter, options);
    }

    public partial class Transform
    {
        /// <summary>Turns by the Euler angles about the object's own axes (Self) or the world's (World).</summary>
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            if (relativeTo == Space.Self) Rotate(eulerAngles);
            else rotation = Quaternion.Euler(eulerAngles) * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        /// <summary>Moves along the object's own axes (Self) or the world's (World).</summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.Self) Translate(translation);
            else position += translation;
        }
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
    }

    public static partial class Input
    {
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString());
        public static bool GetKey(KeyCode key) => GetKey(key.ToString());
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(key.ToString());

        /// <summary>The finger of the Player's last tap, while it is down and in the frame it is lifted.</summary>
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return touches[index];
        }
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logHandler;
        static bool logHooked;

        /// <summary>The one handler that gets every Debug message; null removes it.</summary>
        public static void RegisterLogCallback(LogCallback handler)
        {
            logHandler = handler;
            if (logHooked) return;
            logHooked = true;
            Engine.LogWritten += (message, stackTrace, type) => logHandler?.Invoke(message, stackTrace, (LogType)type);
        }

        /// <summary>The Player is a desktop program on Linux; PLAYER_PLATFORM=Android plays an Android device.</summary>
        public static RuntimePlatform platform => Environment.GetEnvironmentVariable("PLAYER_PLATFORM") == "Android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
    }

    public static partial class Debug
    {
        /// <summary>Lines drawn in the editor's scene view: nothing is drawn here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public partial class WWW
    {
        AssetBundle loadedBundle;

        /// <summary>The bundle downloaded: null while loading or when the download failed.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || error != null) return null;
                if (loadedBundle == null)
                {
                    string file = url.Substring(url.LastIndexOfAny(new[] { '/', '\\' }) + 1);
                    int q = file.IndexOfAny(new[] { '?', '#' });
                    if (q >= 0) file = file.Substring(0, q);
                    loadedBundle = new AssetBundle(System.IO.Path.GetFileNameWithoutExtension(file));
                }
                return loadedBundle;
            }
        }

        /// <summary>Replaces the texture with the downloaded image; data that is no image leaves the engine's
        /// mark of a failed load, a small red picture.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex == null) return;
            if (!tex.LoadImage(bytes)) tex.MarkFailedLoad();
        }
    }
}
