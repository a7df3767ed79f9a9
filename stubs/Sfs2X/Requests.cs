// Stand-in for the SmartFox 2X client library (Sfs2X): the requests that the game sends. Each keeps what
// it carries readable, so the in-process server (stubs/GameServer) can act on it.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }

    /// <summary>Logs in to a zone; the extra object carries what the zone's login handler reads.</summary>
    public class LoginRequest : IRequest
    {
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            UserName = userName;
            Password = password;
            ZoneName = zoneName;
            Parameters = parameters;
        }

        public LoginRequest(string userName, string password, string zoneName) : this(userName, password, zoneName, null)
        {
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string ZoneName { get; private set; }
        public ISFSObject Parameters { get; private set; }
    }

    /// <summary>A command to the zone's server extension, answered (if at all) by EXTENSION_RESPONSE.</summary>
    public class ExtensionRequest : IRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters)
        {
            Command = extCmd;
            Parameters = parameters ?? new SFSObject();
        }

        public string Command { get; private set; }
        public ISFSObject Parameters { get; private set; }
    }

    /// <summary>A chat line to the room the user is in, which the server passes on as PUBLIC_MESSAGE.</summary>
    public class PublicMessageRequest : IRequest
    {
        public PublicMessageRequest(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
