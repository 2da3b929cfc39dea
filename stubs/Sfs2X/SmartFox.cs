// Stand-in for the SmartFox class of the SmartFoxServer 2X client API. It speaks a plain text
// protocol with the server stand-in in stubs/SmartFoxServer: one line a request or an event, the
// line's name first, then key=value fields, all separated by tabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        private bool debug;
        private volatile bool connected;
        private TcpClient client;
        private StreamWriter writer;
        private Queue<BaseEvent> queue = new Queue<BaseEvent>();
        private Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();

        public SmartFox(bool debug)
        {
            this.debug = debug;
            Log = new Logger();
        }

        public string Version
        {
            // A fixed string in this stub; the client API reports its real version number here.
            get { return "1.0 (stand-in)"; }
        }

        public Logger Log { get; private set; }

        /// <summary>
        /// This stub stores the value and never reads it, so setting it changes nothing; in the
        /// client API it enables the BlueBox HTTP tunnelling fallback.
        /// </summary>
        public bool UseBlueBox { get; set; }

        public bool IsConnected
        {
            get { return connected; }
        }

        public User MySelf { get; private set; }

        public Room LastJoinedRoom { get; private set; }

        public void AddEventListener(string type, EventListenerDelegate listener)
        {
            EventListenerDelegate others;
            listeners.TryGetValue(type, out others);
            listeners[type] = others + listener;
        }

        public void AddLogListener(LogLevel level, EventListenerDelegate listener)
        {
            AddEventListener("LOG_" + level, listener);
        }

        public void Connect(string host, int port)
        {
            LogLine(LogLevel.INFO, "Connecting to " + host + ":" + port);
            try
            {
                // This stub connects synchronously and blocks the caller until the TCP connect
                // succeeds or fails, whereas the client API connects in the background.
                client = new TcpClient(host, port);
            }
            catch (Exception e)
            {
                Enqueue(new BaseEvent(SFSEvent.CONNECTION, new Dictionary<string, object> { { "success", false }, { "errorMessage", e.Message } }));
                return;
            }
            writer = new StreamWriter(client.GetStream());
            writer.AutoFlush = true;
            connected = true;
            Enqueue(new BaseEvent(SFSEvent.CONNECTION, new Dictionary<string, object> { { "success", true } }));
            new Thread(Read) { IsBackground = true }.Start(new StreamReader(client.GetStream()));
        }

        public void Disconnect()
        {
            if (client != null)
            {
                client.Close();
            }
        }

        public void Send(BaseRequest request)
        {
            if (!connected)
            {
                LogLine(LogLevel.WARN, "Not connected, request dropped: " + request.Line);
                return;
            }
            LogLine(LogLevel.DEBUG, "Sent: " + request.Line);
            writer.WriteLine(request.Line);
        }

        // Hands the queued events and log lines to their listeners, on the caller's thread.
        public void ProcessEvents()
        {
            BaseEvent[] events;
            lock (queue)
            {
                events = queue.ToArray();
                queue.Clear();
            }
            foreach (BaseEvent evt in events)
            {
                EventListenerDelegate listener;
                if (listeners.TryGetValue(evt.Type, out listener))
                {
                    listener(evt);
                }
            }
        }

        private void Read(object stream)
        {
            StreamReader reader = (StreamReader)stream;
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    LogLine(LogLevel.DEBUG, "Received: " + line);
                    string[] fields = line.Split('\t');
                    BaseEvent evt = new BaseEvent(fields[0], new Dictionary<string, object>());
                    for (int i = 1; i < fields.Length; i++)
                    {
                        int equals = fields[i].IndexOf('=');
                        evt.Params[fields[i].Substring(0, equals)] = fields[i].Substring(equals + 1);
                    }
                    switch (evt.Type)
                    {
                        case SFSEvent.LOGIN:
                            MySelf = new User(int.Parse((string)evt.Params["id"]));
                            break;
                        case SFSEvent.ROOM_JOIN:
                            LastJoinedRoom = new Room((string)evt.Params["room"]);
                            break;
                        case SFSEvent.USER_EXIT_ROOM:
                            if (MySelf != null && (string)evt.Params["user"] == MySelf.Id.ToString())
                            {
                                LastJoinedRoom = null;
                            }
                            break;
                        case SFSEvent.LOGOUT:
                            LastJoinedRoom = null;
                            break;
                    }
                    Enqueue(evt);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            connected = false;
            // This stub enqueues CONNECTION_LOST with no parameters, whereas the client API passes
            // a reason, such as manual after a Disconnect call.
            Enqueue(new BaseEvent(SFSEvent.CONNECTION_LOST, new Dictionary<string, object>()));
        }

        private void LogLine(LogLevel level, string message)
        {
            if (level != LogLevel.DEBUG || debug)
            {
                Enqueue(new BaseEvent("LOG_" + level, new Dictionary<string, object> { { "message", message } }));
            }
        }

        private void Enqueue(BaseEvent evt)
        {
            lock (queue)
            {
                queue.Enqueue(evt);
            }
        }
    }
}
