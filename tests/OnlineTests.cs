/*
 * Tests online play through the in-process host against a second WebSocket client connected to
 * Driver's server. Each message that client receives is parsed and queued, and the queue is
 * checked at the end. A second test starts a local server that closes every session on open, shows
 * the shared Websocket ends up unconnected, and then reconnects it to Driver's server.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;
using ZaldeTro;

public class OnlineTests
{
    [Fact]
    public void QuickJoinReadyAndAMoveReachBothPlayers()
    {
        Driver.ToMenu();
        var received = new ConcurrentQueue<BaseMessage>();
        using (var other = new WebSocket("ws://127.0.0.1:" + Driver.Port + "/"))
        {
            // OnMessage runs on the socket's own thread, so parsed messages go into a
            // ConcurrentQueue that the test thread reads.
            other.OnMessage += (sender, e) => received.Enqueue(BaseMessage.ParseBytesMessage(e.RawData));
            other.Connect();
            Driver.Run(true, "wait 1", "click online", "click play_random", "wait 1");
            other.Send(new CommonMessage { flag = 6 }.ToBytes());
            string paired = Driver.Run(true, "wait 2", "show");
            Assert.Contains("scene: game", paired);
            Assert.Contains("text opp_name: player", paired);
            Assert.Contains("button ready", paired);

            other.Send(new CommonMessage { flag = 8 }.ToBytes());
            string started = Driver.Run(true, "click ready", "wait 2", "show");
            Assert.DoesNotContain("button ready", started);
            Assert.False(BoardManager.instance.isPause);

            // Tapping (1,2) then (4,2) moves the piece on row 2 from column 1 to column 4, which
            // the printed row shows.
            string moved = Driver.Run(true, "tap 1 2", "tap 4 2", "wait 2", "show");
            Assert.Contains("2 . . . . 炮 . . 炮 .", moved);
            // The pause gives the other client's thread time to enqueue the relayed messages
            // before the queue is checked.
            Thread.Sleep(200);
            Assert.Contains(received, msg => msg is QuickJoinResultMessage join && join.youAreInSlot == 2);
            // The move arrives in the same packed form GB.ChessMoveToInt produces.
            Assert.Contains(received, msg => msg is MoveResultMessage move && move.move == GB.ChessMoveToInt(1, 2, 4, 2));
        }
    }

    class CloseAtOnce : WebSocketBehavior
    {
        /// <summary>
        /// Each session is closed as soon as it opens, with no close reason.
        /// </summary>
        protected override void OnOpen() { Sessions.CloseSession(ID); }
    }

    [Fact]
    public void AServerClosingWithNoReasonLeavesTheClientUnconnected()
    {
        Driver.ToMenu();
        // A separate free port keeps this server apart from Driver's.
        int port = Driver.FreePort();
        var server = new WebSocketServer(IPAddress.Loopback, port);
        server.AddWebSocketService<CloseAtOnce>("/");
        server.Start();
        try
        {
            Websocket.instance.Connect("ws://127.0.0.1:" + port + "/", null);
            Driver.Run(true, "wait 1");
            Assert.False(Websocket.instance.IsConnected);
        }
        finally
        {
            server.Stop();
            // The shared Websocket is pointed back at Driver's server so later tests find it
            // connected.
            Websocket.instance.Connect("ws://127.0.0.1:" + Driver.Port + "/", null);
            Driver.Run(true, "wait 1");
        }
    }
}
