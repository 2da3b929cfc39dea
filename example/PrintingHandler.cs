/*
 * Turns each client event into one line of text on a writer the caller supplies, so a console run
 * or a test can read back which events arrived and with what parameters. Every event override
 * hands its event to one shared formatter, which labels the line with the override's own name
 * through the compiler-filled caller name. Print is the separate log callback and writes the level
 * in brackets instead. OnLoginError also raises a flag that callers read after pumping events,
 * since the handler itself never throws or stops the flow.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

using Sfs2X.Core;
using Sfs2X.Logging;
using SmartFoxClient;

namespace Example
{
    /// <summary>
    /// Writes each event as the name of its override and the event's Params as key=value, one
    /// event a line, and each print callback line as [LEVEL] text.
    /// </summary>
    public class PrintingHandler : IClientHandler
    {
        /// <summary>
        /// Supplied by the caller; the handler writes to it but never flushes or closes it.
        /// </summary>
        private TextWriter writer;

        public PrintingHandler(TextWriter writer)
        {
            this.writer = writer;
        }

        /// <summary>
        /// Set only by OnLoginError and never reset, so one failed login marks the handler for the
        /// rest of its life; Program reads it after pumping to decide whether to disconnect at
        /// once.
        /// </summary>
        public bool LoginFailed { get; private set; }

        /// <summary>
        /// The enum prints as its name, so level INFO and text "Connecting to host:1" give "[INFO]
        /// Connecting to host:1".
        /// </summary>
        public void Print(LogLevel level, string text)
        {
            writer.WriteLine("[" + level + "] " + text);
        }

        /// <summary>
        /// The compiler fills name with the calling member's name, so each one-line override needs
        /// no label of its own; calling Write from any other member would label the line with that
        /// member instead. Example: OnLogin with Params id=1 and user=alice writes "OnLogin: id=1
        /// user=alice", with the pairs in the dictionary's enumeration order, and an event with no
        /// Params writes just "OnLogin:".
        /// </summary>
        private void Write(BaseEvent evt, [CallerMemberName] string name = "")
        {
            string line = name + ":";
            foreach (KeyValuePair<string, object> pair in evt.Params)
            {
                // Values are turned into text by concatenation, so a bool shows as True or False;
                // the tests wait for text such as success=True on this basis.
                line += " " + pair.Key + "=" + pair.Value;
            }
            writer.WriteLine(line);
        }

        /// <summary>
        /// The tests show INFO log lines also reaching this override, with their text as its single
        /// message parameter.
        /// </summary>
        public override void OnDebugMessage(BaseEvent evt) { Write(evt); }
        public override void OnConnection(BaseEvent evt) { Write(evt); }
        public override void OnConnectionRetry(BaseEvent evt) { Write(evt); }
        public override void OnConnectionResume(BaseEvent evt) { Write(evt); }
        public override void OnConnectionLost(BaseEvent evt) { Write(evt); }
        public override void OnConfigLoadSuccess(BaseEvent evt) { Write(evt); }
        public override void OnConfigLoadFailure(BaseEvent evt) { Write(evt); }
        public override void OnLogin(BaseEvent evt) { Write(evt); }
        /// <summary>
        /// The flag is set before the line is written, so anyone who sees the OnLoginError line
        /// already sees LoginFailed as true.
        /// </summary>
        public override void OnLoginError(BaseEvent evt) { LoginFailed = true; Write(evt); }
        public override void OnLogout(BaseEvent evt) { Write(evt); }
        public override void OnRoomAdd(BaseEvent evt) { Write(evt); }
        public override void OnRoomRemove(BaseEvent evt) { Write(evt); }
        public override void OnRoomCreationError(BaseEvent evt) { Write(evt); }
        public override void OnRoomJoin(BaseEvent evt) { Write(evt); }
        public override void OnRoomJoinError(BaseEvent evt) { Write(evt); }
        public override void OnUserEnterRoom(BaseEvent evt) { Write(evt); }
        public override void OnUserExitRoom(BaseEvent evt) { Write(evt); }
        public override void OnUserCountChange(BaseEvent evt) { Write(evt); }
        public override void OnPublicMessage(BaseEvent evt) { Write(evt); }
        public override void OnPrivateMessage(BaseEvent evt) { Write(evt); }
        public override void OnModeratorMessage(BaseEvent evt) { Write(evt); }
        public override void OnAdminMessage(BaseEvent evt) { Write(evt); }
        public override void OnObjectMessage(BaseEvent evt) { Write(evt); }
        public override void OnExtensionResponse(BaseEvent evt) { Write(evt); }
        public override void OnRoomVariablesUpdate(BaseEvent evt) { Write(evt); }
        public override void OnUserVariablesUpdate(BaseEvent evt) { Write(evt); }
        public override void OnSubscribeRoomGroup(BaseEvent evt) { Write(evt); }
        public override void OnSubscribeRoomGroupError(BaseEvent evt) { Write(evt); }
        public override void OnUnsubscribeRoomGroup(BaseEvent evt) { Write(evt); }
        public override void OnUnsubscribeRoomGroupError(BaseEvent evt) { Write(evt); }
        public override void OnSpectatorToPlayer(BaseEvent evt) { Write(evt); }
        public override void OnSpectatorToPlayerError(BaseEvent evt) { Write(evt); }
        public override void OnPlayerToSpectator(BaseEvent evt) { Write(evt); }
        public override void OnPlayerToSpectatorError(BaseEvent evt) { Write(evt); }
        public override void OnRoomNameChange(BaseEvent evt) { Write(evt); }
        public override void OnRoomNameChangeError(BaseEvent evt) { Write(evt); }
        public override void OnRoomPasswordStateChange(BaseEvent evt) { Write(evt); }
        public override void OnRoomPasswordStateChangeError(BaseEvent evt) { Write(evt); }
        public override void OnRoomCapacityChange(BaseEvent evt) { Write(evt); }
        public override void OnRoomCapacityChangeError(BaseEvent evt) { Write(evt); }
        public override void OnRoomFindResult(BaseEvent evt) { Write(evt); }
        public override void OnUserFindResult(BaseEvent evt) { Write(evt); }
        public override void OnInvitation(BaseEvent evt) { Write(evt); }
        public override void OnInvitationReply(BaseEvent evt) { Write(evt); }
        public override void OnInvitationReplyError(BaseEvent evt) { Write(evt); }
        public override void OnBuddyMessage(BaseEvent evt) { Write(evt); }
        public override void OnBuddyListInit(BaseEvent evt) { Write(evt); }
        public override void OnBuddyAdd(BaseEvent evt) { Write(evt); }
        public override void OnBuddyRemove(BaseEvent evt) { Write(evt); }
        public override void OnBuddyBlock(BaseEvent evt) { Write(evt); }
        public override void OnBuddyOnlineStateUpdate(BaseEvent evt) { Write(evt); }
        public override void OnBuddyVariablesUpdate(BaseEvent evt) { Write(evt); }
        public override void OnBuddyError(BaseEvent evt) { Write(evt); }
    }
}
