/*
 * Wraps one SmartFox client so that a game loop can connect, log in, leave rooms and send
 * extension requests through a few calls. The constructor creates the library client and sends its
 * log messages at four levels through Print to an optional callback. It also binds every room,
 * user, message, invitation and buddy event to the matching abstract method of an IClientHandler
 * subclass. FixedUpdate forwards to ProcessEvents, so the caller's polling decides when queued
 * library events reach the handler. The static Instance slot is shared state that the caller
 * fills; the constructor never sets it.
 */
using System;
using System.Net;
using System.Net.Sockets;

using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace SmartFoxClient
{
	
	public class ClientServices
	{
        /// <summary>
        /// The single library client owned by this wrapper, created in the constructor; every
        /// request, connection query and user lookup below goes through it.
        /// </summary>
        private SmartFox smartFox;
        /// <summary>
        /// Must be non-null when the constructor runs, because taking its method groups for the
        /// event bindings dereferences it and would throw.
        /// </summary>
        private IClientHandler clientHandler;
        /// <summary>
        /// Stays null until a caller assigns Instance, since nothing in this class writes it.
        /// </summary>
        static private ClientServices instance;
        /// <summary>
        /// The callback receives the level and a line that is already formatted, so it never has to
        /// handle format arguments.
        /// </summary>
        public delegate void PrintDelegate(LogLevel level, string str);
        /// <summary>
        /// May be null; Print then drops every message, including library log output.
        /// </summary>
        private PrintDelegate printCB;

        /// <summary>
        /// string.Format runs only when arguments are given, so library messages and concatenated
        /// strings containing braces pass through unchanged instead of throwing. For example
        /// ("Version {0}", "1.7") yields "Version 1.7", while ("a{b}") with no args is printed as
        /// is.
        /// </summary>
        void Print(LogLevel level, string fmt, params object[] args)
        {
            if (printCB == null) return;
            printCB(level, (args == null || args.Length == 0) ? fmt : string.Format(fmt, args));
        }

        static public ClientServices Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        /// <summary>
        /// printCB is assigned first so that the version line printed a few steps later already
        /// reaches the callback.
        /// </summary>
        public ClientServices(IClientHandler handler, bool debug, PrintDelegate printDelegate)
        {
			printCB = printDelegate;
            clientHandler = handler;
            smartFox = new SmartFox(debug);
            smartFox.AddLogListener(LogLevel.DEBUG, OnDebugLogMessage);
            smartFox.AddLogListener(LogLevel.INFO, OnInfoLogMessage);
            smartFox.AddLogListener(LogLevel.WARN, OnWarnLogMessage);
            smartFox.AddLogListener(LogLevel.ERROR, OnErrorLogMessage);
            // Console tracing is turned off so that library log output arrives only through the
            // four listeners above and goes to printCB.
            smartFox.Log.EnableConsoleTrace = false;
            // BlueBox is the library's HTTP tunnelling fallback; turning it off means connections
            // use the plain socket only.
            smartFox.UseBlueBox = false;
			Print(LogLevel.INFO, "Initializing... Version {0}", smartFox.Version);
			// INFO log events also go to the handler, so they reach both printCB and
			// OnDebugMessage, while DEBUG, WARN and ERROR reach only printCB.
			smartFox.AddLogListener(LogLevel.INFO, clientHandler.OnDebugMessage);
            // Each event constant is bound to one handler method. A new abstract member added to
            // IClientHandler is never called unless it is also registered here.
            smartFox.AddEventListener(SFSEvent.CONNECTION, clientHandler.OnConnection);
            smartFox.AddEventListener(SFSEvent.CONNECTION_RETRY, clientHandler.OnConnectionRetry);
            smartFox.AddEventListener(SFSEvent.CONNECTION_RESUME, clientHandler.OnConnectionResume);
            smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, clientHandler.OnConnectionLost);
            smartFox.AddEventListener(SFSEvent.CONFIG_LOAD_SUCCESS, clientHandler.OnConfigLoadSuccess);
            smartFox.AddEventListener(SFSEvent.CONFIG_LOAD_FAILURE, clientHandler.OnConfigLoadFailure);
            smartFox.AddEventListener(SFSEvent.LOGIN, clientHandler.OnLogin);
            smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, clientHandler.OnLoginError);
            smartFox.AddEventListener(SFSEvent.LOGOUT, clientHandler.OnLogout);
            smartFox.AddEventListener(SFSEvent.ROOM_ADD, clientHandler.OnRoomAdd);
            smartFox.AddEventListener(SFSEvent.ROOM_REMOVE, clientHandler.OnRoomRemove);
            smartFox.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, clientHandler.OnRoomCreationError);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN, clientHandler.OnRoomJoin);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, clientHandler.OnRoomJoinError);
            smartFox.AddEventListener(SFSEvent.USER_ENTER_ROOM, clientHandler.OnUserEnterRoom);
            smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, clientHandler.OnUserExitRoom);
            smartFox.AddEventListener(SFSEvent.USER_COUNT_CHANGE, clientHandler.OnUserCountChange);
            smartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, clientHandler.OnPublicMessage);
            smartFox.AddEventListener(SFSEvent.PRIVATE_MESSAGE, clientHandler.OnPrivateMessage);
            smartFox.AddEventListener(SFSEvent.MODERATOR_MESSAGE, clientHandler.OnModeratorMessage);
            smartFox.AddEventListener(SFSEvent.ADMIN_MESSAGE, clientHandler.OnAdminMessage);
            smartFox.AddEventListener(SFSEvent.OBJECT_MESSAGE, clientHandler.OnObjectMessage);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, clientHandler.OnExtensionResponse);
            smartFox.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, clientHandler.OnRoomVariablesUpdate);
            smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, clientHandler.OnUserVariablesUpdate);
            smartFox.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, clientHandler.OnSubscribeRoomGroup);
            smartFox.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, clientHandler.OnSubscribeRoomGroupError);
            smartFox.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, clientHandler.OnUnsubscribeRoomGroup);
            smartFox.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, clientHandler.OnUnsubscribeRoomGroupError);
            smartFox.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER, clientHandler.OnSpectatorToPlayer);
            smartFox.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER_ERROR, clientHandler.OnSpectatorToPlayerError);
            smartFox.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR, clientHandler.OnPlayerToSpectator);
            smartFox.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR_ERROR, clientHandler.OnPlayerToSpectatorError);
            smartFox.AddEventListener(SFSEvent.ROOM_NAME_CHANGE, clientHandler.OnRoomNameChange);
            smartFox.AddEventListener(SFSEvent.ROOM_NAME_CHANGE_ERROR, clientHandler.OnRoomNameChangeError);
            smartFox.AddEventListener(SFSEvent.ROOM_PASSWORD_STATE_CHANGE, clientHandler.OnRoomPasswordStateChange);
            smartFox.AddEventListener(SFSEvent.ROOM_PASSWORD_STATE_CHANGE_ERROR, clientHandler.OnRoomPasswordStateChangeError);
            smartFox.AddEventListener(SFSEvent.ROOM_CAPACITY_CHANGE, clientHandler.OnRoomCapacityChange);
            smartFox.AddEventListener(SFSEvent.ROOM_CAPACITY_CHANGE_ERROR, clientHandler.OnRoomCapacityChangeError);
            smartFox.AddEventListener(SFSEvent.ROOM_FIND_RESULT, clientHandler.OnRoomFindResult);
            smartFox.AddEventListener(SFSEvent.USER_FIND_RESULT, clientHandler.OnUserFindResult);
            smartFox.AddEventListener(SFSEvent.INVITATION, clientHandler.OnInvitation);
            smartFox.AddEventListener(SFSEvent.INVITATION_REPLY, clientHandler.OnInvitationReply);
            smartFox.AddEventListener(SFSEvent.INVITATION_REPLY_ERROR, clientHandler.OnInvitationReplyError);
            // Buddy events use SFSBuddyEvent constants but are registered through the same
            // AddEventListener call as the core events.
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_MESSAGE, clientHandler.OnBuddyMessage);
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_LIST_INIT, clientHandler.OnBuddyListInit);
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_ADD, clientHandler.OnBuddyAdd);
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_REMOVE, clientHandler.OnBuddyRemove);
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_BLOCK, clientHandler.OnBuddyBlock);
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE, clientHandler.OnBuddyOnlineStateUpdate);
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_VARIABLES_UPDATE, clientHandler.OnBuddyVariablesUpdate);
            smartFox.AddEventListener(SFSBuddyEvent.BUDDY_ERROR, clientHandler.OnBuddyError);
        }

        /// <summary>
        /// The four log listeners differ only in the level they pass on; each one casts the event's
        /// "message" parameter to string.
        /// </summary>
        void OnDebugLogMessage(BaseEvent evt)
        {
            Print(LogLevel.DEBUG, (string)evt.Params["message"]);
        }
        void OnInfoLogMessage(BaseEvent evt)
        {
            Print(LogLevel.INFO, (string)evt.Params["message"]);
        }
        void OnWarnLogMessage(BaseEvent evt)
        {
            Print(LogLevel.WARN, (string)evt.Params["message"]);
        }
        void OnErrorLogMessage(BaseEvent evt)
        {
            Print(LogLevel.ERROR, (string)evt.Params["message"]);
        }

        public void Connect(string serverName, int serverPort)
        {
			IPHostEntry hostEntry = Dns.GetHostEntry(serverName);
			string serverIp = null;
			if(serverName != "127.0.0.1")
			{
				// The first IPv4 address in list order wins. If an IPv6 entry comes first and an
				// IPv4 entry second, the second one is used.
				foreach(IPAddress address in hostEntry.AddressList)
				{
					if (address.AddressFamily == AddressFamily.InterNetwork)
					{
						serverIp = address.ToString();
						break;
					}
				}
			}else{
				serverIp = serverName;
			}
            smartFox.Connect(serverIp, serverPort);
        }

        public void Disconnect()
        {
            smartFox.Disconnect();
        }
		
		/// <summary>
		/// The result arrives later as a LOGIN or LOGIN_ERROR event, delivered to the handler when
		/// FixedUpdate runs.
		/// </summary>
		public void Login(string userName, string userPassword, string zone, SFSObject additionalParams)
        {
			// The user name is joined by concatenation with no format args, so braces in it are
			// printed literally.
			Print(LogLevel.INFO, "Attempting to log in as: "+userName);
            smartFox.Send(new LoginRequest(userName, userPassword, zone, additionalParams));
        }
		
		/// <summary>
		/// The completed logout is reported through the LOGOUT event bound in the constructor.
		/// </summary>
		public void Logout()
		{
			Print(LogLevel.INFO, "Attempting to Log out");
			smartFox.Send(new LogoutRequest());
		}
		
		/// <summary>
		/// Sends the request with no room argument; the outcome reaches the handler only through
		/// events.
		/// </summary>
		public void LeaveRoom()
		{
			Print(LogLevel.INFO, "Attempting to Leave room");
			smartFox.Send(new LeaveRoomRequest());
		}

        /// <summary>
        /// Must be called repeatedly; without it, queued connection, login and room events never
        /// reach the handler.
        /// </summary>
        public void FixedUpdate()
        {
            smartFox.ProcessEvents();
        }
		
		/// <summary>
		/// Targets the last joined room unless there is none or it is named "Limbo"; otherwise the
		/// request goes out with no room. LastJoinedRoom is read twice, once for the check and once
		/// for the request.
		/// </summary>
		public void SendRequest(string request, SFSObject obj)
		{
			Room lastRoom = smartFox.LastJoinedRoom;
			Print(LogLevel.INFO, "Sending Extension Request: "+request);
			if (lastRoom != null && lastRoom.Name != "Limbo")
			{
				Print(LogLevel.INFO, "To Room: "+lastRoom.Name);
				smartFox.Send(new ExtensionRequest(request, obj, smartFox.LastJoinedRoom));
			}else{
				smartFox.Send(new ExtensionRequest(request, obj));
			}
		}
		
		/// <summary>
		/// Reads the id from MySelf, the current user object, so it has a user to read only after a
		/// completed login.
		/// </summary>
		public int GetMyID()
		{
			return smartFox.MySelf.Id;
		}

        public bool IsConnected()
        {
            return smartFox.IsConnected;
        }

        /// <summary>
        /// Does nothing while disconnected, so callers can call it on a timer without checking. The
        /// request carries no room, unlike SendRequest, and the interval is left entirely to the
        /// caller.
        /// </summary>
        public void KeepAlive()
        {
            if (smartFox.IsConnected)
            {
		        Print(LogLevel.INFO, "Keep-Alive");
                SFSObject dataOut = new SFSObject();
                dataOut.PutBool("keep_alive", true);
                smartFox.Send(new ExtensionRequest("keep_alive", dataOut));
            }
        }
    }
	
	/// <summary>
	/// An abstract class despite the interface-style name. A subclass must implement every member,
	/// and the ClientServices constructor binds each one to exactly one library event.
	/// </summary>
	public abstract class IClientHandler
	{
        /// <summary>
        /// Bound to INFO-level library log events rather than DEBUG ones.
        /// </summary>
        public abstract void OnDebugMessage(BaseEvent evt);
        public abstract void OnConnection(BaseEvent evt);
        public abstract void OnConnectionRetry(BaseEvent evt);
        public abstract void OnConnectionResume(BaseEvent evt);
        public abstract void OnConnectionLost(BaseEvent evt);
        public abstract void OnConfigLoadSuccess(BaseEvent evt);
        public abstract void OnConfigLoadFailure(BaseEvent evt);
        public abstract void OnLogin(BaseEvent evt);
        public abstract void OnLoginError(BaseEvent evt);
        public abstract void OnLogout(BaseEvent evt);
        public abstract void OnRoomAdd(BaseEvent evt);
        public abstract void OnRoomRemove(BaseEvent evt);
        public abstract void OnRoomCreationError(BaseEvent evt);
        public abstract void OnRoomJoin(BaseEvent evt);
        public abstract void OnRoomJoinError(BaseEvent evt);
        public abstract void OnUserEnterRoom(BaseEvent evt);
        public abstract void OnUserExitRoom(BaseEvent evt);
        public abstract void OnUserCountChange(BaseEvent evt);
        public abstract void OnPublicMessage(BaseEvent evt);
        public abstract void OnPrivateMessage(BaseEvent evt);
        public abstract void OnModeratorMessage(BaseEvent evt);
        public abstract void OnAdminMessage(BaseEvent evt);
        public abstract void OnObjectMessage(BaseEvent evt);
        public abstract void OnExtensionResponse(BaseEvent evt);
        public abstract void OnRoomVariablesUpdate(BaseEvent evt);
        public abstract void OnUserVariablesUpdate(BaseEvent evt);
        public abstract void OnSubscribeRoomGroup(BaseEvent evt);
        public abstract void OnSubscribeRoomGroupError(BaseEvent evt);
        public abstract void OnUnsubscribeRoomGroup(BaseEvent evt);
        public abstract void OnUnsubscribeRoomGroupError(BaseEvent evt);
        public abstract void OnSpectatorToPlayer(BaseEvent evt);
        public abstract void OnSpectatorToPlayerError(BaseEvent evt);
        public abstract void OnPlayerToSpectator(BaseEvent evt);
        public abstract void OnPlayerToSpectatorError(BaseEvent evt);
        public abstract void OnRoomNameChange(BaseEvent evt);
        public abstract void OnRoomNameChangeError(BaseEvent evt);
        public abstract void OnRoomPasswordStateChange(BaseEvent evt);
        public abstract void OnRoomPasswordStateChangeError(BaseEvent evt);
        public abstract void OnRoomCapacityChange(BaseEvent evt);
        public abstract void OnRoomCapacityChangeError(BaseEvent evt);
        public abstract void OnRoomFindResult(BaseEvent evt);
        public abstract void OnUserFindResult(BaseEvent evt);
        public abstract void OnInvitation(BaseEvent evt);
        public abstract void OnInvitationReply(BaseEvent evt);
        public abstract void OnInvitationReplyError(BaseEvent evt);
        public abstract void OnBuddyMessage(BaseEvent evt);
        public abstract void OnBuddyListInit(BaseEvent evt);
        public abstract void OnBuddyAdd(BaseEvent evt);
        public abstract void OnBuddyRemove(BaseEvent evt);
        public abstract void OnBuddyBlock(BaseEvent evt);
        public abstract void OnBuddyOnlineStateUpdate(BaseEvent evt);
        public abstract void OnBuddyVariablesUpdate(BaseEvent evt);
        public abstract void OnBuddyError(BaseEvent evt);
	}
}
