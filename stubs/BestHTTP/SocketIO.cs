// Replacement for BestHTTP's Socket.IO client, handing on to the NuGet package SocketIOClient: it connects
// on construction, keeps trying to reconnect at the options' pace, keeps handlers by event name, emits JSON
// text, and runs every callback on the engine's frame loop. Packet.ToString() is the event as the JSON
// array ["event", arg0, ...].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using BestHTTP.SocketIO.Events;

namespace BestHTTP
{
    /// <summary>Named only in `using`.</summary>
    public static class HTTPManager { }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes { Unknown = -1, Connect = 0, Disconnect = 1, Event = 2, Ack = 3, Error = 4 }
    public enum SocketIOErrors { UnknownTransport, UnknownSid, BadHandshakeMethod, BadRequest, Internal, User, Custom }

    public class Error
    {
        public SocketIOErrors Code { get; }
        public string Message { get; }
        public Error(SocketIOErrors code, string message) { Code = code; Message = message; }
        public override string ToString() { return Code + ": " + Message; }
    }

    public class Packet
    {
        readonly string text;
        public Packet(string eventName, string argumentsJson)
        {
            text = "[" + SimpleJSON.JSONNode.Quote(eventName) + (string.IsNullOrEmpty(argumentsJson) ? "" : "," + argumentsJson) + "]";
        }
        public override string ToString() { return text; }
    }

    public class SocketOptions
    {
        public int ReconnectionAttempts = int.MaxValue;
        public TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(1);
        public bool AutoConnect = true;
    }

    public class SocketManager
    {
        internal readonly SocketIOClient.SocketIO client;
        readonly SocketOptions options;
        int connecting;
        public Socket Socket { get; }

        public SocketManager(Uri uri, SocketOptions options)
        {
            this.options = options;
            client = new SocketIOClient.SocketIO(uri, new SocketIOClient.SocketIOOptions
            {
                Reconnection = false,
                ConnectionTimeout = TimeSpan.FromSeconds(5),
            });
            Socket = new Socket(this);
            Application.NetworkChanged += OnNetworkChanged;
            if (options.AutoConnect) Open();
        }

        /// <summary>The connection drops with the device's network and is made again when it comes back.</summary>
        void OnNetworkChanged(bool online)
        {
            if (Socket.closed) return;
            if (online) Open();
            else Task.Run(async () => { try { await client.DisconnectAsync(); } catch (Exception) { } });
        }

        static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

        /// <summary>Connects, trying again after each failed attempt (an attempt that hangs is given up) at the
        /// options' delay, until one succeeds, the attempts run out, the socket closes or the device goes offline.</summary>
        public void Open()
        {
            if (Interlocked.Exchange(ref connecting, 1) == 1) return;
            Task.Run(async () =>
            {
                for (int attempt = 1; attempt <= options.ReconnectionAttempts && !Socket.closed && Online && !client.Connected; attempt++)
                {
                    Socket.Raise("reconnect_attempt", null, attempt);
                    try
                    {
                        using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                            await client.ConnectAsync(timeout.Token).WaitAsync(timeout.Token);
                    }
                    catch (Exception e)
                    {
                        Socket.Raise("reconnect_failed", null, e.Message);
                        await Task.Delay(options.ReconnectionDelay);
                    }
                }
                Interlocked.Exchange(ref connecting, 0);
            });
        }

        public void Close()
        {
            Application.NetworkChanged -= OnNetworkChanged;
            Socket.closed = true;
            try { client.DisconnectAsync().Wait(2000); } catch (Exception) { }
            client.Dispose();
        }
    }

    public class Socket
    {
        readonly SocketManager manager;
        readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();
        internal bool closed;
        bool wasConnected, reconnecting;

        internal Socket(SocketManager manager)
        {
            this.manager = manager;
            SocketIOClient.SocketIO client = manager.client;
            client.OnConnected += (s, e) =>
            {
                Raise("connect", null);
                if (wasConnected) Raise("reconnect", null);
                wasConnected = true; reconnecting = false;
            };
            client.OnDisconnected += (s, reason) =>
            {
                Raise("disconnect", null, reason);
                if (!reconnecting) { reconnecting = true; Raise("reconnecting", null); }
                manager.Open();
            };
            client.OnError += (s, message) => Raise("error", null, new Error(SocketIOErrors.Internal, message));
            client.OnAny((eventName, context) =>
            {
                string raw = context.RawText;
                // Server events reach handlers with an empty args array and their data only in the
                // packet's JSON text, while BestHTTP decodes the data into args.
                Raise(eventName, ArgumentsOf(raw, eventName));
                return Task.CompletedTask;
            });
        }

        /// <summary>The event's arguments as JSON text ("a0,a1"), from the raw Socket.IO frame.</summary>
        static string ArgumentsOf(string raw, string eventName)
        {
            SimpleJSON.JSONNode frame = SimpleJSON.JSON.Parse(raw.Substring(raw.IndexOf('[')));
            List<string> args = frame.Children.Select(c => c.ToString()).ToList();
            if (args.Count > 0 && frame[0].Value == eventName) args.RemoveAt(0);
            return string.Join(",", args);
        }

        public bool IsOpen { get { return manager.client.Connected && !closed; } }

        public void On(string eventName, SocketIOCallback callback)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out List<SocketIOCallback> list)) handlers[eventName] = list = new List<SocketIOCallback>();
                list.Add(callback);
            }
        }
        public void On(SocketIOEventTypes type, SocketIOCallback callback) { On(NameOf(type), callback); }

        public void Off() { lock (handlers) handlers.Clear(); }
        public void Off(string eventName, SocketIOCallback callback)
        {
            lock (handlers) if (handlers.TryGetValue(eventName, out List<SocketIOCallback> list)) list.Remove(callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            if (IsOpen) manager.client.EmitAsync(eventName, args.ToList());
            return this;
        }

        public void Disconnect()
        {
            closed = true;
            manager.client.DisconnectAsync();
        }

        static string NameOf(SocketIOEventTypes type)
        {
            // Every type other than Connect and Disconnect maps to "error" here, so On(Event) or
            // On(Ack) registers an error handler; BestHTTP gives each type its own event name.
            return type == SocketIOEventTypes.Connect ? "connect" : type == SocketIOEventTypes.Disconnect ? "disconnect" : "error";
        }

        /// <summary>Queues the event's handlers to run on the frame loop.</summary>
        internal void Raise(string eventName, string argumentsJson, params object[] args)
        {
            Engine.Post(() =>
            {
                SocketIOCallback[] list;
                lock (handlers) list = handlers.TryGetValue(eventName, out List<SocketIOCallback> found) ? found.ToArray() : new SocketIOCallback[0];
                Packet packet = new Packet(eventName, argumentsJson);
                foreach (SocketIOCallback callback in list)
                {
                    try { callback(this, packet, args); }
                    catch (Exception e) { Debug.LogError(e); }
                }
            });
        }
    }
}
