// Stand-in for the SmartFox 2X client library (Sfs2X): a user as the client sees it (itself, or the
// sender of a message).
namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        bool IsItMe { get; }
    }

    public class SFSUser : User
    {
        private readonly int id;
        private readonly string name;
        private readonly bool isItMe;

        public SFSUser(int id, string name, bool isItMe)
        {
            this.id = id;
            this.name = name;
            this.isItMe = isItMe;
        }

        public int Id { get { return id; } }
        public string Name { get { return name; } }
        public bool IsItMe { get { return isItMe; } }

        public override string ToString()
        {
            return "[User: " + name + ", Id: " + id + ", isMe: " + isItMe + "]";
        }
    }
}
