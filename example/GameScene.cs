// Level 1 "GameScene": placeholder objects named as the scripts look them up, with the components
// and inspector fields they use. The runner stands on the start piece "TEREN POCETAK" (floor top at
// y 0), runs right into pieces the spawner chains on, and meets obstacles in their slots. The scene
// has no ServerManager of its own: the menu's stays ServerManager.activeObject, so the run reads the
// friends and score rows it loaded (a second one would sign in again and have none at Start).
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// Builds level 1 when Host registers it. Build creates the player, the UI, the tutorial zones,
/// floor pieces and obstacle templates through the helpers below and links them to each other, so
/// an object must exist before a field can point at it.
/// </summary>
public static class GameScene
{
    /// <summary>The layer of the floors' solid ground.</summary>
    public const int GroundLayer = 8;

    /// <summary>
    /// The order matters where one object refers to another. The start piece must come before the
    /// spawner reads its end. The player must come before the chasing zombies and the camera follow
    /// take its transform. The zombie array must exist before the player's character gets it.
    /// </summary>
    public static void Build()
    {
        foreach (var s in new[] { "GamePlayMusic", "storyTextMusic", "firstAnimationMusic", "TransitionOpenSound", "TransitionCloseSound",
                     "ClickSound", "breakBarricadeSound", "chasingZombieSound", "deadFriendSound", "playerDashSound", "playerDieSound",
                     "playerDoubleJumpSound", "playerFallSound1", "playerFallSound2", "playerFallSound3", "playerHitWallSound",
                     "playerHitZombieSound1", "playerHitZombieSound2", "playerJumpSound1", "playerJumpSound2", "playerJumpSound3",
                     "playerRunSound", "playerSlideSound", "playerStaggerSound" })
            Sound(s);
        // Runs after the loop, because the music object only exists once the loop above has made
        // it.
        GameObject.Find("GamePlayMusic").audio.volume = 0.7f;
        MessageBox();
        Engine.RegisterPrefab("ParseInitializeBehaviour", Obj("ParseInitializeBehaviour"));

        // Zero jumps, slides and breaks give the start piece no obstacle slots. Height 0 gives it
        // one ground box the full 78 long, with its top at y 0.
        var start = Floor("TEREN POCETAK", 78, FloorScript.TypeOfSet.Regular, 0, 0, 0);
        // Moved after it is built, and its children go with it. Its ground then runs from x -18 to
        // 60, and its end point, which the spawner reads below, sits at x 60.
        start.transform.position = new Vector3(-18, 0, 0);
        var markers = Obj("spawn markers", 0, 0, 0, start.transform);
        // Four triggers 12 apart along the start piece. They are the same size as a piece's floor
        // end and carry the same Floor tag, so whatever reacts to that tag meets them too.
        foreach (float x in new[] { 12f, 24f, 36f, 48f })
        {
            var marker = Obj("marker", x, 1, 0, Obj("marker holder", 0, 0, 0, markers.transform).transform);
            marker.tag = "Floor";
            Trigger(marker, Vector2.zero, new Vector2(0.5f, 4));
        }

        var player = Player();
        UserInterface();
        // This built position is repeated as CameraFollow.CameraPosition below. The MainCamera tag
        // is what Unity's Camera.main looks for.
        var cam = Obj("Main Camera", -10.3f, 3.64f, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 5.3f;
        Obj("SPLAAAAT", 0, 0, 1, cam.transform).AddComponent<Animator>();
        // A child of the camera, so it moves with the view. Unity reports a 2D trigger touch only
        // if one of the two colliders has a Rigidbody2D, and the floor triggers have none, so this
        // body is what lets the destroyer meet them. Gravity 0 keeps it from falling away.
        var destroyer = Obj("Destroyer", -10.5f, 0, 10, cam.transform);
        Trigger(destroyer, Vector2.zero, new Vector2(1, 40));
        destroyer.AddComponent<Rigidbody2D>().gravityScale = 0;
        destroyer.AddComponent<Destroyer>();
        // Also parented to the camera: a band 19 wide and 2 tall that DestroyerPlayer handles. The
        // player's own Rigidbody2D is enough for its trigger to register.
        var fall = Obj("Fall zone", 0, -9, 10, cam.transform);
        Trigger(fall, Vector2.zero, new Vector2(19, 2));
        fall.AddComponent<DestroyerPlayer>();

        var intro = Obj("Camera intro", 0, -4.457f, -4.268f);
        intro.AddComponent<Camera>().orthographicSize = 5.3f;
        intro.AddComponent<DisableCameraScript>();
        intro.AddComponent<Animation>().SetClip("Camera intro", 20, (20, "EndIntro"));
        var introZombie = Obj("Intro Zombie", -20, 1, 0);
        // Lasts 5.8, as long as the player's "Intro animacija" state, so the zombie's four
        // particle events at 0.5, 1.5, 2.9 and 4.5 all fall inside the runner's intro, which ends
        // with AnimationStartDash at 5.8.
        introZombie.AddComponent<Animator>().SetState("Intro zombie", 5.8f, null,
            (0.5f, "PlayParticle1"), (1.5f, "PlayParticle2"), (2.9f, "PlayParticle3"), (4.5f, "PlayParticle4"));
        var introAnim = introZombie.AddComponent<IntroAnimScript>();
        introAnim.particle1 = Particle("intro particle 1", introAnim.transform);
        introAnim.particle11 = Particle("intro particle 11", introAnim.transform);
        introAnim.particle2 = Particle("intro particle 2", introAnim.transform);
        introAnim.particle3 = Particle("intro particle 3", introAnim.transform);
        introAnim.particle33 = Particle("intro particle 33", introAnim.transform);
        introAnim.particle4 = Particle("intro particle 4", introAnim.transform);

        var planovi = Obj("planovi");
        // The sky, the far layer and the buildings sit at z 20, 15 and 10 under planovi, whose
        // origin CameraFollow keeps below as planoviRegular.
        var sky = Obj("Pozadina NEBO", 0, 4, 20, planovi.transform);
        sky.AddComponent<SpriteRenderer>();
        sky.AddComponent<PomerajPlanaScript>().movmentRatio = new Vector3(0.95f, 0.5f, 0);
        var far = Obj("Pozadina daleko", 0, 3, 15, planovi.transform);
        far.AddComponent<MeshRenderer>();
        far.AddComponent<OffsetMinMapScript>().movmentRatio = 40f;
        // Two copies of the building layer 20 apart, the value given as duzinaTerena, with
        // translateByX set to twice that: 40, the length the pair covers together.
        foreach (float x in new[] { -10f, 10f })
        {
            var layer = Obj("Pozadina zgrade", x, 2, 10, planovi.transform);
            layer.AddComponent<SpriteRenderer>();
            var wrap = layer.AddComponent<MoveOnInvisibleScript>();
            wrap.translateByX = 40f;
            wrap.duzinaTerena = 20f;
        }

        Tutorial();

        var chasers = Obj("ZombieChasersControler");
        var control = chasers.AddComponent<ChasingZombieControllerScipt>();
        // One follower per lag value, named Chasing zombie 1 to 3 in that order with lateInterval
        // 0.4, 0.6 and 0.8. All start at x -25, disabled, with the same far and close offsets (-3
        // and -1 in x).
        control.zombies = new[] { 0.4f, 0.6f, 0.8f }.Select((late, i) =>
        {
            var z = Obj("Chasing zombie " + (i + 1), -25, 1, 0, chasers.transform);
            z.AddComponent<SpriteRenderer>();
            z.AddComponent<Animator>();
            var follow = z.AddComponent<ZombieFollow>();
            follow.enabled = false;
            follow.player = player.transform;
            follow.lateInterval = late;
            follow.lateIntervalSpeed = 1f;
            follow.farPosition = new Vector3(-3, 0, 0);
            follow.closePosition = new Vector3(-1, 0, 0);
            return follow;
        }).ToArray();
        // The character gets the very array ToArray made for the controller, so both hold the same
        // three ZombieFollow components.
        player.GetComponent<PlatformerCharacter2D>().zombieCharacters = control.zombies;

        var mark = Obj("Dead friend", 0, 1, -5);
        Obj("player", 0, 0, 0, mark.transform).AddComponent<SpriteRenderer>();
        var dead = Obj("deadPlayer", 0, 1, 0, mark.transform);
        dead.AddComponent<SpriteRenderer>();
        dead.AddComponent<Animation>();
        // Mask 256, layer 8 only, the same ground as the runner's whatIsGround.
        dead.AddComponent<DeadPlayerScript>().standOnWhat = 1 << GroundLayer;
        Obj("playerPic", 0, 0, 0, dead.transform).AddComponent<MeshRenderer>();

        // Built at y -60, far outside what the main camera shows where it is built: with
        // orthographic size 5.3 around y 3.64, the view covers y -1.66 to 8.94.
        var end = Obj("EndScreen", 0, -60, 0);
        Button("retry", -3, -2.5f, 2, 1, end.transform);
        Button("menu", 3, -2.5f, 2, 1, end.transform);
        Text("ScoreTxt", 0, 1, 0, end.transform, "");
        Text("BestScoreTxt", 0, 0, 0, end.transform, "");

        var follow = cam.AddComponent<CameraFollow>();
        follow.player = player.transform;
        follow.cameraCorrection = new Vector2(0.5f, 2f);
        follow.maxXAndY = new Vector2(-42, 30);
        follow.minXAndY = new Vector2(-42, -30);
        follow.CameraStartAnimPosition = follow.CameraStartAnimNoTutorijalPosition = new Vector3(-40, 3.64f, -10);
        // These repeat positions used while building: the camera's (-10.3, 3.64, -10), KARAKTER's
        // (-15, 1, 0), the start piece's (-18, 0, 0) and planovi's origin. Moving one of those
        // objects above means changing its value here too.
        follow.CameraPosition = new Vector3(-10.3f, 3.64f, -10);
        follow.playerStAnNTutPos = follow.playerRegular = new Vector3(-15, 1, 0);
        follow.TERENPOCETAKStAnNTutPos = new Vector3(-18, 0, 0);
        follow.planoviStAnNTutPos = follow.planoviRegular = Vector3.zero;

        var spawner = cam.AddComponent<SpawnerScript>();
        // The first spawned piece continues from the start piece's end, at x 60 after the move.
        spawner.lastEnd = start.GetComponent<FloorScript>().end;
        spawner.MinAndMaxHeight = new Vector2(-2, 2);
        spawner.prvihNekolikoBroj = 1;
        // Every spawned piece is 12 long, with one jump, one slide and one break slot at x 3, 6
        // and 9. It passes through Engine.MakeAsset before the spawner gets its FloorScript.
        FloorScript Piece(string name, FloorScript.TypeOfSet type, float height = 0) =>
            Engine.MakeAsset(Floor(name, 12, type, 1, 1, 1, height)).GetComponent<FloorScript>();
        spawner.prvihNekolikoTerena = new[] { Piece("Floor first", FloorScript.TypeOfSet.Regular) };
        // Floor up and Floor down change height by 1 over their last 2 units. Each has four steps
        // 0.5 wide starting at x 10, with tops at 0.25, 0.5, 0.75 and 1 (or the same values below
        // 0).
        spawner.tereni = new[] { Piece("Floor", FloorScript.TypeOfSet.Regular), Piece("Floor up", FloorScript.TypeOfSet.Regular, 1),
            Piece("Floor down", FloorScript.TypeOfSet.Regular, -1), Piece("Tunnel start", FloorScript.TypeOfSet.TunnelStart) };
        spawner.tereniMedium = new[] { Piece("Floor medium", FloorScript.TypeOfSet.Regular), Piece("Tunnel start medium", FloorScript.TypeOfSet.TunnelStart) };
        spawner.tereniHard = new[] { Piece("Floor hard", FloorScript.TypeOfSet.Regular) };
        spawner.continueTunnel = new[] { Piece("Tunnel", FloorScript.TypeOfSet.TunnelContinue) };
        spawner.continueTunnelMedium = new[] { Piece("Tunnel medium", FloorScript.TypeOfSet.TunnelContinue) };
        spawner.continueTunnelHard = new[] { Piece("Tunnel hard", FloorScript.TypeOfSet.TunnelContinue) };
        spawner.endTunnel = new[] { Piece("Tunnel end", FloorScript.TypeOfSet.TunnelEnd) };
        spawner.endTunnelMedium = new[] { Piece("Tunnel end medium", FloorScript.TypeOfSet.TunnelEnd) };
        spawner.endTunnelHard = new[] { Piece("Tunnel end hard", FloorScript.TypeOfSet.TunnelEnd) };
        // Three sets of obstacle templates, named after the three kinds of slot a piece has.
        spawner.jumpObsticle = new[] { Barricade(), Spikes(), LowFence() };
        spawner.slideObsticle = new[] { Wall() };
        spawner.breakObsticle = new[] { TallWall(), StandingZombie(), Zombie(), AttackingZombie() };
    }

    static GameObject Player()
    {
        // Built at y 1. Resting on a floor top at 0, the body stands at y 0.9 (see the colliders
        // below), so it starts 0.1 above the ground and drops onto it.
        var player = Obj("KARAKTER", -15, 1, 0);
        player.tag = "Player";
        foreach (var p in new[] { "poginuo partikli", "jump partikl duzi", "slide partikl", "landParticle", "Kick partikl", "kick partikl duzi",
                     "jumpParticle", "jumpParticle2", "runParticle" })
            Particle(p, player.transform);
        // At local y -1, 0.1 below the circle's lowest point (-0.5 - 0.4 = -0.9).
        Obj("GroundCheck", 0, -1, 0, player.transform);
        Obj("CeilingCheck", 0, 1, 0, player.transform);
        var animator = player.AddComponent<Animator>();
        // The intro state lasts 5.8 and ends by calling AnimationStartDash. The slide lasts 0.6,
        // adding its force at 0 and ending with EndedSlide.
        animator.SetState("Intro animacija", 5.8f, null, (5.8f, "AnimationStartDash"));
        animator.SetState("Slide", 0.6f, "Slide", (0, "AddSlideForce"), (0.6f, "EndedSlide"));
        // The slide lowers the box's top to 0.75 above the floor, under a wall's trigger (from 0.9).
        animator.SetBox("Slide", new Vector2(0, -0.5f), new Vector2(0.8f, 0.7f));
        player.AddComponent<Rigidbody2D>().gravityScale = 4f;
        // Standing, this box spans local -0.8 to 0.8. With the body resting at y 0.9 on a floor
        // top at 0, that is 0.1 to 1.7 above the floor: into a Wall's trigger from 0.9 and a
        // Barricade's up to 1.
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.6f);
        var circle = player.AddComponent<CircleCollider2D>();
        circle.center = new Vector2(0, -0.5f);
        circle.radius = 0.4f;
        player.AddComponent<SpriteRenderer>();
        var light = Obj("svetlo2", 0, 0, 0.3f, player.transform);
        light.AddComponent<SpriteRenderer>().enabled = false;
        light.AddComponent<lightPosition>();
        var character = player.AddComponent<PlatformerCharacter2D>();
        // Set writes these three by field name, unlike the public fields below. The mask 256
        // counts only layer 8, the Ground boxes, as ground.
        Set(character, "whatIsGround", (LayerMask)(1 << GroundLayer));
        Set(character, "jumpForce", new Vector2(600, 900));
        Set(character, "doubleJumpForce", new Vector2(500, 700));
        Set(character, "slideForce", new Vector2(300, 0));
        character.strikeForce = new Vector2(1200, 0);
        // Pushes the dying body back to the left and up, with torque 50.
        character.dieForce = new Vector2(-200, 400);
        character.dieTorque = 50;
        // The kick lasts 0.5 on the ground and in the air alike.
        character.kickTime = character.kickTimeAir = 0.5f;
        player.AddComponent<Platformer2DUserControl>();
        var score = player.AddComponent<ScoreManager>();
        score.friends = new Sprite { name = "friends" };
        score.user = new Sprite { name = "user" };
        return player;
    }

    static void UserInterface()
    {
        // A separate camera at z -20, tagged UI. Every text and frame below is its child.
        var ui = Obj("Camera intrefejs", 0, 0, -20);
        ui.tag = "UI";
        ui.AddComponent<Camera>();
        var topLeft = Obj("TopLeft", 0, 0, 0, ui.transform);
        Text("currentScoreText", 1, -0.5f, 0, topLeft.transform, "0M");
        Text("highScoreText", 1, -1.2f, 0, topLeft.transform, "0M");
        var topRight = Obj("TopRight", 0, 0, 0, ui.transform);
        Text("toFriendText", -1, -0.5f, 0, topRight.transform, "");
        Obj("friendPic", -2, -0.5f, 0, topRight.transform).AddComponent<MeshRenderer>();
        Obj("Interfejs_0", 0, 0, 0, ui.transform).AddComponent<Animation>();
        Obj("Interfejs_1", 0, 0, 0, ui.transform).AddComponent<Animation>();
        var bar = Obj("Interfejs_2", 0, 4, 0, ui.transform);
        bar.AddComponent<Animation>();
        for (int i = 1; i <= 3; i++) Obj("friendDot" + i, 0, 0, 0, bar.transform).AddComponent<SpriteRenderer>().enabled = false;
        var skip = Text("SkipText", 0, 0, 0, ui.transform, "SKIP");
        skip.GetComponent<MeshRenderer>().enabled = false;
        // Render queue 3100 comes after Unity's Transparent queue, 3000, so once shown, the SKIP
        // text draws over transparent objects in the default queue.
        skip.AddComponent<SetRenderQueue>().renderQueue = 3100;
        Text("pricaText", 0, 0, 0, ui.transform, "").GetComponent<MeshRenderer>().enabled = false;
        Obj("Gornji interfejs", 0, 4, 0, ui.transform).AddComponent<Animation>();
        Obj("Donji interfejs", 0, -4, 0, ui.transform).AddComponent<Animation>();
        Obj("Ekran se pali", 0, 0, 1, ui.transform).AddComponent<Animation>();
        Obj("Okvir", 0, 0, 0, Obj("OkvirHolder", 0, 0, 0, ui.transform).transform).AddComponent<Animation>();
        Obj("Tutorial textura_0", 0, 0, 0, Obj("Tutorial ruka holder", 0, -2, 0, ui.transform).transform).AddComponent<Animation>();
        Text("Tutorial textura_txt", 0, 2, 0, ui.transform, "");
        // An empty root object named FloorPool; nothing is added to it here.
        Obj("FloorPool");
    }

    /// <summary>The hint zones on the start piece, in the order the runner meets them, each followed by
    /// a zone that stops time, far enough apart for a jump to come down before the next. The dash
    /// that the last hint asks for ends before the start piece does, at x 60.</summary>
    static void Tutorial()
    {
        // Hints stand at x 20, 31 and 40, each with its stop zone 2 further on. The colour zone at
        // 14 comes before them, and the end zone at 46 comes after the last stop.
        var tutorial = Obj("aTutorial");
        var colour = Zone(tutorial, "colour zone", 14).AddComponent<ChangePlayerColorScript>();
        colour.newColor = new Color(0.6f, 0.8f, 1f);
        var jump = Zone(tutorial, "jump zone", 20).AddComponent<jumpTriggerScript>();
        jump.textToWrite = "Swipe up to jump";
        Zone(tutorial, "stop zone", 22).AddComponent<StopTimeZeroScript>();
        var slide = Zone(tutorial, "slide zone", 31).AddComponent<slideTriggerScript>();
        slide.textToWrite = "Swipe down to slide";
        Zone(tutorial, "stop zone", 33).AddComponent<StopTimeZeroScript>();
        var kick = Zone(tutorial, "kick zone", 40).AddComponent<kickTriggerScript>();
        kick.textToWrite = "Swipe right to dash";
        Zone(tutorial, "stop zone", 42).AddComponent<StopTimeZeroScript>();
        Zone(tutorial, "end zone", 46).AddComponent<endTriggerScript>();
    }

    static GameObject Zone(GameObject tutorial, string name, float x)
    {
        // A 0.5 by 4 trigger centred at y 1, reaching from y -1 to 3: the same size as a piece's
        // floor end.
        var zone = Obj(name, x, 1, 0, tutorial.transform);
        Trigger(zone, Vector2.zero, new Vector2(0.5f, 4));
        return zone;
    }

    /// <summary>A floor piece: start and end points, solid ground, a "Correct" zone, a Floor-tagged
    /// end the destroyer meets once the runner has left the piece, and obstacle slots. A piece that
    /// changes height climbs or drops to it over its last 2 units in steps of at most 0.25, which a
    /// landing body is lifted over.</summary>
    static GameObject Floor(string name, float length, FloorScript.TypeOfSet type, int jumps, int slides, int breaks, float height = 0)
    {
        var piece = Obj(name);
        var floor = piece.AddComponent<FloorScript>();
        floor.typeOfSet = type;
        floor.heightChange = height;
        floor.start = Obj("start", 0, 0, 0, piece.transform).transform;
        floor.end = Obj("end", length, height, 0, piece.transform).transform;
        // One step per started 0.25 of change. Height 1 gives 4 steps; height 0.3 gives ceil(1.2)
        // = 2 steps of 0.15; height 0 gives none.
        int steps = (int)System.Math.Ceiling(System.Math.Abs(height) / 0.25f);
        // With steps, the flat part stops 2 short of the end, so a piece that changes height needs
        // a length above 2.
        float flat = steps == 0 ? length : length - 2;
        Ground(piece, 0, flat, 0);
        // Step i starts at flat + 2(i-1)/steps, is 2/steps wide and has its top at height·i/steps.
        // For length 12 and height -1, the tops are -0.25, -0.5, -0.75 and -1, starting at x 10,
        // 10.5, 11 and 11.5, and the last one is level with the end point.
        for (int i = 1; i <= steps; i++) Ground(piece, flat + 2f * (i - 1) / steps, 2f / steps, height * i / steps);
        // Spans the whole length and y 0 to 3 above the start's level.
        var zone = Obj("FloorZona Correct", length / 2, 1.5f, 0, piece.transform);
        zone.tag = "FloorZona";
        Trigger(zone, Vector2.zero, new Vector2(length, 3));
        // Placed at length - 0.25 so its 0.5-wide trigger ends exactly at the piece's end.
        var end = Obj("floor end", length - 0.25f, 1, 0, piece.transform);
        end.tag = "Floor";
        Trigger(end, Vector2.zero, new Vector2(0.5f, 4));
        // slot is shared by the three Slots calls, so positions count on across kinds and the
        // piece is split into slots + 1 equal parts. Length 12 with one of each puts jump at 3,
        // slide at 6 and break at 9. ToArray runs each query at once, so the order of the three
        // calls sets which kind comes first. All slots sit at y 0.
        int slot = 0, slots = jumps + slides + breaks;
        GameObject[] Slots(string kind, int n) => Enumerable.Range(0, n)
            .Select(_ => Obj(kind + " slot", length * ++slot / (slots + 1), 0, 0, piece.transform)).ToArray();
        floor.jumpObsticlePosition = Slots("jump", jumps);
        floor.slideObsticlePosition = Slots("slide", slides);
        floor.breakObsticlePosition = Slots("break", breaks);
        // An empty array rather than null.
        floor.bonusPosition = new GameObject[0];
        return piece;
    }

    static void Ground(GameObject piece, float from, float length, float top)
    {
        // A box 1 tall, centred 0.5 below top, so its top face is exactly at top and it spans from
        // to from + length.
        var ground = Obj("ground", from + length / 2, top - 0.5f, 0, piece.transform);
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider2D>().size = new Vector2(length, 1);
    }

    static GameObject Obstacle(string name, Vector2 center, Vector2 size, params string[] particles)
    {
        var go = Obj(name);
        foreach (var p in particles) Particle(p, go.transform);
        go.AddComponent<SpriteRenderer>();
        Trigger(go, center, size);
        return go;
    }

    static GameObject Barricade()
    {
        // Trigger from 0 to 1 above the origin. LowBaricadeScript gets the sprite to swap in.
        var go = Obstacle("Barricade", new Vector2(0, 0.5f), new Vector2(0.6f, 1f), "break particle");
        go.AddComponent<LowBaricadeScript>().spriteToReplace = new Sprite { name = "broken barricade" };
        return Engine.MakeAsset(go);
    }

    static GameObject Spikes()
    {
        // Spikes and the low fence share a trigger from 0 to 0.8 above the origin.
        var go = Obstacle("Spikes", new Vector2(0, 0.4f), new Vector2(0.6f, 0.8f), "hit particle");
        go.AddComponent<Animator>();
        go.AddComponent<KillerObsticleScript>();
        return Engine.MakeAsset(go);
    }

    static GameObject LowFence()
    {
        var go = Obstacle("Low fence", new Vector2(0, 0.4f), new Vector2(0.6f, 0.8f), "break particle");
        var slower = go.AddComponent<SlowerScript>();
        slower.tipPrepreke = SlowerScript.TipPrepreke.NiskaBarikada;
        slower.hasStance = false;
        slower.spriteToReplace = new Sprite { name = "broken fence" };
        return Engine.MakeAsset(go);
    }

    static GameObject Wall()
    {
        // Trigger from 0.9 to 2.1 above the origin, and no particles.
        var go = Obstacle("Wall", new Vector2(0, 1.5f), new Vector2(0.6f, 1.2f));
        go.AddComponent<KillerWallScript>();
        return Engine.MakeAsset(go);
    }

    static GameObject TallWall()
    {
        // Trigger from the origin up to 2, with an extra sprite child at y 1.
        var go = Obstacle("Tall wall", new Vector2(0, 1f), new Vector2(0.6f, 2f), "drvo partikl");
        Obj("Prepreka skok2", 0, 1, 0, go.transform).AddComponent<SpriteRenderer>();
        go.AddComponent<TallWallScript>().spriteToReplace = new Sprite { name = "broken wall" };
        return Engine.MakeAsset(go);
    }

    static GameObject StandingZombie()
    {
        // Standing zombie and Zombie have the same trigger, 0 to 1.8, and the same particles; they
        // differ only in the script.
        var go = Obstacle("Standing zombie", new Vector2(0, 0.9f), new Vector2(0.6f, 1.8f), "hit particle", "stance particle", "blood particle");
        go.AddComponent<Animator>();
        go.AddComponent<StandingZombieScript>();
        return Engine.MakeAsset(go);
    }

    static GameObject Zombie()
    {
        var go = Obstacle("Zombie", new Vector2(0, 0.9f), new Vector2(0.6f, 1.8f), "hit particle", "stance particle", "blood particle");
        go.AddComponent<Animator>();
        go.AddComponent<SlowerScript>().tipPrepreke = SlowerScript.TipPrepreke.Zombie;
        return Engine.MakeAsset(go);
    }

    static GameObject AttackingZombie()
    {
        // Unlike the others, a solid body rather than a trigger. Its colliders and GroundCheck are
        // the runner's raised by 1: box 0.2 to 1.8, circle 0.1 to 0.9, and GroundCheck at 0, 0.1
        // below the circle as on the runner.
        var go = Obj("Attacking zombie");
        foreach (var p in new[] { "landParticle", "jumpParticle", "runParticle" }) Particle(p, go.transform);
        Obj("GroundCheck", 0, 0, 0, go.transform);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>();
        var box = go.AddComponent<BoxCollider2D>();
        box.center = new Vector2(0, 1f);
        box.size = new Vector2(0.8f, 1.6f);
        var circle = go.AddComponent<CircleCollider2D>();
        circle.center = new Vector2(0, 0.5f);
        circle.radius = 0.4f;
        var zombie = go.AddComponent<PlatformerZombie2D>();
        // Ground for it is layer 8 only, as for the runner; maxSpeed is also set by field name.
        Set(zombie, "whatIsGround", (LayerMask)(1 << GroundLayer));
        Set(zombie, "maxSpeed", 10f);
        go.AddComponent<ZombieAttackScript>();
        return Engine.MakeAsset(go);
    }
}
