// Stand-in for the social sign-in SDK. Nothing is signed in at start; the account is a setting:
// FB_USER = "id first last" signs in as that user (without it a login ends with an error),
// FB_FRIENDS = "id first;id first" are the friends who play, and FB_PICTURES is the folder of the
// users' pictures (ID.png). Callbacks arrive on the next frame on the main thread, as the SDK's do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Text { get; }
    public string Error { get; }
}

public static class FB
{
    static string[] user;

    public static bool IsLoggedIn => user != null;
    public static string UserId => user?[0] ?? string.Empty;

    internal static void Reset() => user = null;

    static string[] Account() => Environment.GetEnvironmentVariable("FB_USER")?.Split(' ', StringSplitOptions.RemoveEmptyEntries) is { Length: > 0 } a ? a : null;

    static void Answer(FacebookDelegate callback, FBResult result) => Engine.Post(() => callback?.Invoke(result));

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null) =>
        Engine.Post(() => onInitComplete?.Invoke());

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        string[] account = Account();
        if (account == null)
        {
            Answer(callback, new FBResult(null, "Login failed: no account"));
            return;
        }
        Engine.Post(() =>
        {
            user = account;
            callback?.Invoke(new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { ["user_id"] = account[0] })));
        });
    }

    public static void Logout() => user = null;

    /// <summary>
    /// Only /me, /fql and ID/picture are answered, and the query text after the path is ignored.
    /// Any other path gives an error here, where the SDK sends it to the Graph API.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        string path = query.Split('?')[0];
        string[] parts = path.Trim('/').Split('/');
        object data = null;
        string error = null;
        if (!IsLoggedIn) error = "Not logged in";
        else if (path == "/me")
            data = new Dictionary<string, object> { ["id"] = user[0], ["first_name"] = user.ElementAtOrDefault(1) ?? string.Empty, ["last_name"] = string.Join(" ", user.Skip(2)) };
        else if (path == "/fql")
            data = new Dictionary<string, object>
            {
                ["data"] = (Environment.GetEnvironmentVariable("FB_FRIENDS") ?? string.Empty)
                    .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(f => f.Split(' ', 2)).Select(f => new Dictionary<string, object> { ["uid"] = f[0], ["first_name"] = f.ElementAtOrDefault(1) ?? string.Empty })
                    .ToList()
            };
        else if (parts.Length == 2 && parts[1] == "picture")
        {
            string folder = Environment.GetEnvironmentVariable("FB_PICTURES");
            if (folder == null) error = "No picture for " + parts[0];
            else data = new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = "file://" + folder + "/" + parts[0] + ".png" } };
        }
        else error = "Unsupported path " + path;
        Answer(callback, new FBResult(data == null ? null : JsonSerializer.Serialize(data), error));
    }

    /// <summary>
    /// Posts nothing and shows no dialog: it prints the link and always answers "{}" with no error,
    /// where the SDK opens a share dialog.
    /// </summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        Engine.Print("feed post: " + linkName + " | " + linkCaption + " | " + link);
        Answer(callback, new FBResult("{}"));
    }
}

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
    /// <summary>JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double and bool.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            using var doc = JsonDocument.Parse(json);
            return Convert(doc.RootElement);
        }

        static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out long l) ? l : (object)e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }
}
