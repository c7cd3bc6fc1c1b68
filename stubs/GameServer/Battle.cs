// Stand-in for the game server's battle side: a plain websocket relay on the server stand-in's port. A client opens
// /roomId/entityId; per room it keeps each entity's last reported state (position, hp max, moving, experience) and
// sends every connected client 'Da' frames: its heroes, the ranking, and the end flag of a timed room once its time is
// up. It plays no bots, hits, deaths or food; a test may hand a room a frame of its own (a kill, a death, an end).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public static class Battle
    {
        class Hero
        {
            public long Eid, Up;
            public int Uid, Skin, X, Y, Score, Mode = -1, Moving, HpMax = 100;
            public string Name;
            public WebSocket Socket;
            public bool EndSent;
        }

        class Room
        {
            // Seats: a ranked room's players a side; its board lists the seats of both sides, entity ids 1 to 2 * Seats.
            public int Id, Mode, Seconds, Seats;
            public long Created;
            public JsonObject Data;
            public readonly SortedDictionary<long, Hero> Heroes = new SortedDictionary<long, Hero>();
            // Once a test hands the room a frame, the room sends only the frames handed to it.
            public readonly Queue<byte[]> Handed = new Queue<byte[]>();
            public bool Handing;
        }

        static readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        static Timer ticker;

        // Modes (EModeType numbers) whose rooms end by time, whose frames carry the team board, and the royale.
        static bool Timed(int mode) { return mode == 2 || mode == 3 || mode == 11 || mode == 12; }
        static bool Teams(int mode) { return mode == 2 || mode == 3; }
        static bool Royale(int mode) { return mode == 8 || mode == 9 || mode == 10; }

        // A match room that Server made: its entities become the room's heroes at their starting places.
        public static void Open(int roomId, int mode, JsonObject data)
        {
            Room room = new Room { Id = roomId, Mode = mode, Data = data, Created = Now(), Seconds = (int?)data["roomOpenTime"] ?? 0 };
            if (mode == 3) room.Seats = (int?)Server.Settings["qualifyingUserCount"] ?? 5;
            foreach (KeyValuePair<string, JsonNode> e in (JsonObject)data["entities"]) Add(room, e.Value);
            lock (rooms) rooms[roomId] = room;
            lock (rooms) ticker ??= new Timer(_ => Tick(), null, 50, 50);
        }

        // A quick match joins an open room of its mode (a client of it is playing and it has under six heroes): the
        // player is its next entity. Null when there is none.
        public static JsonObject Join(int mode, int userId, string nick, int skin)
        {
            lock (rooms)
            {
                Room room = rooms.Values.FirstOrDefault(r => r.Mode == mode && !Ended(r) && r.Heroes.Count < 6 && r.Heroes.Values.Any(h => h.Socket != null));
                if (room == null) return null;
                long eid = room.Heroes.Keys.Max() + 1;
                JsonNode entity = Server.Entity(eid, userId, nick, skin, (int)eid - 1);
                room.Data["entities"]["1." + eid] = entity;
                Add(room, JsonNode.Parse(entity.ToJsonString()));
                return (JsonObject)JsonNode.Parse(room.Data.ToJsonString());
            }
        }

        static void Add(Room room, JsonNode e)
        {
            room.Heroes[(long)e["eid"]] = new Hero
            {
                Eid = (long)e["eid"], Uid = (int)e["hattr"]["uid"], Name = Uri.UnescapeDataString((string)e["hattr"]["name"]),
                Skin = (int)e["hattr"]["skinId"], X = (int)e["loc"]["x"], Y = (int)e["loc"]["y"],
            };
        }

        // The player leaves the room (the quit task, or its socket closes); a room that nobody plays in any more closes.
        public static void Leave(int roomId, long eid)
        {
            lock (rooms)
            {
                if (!rooms.TryGetValue(roomId, out Room room)) return;
                room.Heroes.Remove(eid);
                if (!room.Heroes.Values.Any(h => h.Socket != null)) rooms.Remove(roomId);
            }
        }

        // For tests: sends the room's clients this frame; from then on the room sends only handed frames.
        public static void Hand(int roomId, byte[] frame)
        {
            lock (rooms)
            {
                if (!rooms.TryGetValue(roomId, out Room room)) return;
                room.Handing = true;
                room.Handed.Enqueue(frame);
            }
        }

        // For tests: the server closes this entity's connection, as a dropped one.
        public static void Drop(int roomId, long eid)
        {
            WebSocket socket;
            lock (rooms) socket = rooms.TryGetValue(roomId, out Room room) && room.Heroes.TryGetValue(eid, out Hero hero) ? hero.Socket : null;
            socket?.CloseOutputAsync(WebSocketCloseStatus.EndpointUnavailable, "dropped", CancellationToken.None).Wait(1000);
        }

        public static async void Accept(HttpListenerContext ctx)
        {
            string[] path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
            Room room;
            lock (rooms) rooms.TryGetValue(path.Length == 2 && int.TryParse(path[0], out int id) ? id : -1, out room);
            if (room == null || !long.TryParse(path[1], out long eid))
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            WebSocket socket;
            try { socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket; }
            catch (Exception) { return; }
            Hero hero;
            lock (rooms)
            {
                // An entity of the room's data that the room no longer holds (its connection closed) comes back as itself.
                JsonNode listed = ((JsonObject)room.Data["entities"]).Select(e => e.Value).FirstOrDefault(e => (long)e["eid"] == eid);
                if (!room.Heroes.ContainsKey(eid) && listed != null) Add(room, listed);
                if (!room.Heroes.TryGetValue(eid, out hero)) room.Heroes[eid] = hero = new Hero { Eid = eid, Name = "", Skin = 1 };
                hero.Socket = socket;
            }
            byte[] buffer = new byte[16384];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    int n = 0;
                    WebSocketReceiveResult r;
                    do
                    {
                        r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, n, buffer.Length - n), CancellationToken.None);
                        n += r.Count;
                    } while (!r.EndOfMessage && n < buffer.Length);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    Report(room, hero, Encoding.UTF8.GetString(buffer, 0, n));
                }
            }
            catch (Exception) { }
            // Only the hero that still holds this connection leaves: a reconnect may have taken it over already.
            lock (rooms) if (hero.Socket == socket) { hero.Socket = null; Leave(room.Id, eid); }
            try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch (Exception) { }
        }

        // The client's upload: {timestamp, x, y (hundredths), pairType, args: {hpMax, moving, incExp}}.
        static void Report(Room room, Hero hero, string text)
        {
            JsonObject m;
            try { m = JsonNode.Parse(text) as JsonObject; } catch (Exception) { return; }
            if (m == null) return;
            lock (rooms)
            {
                hero.Up = (long?)m["timestamp"] ?? hero.Up;
                hero.X = (int?)m["x"] ?? hero.X;
                hero.Y = (int?)m["y"] ?? hero.Y;
                hero.Mode = (int?)m["pairType"] ?? hero.Mode;
                if (m["args"] is JsonObject a)
                {
                    hero.HpMax = (int)((double?)a["hpMax"] ?? hero.HpMax);
                    hero.Moving = (int?)a["moving"] ?? 0;
                    hero.Score += Math.Max(0, (int?)a["incExp"] ?? 0);
                }
            }
        }

        static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        static bool Ended(Room r) { return Timed(r.Mode) && r.Seconds > 0 && Now() - r.Created >= r.Seconds * 1000L; }

        static void Tick()
        {
            List<(WebSocket, byte[])> sends = new List<(WebSocket, byte[])>();
            lock (rooms)
            {
                foreach (Room room in rooms.Values)
                {
                    List<Hero> clients = room.Heroes.Values.Where(h => h.Socket != null).ToList();
                    if (room.Handing)
                    {
                        while (room.Handed.Count > 0) { byte[] f = room.Handed.Dequeue(); foreach (Hero c in clients) sends.Add((c.Socket, f)); }
                        continue;
                    }
                    foreach (Hero c in clients) sends.Add((c.Socket, Frame(room, c)));
                }
            }
            foreach ((WebSocket s, byte[] f) in sends)
            {
                try { s.SendAsync(new ArraySegment<byte>(f), WebSocketMessageType.Binary, true, CancellationToken.None).Wait(1000); }
                catch (Exception) { }
            }
        }

        // One frame as the client parses it (NetByteClassData.getHerosListNew, then NetManager's sections), in the
        // layout of the client's mode.
        static byte[] Frame(Room room, Hero me)
        {
            int mode = me.Mode >= 0 ? me.Mode : room.Mode;
            List<byte> b = new List<byte> { (byte)'D', (byte)'a', 0 };
            b.AddRange(BitConverter.GetBytes(Now()));
            b.AddRange(BitConverter.GetBytes(me.Up));
            foreach (Hero h in room.Heroes.Values)
            {
                b.AddRange(new byte[] { 0x45, 0x6e, 0 });
                b.AddRange(BitConverter.GetBytes(h.Eid));
                if (Royale(mode)) b.Add(0);
                b.AddRange(BitConverter.GetBytes((short)h.X));
                b.AddRange(BitConverter.GetBytes((short)h.Y));
                b.AddRange(BitConverter.GetBytes((float)h.HpMax));
                b.AddRange(BitConverter.GetBytes(0f));
                b.AddRange(BitConverter.GetBytes(h.Uid));
                Name(b, h.Name);
                b.Add(1);
                b.AddRange(BitConverter.GetBytes(h.Score));
                b.AddRange(BitConverter.GetBytes((short)h.HpMax));
                b.Add((byte)h.Moving);
                b.AddRange(BitConverter.GetBytes(Now()));
                b.AddRange(BitConverter.GetBytes((short)0));
                b.AddRange(BitConverter.GetBytes((short)0));
                b.Add((byte)h.Skin);
                if (Royale(mode)) b.Add(0);
            }
            List<Hero> ranked = room.Heroes.Values.OrderByDescending(h => h.Score).ThenBy(h => h.Eid).ToList();
            bool end = Ended(room) && !me.EndSent;
            me.EndSent |= end;
            if (Teams(mode))
            {
                // A ranked room lists every seat, a seat that nobody holds as a blank row.
                List<(long, Hero)> rows = room.Seats > 0
                    ? Enumerable.Range(1, 2 * room.Seats).Select(e => ((long)e, room.Heroes.GetValueOrDefault(e))).ToList()
                    : ranked.Select(h => (h.Eid, h)).ToList();
                b.AddRange(new byte[] { 0x83, 0x8c, (byte)rows.Count });
                foreach ((long eid, Hero h) in rows)
                {
                    b.AddRange(BitConverter.GetBytes((int)eid));
                    Name(b, h?.Name ?? "");
                    b.AddRange(BitConverter.GetBytes(h?.Skin ?? 0));
                    b.AddRange(BitConverter.GetBytes(0));
                }
                if (end) b.AddRange(new byte[] { 0x84, 0x8d, 1 });
            }
            else
            {
                b.AddRange(new byte[] { (byte)'s', (byte)'l', (byte)ranked.Count });
                for (int i = 0; i < ranked.Count; i++)
                {
                    Hero h = ranked[i];
                    b.AddRange(BitConverter.GetBytes((int)h.Eid));
                    b.Add((byte)(i + 1));
                    Name(b, h.Name);
                    if (mode != 11) b.AddRange(BitConverter.GetBytes(h.Score));
                    b.AddRange(BitConverter.GetBytes(h.Skin));
                    if (mode == 11 || Royale(mode)) b.AddRange(BitConverter.GetBytes(0));
                    if (Royale(mode)) b.AddRange(BitConverter.GetBytes(0));
                }
                if (end) b.AddRange(new byte[] { (byte)'t', (byte)'m', 1 });
            }
            if (mode == 10) b.AddRange(new byte[] { (byte)'s', (byte)'`', (byte)room.Heroes.Count, (byte)room.Heroes.Count });
            return b.ToArray();
        }

        static void Name(List<byte> b, string name)
        {
            b.AddRange(Encoding.UTF8.GetBytes(name));
            b.Add(0);
        }
    }
}
