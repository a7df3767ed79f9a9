// Stand-in for the SmartFox 2X client library (Sfs2X): the events that the client hands to the game's
// listeners, and their names.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    /// <summary>
    /// An event with its parameters. Params is a Hashtable, so asking for a parameter that the event
    /// does not carry gives null.
    /// </summary>
    public class BaseEvent
    {
        private readonly string type;
        private readonly Hashtable arguments;

        public BaseEvent(string type, Hashtable args)
        {
            this.type = type;
            this.arguments = args ?? new Hashtable();
        }

        public BaseEvent(string type) : this(type, null)
        {
        }

        public string Type { get { return type; } }

        public IDictionary Params { get { return arguments; } }

        public override string ToString()
        {
            return type + " " + arguments.Count + " params";
        }
    }

    /// <summary>
    /// CONNECTION: "success" (bool), "errorMessage" when it failed. CONNECTION_LOST: "reason".
    /// LOGIN: "user", "data" (the server's reply object). LOGIN_ERROR: "errorMessage", "errorCode".
    /// EXTENSION_RESPONSE: "cmd", "params". PUBLIC_MESSAGE: "sender", "message". Log events: "message".
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string PUBLIC_MESSAGE = "publicMessage";

        public SFSEvent(string type, Hashtable args) : base(type, args)
        {
        }
    }
}

namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG = 100,
        INFO = 200,
        WARN = 300,
        ERROR = 400
    }
}
