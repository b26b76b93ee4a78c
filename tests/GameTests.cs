// A run through the host's GameScene, reached from the menu, and the rules it rests on.
using System.Text.Json.Nodes;
using UnityEngine;

public class GameTests : HostTest
{
    /// <summary>A run as after the session's first intro (the retry path): no story. Seed 2 lays
    /// out floors the runner gets through for ten seconds.</summary>
    string StartRun(params string[] commands)
    {
        // The key is set only when it is absent, so prefs a test set before calling, such as
        // highScore and total, are kept.
        if (!Prefs.ContainsKey("Tutorial")) SetPrefs(new { Tutorial = "1" });
        Start();
        // The seed is set after Start and before Play is clicked, so the floors drawn for the run
        // come out the same in every test that uses this.
        UnityEngine.Random.seed = 2;
        // Marking the first intro as done sends Play straight into the run, not into the story
        // pages.
        CameraFollow.firstAnim = true;
        // The 1.5 s wait lets the menu's load of the game level finish before the test's own
        // commands run.
        return Run(new[] { "click Play", "wait 1.5" }.Concat(commands).ToArray());
    }

    /// <summary>
    /// The runner, found by its object name.
    /// </summary>
    static GameObject Player => Find("KARAKTER");
    /// <summary>
    /// The spawner lives on the main camera; its prefab arrays supply the obstacles the tests place
    /// by hand.
    /// </summary>
    static SpawnerScript Spawner => Find("Main Camera").GetComponent<SpawnerScript>();
    /// <summary>The spawned floor pieces, in the order the runner meets them.</summary>
    static List<FloorScript> Pieces => Engine.Objects.Where(g => g.name.EndsWith("(Clone)") && g.GetComponent<FloorScript>() != null)
        .Select(g => g.GetComponent<FloorScript>()).OrderBy(f => f.start.position.x).ToList();
    /// <summary>
    /// The text is parsed after its trailing M is dropped, e.g. "42M" gives 42; text not in that
    /// form throws.
    /// </summary>
    static int Metres(string name) => int.Parse(TextOf(name).TrimEnd('M'));

    /// <summary>A copy of one of the scene's obstacle prefabs, standing on the floor dx ahead of the runner.</summary>
    static GameObject Place(GameObject prefab, float dx, float y = 0) =>
        (GameObject)Object.Instantiate(prefab, new Vector3(Player.transform.position.x + dx, y, 0), Quaternion.identity);

    [Fact]
    public void IntroStoryPagesAreTappedOrSkippedThenTheRunStarts()
    {
        // Tutorial is set to 1 and firstAnim is left alone, so this run takes the story path.
        SetPrefs(new { Tutorial = "1" });
        Start("click Play", "wait 1.5", "wait 0.5");
        Assert.StartsWith("It is the year 3088", TextOf("pricaText"));
        // A tap at the left middle of the 1280 by 720 screen turns the page.
        Run("tap 100 360", "wait 0.6");
        Assert.StartsWith("At first the alien world", TextOf("pricaText"));
        // A tap near the top right corner skips the rest of the story; the 8 s let the intro
        // animation and its particles play out.
        string printed = Run("tap 1200 50", "wait 8");
        Assert.Contains("sound played: firstAnimationMusic", printed);
        Assert.False(Find("pricaText").renderer.enabled);
        Assert.False(Find("Camera intro").camera.enabled);
        var intro = Find("Intro Zombie").GetComponent<IntroAnimScript>();
        Assert.All(new[] { intro.particle1, intro.particle2, intro.particle3, intro.particle4 }, p => Assert.True(p.emitted > 0));
        // The camera sits about 4.71 ahead of the runner, and the run starts at x -15 with zero
        // metres.
        Assert.True(Math.Abs(Find("Main Camera").transform.position.x - (Player.transform.position.x + 4.71f)) < 1f);
        Assert.Equal(-15f, Player.transform.position.x);
        Assert.Equal("0M", TextOf("currentScoreText"));
        // Three seconds later the game music plays, jumping is allowed again and more than 10
        // metres have been run.
        Assert.Contains("sound played: GamePlayMusic", Run("wait 3"));
        Assert.False(Platformer2DUserControl.disableJump);
        Assert.True(Metres("currentScoreText") > 10);
    }

    [Fact]
    public void TutorialHintsStopTimeUntilTheirSwipeAndTheEndZoneStoresIt()
    {
        // Choosing the tutorial starts a run with hints; the skip tap and the 14 s bring the
        // runner to the first hint.
        Start("click Tutorial", "wait 1.5", "tap 1200 50", "wait 14");
        Assert.Equal("SWIPE UP TO JUMP", TextOf("Tutorial textura_txt"));
        // A hint freezes time and holds its appear clip at its end until the asked-for swipe is
        // made.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, Find("Tutorial textura_0").animation["Tutorial izlazi"].normalizedTime);
        Assert.Contains("sound played: playerJumpSound", Run("wait 1", "swipe up", "wait 2"));
        Assert.Equal("SWIPE DOWN TO SLIDE", TextOf("Tutorial textura_txt"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Player.GetComponent<PlatformerCharacter2D>().grounded);
        // By the second hint the Tutorial key is gone; it comes back only when the end zone is
        // reached.
        Assert.False(Prefs.ContainsKey("Tutorial"));
        Run("wait 1", "swipe down", "wait 2");
        Assert.Equal("SWIPE RIGHT TO DASH", TextOf("Tutorial textura_txt"));
        var first = Pieces.First();
        // A wall goes in every obstacle slot of the first spawned piece; the asserts below show
        // the run stops before the runner reaches that piece, so none of them is hit.
        foreach (var slot in first.jumpObsticlePosition.Concat(first.slideObsticlePosition).Concat(first.breakObsticlePosition))
            Object.Instantiate(Spawner.slideObsticle[0], slot.transform.position, Quaternion.identity);
        Run("wait 1", "swipe right", "wait 1.2");
        // After the dash the end zone has stored Tutorial as 1 and left the tutorial, the runner
        // is still standing and the game has not ended.
        Assert.Equal("1", (string)Prefs["Tutorial"]);
        Assert.False(CameraFollow.tutorijalBool);
        Assert.False(CameraFollow.endGame);
        Assert.True(Player.GetComponent<PlatformerCharacter2D>().grounded);
        Assert.True(Player.transform.position.x < first.start.position.x);
        Assert.True(Metres("currentScoreText") > 0);
    }

    [Fact]
    public void SwipesAndKeysJumpSlideAndDash()
    {
        StartRun("wait 0.5");
        var body = Player.GetComponent<Rigidbody2D>();
        // A swipe right dashes, and the forward speed goes above 15.
        Assert.Contains("sound played: playerDashSound", Run("swipe right"));
        Assert.True(body.velocity.x > 15);
        Run("wait 1");
        // The 1 s wait lets the dash end; a jump key then gives an upward speed above 10, and B in
        // mid-air gives the double jump.
        Assert.Contains("sound played: playerJumpSound", Run("key Jump"));
        Assert.True(body.velocity.y > 10);
        Assert.Contains("sound played: playerDoubleJumpSound", Run("wait 0.2", "key B"));
        // V dashes as the swipe does, and the level speed factor is then above 1.
        Assert.Contains("sound played: playerDashSound", Run("key V"));
        Assert.True(Player.GetComponent<PlatformerCharacter2D>().lvlSpeed > 1f);

        // Jumps pressed during a dash give one double jump after it, not one each.
        var doubleJumps = Player.transform.Find("jumpParticle2").particleSystem;
        int before = doubleJumps.emitted;
        // Three jump presses made during one dash must add only one double-jump burst.
        Run("wait 1", "swipe right", "key Jump", "key Jump", "key Jump", "wait 1");
        Assert.Equal(before + 1, doubleJumps.emitted);
    }

    [Fact]
    public void AJumpComesDownOntoTheFloorAndCanBeMadeAgain()
    {
        StartRun("wait 0.5");
        var character = Player.GetComponent<PlatformerCharacter2D>();
        float floor = Player.transform.position.y;
        // After 0.3 s the runner is over a unit above the floor and no longer grounded.
        Run("swipe up", "wait 0.3");
        Assert.True(Player.transform.position.y > floor + 1);
        Assert.False(character.grounded);
        Run("wait 1");
        // After landing, the height matches the start to two decimals; a new swipe plays the
        // single jump sound, not the double.
        Assert.Equal(floor, Player.transform.position.y, 2);
        Assert.True(character.grounded);
        string printed = Run("swipe up");
        Assert.Contains("sound played: playerJumpSound", printed);
        Assert.DoesNotContain("playerDoubleJumpSound", printed);
    }

    [Fact]
    public void ASlideStartsByTheClipsEventAndEndsByItself()
    {
        StartRun("wait 0.5");
        var animator = Player.GetComponent<Animator>();
        // The slide clip's event starts the slide: the Slide bool is set and the run sound is
        // muted.
        Assert.Contains("sound played: playerSlideSound", Run("swipe down"));
        Assert.True(animator.GetBool("Slide"));
        Assert.True(Find("playerRunSound").audio.mute);
        // One second is past the slide's length, so the bool is cleared and the run sound comes
        // back.
        Run("wait 1");
        Assert.False(animator.GetBool("Slide"));
        Assert.False(Find("playerRunSound").audio.mute);
    }

    [Fact]
    public void ASlidePassesUnderAWallThatKillsARunnerStanding()
    {
        StartRun("wait 0.5");
        // A slide wall 4 ahead of the runner.
        Place(Spawner.slideObsticle[0], 4);
        string printed = Run("swipe down", "wait 1");
        Assert.Contains("sound played: playerSlideSound", printed);
        Assert.DoesNotContain("playerDieSound", printed);
        // Once the slide has ended, the box is back to 0.8 by 1.6, so a second wall, met while
        // standing, kills.
        Assert.Equal(new Vector2(0.8f, 1.6f), Player.GetComponent<BoxCollider2D>().size);
        Place(Spawner.slideObsticle[0], 4);
        Assert.Contains("sound played: playerDieSound", Run("wait 1"));
    }

    [Fact]
    public void ARunnerBelowTheFloorsFallsIntoTheFallZoneAndDies()
    {
        StartRun("wait 0.5");
        // At y -3 the runner is under the floors, so in a second it falls into the fall zone.
        Player.transform.position = new Vector3(Player.transform.position.x, -3, 0);
        Assert.Contains("sound played: playerDieSound", Run("wait 1"));
        Assert.True(CameraFollow.endGame);
    }

    [Fact]
    public void FloorPiecesAreChainedAheadAndRemovedOncePassed()
    {
        // Eight seconds of running let the start piece scroll away and several pieces be chained.
        StartRun("wait 8");
        Assert.Null(Find("TEREN POCETAK"));
        var pieces = Pieces;
        Assert.True(pieces.Count >= 4);
        // Each piece starts within 0.01 of where the one before it ends.
        foreach (var (a, b) in pieces.Zip(pieces.Skip(1))) Assert.True(Math.Abs(a.end.position.x - b.start.position.x) < 0.01f);
        Assert.Equal(Spawner.lastEnd, pieces.Last().end);
        // The chain reaches more than 14 units ahead of the runner, and no piece ends more than 11
        // units behind the camera.
        Assert.True(Spawner.lastEnd.position.x > Player.transform.position.x + 14);
        Assert.True(pieces.Min(p => p.end.position.x) > Find("Main Camera").transform.position.x - 11);
        // At least one obstacle slot holds a spawned obstacle.
        Assert.Contains(pieces, p => p.jumpObsticlePosition.Concat(p.slideObsticlePosition).Concat(p.breakObsticlePosition).Any(s => s.transform.childCount > 0));
    }

    [Fact]
    public void AttackingZombieSlowsTheRunnerAndASecondSlowDownKills()
    {
        StartRun("wait 0.5");
        // An attacking zombie 12 ahead, which the next asserts show moving toward the runner.
        var zombie = Place(Spawner.breakObsticle[3], 12);
        float x = zombie.transform.position.x;
        Run("wait 0.2");
        Assert.True(zombie.transform.position.x < x);
        string printed = Run("wait 1");
        // Its hit slows the runner: the stagger sound plays, every chaser is switched on and the
        // run goes on.
        Assert.Contains("sound played: playerStaggerSound", printed);
        Assert.All(Find("ZombieChasersControler").GetComponent<ChasingZombieControllerScipt>().zombies, z => Assert.True(z.enabled));
        Assert.False(CameraFollow.endGame);
        // A second slowing obstacle 2 ahead brings the chasers in, and they kill.
        Place(Spawner.jumpObsticle[2], 2);
        printed = Run("wait 0.5");
        Assert.Contains("sound played: chasingZombieSound", printed);
        Assert.Contains("sound played: playerDieSound", printed);
        Assert.True(CameraFollow.endGame);
    }

    [Fact]
    public void ChasersKillOnlyWithinTheAttackWindow()
    {
        StartRun();
        var chasers = Find("ZombieChasersControler").GetComponent<ChasingZombieControllerScipt>();
        // Zombies are released at the start, at 5.2 s and at 6.2 s; only the release at 6.2 s ends
        // the game within a tenth of a second.
        chasers.ReleaseTheZombies();
        Run("wait 5.2");
        chasers.ReleaseTheZombies();
        Assert.False(CameraFollow.endGame);
        Run("wait 1");
        chasers.ReleaseTheZombies();
        Run("wait 0.1");
        Assert.True(CameraFollow.endGame);
    }

    [Fact]
    public void SpikesKillOnABodyHitAndTripOnlyALowFootHit()
    {
        StartRun();
        var box = Player.GetComponent<BoxCollider2D>();
        var circle = Player.GetComponent<CircleCollider2D>();
        // Spikes are placed 500 ahead so the run never reaches them, and each hit is sent by hand:
        // one at floor height hit by the foot circle staggers.
        Assert.Contains("sound played: playerStaggerSound", Capture(() => Place(Spawner.jumpObsticle[1], 500).SendMessage("OnTriggerEnter2D", circle)));
        Run("wait 0.1");
        // A spike 5 units below, hit by the same foot circle, plays only the wall-hit sound and
        // does not stagger.
        string printed = Capture(() => Place(Spawner.jumpObsticle[1], 500, -5).SendMessage("OnTriggerEnter2D", circle));
        Assert.Contains("sound played: playerHitWallSound", printed);
        Assert.DoesNotContain("playerStaggerSound", printed);
        // A hit on the body box kills.
        Assert.Contains("sound played: playerDieSound", Capture(() => Place(Spawner.jumpObsticle[1], 500).SendMessage("OnTriggerEnter2D", box)));
    }

    [Fact]
    public void StandingZombieNearMissBreaksItWithoutSlowingAndABarricadeTakesNoStance()
    {
        StartRun();
        var circle = Player.GetComponent<CircleCollider2D>();
        // A standing zombie far ahead, hit by hand, neither staggers the runner nor sets its
        // active effect, even 0.3 s later.
        var far = Place(Spawner.breakObsticle[1], 500);
        Assert.DoesNotContain("playerStaggerSound", Capture(() => far.SendMessage("OnTriggerEnter2D", circle)) + Run("wait 0.3"));
        Assert.False(far.GetComponent<StandingZombieScript>().activeEffect);
        // A standing zombie at the runner's own x staggers it.
        Assert.Contains("sound played: playerStaggerSound", Capture(() => Place(Spawner.breakObsticle[1], 0, 0).SendMessage("OnTriggerEnter2D", circle)));
        // Setting hasStance on a slowing barricade must not make the next frames print an
        // exception.
        Place(Spawner.jumpObsticle[2], 5).GetComponent<SlowerScript>().hasStance = true;
        Assert.DoesNotContain("Exception", Run("wait 0.2"));
    }

    [Fact]
    public void ScoreCountsMetresAndFollowsTheNextFriend()
    {
        // The stored board gives the signed-in player a best of 500 and friends with bests of 30
        // and 60.
        File.WriteAllText(StoreFile, new JsonObject
        {
            ["HighScoreAllTime"] = new JsonArray(
                new JsonObject { ["userID"] = "42", ["playerName"] = "Ann Smith", ["score"] = 500, ["total"] = 500 },
                new JsonObject { ["userID"] = "101", ["playerName"] = "Bob", ["score"] = 30, ["total"] = 30 },
                new JsonObject { ["userID"] = "102", ["playerName"] = "Cid", ["score"] = 60, ["total"] = 60 })
        }.ToJsonString());
        SignInAs("42 Ann Smith", "101 Bob;102 Cid");
        SetPrefs(new { Tutorial = "1" });
        Start("click FBLogin", "wait 3");
        CameraFollow.firstAnim = true;
        UnityEngine.Random.seed = 2;
        Run("click Play", "wait 1.5", "wait 1");
        var score = Player.GetComponent<ScoreManager>();
        // Metres are the runner's whole x less the whole start x where counting began, e.g. x 12.7
        // from a start of -15 gives 12 - (-15) = 27.
        Assert.Equal((int)Player.transform.position.x - (int)Field<float>(score, "startCountPoz"), Metres("currentScoreText"));
        Assert.Equal("500M", TextOf("highScoreText"));
        // The counter shows the metres left to the next friend not yet passed, e.g. 30 - 18 = 12,
        // and the friend's marker stands at x 30.
        Assert.Equal(30 - score.currentScore, Metres("toFriendText"));
        Assert.Equal(30, Find("Dead friend").transform.position.x, 0);
        Run("wait 3");
        // Three seconds later the friend at 30 is passed, so the counter follows the friend at 60;
        // the dot sits 0.016 per metre left, e.g. 20 left gives 0.32.
        Assert.Equal(60 - score.currentScore, Metres("toFriendText"));
        Assert.Equal(Find("friendDot1").transform.localPosition.x, (60 - score.currentScore) * 0.016f, 1);
    }

    [Fact]
    public void DeathShowsTheEndScreenSavesTheScoreAndOffersRetryAndMenu()
    {
        // Stored best 5 and total 7; the score made here must beat 5.
        SetPrefs(new { Tutorial = "1", highScore = 5, total = 7 });
        StartRun("wait 1");
        // Spikes 1.5 ahead kill the runner within the half second.
        Place(Spawner.jumpObsticle[1], 1.5f);
        Run("wait 0.5");
        int score = Player.GetComponent<ScoreManager>().currentScore;
        Assert.True(CameraFollow.endGame);
        Assert.Equal("SCORE: " + score + "M", TextOf("ScoreTxt"));
        Assert.Equal("BEST: " + score + "M", TextOf("BestScoreTxt"));
        // The new best replaces 5, and the total is 7 plus the score.
        Assert.Equal(score, (int)Prefs["highScore"]);
        Assert.Equal(7 + score, (int)Prefs["total"]);
        // Three seconds after death the activity is asked to show the kill ad.
        Assert.Contains("activity call: ShowAdKill", Run("wait 3"));
        // Retry reloads the game level without the story, and Escape on the end screen goes to the
        // menu.
        string printed = Run("click retry", "wait 3");
        Assert.Contains("level loaded: GameScene", printed);
        Assert.DoesNotContain("storyTextMusic", printed);
        Assert.Contains("level loaded: Menu", Run("key Escape", "wait 1.2"));
    }

    [Fact]
    public void ProgressAddsTotalsWhenSignedInAndKeepsOnlyBeatenBests()
    {
        Start();
        // Signed out, a score of 20 does not beat the best of 50, but both scores are added to the
        // total: 50 + 20 = 70.
        ServerManager.activeObject.UpdateProgress(50);
        ServerManager.activeObject.UpdateProgress(20);
        Assert.Equal(50, (int)Prefs["highScore"]);
        Assert.Equal(70, (int)Prefs["total"]);

        Seed(1);
        SignInAs("101 User 1");
        Start("click FBLogin", "wait 2");
        // Signed in, 70 is added to each total and kept as a best only where it beats the stored
        // one; the asserts show the seeded row kept its all-time best of 100, and its totals were
        // 1000, 500 and 100.
        ServerManager.activeObject.UpdateProgress(70);
        Run("wait 0.5");
        var store = Store;
        Assert.Equal(100, (int)Row(store, "HighScoreAllTime", "101")["score"]);
        Assert.Equal(1070, (int)Row(store, "HighScoreAllTime", "101")["total"]);
        Assert.Equal(70, (int)Row(store, Month, "101")["scoreMonthly"]);
        Assert.Equal(570, (int)Row(store, Month, "101")["totalMonthly"]);
        Assert.Equal(70, (int)Row(store, "HighScoreWeek", "101")["scoreWeekly"]);
        Assert.Equal(170, (int)Row(store, "HighScoreWeek", "101")["totalWeekly"]);
    }

    [Fact]
    public void CameraFollowsWithAHitPulseAndBackgroundsMoveAndWrap()
    {
        StartRun("wait 3");
        var cam = Find("Main Camera");
        // After 3 s the camera stays within 1.5 of its 4.71 lead on the runner, and the
        // backgrounds have moved and wrapped.
        Assert.True(Math.Abs(cam.transform.position.x - (Player.transform.position.x + 4.71f)) < 1.5f);
        Assert.True(Find("Pozadina NEBO").transform.position.x > 10);
        Assert.NotEqual(0f, Find("Pozadina daleko").renderer.material.GetTextureOffset("_Texture").x);
        Assert.Contains(Engine.Objects.Where(g => g.name == "Pozadina zgrade"), g => g.transform.position.x == 30);
        // A hit pulse widens the view above its resting size of 5.3, and 2 s later it is back to
        // 5.3.
        cam.SendMessage("AnimateHit");
        Run("wait 0.1");
        Assert.True(cam.camera.orthographicSize > 5.3f);
        Run("wait 2");
        Assert.Equal(5.3f, cam.camera.orthographicSize, 3);
        // Two hits a tenth of a second apart must still settle back at 5.3.
        cam.SendMessage("AnimateHit");
        Run("wait 0.1");
        cam.SendMessage("AnimateHit");
        Run("wait 2");
        Assert.Equal(5.3f, cam.camera.orthographicSize, 3);
    }

    [Fact]
    public void FloorsFollowTheHeightRangeLevelAndTunnelState()
    {
        StartRun();
        var spawner = Spawner;
        FloorScript floor = spawner.tereni[0], floorUp = spawner.tereni[1];
        // Each call chains one piece, found through the spawner's last end point.
        FloorScript Next() { Call(spawner, "ResetedFloor"); return spawner.lastEnd.parent.GetComponent<FloorScript>(); }
        Next(); Next();
        spawner.tereni = new[] { floorUp, floor };
        // With only the plain and up pieces in a 0 to 1 height range, every piece stays in range
        // and an up piece turns up.
        spawner.MinAndMaxHeight = new Vector2(0, 1);
        var pieces = Enumerable.Range(0, 8).Select(_ => Next()).ToList();
        Assert.All(pieces, p => Assert.InRange(p.currentHeight, 0f, 1f));
        Assert.Contains(pieces, p => p.name == "Floor up(Clone)");

        spawner.MinAndMaxHeight = new Vector2(-50, 50);
        SceneKit.Set(spawner, "startTunnel", false);
        // With the tunnel off and level 30, only hard pieces come.
        SpawnerScript.level = 30;
        Assert.All(Enumerable.Range(0, 4).Select(_ => Next()), p => Assert.Equal("Floor hard(Clone)", p.name));
        // No piece fits the range: after all its tries the spawner keeps the fallback piece.
        spawner.MinAndMaxHeight = new Vector2(1000, 2000);
        // Run on another task with a 5 s limit, so a spawner that never finds a fitting piece
        // fails the test rather than hanging it.
        var kept = Task.Run(Next);
        Assert.True(kept.Wait(5000));
        Assert.Equal("Floor up(Clone)", kept.Result.name);
        spawner.MinAndMaxHeight = new Vector2(-50, 50);

        SceneKit.Set(spawner, "startTunnel", true);
        SpawnerScript.level = 1;
        spawner.tereni = new[] { floor };
        // With the tunnel on, tunnel pieces come until a tunnel end, among the first nine pieces,
        // and a plain floor follows it.
        var names = Enumerable.Range(0, 10).Select(_ => Next().name).ToList();
        int end = names.IndexOf("Tunnel end(Clone)");
        Assert.InRange(end, 0, 8);
        Assert.All(names.Take(end), n => Assert.Equal("Tunnel(Clone)", n));
        Assert.Equal("Floor(Clone)", names[end + 1]);
    }

    [Fact]
    public void LoadingTextCyclesRenderQueueIsSetAndDieScriptAndRestarterReload()
    {
        Start();
        Call(Find("Main Camera").GetComponent<MainMenuScript>(), "ChangeSelection");
        Run("wait 0.5");
        // The loading text starts with its first dot and changes within 0.6 s.
        string loading = TextOf("LoadingStuff");
        Assert.StartsWith("LOADING .", loading);
        Run("wait 0.6");
        Assert.NotEqual(loading, TextOf("LoadingStuff"));
        // No internet connection is found in the test host.
        Assert.False(SystemMessaging.CheckForInternetConnection());
        var clip = new GameObject("clip").AddComponent<Animation>();
        clip.SetClip("Fade", 0.5f);
        // The animation extensions are reached by reflection; the Play and Reverse overloads
        // taking a clip name, a bool and an end callback each run as a coroutine on a 0.5 s clip.
        var extensions = typeof(MainMenuScript).Assembly.GetType("AnimationExtensions");
        var ended = new List<string>();
        foreach (var method in new[] { "Play", "Reverse" })
            Find("Main Camera").GetComponent<MainMenuScript>().StartCoroutine((System.Collections.IEnumerator)extensions
                .GetMethod(method, new[] { typeof(Animation), typeof(string), typeof(bool), typeof(Action<bool>) })
                .Invoke(null, new object[] { clip, "Fade", true, (Action<bool>)(_ => ended.Add(method)) }));
        Run("wait 0.7");
        // Both callbacks fire within 0.7 s, Play first.
        Assert.Equal(new[] { "Play", "Reverse" }, ended);

        StartRun();
        // The skip text is drawn in render queue 3100.
        Assert.Equal(3100, Find("SkipText").renderer.material.renderQueue);
        var restarter = new GameObject("restarter");
        restarter.transform.position = Player.transform.position;
        // A trigger box is laid at the runner's position before the restarter is added, so the
        // runner is inside it at once and the level reloads.
        SceneKit.Trigger(restarter, Vector2.zero, Vector2.one);
        restarter.AddComponent<Restarter>();
        Assert.Contains("level loaded: GameScene", Run("wait 0.1"));
        new GameObject("die").AddComponent<DieScript>();
        // On the die screen, a tap reloads the game level and Escape goes to the menu.
        Assert.Contains("level loaded: GameScene", Run("tap 640 360"));
        new GameObject("die").AddComponent<DieScript>();
        Assert.Contains("level loaded: Menu", Run("key Escape"));
    }
}
