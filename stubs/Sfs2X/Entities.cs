// Stand-in for Sfs2X.Entities and Sfs2X.Entities.Data of the SmartFoxServer 2X client API.
using System.Collections.Generic;

namespace Sfs2X.Entities
{
    /// <summary>
    /// Here Room is a class built from a name alone; in the client API Room is an interface,
    /// implemented by SFSRoom.
    /// </summary>
    public class Room
    {
        public Room(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class User
    {
        public User(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}

namespace Sfs2X.Entities.Data
{
    public class SFSObject
    {
        internal Dictionary<string, object> Data = new Dictionary<string, object>();

        public void PutBool(string key, bool value)
        {
            Data[key] = value;
        }
    }
}
