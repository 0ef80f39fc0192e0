// Stand-in for the Facebook SDK (Facebook.Unity), the sign-in service: login always succeeds with the
// user of a profile settings file (GAME_FACEBOOK_PROFILE, else facebook-profile.json beside the program),
// and the Graph calls answer from it: the user's name and e-mail, the friends who play; pictures are blank;
// a shared link is posted.
// As the SDK keeps its login on the device, the login is kept in the PlayerPrefs file until LogOut.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Each callback here runs at once, inside the call that takes it, where the SDK answers later,
    /// after its dialog or network request.
    /// </summary>
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IShareResult : IResult { }

    class Result : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out object found) && found is T typed) { value = typed; return true; }
            value = default(T);
            return false;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        const string SessionKey = "[facebook] logged in";
        public static bool IsLoggedIn
        {
            get { return PlayerPrefs.GetInt(SessionKey) == 1; }
            private set { if (value) PlayerPrefs.SetInt(SessionKey, 1); else PlayerPrefs.DeleteKey(SessionKey); }
        }
        public static string GraphApiVersion { get { return "v3.1"; } }

        static JsonElement Profile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("GAME_FACEBOOK_PROFILE") ?? Path.Combine(AppContext.BaseDirectory, "facebook-profile.json");
                return JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            }
        }

        public static void Init(InitDelegate onInitComplete) { IsInitialized = true; onInitComplete(); }
        public static void ActivateApp() { }
        public static void LogOut() { IsLoggedIn = false; }

        /// <summary>
        /// The permissions are ignored and no dialog is shown, so a login is never cancelled or
        /// failed, as the SDK's can be.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = true;
            string userId = Profile.GetProperty("user").GetProperty("id").GetString();
            string raw = JsonSerializer.Serialize(new { access_token = "fb-token-" + userId, user_id = userId });
            callback(new Result { RawResult = raw, ResultDictionary = ToDictionary(JsonDocument.Parse(raw).RootElement) });
        }

        /// <summary>The share dialog: the user posts the link at once.</summary>
        public static void ShareLink(Uri contentURL, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("[facebook] link shared: " + contentURL);
            callback?.Invoke(new Result { RawResult = JsonSerializer.Serialize(new { postId = "post-" + Guid.NewGuid() }) });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (!IsLoggedIn) { callback(new Result { Error = "not logged in" }); return; }
            JsonElement answer;
            if (query.Contains("/picture")) { callback(new Result { RawResult = "{}", ResultDictionary = new Dictionary<string, object>(), Texture = new Texture2D() }); return; }
            if (query.StartsWith("/me/friends"))
                answer = JsonDocument.Parse(JsonSerializer.Serialize(new { data = Profile.GetProperty("friends") })).RootElement;
            else answer = Profile.GetProperty("user");
            callback(new Result { RawResult = answer.GetRawText(), ResultDictionary = ToDictionary(answer) });
        }

        static Dictionary<string, object> ToDictionary(JsonElement e)
        {
            return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
        }
        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return ToDictionary(e);
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return e.GetString();
                // Every number becomes a double here, while the SDK's JSON parser gives whole
                // numbers as long, so reading one as long fails in this stub.
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
