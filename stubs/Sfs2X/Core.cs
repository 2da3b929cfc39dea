// Stand-in for Sfs2X.Core of the SmartFoxServer 2X client API: the event, its listener and the
// event names. Each name is also the name of the server's line that makes that event.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, Dictionary<string, object> parameters)
        {
            Type = type;
            Params = parameters;
        }

        public string Type { get; private set; }

        public Dictionary<string, object> Params { get; private set; }
    }

    /// <summary>
    /// This stub defines only these event names and holds nothing but constants; the client API's
    /// SFSEvent extends BaseEvent and also defines further names, such as PING_PONG.
    /// </summary>
    public class SFSEvent
    {
        public const string CONNECTION = "CONNECTION";
        public const string CONNECTION_RETRY = "CONNECTION_RETRY";
        public const string CONNECTION_RESUME = "CONNECTION_RESUME";
        public const string CONNECTION_LOST = "CONNECTION_LOST";
        public const string CONFIG_LOAD_SUCCESS = "CONFIG_LOAD_SUCCESS";
        public const string CONFIG_LOAD_FAILURE = "CONFIG_LOAD_FAILURE";
        public const string LOGIN = "LOGIN";
        public const string LOGIN_ERROR = "LOGIN_ERROR";
        public const string LOGOUT = "LOGOUT";
        public const string ROOM_ADD = "ROOM_ADD";
        public const string ROOM_REMOVE = "ROOM_REMOVE";
        public const string ROOM_CREATION_ERROR = "ROOM_CREATION_ERROR";
        public const string ROOM_JOIN = "ROOM_JOIN";
        public const string ROOM_JOIN_ERROR = "ROOM_JOIN_ERROR";
        public const string USER_ENTER_ROOM = "USER_ENTER_ROOM";
        public const string USER_EXIT_ROOM = "USER_EXIT_ROOM";
        public const string USER_COUNT_CHANGE = "USER_COUNT_CHANGE";
        public const string PUBLIC_MESSAGE = "PUBLIC_MESSAGE";
        public const string PRIVATE_MESSAGE = "PRIVATE_MESSAGE";
        public const string MODERATOR_MESSAGE = "MODERATOR_MESSAGE";
        public const string ADMIN_MESSAGE = "ADMIN_MESSAGE";
        public const string OBJECT_MESSAGE = "OBJECT_MESSAGE";
        public const string EXTENSION_RESPONSE = "EXTENSION_RESPONSE";
        public const string ROOM_VARIABLES_UPDATE = "ROOM_VARIABLES_UPDATE";
        public const string USER_VARIABLES_UPDATE = "USER_VARIABLES_UPDATE";
        public const string ROOM_GROUP_SUBSCRIBE = "ROOM_GROUP_SUBSCRIBE";
        public const string ROOM_GROUP_SUBSCRIBE_ERROR = "ROOM_GROUP_SUBSCRIBE_ERROR";
        public const string ROOM_GROUP_UNSUBSCRIBE = "ROOM_GROUP_UNSUBSCRIBE";
        public const string ROOM_GROUP_UNSUBSCRIBE_ERROR = "ROOM_GROUP_UNSUBSCRIBE_ERROR";
        public const string SPECTATOR_TO_PLAYER = "SPECTATOR_TO_PLAYER";
        public const string SPECTATOR_TO_PLAYER_ERROR = "SPECTATOR_TO_PLAYER_ERROR";
        public const string PLAYER_TO_SPECTATOR = "PLAYER_TO_SPECTATOR";
        public const string PLAYER_TO_SPECTATOR_ERROR = "PLAYER_TO_SPECTATOR_ERROR";
        public const string ROOM_NAME_CHANGE = "ROOM_NAME_CHANGE";
        public const string ROOM_NAME_CHANGE_ERROR = "ROOM_NAME_CHANGE_ERROR";
        public const string ROOM_PASSWORD_STATE_CHANGE = "ROOM_PASSWORD_STATE_CHANGE";
        public const string ROOM_PASSWORD_STATE_CHANGE_ERROR = "ROOM_PASSWORD_STATE_CHANGE_ERROR";
        public const string ROOM_CAPACITY_CHANGE = "ROOM_CAPACITY_CHANGE";
        public const string ROOM_CAPACITY_CHANGE_ERROR = "ROOM_CAPACITY_CHANGE_ERROR";
        public const string ROOM_FIND_RESULT = "ROOM_FIND_RESULT";
        public const string USER_FIND_RESULT = "USER_FIND_RESULT";
        public const string INVITATION = "INVITATION";
        public const string INVITATION_REPLY = "INVITATION_REPLY";
        public const string INVITATION_REPLY_ERROR = "INVITATION_REPLY_ERROR";
    }

    public class SFSBuddyEvent
    {
        public const string BUDDY_MESSAGE = "BUDDY_MESSAGE";
        public const string BUDDY_LIST_INIT = "BUDDY_LIST_INIT";
        public const string BUDDY_ADD = "BUDDY_ADD";
        public const string BUDDY_REMOVE = "BUDDY_REMOVE";
        public const string BUDDY_BLOCK = "BUDDY_BLOCK";
        public const string BUDDY_ONLINE_STATE_UPDATE = "BUDDY_ONLINE_STATE_UPDATE";
        public const string BUDDY_VARIABLES_UPDATE = "BUDDY_VARIABLES_UPDATE";
        public const string BUDDY_ERROR = "BUDDY_ERROR";
    }
}
