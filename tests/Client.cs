using System.Diagnostics;
using System.IO;
using System.Threading;

using Example;
using SmartFoxClient;
using SmartFoxServer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A ClientServices joined to the example's handler, whose output, print callback lines
    /// included, is captured.
    /// </summary>
    public class Client
    {
        public Client(bool debug = true, bool print = true)
        {
            Output = new StringWriter();
            PrintingHandler handler = new PrintingHandler(Output);
            Services = new ClientServices(handler, debug, print ? handler.Print : null);
        }

        public StringWriter Output { get; private set; }

        public ClientServices Services { get; private set; }

        public static int StartServer(string room)
        {
            return new Server("BasicExamples", room).Start(0);
        }

        // Pumps FixedUpdate until the output holds text, for five seconds at most.
        public void Await(string text)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Output.ToString().Contains(text))
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "No " + text + " in:\n" + Output);
                Services.FixedUpdate();
                Thread.Sleep(10);
            }
        }

        // Connects to the server stand-in on port, logs in to its zone and waits to join its room.
        public Client LogIn(int port, string user)
        {
            Services.Connect("localhost", port);
            Await("OnConnection: success=True");
            Services.Login(user, "", "BasicExamples", null);
            Await("OnRoomJoin:");
            return this;
        }
    }
}
