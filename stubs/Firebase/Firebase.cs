// Stand-in for the Firebase SDK: the dependency check passes; Remote Config returns the callers' defaults
// overlaid with the values of a settings file (GAME_REMOTE_CONFIG, else remote-config.json beside the
// program); Messaging hands out a token and raises a message only when a test or the host's `push` command
// injects one; a task's continuation can be run on the main thread (the engine's frame loop).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase
{
    /// <summary>
    /// Every answer here is fixed or read from local data, and no Firebase service is contacted.
    /// </summary>
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdating, UnavailableUpdaterequired, UnavailableOther }
    public enum LogLevel { Verbose, Debug, Info, Warning, Error, Assert }

    public static class FirebaseApp
    {
        public static LogLevel LogLevel { get; set; }
        /// <summary>
        /// Always Available here, whatever the device; the real check can report missing or
        /// outdated Google Play services.
        /// </summary>
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(done => UnityEngine.Engine.Post(() => continuation(done)));
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        readonly string text;
        internal ConfigValue(string text) { this.text = text ?? ""; }
        public string StringValue { get { return text; } }
        public bool BooleanValue { get { return text == "true" || text == "1"; } }
        public double DoubleValue { get { return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0.0; } }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> fetched, active = new Dictionary<string, string>();
        public static ConfigInfo Info { get; } = new ConfigInfo();

        static string Text(object value)
        {
            switch (value)
            {
                case bool b: return b ? "true" : "false";
                case IFormattable f: return f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                default: return value?.ToString() ?? "";
            }
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var pair in values) defaults[pair.Key] = Text(pair.Value);
        }

        public static ConfigValue GetValue(string key)
        {
            if (active.TryGetValue(key, out string value) || defaults.TryGetValue(key, out value)) return new ConfigValue(value);
            return new ConfigValue("");
        }

        /// <summary>Reads the settings file; a missing or broken file is a failed fetch.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            // The cacheExpiration is ignored and the file is read anew on every call, while the
            // real fetch serves cached values until they expire.
            string file = Environment.GetEnvironmentVariable("GAME_REMOTE_CONFIG") ?? Path.Combine(AppContext.BaseDirectory, "remote-config.json");
            try
            {
                fetched = new Dictionary<string, string>();
                foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                    fetched[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                Info.LastFetchStatus = LastFetchStatus.Success;
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                Info.LastFetchStatus = LastFetchStatus.Failure;
                Info.LastFetchFailureReason = FetchFailureReason.Error;
            }
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            active = fetched;
            fetched = null;
            return true;
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseNotification
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public class FirebaseMessage
    {
        public string From { get; set; } = "";
        public FirebaseNotification Notification { get; set; }
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public static class FirebaseMessaging
    {
        static EventHandler<TokenReceivedEventArgs> tokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>The device's token is handed out as soon as someone listens for it.</summary>
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            // Each handler is called at once, inside the add, with a null sender; the real SDK
            // raises the event later, once a token has been issued.
            add { tokenReceived += value; value(null, new TokenReceivedEventArgs("fcm-" + UnityEngine.SystemInfo.deviceUniqueIdentifier)); }
            remove { tokenReceived -= value; }
        }

        /// <summary>A push message arriving (only a test or the host injects one).</summary>
        public static void Receive(FirebaseMessage message) { MessageReceived?.Invoke(null, new MessageReceivedEventArgs(message)); }
    }
}
