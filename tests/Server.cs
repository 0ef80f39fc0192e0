// The game server stand-in for online tests: started on a free port with the remote-config settings
// pointing the game at it, and a plain socket.io client for a second player.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public sealed class Server : IDisposable
{
    readonly Process process;
    readonly string config = Path.Combine(Path.GetTempPath(), "remote-config-" + Guid.NewGuid() + ".json");
    public readonly int port;
    public string Url { get { return "http://127.0.0.1:" + port; } }

    public static string Root
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.js"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    /// <summary>A new server stand-in, on a free port unless one is given.</summary>
    public Server(int turnSeconds = 20, string latestAppVersion = "1.0", string remoteConfig = "", int port = 0)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, port);
        probe.Start();
        this.port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var start = new ProcessStartInfo("node", "server.js " + this.port)
        {
            WorkingDirectory = Path.Combine(Root, "stubs", "server"),
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["TURN_SECONDS"] = turnSeconds.ToString();
        start.Environment["LATEST_APP_VERSION"] = latestAppVersion;
        process = Process.Start(start);
        string line = process.StandardOutput.ReadLine();
        if (line == null || !line.Contains("listening")) throw new Exception("server stand-in did not start: " + process.StandardError.ReadToEnd());
        string defaults = File.ReadAllText(Path.Combine(Root, "stubs", "Firebase", "remote-config.json")).Replace("http://127.0.0.1:3000", Url).TrimEnd();
        File.WriteAllText(config, defaults.Substring(0, defaults.Length - 1) + remoteConfig + "}");
        Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", config);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null);
        try { process.Kill(true); } catch (InvalidOperationException) { }
        File.Delete(config);
    }
}

/// <summary>A second player: a plain socket.io client that sends JSON text and keeps what it receives.</summary>
public sealed class Peer : IDisposable
{
    readonly SocketIOClient.SocketIO client;
    public readonly ConcurrentQueue<(string name, JsonNode data)> received = new ConcurrentQueue<(string, JsonNode)>();
    int seen;
    public string roomId;

    public Peer(Server server)
    {
        client = new SocketIOClient.SocketIO(new Uri(server.Url));
        client.OnAny((name, context) =>
        {
            string raw = context.RawText;
            JsonArray frame = JsonNode.Parse(raw.Substring(raw.IndexOf('['))).AsArray();
            received.Enqueue((name, frame.Count > 1 ? frame[1]?.DeepClone() : null));
            return Task.CompletedTask;
        });
        client.ConnectAsync().Wait(10000);
    }

    public void Emit(string name, object data)
    {
        client.EmitAsync(name, new object[] { System.Text.Json.JsonSerializer.Serialize(data) }).Wait(5000);
    }

    /// <summary>The first event of that name received so far, waiting for it up to ten seconds.</summary>
    public JsonNode Get(string name, Func<JsonNode, bool> match = null)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 10)
        {
            var found = received.FirstOrDefault(e => e.name == name && (match == null || match(e.data)));
            if (found.name != null) return found.data;
            UnityEngine.Engine.Step(0.02f);
            Thread.Sleep(5);
        }
        throw new TimeoutException("no " + name + " received");
    }

    /// <summary>The next event of that name after the last one Next returned, waiting for it up to ten seconds.</summary>
    public JsonNode Next(string name, Func<JsonNode, bool> match = null)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 10)
        {
            var all = received.ToArray();
            for (int i = seen; i < all.Length; i++)
                if (all[i].name == name && (match == null || match(all[i].data))) { seen = i + 1; return all[i].data; }
            UnityEngine.Engine.Step(0.02f);
            Thread.Sleep(5);
        }
        throw new TimeoutException("no further " + name + " received");
    }

    /// <summary>Waits for this peer's turn, then rolls and, when a token is given, moves it to that square.</summary>
    public void Play(int peer, int dice, int token = -1, int to = 0)
    {
        Next("current_turn", d => d["current_turn_peer_id"].GetValue<int>() == peer);
        Emit("send_dice", new { room_id = roomId, peer_id = peer, dice_value = dice });
        if (token >= 0) Emit("send_token_move", new { peer_id = peer, room_id = roomId, token_id = token, token_local_position = to });
    }

    /// <summary>Logs in with a Facebook id and returns the user data.</summary>
    public JsonNode LoginWithFacebook(string id, string name)
    {
        Emit("add_facebookuser", new { user_id = id, user_name = name, user_email = "", os = "Android", device_id = name });
        return Login();
    }

    /// <summary>Logs in as a new guest and returns the user data.</summary>
    public JsonNode LoginAsGuest()
    {
        Emit("add_guestuser", new { os = "Android", device_id = Guid.NewGuid().ToString(), user_dp_id = 1, country = "" });
        return Login();
    }

    JsonNode Login()
    {
        string token = Get("auth_token")["auth_token"].GetValue<string>();
        Emit("get_userdata", new { auth_token = token, app_version = "1.0", fcm_token = "", isfinding_previousroom = false });
        return Get("user_data")["data"];
    }

    public void Dispose() { client.Dispose(); }
}
