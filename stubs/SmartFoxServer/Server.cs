// Stand-in for a SmartFoxServer 2X game server: one zone with one room, speaking the plain text
// protocol of the client API stand-in in stubs/Sfs2X. Usage: SmartFoxServer PORT ZONE ROOM
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SmartFoxServer
{
    public class Server
    {
        private string zone;
        private string room;
        private int lastId;

        public Server(string zone, string room)
        {
            this.zone = zone;
            this.room = room;
        }

        public static void Main(string[] args)
        {
            int port = new Server(args[1], args[2]).Start(int.Parse(args[0]));
            Console.WriteLine("Listening on 127.0.0.1:" + port + ", zone " + args[1] + ", room " + args[2]);
            Thread.Sleep(Timeout.Infinite);
        }

        // Listens on 127.0.0.1:port, port 0 taking a free one, serves each client on a thread of
        // its own and returns the port.
        public int Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private void Serve(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream());
            StreamWriter writer = new StreamWriter(client.GetStream());
            writer.AutoFlush = true;
            int id = 0;
            bool inRoom = false;
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Fields of a login: user, password, zone.
                    string[] fields = line.Split('\t');
                    switch (fields[0])
                    {
                        case "LoginRequest":
                            if (fields[3] != "zone=" + zone)
                            {
                                writer.WriteLine("LOGIN_ERROR\terrorMessage=No zone named " + fields[3].Substring(5));
                                break;
                            }
                            id = Interlocked.Increment(ref lastId);
                            // Any user name and password pass here, since this stub checks only
                            // the zone; the LOGIN line echoes the user and zone fields back as
                            // they came.
                            writer.WriteLine("LOGIN\tid=" + id + "\t" + fields[1] + "\t" + fields[3]);
                            writer.WriteLine("ROOM_JOIN\troom=" + room);
                            inRoom = true;
                            break;
                        case "LeaveRoomRequest":
                            if (inRoom)
                            {
                                writer.WriteLine("USER_EXIT_ROOM\troom=" + room + "\tuser=" + id);
                                inRoom = false;
                            }
                            break;
                        case "LogoutRequest":
                            writer.WriteLine("LOGOUT\tzone=" + zone);
                            break;
                        case "ExtensionRequest":
                            // This stub echoes the request's fields back unchanged under
                            // EXTENSION_RESPONSE, where a SmartFoxServer zone would run its
                            // server-side extension code to build the answer.
                            writer.WriteLine("EXTENSION_RESPONSE" + line.Substring(fields[0].Length));
                            break;
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            client.Close();
        }
    }
}
