// The menu through the host's Menu scene and commands, and the rules it rests on.
using System.Text.Json.Nodes;
using UnityEngine;

public class MenuTests : HostTest
{
    /// <summary>
    /// Reads the text of the message object that the tests inspect.
    /// </summary>
    static string MessageText => TextOf("Message text");

    [Fact]
    public void StartOpensTheMenuWithMusicAndSoundsAndExits()
    {
        // Standard input gets just one line starting with #; the test only goes on if the directly
        // invoked entry point returns after reading it.
        Console.SetIn(new StringReader("# nothing to do\n"));
        typeof(Host).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        string printed = Start();
        foreach (var sound in new[] { "MenuMusic", "flickerPowerSound", "TransitionOpenSound", "OpenLogoAnimationSound" })
            Assert.Contains("sound played: " + sound, printed);
        // The animation named like its object is set to run backwards, at speed -1.
        Assert.Equal(-1f, Find("Ekran se pali").animation["Ekran se pali"].speed);
        Assert.NotNull(Find("FBLogin"));
        Assert.Null(Find("FBLogOut"));
        Assert.NotNull(Find("Rate"));
        // Highscore cannot be clicked until the user signs in.
        Assert.False(Find("Highscore").collider.enabled);
    }

    [Fact]
    public void PlayLoadsTheGameAfterTheTransition()
    {
        // Half a second in, the closing sound has played but the scene is not loaded yet; it has
        // loaded by 1.5 seconds.
        string printed = Start("click Play", "wait 0.5");
        Assert.Contains("sound played: TransitionCloseSound", printed);
        Assert.DoesNotContain("level loaded: GameScene", printed);
        Assert.Contains("level loaded: GameScene", Run("wait 1"));
    }

    [Fact]
    public void TutorialClearsItsPrefAndQuitOrEscapeCallsTheExit()
    {
        // The tutorial pref is a string here, and clicking Tutorial removes the key entirely.
        SetPrefs(new { Tutorial = "1" });
        Start("click Tutorial");
        Assert.False(Prefs.ContainsKey("Tutorial"));
        // Each Start restarts the host, so the quit click and the Escape key are checked
        // separately.
        Assert.Contains("activity call: ShowAdExit", Start("click quit", "wait 1"));
        Assert.Contains("activity call: ShowAdExit", Start("key Escape", "wait 1"));
    }

    [Fact]
    public void TogglesFollowAndAreReadAtTheNextStart()
    {
        // Both toggles turn off; the prefs store them as 0 and their sprites switch to the
        // inactive ones.
        string printed = Start("click musicToggle", "click soundToggle");
        Assert.Contains("sound stopped: MenuMusic", printed);
        Assert.Equal("InactiveMusic", Find("musicToggle").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("InactiveSound", Find("soundToggle").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0, (int)Prefs["musicOn"]);
        Assert.Equal(0, (int)Prefs["soundOn"]);
        // After the restart the stored zeros are honoured, so nothing plays at all and the sound
        // toggle starts inactive.
        printed = Start("click Play");
        Assert.DoesNotContain("sound played", printed);
        Assert.Equal("InactiveSound", Find("soundToggle").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void FirstStartStoresBothSettingsOn()
    {
        Start();
        Assert.Equal(1, (int)Prefs["soundOn"]);
        Assert.Equal(1, (int)Prefs["musicOn"]);
        // A stored 7 does not count as music on.
        SetPrefs(new { soundOn = 1, musicOn = 7 });
        Assert.DoesNotContain("MenuMusic", Start());
    }

    [Fact]
    public void RateOpensTheStoreOnceAndShareSignsInFirst()
    {
        Assert.Contains("URL opened: https://play.google.com/store/apps/details?id=com.Project.Z.Runner&hl=en", Start("click Rate"));
        // The Rate button goes away after one use, and it stays gone across a restart.
        Assert.Null(Find("Rate"));
        Start();
        Assert.Null(Find("Rate"));

        SignInAs("42 Ann Smith");
        // The user is not signed in yet, so Share signs in first and posts half a second later. A
        // second click posts at once.
        string printed = Run("click Share");
        Assert.DoesNotContain("feed post", printed);
        Assert.Contains("feed post: Project Z Runner", Run("wait 0.5"));
        Assert.Contains("feed post: Project Z Runner", Run("click Share"));
    }

    [Fact]
    public void SignInReadsOrCreatesTheRowsAndSignOutGreysHighscore()
    {
        SignInAs("42 Ann Smith");
        // With no rows yet, sign-in builds them from the device's best and total. The month row
        // takes the name after the ID, and the week row starts at zero.
        SetPrefs(new { highScore = 300, total = 900 });
        Start("click FBLogin", "wait 2");
        Assert.Equal("Loading User Info!", MessageText);
        var store = Store;
        Assert.Equal(300, (int)Row(store, "HighScoreAllTime", "42")["score"]);
        Assert.Equal(900, (int)Row(store, "HighScoreAllTime", "42")["total"]);
        Assert.Equal("Ann Smith", (string)Row(store, Month, "42")["playerName"]);
        Assert.Equal(0, (int)Row(store, "HighScoreWeek", "42")["scoreWeekly"]);
        var highscore = Find("Highscore");
        Assert.True(highscore.collider.enabled);
        // Once Highscore is enabled, its first child turns white and its second black.
        Assert.Equal(Color.white, highscore.transform.GetChild(0).GetComponent<TextMesh>().color);
        Assert.Equal(Color.black, highscore.transform.GetChild(1).GetComponent<TextMesh>().color);
        Assert.NotNull(Find("FBLogOut"));

        // Restarting without a click signs in again on its own, until sign-out removes the
        // autoLogin pref.
        Start("wait 2");
        Assert.True(FB.IsLoggedIn);
        Assert.True(Find("Highscore").collider.enabled);
        Run("click FBLogOut");
        Assert.False(FB.IsLoggedIn);
        Assert.False(Find("Highscore").collider.enabled);
        Assert.False(Prefs.ContainsKey("autoLogin"));
        Start("wait 1");
        Assert.False(FB.IsLoggedIn);
    }

    [Fact]
    public void SignInWithAnotherAccountClearsTheDevicePrefs()
    {
        // The stored FaceID 7 differs from 42, so the device prefs are reset: rated goes away and
        // the old best of 50 is not carried into the new row.
        SignInAs("42 Ann Smith");
        SetPrefs(new { FaceID = "7", rated = 1, highScore = 50 });
        Start("click FBLogin", "wait 2");
        Assert.Equal("42", (string)Prefs["FaceID"]);
        Assert.False(Prefs.ContainsKey("rated"));
        Assert.Equal(0, (int)Row(Store, "HighScoreAllTime", "42")["score"]);
    }

    [Fact]
    public void SignInFailuresShowTheirMessages()
    {
        // FB_USER is unset, so the sign-in fails within 0.2 seconds.
        Start("click FBLogin", "wait 0.2");
        Assert.Equal("Login Error!", MessageText);
        Assert.False(FB.IsLoggedIn);

        // A store that cannot be parsed keeps the user info loading. Play then reports that
        // retrieval is still going on, and after 8.5 seconds in all the sign-in gives up and shows
        // the login button again.
        File.WriteAllText(StoreFile, "{ not json");
        SignInAs("42 Ann Smith");
        Start("click FBLogin", "wait 1.5", "click Play", "wait 1");
        Assert.Equal("Still Retrieving Info", MessageText);
        Run("wait 6");
        Assert.Equal("Error Logging In!", MessageText);
        Assert.False(FB.IsLoggedIn);
        Assert.NotNull(Find("FBLogin"));
    }

    [Fact]
    public void LastWeeksRowIsZeroedAndABetterDeviceBestKeptAtSignIn()
    {
        // User 101's seeded best is 100 and total 1000; the device holds 300 and 1500, and the
        // week row is dated 14 days back.
        Seed(1);
        SetPrefs(new { FaceID = "101", highScore = 300, total = 1500 });
        var store = Store;
        Row(store, "HighScoreWeek", "101")["WeeklyDate"]["iso"] = DateTime.UtcNow.AddDays(-14).ToString("o");
        File.WriteAllText(StoreFile, store.ToJsonString());
        SignInAs("101 User 1");
        Start("click FBLogin", "wait 2");
        var week = Row(Store, "HighScoreWeek", "101");
        Assert.Equal(0, (int)week["scoreWeekly"]);
        Assert.Equal(0, (int)week["totalWeekly"]);
        // At sign-in, a stale week row is zeroed and its date renewed, and the device's better
        // best of 300 overwrites the row's 100.
        Assert.True(DateTime.Parse((string)week["WeeklyDate"]["iso"]) > DateTime.Now.AddDays(-1));
        Assert.Equal(300, (int)Prefs["highScore"]);
        Assert.Equal(1500, (int)Prefs["total"]);
        Assert.Equal(300, (int)Row(Store, "HighScoreAllTime", "101")["score"]);
    }

    /// <summary>
    /// Reads the board's rows, sorted by their numeric rank so that the assertions do not depend on
    /// child order.
    /// </summary>
    static List<(string rank, string name, string score, Color colour)> Rows() =>
        Find("ScoreBoardHolder").transform.Cast<Transform>()
            .Select(r => (r.Find("position").GetComponent<TextMesh>().text, r.Find("user name").GetComponent<TextMesh>().text,
                r.Find("Score").GetComponent<TextMesh>().text, r.Find("Score").GetComponent<TextMesh>().color))
            .OrderBy(r => int.Parse(r.Item1)).ToList();

    [Fact]
    public void LeaderboardsShowFriendsOrWorldBestOrTotalByPeriod()
    {
        Seed(12);
        // Ann has no store rows, so she gets zeros. Friend names come from FB_FRIENDS, not from
        // the seeded "User i" names.
        SignInAs("42 Ann Smith", "101 Bob;105 Eve;110 Dan");
        Start("click FBLogin", "wait 3");
        Assert.Contains("activity call: ShowAdHighScore", Run("click Highscore"));
        var rows = Rows();
        // The friends board starts on all-time totals: Dan (110) has 10 × 1000 = 10000, Eve 5000,
        // Bob 1000 and Ann 0. The player's own row is coloured differently.
        Assert.Equal(new[] { "Dan", "Eve", "Bob", "Ann" }, rows.Select(r => r.name));
        Assert.Equal(new[] { "10000", "5000", "1000", "0" }, rows.Select(r => r.score));
        Assert.NotEqual(rows[0].colour, rows[3].colour);

        Run("click worldScore");
        // The world board shows only 6 rows, topped by User 12 with 12 × 1000.
        Assert.Equal(new[] { "User 12", "12000" }, new[] { Rows()[0].name, Rows()[0].score });
        Assert.Equal(6, Rows().Count);
        Run("click Interfejs_44");
        // Interfejs_44 switches to best scores (12 × 100). That choice holds across Weekly (12 ×
        // 10) and Monthly (12 × 50), and back on friends, where Dan shows 10 × 50.
        Assert.Equal("1200", Rows()[0].score);
        Run("click Weekly");
        Assert.Equal("120", Rows()[0].score);
        Run("click Monthly");
        Assert.Equal("600", Rows()[0].score);
        Run("click friendScore");
        Assert.Equal(new[] { "Dan", "500" }, new[] { Rows()[0].name, Rows()[0].score });

        // Dragging the world board brings in ranks past 6 and enables the StrelaGore renderer.
        Run("click worldScore", "drag ScoreBoardHolder 300", "wait 1");
        Assert.Contains(Rows(), r => int.Parse(r.rank) > 6);
        Assert.True(Find("StrelaGore").renderer.enabled);
        Run("click closeHighscore", "wait 0.1");
        Assert.Empty(Rows());
    }

    [Fact]
    public void FriendsBoardIsSortedAndCutTo25WithThePlayersRank()
    {
        Start();
        var server = ServerManager.activeObject;
        server.userID = "42";
        server.playerUser = new GameUser("42", "Ann") { total = 35 };
        // Friend totals are 2 through 60 and the player's is 35, so 13 friends (IDs 18 to 30) rank
        // above the player. That gives userPoz 13 and puts friend 30, with 60, first.
        server.fbFriendListAT = Enumerable.Range(1, 30).ToDictionary(i => i.ToString(), i => new GameUser(i.ToString(), "F" + i) { total = i * 2 });
        var menu = Find("Main Camera").GetComponent<MainMenuScript>();
        var board = (GameUser[])Call(menu, "SortFriendsByScore");
        Assert.Equal(25, board.Length);
        Assert.Equal("30", board[0].fbID);
        Assert.True(board.Zip(board.Skip(1)).All(p => p.First.total >= p.Second.total));
        Assert.Equal(13, Field<int>(menu, "userPoz"));
        // With a total of 1 all 30 friends rank above the player, so userPoz is 30 and the player
        // falls outside the 25 rows kept.
        server.playerUser.total = 1;
        board = (GameUser[])Call(menu, "SortFriendsByScore");
        Assert.DoesNotContain(server.playerUser, board);
        Assert.Equal(30, Field<int>(menu, "userPoz"));
    }

    [Fact]
    public void ScrollIsRefusedPastEitherEnd()
    {
        Start();
        var menu = Find("Main Camera").GetComponent<MainMenuScript>();
        // With 10 users, a drag of 0.3 is refused and -0.3 is allowed. Six users, which fit the 6
        // shown rows, or a null list, refuse -0.3 as well, and the null list causes no exception.
        ServerManager.activeObject.totalUserAllTime = Enumerable.Range(1, 10).Select(i => new GameUser(i.ToString(), "U" + i)).ToArray();
        Call(menu, "ChangeSelection");
        Assert.False((bool)Call(menu, "ShouldScroll", 0.3f));
        Assert.True((bool)Call(menu, "ShouldScroll", -0.3f));
        ServerManager.activeObject.totalUserAllTime = ServerManager.activeObject.totalUserAllTime.Take(6).ToArray();
        Call(menu, "ChangeSelection");
        Assert.False((bool)Call(menu, "ShouldScroll", -0.3f));
        ServerManager.activeObject.totalUserAllTime = null;
        Call(menu, "ChangeSelection");
        Assert.False((bool)Call(menu, "ShouldScroll", -0.3f));
    }

    [Fact]
    public void MessagesShowOneAtATime()
    {
        // After key A the message shows "Error Logging In!", and "Second" waits behind it. It is
        // still waiting at 0.6 seconds and is shown by 1.6 seconds.
        Start("key A");
        SystemMessaging.Show.RegularMessage("Second");
        Assert.Equal("Error Logging In!", MessageText);
        Run("wait 0.6");
        Assert.Equal("Error Logging In!", MessageText);
        Run("wait 1");
        Assert.Equal("Second", MessageText);
    }

    [Fact]
    public void NativeBridgeRenamesItselfAndForwards()
    {
        string heard = null;
        Start();
        // Once the bridge is renamed, nothing answers to NativeBridge. AnimInApp finds no
        // receiver, while nasaFunkcija hands its argument to nasaFunkcijaEvent.
        ZenvirixManager.nasaFunkcijaEvent += s => heard = s;
        string printed = Run("send ZenvirixManager AnimInApp shop", "send ZenvirixManager nasaFunkcija ok");
        Assert.Contains("SendMessage AnimInApp has no receiver!", printed);
        Assert.Null(Find("NativeBridge"));
        Assert.Equal("ok", heard);
        // Called only to show that it returns without throwing.
        ZenvirixBinding.sendMessage("signature");
    }
}
