using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Xunit;

namespace Tests
{
    public class ClientServicesTests
    {
        /// <summary>
        /// Builds the same payload as the example, so the echoed extension response shows
        /// ready=True.
        /// </summary>
        private static SFSObject Ready()
        {
            SFSObject data = new SFSObject();
            data.PutBool("ready", true);
            return data;
        }

        [Fact]
        public void CreatingAClientWiresTheLogLines()
        {
            int port = Client.StartServer("Arena");
            Client debug = new Client().LogIn(port, "alice");
            // StartsWith holds only if "Initializing... Version" is the very first captured line,
            // so any earlier print would break this check.
            Assert.StartsWith("[INFO] Initializing... Version ", debug.Output.ToString());
            Assert.Contains("[INFO] Connecting to 127.0.0.1:" + port, debug.Output.ToString());
            // The same INFO log line also reaches the handler as OnDebugMessage, carrying one
            // message parameter.
            Assert.Contains("OnDebugMessage: message=Connecting to 127.0.0.1:" + port, debug.Output.ToString());
            Assert.Contains("[DEBUG] Sent: LoginRequest", debug.Output.ToString());

            Client quiet = new Client(false).LogIn(port, "bob");
            // With debug false the stub never enqueues DEBUG log lines at all, so no [DEBUG] print
            // can appear.
            Assert.DoesNotContain("[DEBUG]", quiet.Output.ToString());

            Client silent = new Client(true, false).LogIn(port, "carol");
            // A null print callback leaves the output free of bracketed log lines, while event
            // lines are still written.
            Assert.DoesNotContain("[INFO]", silent.Output.ToString());
        }

        [Fact]
        public void ConnectReportsSuccessAndFailure()
        {
            int port = Client.StartServer("Arena");
            foreach (string host in new string[] { "localhost", "127.0.0.1" })
            {
                Client client = new Client();
                client.Services.Connect(host, port);
                client.Await("OnConnection: success=True");
                Assert.True(client.Services.IsConnected());
            }

            // Starting and then stopping a listener gives a port that is closed by the time
            // Connect runs; the stub then enqueues CONNECTION with success False and never sets
            // connected.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Client refused = new Client();
            refused.Services.Connect("localhost", closedPort);
            refused.Await("OnConnection: success=False");
            Assert.False(refused.Services.IsConnected());
        }

        [Fact]
        public void LoginJoinsTheRoomOrFails()
        {
            int port = Client.StartServer("Arena");
            // A name with braces must come out literally, both in the INFO log line and in the
            // LOGIN event line.
            Client client = new Client().LogIn(port, "a{0}");
            Assert.Contains("[INFO] Attempting to log in as: a{0}", client.Output.ToString());
            // id=1 because the server's counter starts at zero and this is its first login; the
            // fields follow the server's LOGIN line, id first, then user, then zone, which this
            // assertion leaves unchecked.
            Assert.Contains("OnLogin: id=1 user=a{0}", client.Output.ToString());
            Assert.Equal(1, client.Services.GetMyID());

            Client stranger = new Client();
            stranger.Services.Connect("localhost", port);
            stranger.Await("OnConnection: success=True");
            stranger.Services.Login("dave", "", "Nowhere", null);
            stranger.Await("OnLoginError: errorMessage=No zone named Nowhere");
            // LOGIN_ERROR never sets the stub's MySelf, and the test expects GetMyID to throw
            // NullReferenceException in that state.
            Assert.Throws<NullReferenceException>(() => stranger.Services.GetMyID());
        }

        [Fact]
        public void SendRequestGoesToTheRoomOrTheZone()
        {
            Client client = new Client().LogIn(Client.StartServer("Arena"), "alice");
            client.Services.SendRequest("hello", Ready());
            // While in Arena the request carries room=Arena, and the echo keeps the order cmd,
            // room, then parameters.
            client.Await("OnExtensionResponse: cmd=hello room=Arena ready=True");
            client.Services.LeaveRoom();
            client.Await("OnUserExitRoom:");
            // USER_EXIT_ROOM naming this user clears the stub's LastJoinedRoom, so the same call
            // now goes out with no room field.
            client.Services.SendRequest("hello", Ready());
            client.Await("OnExtensionResponse: cmd=hello ready=True");

            // In a room named Limbo the same call omits the room field, unlike in Arena.
            Client limbo = new Client().LogIn(Client.StartServer("Limbo"), "bob");
            limbo.Services.SendRequest("hello", Ready());
            limbo.Await("OnExtensionResponse: cmd=hello ready=True");
        }

        [Fact]
        public void KeepAliveGoesToTheZoneOnlyWhileConnected()
        {
            Client client = new Client().LogIn(Client.StartServer("Arena"), "alice");
            client.Services.KeepAlive();
            // The keep-alive goes at zone level: its echo has no room field, though the client is
            // still in Arena.
            client.Await("OnExtensionResponse: cmd=keep_alive keep_alive=True");
            client.Services.Disconnect();
            client.Await("OnConnectionLost:");
            // After the connection is lost the stub's Send would log a WARN line for a dropped
            // request, so unchanged output proves the wrapper skips Send altogether.
            string before = client.Output.ToString();
            client.Services.KeepAlive();
            // One pump drains the queue, so any stray log line or event would show in the output
            // before the comparison.
            client.Services.FixedUpdate();
            Assert.Equal(before, client.Output.ToString());
        }

        [Fact]
        public void LeaveRoomLogoutAndDisconnect()
        {
            Client client = new Client().LogIn(Client.StartServer("Arena"), "alice");
            client.Services.LeaveRoom();
            // user=1 because this is the first login on a fresh server.
            client.Await("OnUserExitRoom: room=Arena user=1");
            client.Services.Logout();
            client.Await("OnLogout:");
            client.Services.Disconnect();
            // Disconnect only closes the socket; this line comes from the stub's reader thread
            // once its read ends.
            client.Await("OnConnectionLost:");
            Assert.False(client.Services.IsConnected());
        }

        [Fact]
        public void EveryEventReachesAnOverrideOfItsOwn()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // With print off, every captured line starts with an override's name, so splitting on
            // the colon yields only handler names.
            Client client = new Client(false, false);
            client.Services.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            StreamWriter writer = new StreamWriter(server.AcceptTcpClient().GetStream());
            IEnumerable<FieldInfo> names = typeof(SFSEvent).GetFields().Concat(typeof(SFSBuddyEvent).GetFields());
            foreach (FieldInfo name in names)
            {
                // Each line carries id, user and room, so the stub's reader finds the fields it
                // parses for LOGIN, ROOM_JOIN and USER_EXIT_ROOM.
                writer.WriteLine(name.GetRawConstantValue() + "\tid=1\tuser=1\troom=Lobby");
            }
            writer.Flush();
            // The lines come in the order of the names, the buddy error last.
            client.Await("OnBuddyError:");
            string[] lines = client.Output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // 53 is the number of overrides in PrintingHandler: the 52 names sent here plus
            // OnDebugMessage, which the INFO connecting log line reaches. Two names sharing one
            // override would lower the count, while the repeated OnConnection does not raise it.
            Assert.Equal(53, lines.Select(line => line.Split(':')[0]).Distinct().Count());
            server.Stop();
        }
    }
}
