// Stand-in for the network side of the SmartFox 2X client library (Sfs2X): instead of sockets, a client
// reaches a server object registered in this process at a host and port. The game-server stand-in
// (stubs/GameServer) is such a server.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace StandIn
{
    /// <summary>A server that a client can connect to.</summary>
    public interface ISfsServer
    {
        /// <summary>Takes a new connection; the session gets the client's requests.</summary>
        ISfsSession Accept(ISfsClientLink client);
    }

    /// <summary>One client's connection, as the server holds it.</summary>
    public interface ISfsSession
    {
        void Receive(IRequest request);
        /// <summary>The client has closed the connection.</summary>
        void Closed();
    }

    /// <summary>What a server can send to one connected client.</summary>
    public interface ISfsClientLink
    {
        void LoginDone(int userId, string userName, ISFSObject data);
        void LoginFailed(string errorMessage, short errorCode);
        void ExtensionResponse(string cmd, ISFSObject parameters);
        void PublicMessage(int senderId, string senderName, string message);
        /// <summary>The server drops the connection.</summary>
        void Drop(string reason);
    }

    /// <summary>
    /// The servers that run in this process, by host and port. A port with no server refuses the
    /// connection, as a machine with nothing listening does.
    /// </summary>
    public static class SfsServerRegistry
    {
        private static readonly Dictionary<string, ISfsServer> servers = new Dictionary<string, ISfsServer>();
        private static bool standInLooked = false;

        private static string Key(string host, int port)
        {
            return (host ?? string.Empty).Trim().ToLowerInvariant() + ":" + port;
        }

        /// <summary>A server registered here takes the place of the stand-in's own registration.</summary>
        public static void Register(string host, int port, ISfsServer server)
        {
            lock (servers)
            {
                servers[Key(host, port)] = server;
                standInLooked = true;
            }
        }

        public static void Unregister(string host, int port)
        {
            lock (servers)
            {
                servers.Remove(Key(host, port));
            }
        }

        /// <summary>
        /// The server at host and port, or null. On the first look-up the game-server stand-in is asked
        /// to register where the game's settings point, unless a server was registered already.
        /// </summary>
        public static ISfsServer Find(string host, int port)
        {
            bool lookForStandIn;
            lock (servers)
            {
                lookForStandIn = !standInLooked && servers.Count == 0;
                standInLooked = true;
            }
            if (lookForStandIn)
            {
                GameServer.LocalGameServer.EnsureRegistered();
            }
            lock (servers)
            {
                ISfsServer s;
                servers.TryGetValue(Key(host, port), out s);
                return s;
            }
        }
    }
}
