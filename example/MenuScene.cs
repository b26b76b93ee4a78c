// Level 0 "Menu": placeholder objects named as the scripts look them up, with the components they
// use and their inspector fields set as the scene would set them. Buttons do not overlap.
using UnityEngine;
using static SceneKit;

public static class MenuScene
{
    /// <summary>
    /// Built as level 0 when Host starts. SoundManager comes first, then the sounds, whose music
    /// object is found by name right after the loop.
    /// </summary>
    public static void Build()
    {
        Obj("SoundManager").AddComponent<SoundManager>();
        foreach (var s in new[] { "MenuMusic", "flickerPowerSound", "TransitionOpenSound", "TransitionCloseSound", "OpenLogoAnimationSound",
                     "CloseLogoAnimationSound", "ClickSound", "OpenHighScoreSound", "CloseHighScoreSound" })
            Sound(s);
        GameObject.Find("MenuMusic").audio.volume = 0.6f;

        var cam = Obj("Main Camera", 0, 0, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 5f;
        Obj("ServerManager").AddComponent<ServerManager>();
        MessageBox();
        Obj("NativeBridge").AddComponent<ZenvirixManager>();
        // Made with no parent, then deactivated. Because lookups by name miss inactive objects,
        // the menu reaches it through LoadingStuff instead.
        var loading = Text("LoadingStuff", 4, -1, 0, null, "LOADING");
        loading.AddComponent<loadAnimScript>();
        loading.SetActive(false);

        Obj("Ekran se pali", 0, 0, -9).AddComponent<Animation>();
        Obj("LOGO", 0, 4).AddComponent<Animator>();
        Obj("Gornje kategorije", 4, 4).AddComponent<Animator>();
        Obj("TABLA highscore", 4, 0).AddComponent<Animator>();
        Obj("DownRight");
        Obj("DownLeft");

        var play = Button("Play", -6, 2);
        var tutorial = Button("Tutorial", -6, 0.5f);
        var quit = Button("quit", -6, -1);
        var rate = Button("Rate", -6, -2.5f);
        var share = Button("Share", -3, -2.5f);
        var login = Button("FBLogin", -3, -4);
        var logout = Button("FBLogOut", -6, -4);
        var music = Button("musicToggle", -3, 2);
        var sound = Button("soundToggle", -3, 0.5f);
        var highscore = Button("Highscore", -3, -1);
        // Highscore starts unclickable: its collider is off, and its sprite and two texts are
        // dimmed to alpha 0.761, 0.353 and 0.467.
        highscore.collider.enabled = false;
        highscore.GetComponent<SpriteRenderer>().color = new Color(0.553f, 0.553f, 0.604f, 0.761f);
        Text("Highscore text", 0, 0, 0, highscore.transform, "HIGHSCORE").GetComponent<TextMesh>().color = new Color(1, 1, 1, 0.353f);
        Text("Highscore shadow", 0, 0, 0, highscore.transform, "HIGHSCORE").GetComponent<TextMesh>().color = new Color(0.192f, 0.192f, 0.192f, 0.467f);

        Button("refresh", 7.5f, 4);
        Button("closeHighscore", 7.5f, 2.5f);
        Button("Interfejs_44", 1, 2.5f);
        Button("Interfejs_22", 3.5f, 2.5f);
        Button("AllTime", 1, 4);
        Button("Monthly", 3.5f, 4);
        Button("Weekly", 6, 4);
        Button("friendScore", 6, 2.5f);
        Button("worldScore", 7.5f, 1);
        var arrowUp = Obj("StrelaGore", 7.5f, -0.5f);
        arrowUp.AddComponent<SpriteRenderer>();
        var arrowDown = Obj("StrelaDole", 7.5f, -4);
        arrowDown.AddComponent<SpriteRenderer>();
        // A 5 by 4.5 box around (3.5, -1.5), spanning x 1 to 6 and y -3.75 to 0.75. It sits below
        // the table buttons at y 2.5 and 4 and left of the arrows at x 7.5.
        var board = Obj("ScoreBoardHolder", 3.5f, -1.5f);
        var box = board.AddComponent<BoxCollider>();
        box.size = new Vector3(5, 4.5f, 1);

        var menu = cam.AddComponent<MainMenuScript>();
        // The ten buttons of the two left-hand columns, at x -6 and -3; the table's own buttons
        // are not in the list.
        menu.buttonsToClose = new[] { play, tutorial, quit, rate, share, login, logout, music, sound, highscore };
        menu.ActiveSound = new Sprite { name = "ActiveSound" };
        menu.InactiveSound = new Sprite { name = "InactiveSound" };
        menu.ActiveMusic = new Sprite { name = "ActiveMusic" };
        menu.InactiveMusic = new Sprite { name = "InactiveMusic" };
        menu.defNoUserPic = new Texture { name = "defNoUserPic" };
        menu.LoadingStuff = loading;
        // Both toggles start on the Active sprites set just above, so these lines must come after
        // them.
        music.GetComponent<SpriteRenderer>().sprite = menu.ActiveMusic;
        sound.GetComponent<SpriteRenderer>().sprite = menu.ActiveSound;

        // The row template for the score table: rank, name and score texts 2 apart, a frame and a
        // picture, registered as the USER prefab.
        var user = Obj("USER");
        user.AddComponent<SingleUserScript>();
        user.AddComponent<Animation>();
        Text("position", -2, 0, 0, user.transform, "");
        Text("user name", 0, 0, 0, user.transform, "");
        Text("Score", 2, 0, 0, user.transform, "");
        Obj("okvir", 0, 0, 0, user.transform).AddComponent<SpriteRenderer>();
        Obj("userPic", -1, 0, 0, user.transform).AddComponent<MeshRenderer>();
        Engine.RegisterPrefab("USER", user);
        // Level 1 registers the same name again in its own build.
        Engine.RegisterPrefab("ParseInitializeBehaviour", Obj("ParseInitializeBehaviour"));
    }
}
