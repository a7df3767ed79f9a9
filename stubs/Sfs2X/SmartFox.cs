// Stand-in for the SmartFox 2X client library (Sfs2X): the client. Everything that comes back from the
// server (and the client's own log lines) is queued and handed to the listeners only in ProcessEvents,
// on the caller's thread, as the game's SFSManager expects; only a Disconnect made by the game itself is
// told to the listeners at once.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using StandIn;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly List<KeyValuePair<LogLevel, EventListenerDelegate>> logListeners = new List<KeyValuePair<LogLevel, EventListenerDelegate>>();
        private readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
        private readonly object sync = new object();
        private Link link;

        public SmartFox() : this(false)
        {
        }

        public SmartFox(bool debug)
        {
            Debug = debug;
        }

        public bool Debug { get; set; }

        public bool IsConnected
        {
            get { lock (sync) { return link != null; } }
        }

        /// <summary>The logged-in user; null before login and after the connection ends.</summary>
        public User MySelf { get; private set; }

        public void Connect(string host, int port)
        {
            if (IsConnected)
            {
                Log(LogLevel.WARN, "Connect: already connected");
                return;
            }
            Log(LogLevel.DEBUG, "Connecting to " + host + ":" + port);
            ISfsServer server = SfsServerRegistry.Find(host, port);
            Hashtable args = new Hashtable();
            if (server == null)
            {
                args["success"] = false;
                args["errorMessage"] = "Connection refused: " + host + ":" + port;
                Enqueue(new SFSEvent(SFSEvent.CONNECTION, args));
                return;
            }
            // In the library, Connect only starts a socket connection and the client counts as
            // connected once that succeeds. In this stub the link is set and the session accepted
            // before the method returns, so IsConnected is already true before ProcessEvents hands
            // over the CONNECTION event.
            Link l = new Link(this);
            lock (sync)
            {
                link = l;
            }
            l.session = server.Accept(l);
            args["success"] = true;
            Enqueue(new SFSEvent(SFSEvent.CONNECTION, args));
        }

        public void Disconnect()
        {
            Link l;
            lock (sync)
            {
                l = link;
                link = null;
            }
            if (l == null)
            {
                return;
            }
            l.closed = true;
            MySelf = null;
            if (l.session != null)
            {
                l.session.Closed();
            }
            // Closed from this side: the listeners hear it at once, not from the queue.
            Hashtable args = new Hashtable();
            args["reason"] = "manual";
            Dispatch(new SFSEvent(SFSEvent.CONNECTION_LOST, args));
        }

        public void Send(IRequest request)
        {
            Link l;
            lock (sync)
            {
                l = link;
            }
            if (l == null || l.session == null)
            {
                Log(LogLevel.WARN, "Send: not connected, request dropped: " + Describe(request));
                return;
            }
            Log(LogLevel.DEBUG, "Send: " + Describe(request));
            l.session.Receive(request);
        }

        private static string Describe(IRequest request)
        {
            ExtensionRequest ext = request as ExtensionRequest;
            if (ext != null)
            {
                return "ExtensionRequest " + ext.Command;
            }
            return request == null ? "null" : request.GetType().Name;
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (sync)
            {
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(eventType, out list))
                {
                    list = new List<EventListenerDelegate>();
                    listeners[eventType] = list;
                }
                list.Add(listener);
            }
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (sync)
            {
                List<EventListenerDelegate> list;
                if (listeners.TryGetValue(eventType, out list))
                {
                    list.Remove(listener);
                }
            }
        }

        /// <summary>Removes the event listeners and the log listeners.</summary>
        public void RemoveAllEventListeners()
        {
            lock (sync)
            {
                listeners.Clear();
                logListeners.Clear();
            }
        }

        /// <summary>The listener gets the client's log lines of this level and above, as events with a "message".</summary>
        public void AddLogListener(LogLevel level, EventListenerDelegate listener)
        {
            lock (sync)
            {
                logListeners.Add(new KeyValuePair<LogLevel, EventListenerDelegate>(level, listener));
            }
        }

        /// <summary>Hands every event queued so far to the listeners registered at the time of handing.</summary>
        public void ProcessEvents()
        {
            BaseEvent[] events;
            lock (sync)
            {
                events = queue.ToArray();
                queue.Clear();
            }
            foreach (BaseEvent e in events)
            {
                Dispatch(e);
            }
        }

        private void Dispatch(BaseEvent e)
        {
            EventListenerDelegate[] targets;
            lock (sync)
            {
                LogEvent le = e as LogEvent;
                if (le != null)
                {
                    List<EventListenerDelegate> ls = new List<EventListenerDelegate>();
                    foreach (KeyValuePair<LogLevel, EventListenerDelegate> kv in logListeners)
                    {
                        if (le.Level >= kv.Key)
                        {
                            ls.Add(kv.Value);
                        }
                    }
                    targets = ls.ToArray();
                }
                else
                {
                    List<EventListenerDelegate> list;
                    targets = listeners.TryGetValue(e.Type, out list) ? list.ToArray() : new EventListenerDelegate[0];
                }
            }
            foreach (EventListenerDelegate d in targets)
            {
                d(e);
            }
        }

        private void Enqueue(BaseEvent e)
        {
            lock (sync)
            {
                queue.Enqueue(e);
            }
        }

        private void Log(LogLevel level, string message)
        {
            // Debug lines are written only in debug mode; warnings and errors always.
            if (level == LogLevel.DEBUG && !Debug)
            {
                return;
            }
            Hashtable args = new Hashtable();
            args["message"] = message;
            Enqueue(new LogEvent(level, args));
        }

        private class LogEvent : BaseEvent
        {
            public readonly LogLevel Level;

            public LogEvent(LogLevel level, Hashtable args) : base("log" + level, args)
            {
                Level = level;
            }
        }

        /// <summary>The server's way back to this client for one connection.</summary>
        private class Link : ISfsClientLink
        {
            private readonly SmartFox client;
            public ISfsSession session;
            public bool closed;

            public Link(SmartFox client)
            {
                this.client = client;
            }

            private bool Live
            {
                get { lock (client.sync) { return !closed && client.link == this; } }
            }

            public void LoginDone(int userId, string userName, ISFSObject data)
            {
                if (!Live) return;
                SFSUser me = new SFSUser(userId, userName, true);
                client.MySelf = me;
                Hashtable args = new Hashtable();
                args["user"] = me;
                args["data"] = data;
                client.Enqueue(new SFSEvent(SFSEvent.LOGIN, args));
            }

            public void LoginFailed(string errorMessage, short errorCode)
            {
                if (!Live) return;
                Hashtable args = new Hashtable();
                args["errorMessage"] = errorMessage;
                args["errorCode"] = errorCode;
                client.Enqueue(new SFSEvent(SFSEvent.LOGIN_ERROR, args));
            }

            public void ExtensionResponse(string cmd, ISFSObject parameters)
            {
                if (!Live) return;
                Hashtable args = new Hashtable();
                args["cmd"] = cmd;
                args["params"] = parameters;
                client.Enqueue(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, args));
            }

            public void PublicMessage(int senderId, string senderName, string message)
            {
                if (!Live) return;
                User me = client.MySelf;
                Hashtable args = new Hashtable();
                args["sender"] = new SFSUser(senderId, senderName, me != null && me.Id == senderId);
                args["message"] = message;
                client.Enqueue(new SFSEvent(SFSEvent.PUBLIC_MESSAGE, args));
            }

            public void Drop(string reason)
            {
                lock (client.sync)
                {
                    if (closed || client.link != this) return;
                    closed = true;
                    client.link = null;
                }
                client.MySelf = null;
                Hashtable args = new Hashtable();
                args["reason"] = reason ?? "unknown";
                client.Enqueue(new SFSEvent(SFSEvent.CONNECTION_LOST, args));
            }
        }
    }
}
