// Stand-in for Sfs2X.Requests of the SmartFoxServer 2X client API. Each request is one line of the
// stand-ins' text protocol: its class name, then its fields and its parameters as key=value.
using System.Collections.Generic;

using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public abstract class BaseRequest
    {
        internal string Line;

        protected BaseRequest(string fields, SFSObject parameters)
        {
            // This stub builds each request as one tab-separated text line, whereas the client API
            // serializes requests into binary SFSObject messages.
            Line = GetType().Name + fields;
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> pair in parameters.Data)
                {
                    Line += "\t" + pair.Key + "=" + pair.Value;
                }
            }
        }
    }

    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password, string zoneName, SFSObject parameters)
            : base("\tuser=" + userName + "\tpassword=" + password + "\tzone=" + zoneName, parameters)
        {
        }
    }

    public class LogoutRequest : BaseRequest
    {
        public LogoutRequest() : base("", null)
        {
        }
    }

    public class LeaveRoomRequest : BaseRequest
    {
        public LeaveRoomRequest() : base("", null)
        {
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, SFSObject parameters) : this(extCmd, parameters, null)
        {
        }

        public ExtensionRequest(string extCmd, SFSObject parameters, Room room)
            : base("\tcmd=" + extCmd + (room == null ? "" : "\troom=" + room.Name), parameters)
        {
        }
    }
}
