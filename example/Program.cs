using System;
using System.Diagnostics;
using System.Threading;

using Sfs2X.Entities.Data;
using SmartFoxClient;

namespace Example
{
    /// <summary>
    /// Usage: Example HOST PORT USER ZONE. Connects, logs in, sends an extension request in the
    /// room and then at zone level, logs out and disconnects, printing every event on the way.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            PrintingHandler handler = new PrintingHandler(Console.Out);
            ClientServices.Instance = new ClientServices(handler, true, handler.Print);
            ClientServices.Instance.Connect(args[0], int.Parse(args[1]));
            Pump();
            if (!ClientServices.Instance.IsConnected())
            {
                return;
            }
            ClientServices.Instance.Login(args[2], "", args[3], null);
            Pump();
            if (handler.LoginFailed)
            {
                ClientServices.Instance.Disconnect();
                Pump();
                return;
            }
            Console.WriteLine("My id: " + ClientServices.Instance.GetMyID());
            ClientServices.Instance.SendRequest("hello", Ready());
            ClientServices.Instance.KeepAlive();
            Pump();
            ClientServices.Instance.LeaveRoom();
            Pump();
            ClientServices.Instance.SendRequest("hello", Ready());
            Pump();
            ClientServices.Instance.Logout();
            Pump();
            ClientServices.Instance.Disconnect();
            Pump();
            ClientServices.Instance.KeepAlive();
        }

        private static SFSObject Ready()
        {
            SFSObject data = new SFSObject();
            data.PutBool("ready", true);
            return data;
        }

        // Dispatches the queued events for about half a second.
        private static void Pump()
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 500)
            {
                ClientServices.Instance.FixedUpdate();
                Thread.Sleep(10);
            }
        }
    }
}
