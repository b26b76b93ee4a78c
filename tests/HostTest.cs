// Test helper: each test starts the host with its own PLAYER_PREFS and PARSE_DATA files and reads
// what the host prints.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public abstract class HostTest : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own temporary directory
    /// holding its prefs and store files.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("runner-test").FullName;
    /// <summary>
    /// Every console print from the host lands in this one growing buffer; Start and Capture return
    /// only the slice added during their call.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Kept so Dispose can hand the console back its original writer.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected HostTest()
    {
        // The prefs file is not created here, so Prefs reads as an empty object until the host or
        // SetPrefs writes it.
        Environment.SetEnvironmentVariable("PLAYER_PREFS", Path.Combine(dir, "prefs.json"));
        // Store reads this file without checking that it exists, so a test must Seed it or let the
        // host write it before reading Store.
        Environment.SetEnvironmentVariable("PARSE_DATA", StoreFile);
        // Environment variables are process-wide, so sign-in values set by an earlier test are
        // cleared; tests sign in only through SignInAs.
        foreach (var v in new[] { "FB_USER", "FB_FRIENDS", "FB_PICTURES" }) Environment.SetEnvironmentVariable(v, null);
        // The synchronized wrapper locks each write, so prints from other threads go into the
        // buffer whole.
        Console.SetOut(TextWriter.Synchronized(output));
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // The recursive delete also removes the prefs and store files the test left behind.
        Directory.Delete(dir, true);
    }

    protected string StoreFile => Path.Combine(dir, "store.json");

    /// <summary>Starts the program afresh, then runs the commands; returns what was printed.</summary>
    protected string Start(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        // Host.Start runs on every call, so calling Start twice in one test acts as a restart. The
        // prefs and store files in the same directory carry over between the two runs.
        Host.Start();
        foreach (var c in commands) Host.Run(c);
        return output.ToString().Substring(from);
    }

    /// <summary>
    /// Unlike Start, this carries on with the running program and does not restart it.
    /// </summary>
    protected string Run(params string[] commands) => Capture(() => { foreach (var c in commands) Host.Run(c); });

    /// <summary>What the action printed.</summary>
    protected string Capture(Action action)
    {
        int from = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(from);
    }

    /// <summary>
    /// The value is an ID followed by a name, as in "42 Ann Smith". Friends are ID and name pairs
    /// separated by semicolons. Passing null clears the variable.
    /// </summary>
    protected static void SignInAs(string user, string friends = null)
    {
        Environment.SetEnvironmentVariable("FB_USER", user);
        Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
    }

    protected JsonObject Prefs => File.Exists(Environment.GetEnvironmentVariable("PLAYER_PREFS"))
        ? JsonNode.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("PLAYER_PREFS"))).AsObject() : new JsonObject();

    /// <summary>
    /// This overwrites the whole file, and each property of the anonymous object becomes one key.
    /// </summary>
    protected static void SetPrefs(object values) =>
        File.WriteAllText(Environment.GetEnvironmentVariable("PLAYER_PREFS"), JsonSerializer.Serialize(values));

    protected JsonObject Store => JsonNode.Parse(File.ReadAllText(StoreFile)).AsObject();

    /// <summary>
    /// The key follows the current month, so in the third month it is "HighScoreMonth3".
    /// </summary>
    protected static string Month => "HighScoreMonth" + DateTime.Now.Month;

    /// <summary>Users 101.. named "User i": best i x 100, total i x 1000; month i x 50 and i x 500; week i x 10 and i x 100.</summary>
    protected void Seed(int users, DateTime? weeklyDate = null)
    {
        // The weekly rows carry this round-trip UTC timestamp in the store's Date object form.
        string iso = (weeklyDate ?? DateTime.Now).ToUniversalTime().ToString("o");
        JsonArray Rows(Func<int, JsonObject> row) => new JsonArray(Enumerable.Range(1, users).Select(i => (JsonNode)row(i)).ToArray());
        // For i = 3 the rows get userID "103", score 300 and total 3000, monthly 150 and 1500, and
        // weekly 30 and 300.
        var store = new JsonObject
        {
            ["HighScoreAllTime"] = Rows(i => new JsonObject { ["userID"] = (100 + i).ToString(), ["playerName"] = "User " + i, ["score"] = i * 100, ["total"] = i * 1000 }),
            [Month] = Rows(i => new JsonObject { ["userID"] = (100 + i).ToString(), ["playerName"] = "User " + i, ["scoreMonthly"] = i * 50, ["totalMonthly"] = i * 500 }),
            ["HighScoreWeek"] = Rows(i => new JsonObject
            {
                ["userID"] = (100 + i).ToString(), ["playerName"] = "User " + i, ["scoreWeekly"] = i * 10, ["totalWeekly"] = i * 100,
                ["WeeklyDate"] = new JsonObject { ["__type"] = "Date", ["iso"] = iso }
            })
        };
        File.WriteAllText(StoreFile, store.ToJsonString());
    }

    /// <summary>
    /// Single throws when the class has no row, or more than one row, for that user.
    /// </summary>
    protected static JsonObject Row(JsonObject store, string cls, string user) =>
        store[cls].AsArray().Select(r => r.AsObject()).Single(r => (string)r["userID"] == user);

    protected static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Throws when no object has that name, because GameObject.Find returns null.
    /// </summary>
    protected static string TextOf(string name) => Find(name).GetComponent<TextMesh>().text;

    /// <summary>
    /// Reaches non-public methods by name; an overloaded name makes GetMethod throw.
    /// </summary>
    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

    protected static T Field<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
