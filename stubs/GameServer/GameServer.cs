// Stands in for the game's online server, which is not part of this project; written for this
// project. A WebSocket server on 127.0.0.1:<port> (first argument, default 8787), path "/", that
// speaks the client's wire format through the game's own message classes: quick join, rooms, ready
// and the move echo.
using System;
using System.Collections.Generic;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;
using ZaldeTro;

namespace GameServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8787);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts a server with its own players and rooms; Stop() on the result ends it.
        /// </summary>
        public static WebSocketServer Start(int port)
        {
            EndPoint.KEY = "AES_KEY_16_CHARS";
            // The client adds its INCOMING types to the same table in Websocket.Awake, so the table is
            // kept and only the two OUTCOMING types are set here.
            if (EndPoint.incomingMessageDictionary == null)
                EndPoint.incomingMessageDictionary = new Dictionary<int, Type>();
            EndPoint.incomingMessageDictionary[1 * 256 + 1] = typeof(CommonMessage);
            EndPoint.incomingMessageDictionary[2 * 256 + 1] = typeof(MoveMessage);

            Lobby lobby = new Lobby();
            WebSocketServer server = new WebSocketServer(System.Net.IPAddress.Loopback, port);
            server.AddWebSocketService<Player>("/", player => player.lobby = lobby);
            server.Start();
            return server;
        }
    }

    /// <summary>
    /// State shared by the players of one server. WebSocketSharp calls the players on its own threads,
    /// so it is only touched under lock (lobby).
    /// </summary>
    class Lobby
    {
        public int players;
        public Player waiting;
        public Dictionary<string, List<Player>> rooms = new Dictionary<string, List<Player>>();
    }

    class Player : WebSocketBehavior
    {
        public Lobby lobby;
        string name;
        List<Player> room;
        bool ready;

        protected override void OnOpen()
        {
            lock (lobby)
                name = "player" + ++lobby.players;
        }

        protected override void OnClose(CloseEventArgs e)
        {
            lock (lobby)
            {
                if (lobby.waiting == this)
                    lobby.waiting = null;
                if (room != null)
                    room.Remove(this);
            }
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            BaseMessage msg = BaseMessage.ParseBytesMessage(e.RawData);
            lock (lobby)
            {
                if (msg is MoveMessage && room != null)
                {
                    foreach (Player p in room)
                        p.Send(new MoveResultMessage { move = ((MoveMessage)msg).move }.ToBytes());
                }
                else if (msg is CommonMessage)
                {
                    OnRequest((CommonMessage)msg);
                }
            }
        }

        void OnRequest(CommonMessage cm)
        {
            if (cm.flag == 6)
            {
                Player first = lobby.waiting;
                if (first == null || first == this)
                {
                    lobby.waiting = this;
                    return;
                }
                lobby.waiting = null;
                List<Player> players = NewRoom();
                first.Join(players);
                Join(players);
                first.Send(new QuickJoinResultMessage { youAreInSlot = 1, opponentName = name }.ToBytes());
                Send(new QuickJoinResultMessage { youAreInSlot = 2, opponentName = first.name }.ToBytes());
            }
            else if (cm.flag == 1)
            {
                if (room != null)
                {
                    Send(new CommonResultExMessage { RequestFlag = 1, Code = 1, resultData = "" }.ToBytes());
                    return;
                }
                Join(NewRoom());
                Send(new CommonResultExMessage { RequestFlag = 1, resultData = lobby.rooms.Count.ToString() }.ToBytes());
            }
            else if (cm.flag == 3)
            {
                List<Player> target;
                int code = !lobby.rooms.TryGetValue(cm.requestData, out target) ? 10
                    : target == room ? 0 : target.Count == 2 ? 11 : room != null ? 12 : 0;
                if (code == 0 && target != room)
                    Join(target);
                Send(new CommonResultMessage { RequestFlag = 3, Code = code }.ToBytes());
            }
            else if (cm.flag == 8)
            {
                ready = true;
                if (room != null && room.Count == 2 && room.TrueForAll(p => p.ready))
                {
                    foreach (Player p in room)
                        p.Send(new CommonResultMessage { RequestFlag = 8 }.ToBytes());
                }
            }
        }

        /// <summary>
        /// Room ids are "1", "2", … in the order the rooms were made.
        /// </summary>
        List<Player> NewRoom()
        {
            List<Player> players = new List<Player>();
            lobby.rooms.Add((lobby.rooms.Count + 1).ToString(), players);
            return players;
        }

        void Join(List<Player> players)
        {
            if (room != null)
                room.Remove(this);
            room = players;
            room.Add(this);
            ready = false;
        }
    }
}
