/*
 * Drives a Unity main menu. Update turns each mouse press and release into the name of the object
 * under the pointer, and a release over the same object that was pressed runs that object's
 * action: starting the game, quitting, sound and music toggles, login, sharing and a scrolling
 * high score table. The board in the table is chosen by ChangeSelection from three pieces of
 * state, FriendsBoard, currentTypeSelection and currentSort. It is drawn with a pool of at most
 * six row objects that slide along a "User Scroll" animation, and ChangeUsers refills a row when
 * it wraps around. Dragging and the inertia left after release share the same wrap logic, and
 * ShouldScroll halts movement at either end of the board. Board data, friend lists and login state
 * come from ServerManager.activeObject, and the sound and music flags come from SoundManager.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake reads camera and transform from this component's own GameObject, so the script has to sit
/// on the menu camera.
/// </summary>
public class MainMenuScript : MonoBehaviour 
{
    /// <summary>
    /// Scale of the button pressed last, saved on press and restored on release. One field serves
    /// every button because only one press, the one named in clickedOn, is tracked at a time.
    /// </summary>
    private Vector3 scaleSave;
    /// <summary>
    /// Each of these objects needs an Animator with the "Zatvori dugme" and "Otvori dugme" states,
    /// which are played when the high score table comes in or goes away.
    /// </summary>
    public GameObject[] buttonsToClose;
    /// <summary>
    /// Sprites swapped onto the soundToggle and musicToggle objects to show whether each is on or
    /// off.
    /// </summary>
    public Sprite ActiveSound;
    public Sprite InactiveSound;
    public Sprite ActiveMusic;
    public Sprite InactiveMusic;

    /// <summary>
    /// Pool of leaderboard row objects, at most six, where index i starts on rank i + 1. It is null
    /// before any board is built, while data is loading and after closeHighscore. ShouldScroll and
    /// the scroll code in Update read it, so it must be either null or fully filled.
    /// </summary>
    private GameObject[] scrolableUsers;
    /// <summary>
    /// Parent given to each new row made from the USER prefab; found in Start.
    /// </summary>
    private GameObject ScoreBoardUsersHolder;

    /// <summary>
    /// Texture put on a row's userPic every time the row is given a new entry.
    /// </summary>
    public Texture defNoUserPic;

    /// <summary>
    /// Shown in place of rows while the chosen board array is still null.
    /// </summary>
    public GameObject LoadingStuff;

    private GameObject loginButton;
    private GameObject logoutButton;

    /// <summary>
    /// Table object whose Animator plays the in and out states; cached in Awake.
    /// </summary>
    private GameObject highScoreTabela;    

    /// <summary>
    /// True while the table is out. Drag and inertia scrolling run only then, and the Highscore
    /// button uses this flag to decide whether to open or close.
    /// </summary>
    private bool highscoreOut=false;

    /// <summary>
    /// Set once an exit or game start begins, so that further Play, Tutorial, quit or Escape
    /// presses do nothing. Nothing in this class clears it again.
    /// </summary>
    private bool disableClick = false;

    /// <summary>
    /// Name of the object under the pointer at mouse down, or empty if there was none. A release
    /// acts only if the object under the pointer at release has the same name, so sliding off a
    /// button cancels it.
    /// </summary>
    private string clickedOn = string.Empty;

    /// <summary>
    /// Onoff 1 saves the button's scale and shrinks it to 90%; any other value puts the saved scale
    /// back. Example: a scale of (1,1,1) becomes (0.9,0.9,0.9) on press and (1,1,1) on release.
    /// Presses and releases must alternate on the same object, because a second press before a
    /// release would save the already shrunk scale.
    /// </summary>
    private void AnimateButton(GameObject btn,int Onoff)
    {
        // Pressing the scroll area starts a drag, so that area is not scaled.
        if(btn.name == "ScoreBoardHolder")
        {
            return;
        }
        if (Onoff == 1) //Clicked
        {
            scaleSave = btn.transform.localScale;
            btn.transform.localScale *= 0.9f;
        }
        else //Released
        {
            btn.transform.localScale = scaleSave;
        }
    }
    /// <summary>
    /// Casts a ray up to 500 units from the screen point through the camera named Main Camera and
    /// returns the name of the object hit. A hit on the object named pozadina counts as no hit, and
    /// an empty string means nothing can act. Objects are matched only by name, so every clickable
    /// object needs a collider and a name unique enough for GameObject.Find and the checks in
    /// Update.
    /// </summary>
    private string RaycastFunct(Vector3 v)
    {
        Ray ray = GameObject.Find("Main Camera").camera.ScreenPointToRay(v + Vector3.forward * 10);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 500))
        {
            if (hit.transform.name == "pozadina")
            {
                return string.Empty;
            }
            return hit.transform.name;
        }
        return string.Empty;
        
    }
	/// <summary>
	/// Caches the pixels per world unit used to convert drags, finds the row parent, and shows the
	/// off sprite for sound or music when either is off.
	/// </summary>
	void Start () 
    {
        // Screen.height is an int but orthographicSize is a float, so this divides as floats.
        // Example: a screen 1080 pixels high with orthographicSize 5 shows 10 world units, which
        // gives 108 pixels per unit.
        aspectRatio = Screen.height / (Camera.mainCamera.orthographicSize * 2);
        ScoreBoardUsersHolder = GameObject.Find("ScoreBoardHolder");
        // Only the off state is applied here; a toggle that is on keeps the sprite it already has.
        if (!SoundManager.soundOn)
        {
            GameObject.Find("soundToggle").SpriteRenderer().sprite = InactiveSound;
        }
        if (!SoundManager.musicOn)
        {
            GameObject.Find("musicToggle").SpriteRenderer().sprite = InactiveMusic;
        }
	}
    /// <summary>
    /// Fills the friends holder with one row per entry of fbFriendListAT, then one row for the
    /// local player, and finally sorts them. It reuses the holder's existing children first and
    /// loads the Friend prefab only when more rows are needed. Nothing happens until friendsReady
    /// is set.
    /// </summary>
    private void ListFriends()
    {

        if (ServerManager.activeObject.friendsReady)
        {
            // The world holder is moved to (50,50,50) while this holder sits at its parent's
            // origin, so only one of the two lists is at the origin.
            GameObject.Find("LeaderBoardUserHolder").transform.localPosition = Vector3.one*50;
            int index = 0;
            GameObject holder = GameObject.Find("LeaderBoardFriendsHolder");
            holder.transform.localPosition = Vector3.zero;
            int cIndex = 0;
            // Children are captured before the loop because rows made below are parented to the
            // holder, which would change childCount and the GetChild order while rows are being
            // reused.
            GameObject[] allFriends = new GameObject[holder.transform.childCount];
            for (int i = 0; i < holder.transform.childCount; i++)
            {
                allFriends[i] = holder.transform.GetChild(i).gameObject;
            }
            foreach (var friend in ServerManager.activeObject.fbFriendListAT)
            {
                GameUser user = friend.Value;


                GameObject obj;
                // Once the captured children are used up, each further row is made from the Friend
                // prefab.
                if (allFriends.Length <= cIndex)
                {
                    obj = Instantiate(Resources.Load("Friend")) as GameObject;
                }
                else
                {
                    obj = allFriends[cIndex];
                }
                cIndex++;


                obj.transform.parent = holder.transform;
                // Rows are placed 1.5 units apart going down, in dictionary order, and SortByScore
                // moves them by score afterwards. Example: the third row, index 2, sits at y = -3.
                obj.transform.localPosition = new Vector3(0, index++ * -1.5f, 0);
                obj.transform.GetChild(0).TextMesh().text = user.name;
                obj.transform.GetChild(1).TextMesh().text = user.score.ToString();
                // The row is named after fbID so SortByScore and FriendOrPlayer can find it again
                // by id.
                obj.transform.name = user.fbID;
            }

            // The local player takes the row right after the friends. Example: with 4 friends and
            // 7 old children, children 0 to 4 are reused and children 5 and 6 are destroyed below.
            GameUser localUser = ServerManager.activeObject.playerUser;


            GameObject obj2;
            if (allFriends.Length <= cIndex)
            {
                obj2 = Instantiate(Resources.Load("Friend")) as GameObject;
            }
            else
            {
                obj2 = allFriends[cIndex];
            }
            cIndex++;
            obj2.transform.parent = holder.transform;
            obj2.transform.localPosition = new Vector3(0, index++ * -1.5f, 0);
            obj2.transform.GetChild(0).TextMesh().text = localUser.name;
            obj2.transform.GetChild(1).TextMesh().text = localUser.score.ToString();
            obj2.transform.name = localUser.fbID;
            // Children from cIndex, the first unused index, on are removed.
            for (int i = allFriends.Length-1; i >= cIndex; i--)
            {
                Destroy(allFriends[i]);
            }
            SortByScore();
            // Frees loaded assets that no object refers to any more.
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// Same layout as ListFriends for the weekly world list highScoreUserWeek, showing scoreWeek,
    /// and guarded by usersReady. Rows are reused by index straight from the holder's live
    /// children. This works because each new row is parented to the holder at the end, so
    /// childCount grows in step with cIndex.
    /// </summary>
    private void ListUsersWeek()
    {
        if (ServerManager.activeObject.usersReady)
        {

            GameObject.Find("LeaderBoardFriendsHolder").transform.localPosition = Vector3.one * 50;
            int index = 0;
            GameObject holder = GameObject.Find("LeaderBoardUserHolder");
            holder.transform.localPosition = Vector3.zero;

            int cIndex = 0;

            foreach (GameUser user in ServerManager.activeObject.highScoreUserWeek)
            {
                {

                    GameObject obj;
                    // Reuses child cIndex while one exists; otherwise a new row is made.
                    if (holder.transform.childCount <= cIndex)
                    {
                        obj = Instantiate(Resources.Load("Friend")) as GameObject;
                    }
                    else
                    {
                        obj = holder.transform.GetChild(cIndex).gameObject;
                    }
                    cIndex++;

                    obj.transform.parent = holder.transform;
                    obj.transform.localPosition = new Vector3(0, index++ * -1.5f, 0);
                    obj.transform.GetChild(0).TextMesh().text = user.name;
                    obj.transform.GetChild(1).TextMesh().text = user.scoreWeek.ToString();
                    obj.transform.name = user.fbID;
                }
            }
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and GetChild(i) stays valid. Example: 10 children and 7 users destroy
            // children 9, 8 and 7.
            for (int i = holder.transform.childCount - 1; i >= cIndex; i--)
            {
                Destroy(holder.transform.GetChild(i).gameObject);
            }
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// Monthly version of ListUsersWeek: it reads highScoreUserMonth and shows scoreMonth, and
    /// reuses and trims rows the same way.
    /// </summary>
    private void ListUsersMonth()
    {
        if (ServerManager.activeObject.usersReady)
        {
            GameObject.Find("LeaderBoardFriendsHolder").transform.localPosition = Vector3.one * 50;
            int index = 0;
            GameObject holder = GameObject.Find("LeaderBoardUserHolder");
            holder.transform.localPosition = Vector3.zero;

            int cIndex = 0;

            foreach (GameUser user in ServerManager.activeObject.highScoreUserMonth)
            {
                {



                    GameObject obj;
                    if (holder.transform.childCount <= cIndex)
                    {
                        obj = Instantiate(Resources.Load("Friend")) as GameObject;
                    }
                    else
                    {
                        obj = holder.transform.GetChild(cIndex).gameObject;
                    }
                    cIndex++;

                    obj.transform.parent = holder.transform;
                    obj.transform.localPosition = new Vector3(0, index++ * -1.5f, 0);
                    obj.transform.GetChild(0).TextMesh().text = user.name;
                    // The board array and the score field shown here are the only differences
                    // between the three world list methods.
                    obj.transform.GetChild(1).TextMesh().text = user.scoreMonth.ToString();
                    obj.transform.name = user.fbID;
                }
            }
            for (int i = holder.transform.childCount - 1; i >= cIndex; i--)
            {
                Destroy(holder.transform.GetChild(i).gameObject);
            }
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// All-time version of ListUsersWeek: it reads highScoreUserAllTime and shows score.
    /// </summary>
    private void ListUsersAllTime()
    {
        if (ServerManager.activeObject.usersReady)
        {
            GameObject.Find("LeaderBoardFriendsHolder").transform.localPosition = Vector3.one * 50;
            int index = 0;
            GameObject holder = GameObject.Find("LeaderBoardUserHolder");
            holder.transform.localPosition = Vector3.zero;
            int cIndex = 0;

            foreach (GameUser user in ServerManager.activeObject.highScoreUserAllTime)
            {
                {
                    GameObject obj;
                    if (holder.transform.childCount <= cIndex)
                    {
                        obj = Instantiate(Resources.Load("Friend")) as GameObject;
                    }
                    else
                    {
                        obj = holder.transform.GetChild(cIndex).gameObject;
                    }
                    cIndex++;

                    obj.transform.parent = holder.transform;
                    obj.transform.localPosition = new Vector3(0, index++ * -1.5f, 0);
                    obj.transform.GetChild(0).TextMesh().text = user.name;
                    obj.transform.GetChild(1).TextMesh().text = user.score.ToString();
                    obj.transform.name = user.fbID;
                }
            }
            for (int i = holder.transform.childCount - 1; i >= cIndex; i--)
            {
                Destroy(holder.transform.GetChild(i).gameObject);
            }
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Pairs an id with the single score picked for the current sort, so a board can be ordered
    /// without moving GameUser objects. Because this is a struct, each entry of a new array starts
    /// with id null and score 0.
    /// </summary>
    public struct ScoreHelp
    {
        public int score;
        public string id;
    }

    /// <summary>
    /// Reorders the existing friend objects, each found by its fbID name, by the score for
    /// currentSort. This only covers entries in fbFriendListAT, so the local player's row is not
    /// moved. Each row is looked up by id among the friends holder's own children.
    /// </summary>
    private void SortByScore()
    {
        // Runs only when the friends holder already has rows to move.
        if (GameObject.Find("LeaderBoardFriendsHolder").transform.childCount > 0)
        {
            ScoreHelp[] scores = new ScoreHelp[ServerManager.activeObject.fbFriendListAT.Count];

            int cnt = 0;
            foreach (var user in ServerManager.activeObject.fbFriendListAT)
            {
                scores[cnt].id = user.Value.fbID;
                // If currentSort matches none of the three names, every score stays 0 and the sort
                // below leaves the rows in no fixed order.
                if (currentSort == "AllTime")
                {
                    scores[cnt].score = user.Value.score;
                }
                if (currentSort == "Weekly")
                {
                    scores[cnt].score = user.Value.scoreWeek;
                }
                if (currentSort == "Monthly")
                {
                    scores[cnt].score = user.Value.scoreMonth;
                }
                cnt++;
            }

            // Sorted highest first: comparing user2 to user1 reverses the usual order, so scores
            // 10, 40 and 25 come out as 40, 25, 10. Array.Sort is not stable, so rows with equal
            // scores may swap places between calls.
            Array.Sort(scores, delegate(ScoreHelp user1, ScoreHelp user2)
            {
                return user2.score.CompareTo(user1.score);
            });

            for (int i = 0; i < scores.Length; i++)
            {
                // Entry i of the sorted list goes to y = -1.5 * i. FindChild needs a child named
                // exactly after the id, which ListFriends sets.
                GameObject.Find("LeaderBoardFriendsHolder").transform.FindChild(scores[i].id).localPosition = new Vector3(0, -i * 1.5f, 0);
            }
        }
    }

    /// <summary>
    /// Swaps the login button for the logout button, but only while an object named FBLogin can
    /// still be found. GameObject.Find skips inactive objects, so once the login button is hidden
    /// this does nothing.
    /// </summary>
    private void JustLoggedIn()
    {
        if (GameObject.Find("FBLogin"))
        {
            loginButton.SetActive(false);
            logoutButton.SetActive(true);
        }
    }
    /// <summary>
    /// Mirror of JustLoggedIn: it acts only while FBLogOut is still active.
    /// </summary>
    private void JustLoggedOut()
    {
        if (GameObject.Find("FBLogOut"))
        {
            loginButton.SetActive(true);
            logoutButton.SetActive(false);
        }
    }
	/// <summary>
	/// Caches scene objects, starts the opening transition and sounds, sets the login buttons and
	/// the Highscore button to match the current login state, anchors the corner objects to this
	/// camera's view, and fades in the menu music.
	/// </summary>
	void Awake () 
    {
        // The volume set in the scene is saved as the target for FadeInMusic before it is set to
        // 0 below.
        muzVol = GameObject.Find("MenuMusic").audio.volume;
       

        // Cached here because these buttons are hidden later, and GameObject.Find cannot find
        // inactive objects.
        loginButton = GameObject.Find("FBLogin");
        logoutButton = GameObject.Find("FBLogOut");
        highScoreTabela = GameObject.Find("TABLA highscore");
        // Playing Ekran se pali backwards from its end (speed -1, time 1) runs the transition in
        // reverse on entry. Every exit path plays it forwards from time 0.
        GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = -1;
        GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 1;
        GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
        // systemMemorySize is in megabytes. Below 600, a master texture limit of 1 loads textures
        // at half resolution by dropping their top mip level.
        if(SystemInfo.systemMemorySize < 600)
        {
            QualitySettings.masterTextureLimit = 1;
        }

        // Makes sure one ParseInitializeBehaviour object exists. Instantiate names a copy with a
        // (Clone) suffix, so the name is reset to let this Find match the next time the menu
        // loads.
        if (!GameObject.Find("ParseInitializeBehaviour"))
        {
            GameObject obj = Instantiate(Resources.Load("ParseInitializeBehaviour")) as GameObject;
            obj.name = "ParseInitializeBehaviour";
        }

        // When a login already exists, the Highscore button is given its collider and colors. Play
        // and Tutorial read that collider's enabled flag to choose between starting the game and
        // showing Still Retrieving Info.
        if (FB.IsLoggedIn)
        {
            loginButton.SetActive(false);
            logoutButton.SetActive(true);
            GameObject.Find("Highscore").transform.GetChild(0).TextMesh().color = Color.white;
            GameObject.Find("Highscore").transform.GetChild(1).TextMesh().color = Color.black;
            GameObject.Find("Highscore").collider.enabled = true;
            GameObject.Find("Highscore").SpriteRenderer().color = new Color(0.796078431372549f, 1.0f, 0.756862745098039f);
            

        }
        else
        {
            loginButton.SetActive(true);
            logoutButton.SetActive(false);
        }




        // Places DownRight at the bottom-right and DownLeft at the bottom-left of this camera's
        // view, since half the view width is orthographicSize * aspect. Example: size 5 and aspect
        // 16/9 give x offsets of about ±8.89 and a y 5 units below the camera. DownLeft is also
        // set to z = -6.
        GameObject.Find("DownRight").transform.position = new Vector3(transform.position.x + camera.orthographicSize * camera.aspect, transform.position.y - camera.orthographicSize, 0);
        GameObject.Find("DownLeft").transform.position = new Vector3(transform.position.x - camera.orthographicSize * camera.aspect, transform.position.y - camera.orthographicSize, -6);

        // Music starts silent and is faded up to muzVol by FadeInMusic.
        if (SoundManager.musicOn)
        {
            GameObject.Find("MenuMusic").audio.volume = 0;
            // Started by name, so renaming FadeInMusic would make this call fail at run time
            // rather than at compile time.
            StartCoroutine("FadeInMusic");
            GameObject.Find("MenuMusic").audio.Play();
        }

        // Each opening sound plays only when sound is on.
        if (SoundManager.soundOn)
        {
            GameObject.Find("flickerPowerSound").audio.Play();
        }
        if (SoundManager.soundOn)
        {
            GameObject.Find("TransitionOpenSound").audio.Play();
        }
        if (SoundManager.soundOn)
        {
            GameObject.Find("OpenLogoAnimationSound").audio.Play();
        }
        // The Rate button stays hidden once the rated key has been saved by a Rate click.
        if (PlayerPrefs.HasKey("rated"))
        {
            GameObject.Find("Rate").SetActive(false);
        }

    }
    /// <summary>
    /// The friend a row is named after, or the local player, whose row is named by an id that is not
    /// in the friend list.
    /// </summary>
    private GameUser FriendOrPlayer(string id)
    {
        GameUser friend;
        // TryGetValue finds the friend in a single lookup. Any id missing from the friend list,
        // not only the player's, maps to playerUser.
        return ServerManager.activeObject.fbFriendListAT.TryGetValue(id, out friend) ? friend : ServerManager.activeObject.playerUser;
    }
    /// <summary>
    /// On the friends board, rewrites each existing row's score text with scoreWeek from the friend
    /// or player the row is named after, then reorders the rows. Otherwise it rebuilds the world
    /// list from highScoreUserWeek.
    /// </summary>
    private void ChangeIntoWeek()
    {
        if (FriendsBoard)
        {
            if (GameObject.Find("LeaderBoardFriendsHolder").transform.childCount > 0)
            {
                Transform anHolder = GameObject.Find("LeaderBoardFriendsHolder").transform;
                for (int i = 0; i < anHolder.childCount; i++)
                {
                    // Child 1 of each row holds the score text, as ListFriends set it up.
                    anHolder.GetChild(i).GetChild(1).TextMesh().text = FriendOrPlayer(anHolder.GetChild(i).name).scoreWeek.ToString();
                }
            }
            // SortByScore orders by currentSort rather than by week, so currentSort must already
            // be Weekly for the order to match the text just written.
            SortByScore();
        }
        else
        {
            ListUsersWeek();
        }
    }

    /// <summary>
    /// Monthly version of ChangeIntoWeek, showing scoreMonth, with the same need for currentSort to
    /// match before sorting.
    /// </summary>
    private void ChangeIntoMonth()
    {
        if (FriendsBoard)
        {
            if (GameObject.Find("LeaderBoardFriendsHolder").transform.childCount > 0)
            {
                Transform anHolder = GameObject.Find("LeaderBoardFriendsHolder").transform;
                for (int i = 0; i < anHolder.childCount; i++)
                {
                    anHolder.GetChild(i).GetChild(1).TextMesh().text = FriendOrPlayer(anHolder.GetChild(i).name).scoreMonth.ToString();
                }
            }

            SortByScore();
        }
        else
        {
            ListUsersMonth();
        }
    }
    /// <summary>
    /// All-time version of ChangeIntoWeek, showing score.
    /// </summary>
    private void ChangeIntoAllTime()
    {
        if (FriendsBoard)
        {
            if (GameObject.Find("LeaderBoardFriendsHolder").transform.childCount > 0)
            {
                Transform anHolder = GameObject.Find("LeaderBoardFriendsHolder").transform;
                for (int i = 0; i < anHolder.childCount; i++)
                {
                    anHolder.GetChild(i).GetChild(1).TextMesh().text = FriendOrPlayer(anHolder.GetChild(i).name).score.ToString();
                }
            }
            SortByScore();
        }
        else
        {
            ListUsersAllTime();
        }
    }
    /// <summary>
    /// Loads the scene with build index 1. It is called by name through Invoke, one second after
    /// Play or Tutorial starts the exit transition.
    /// </summary>
    private void StartGame()
    {
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Calls ShowAdExit on the current Android activity through the Java bridge, and the using
    /// blocks dispose both Java references. It is called by name through Invoke 0.6 seconds after
    /// an exit starts. AndroidJavaClass needs the Android player, and the activity must provide
    /// that method.
    /// </summary>
    private void QuitGame()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowAdExit");
                
            }
        }
    }

    /// <summary>
    /// Plays the logo's exit state from its start (layer 0, time 0) and the close state on every
    /// object in buttonsToClose, clearing the way for the high score table.
    /// </summary>
    private void CloseButtons()
    {
        if (SoundManager.soundOn)
        {
            GameObject.Find("CloseLogoAnimationSound").audio.Play();
        }
        GameObject.Find("LOGO").Animator().Play("izlaz logoa", 0, 0);

        foreach (GameObject button in buttonsToClose)
        {
            button.Animator().Play("Zatvori dugme");
        }
        
    }

    /// <summary>
    /// Reverse of CloseButtons: plays the logo's appear state and each button's open state when the
    /// table goes away.
    /// </summary>
    private void OpenButtons()
    {
        if (SoundManager.soundOn)
        {
            GameObject.Find("OpenLogoAnimationSound").audio.Play();
        }
        GameObject.Find("LOGO").Animator().Play("Pojava logoa", 0, 0);

        foreach (GameObject button in buttonsToClose)
        {
            button.Animator().Play("Otvori dugme");
        }
    }
    /// <summary>
    /// True while a drag that began on ScoreBoardHolder is still moving rows. It is cleared on
    /// release, or when ShouldScroll refuses a move, which hands the rest of the motion to inertia.
    /// </summary>
    private bool holdingScroll;
    /// <summary>
    /// Scroll velocity in animation time per frame. Drag steps add to it, it is clamped to ±0.1,
    /// and it decays by 0.92 every frame.
    /// </summary>
    private float forceY;
    /// <summary>
    /// Pointer y at the last applied drag step, and EndY the pointer y now; their difference is the
    /// drag since that step.
    /// </summary>
    private float StartY;
    private float EndY;
    /// <summary>
    /// Screen pixels per world unit, set in Start.
    /// </summary>
    private float aspectRatio;
    private bool scrollUsers=false;
    /// <summary>
    /// Handles input in a fixed order each frame: Escape, then mouse down, up or held, then inertia
    /// scrolling and velocity decay. The last two run every frame whether or not a button is held.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            SystemMessaging.Show.RegularMessage("Error Logging In!");
        }

        // Escape runs the same exit as the quit button, without the click sound; disableClick
        // stops a second exit from starting.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!disableClick)
            {
                disableClick = true;
                GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = 1;
                GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 0;
                GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
                if (SoundManager.soundOn)
                {
                    GameObject.Find("TransitionCloseSound").audio.Play();
                }
                // QuitGame runs 0.6 seconds later so that the transition and the music fade can
                // play first.
                Invoke("QuitGame", 0.6f);
                StartCoroutine("FadeOutMusic");
            }
        }
        // Mouse down records the pressed object and shrinks it. A press on ScoreBoardHolder also
        // starts a drag from the current pointer y.
        if (Input.GetMouseButtonDown(0))
        {
            clickedOn = RaycastFunct(Input.mousePosition);

            if (clickedOn != string.Empty)
            {
                AnimateButton(GameObject.Find(clickedOn), 1);
            }

            if (clickedOn == "ScoreBoardHolder")
            {
                scrollUsers = holdingScroll = true;
                StartY = EndY = Input.mousePosition.y;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Release always ends any drag; any velocity left in forceY carries on as inertia
            // below.
            StartY = EndY = 0;
            scrollUsers = holdingScroll = false;

            // Restores the scale of the pressed object even when the release lands somewhere else.
            if (clickedOn != string.Empty)
            {
                AnimateButton(GameObject.Find(clickedOn), 2);
            }

            string what = RaycastFunct(Input.mousePosition);
            // An action runs only when press and release hit the same named object. Each check
            // below compares against a different name, so at most one branch acts.
            if (what == clickedOn && what != string.Empty)
            {
                // Rate saves the rated key, opens the link in url and hides the button; Awake
                // hides it again in later visits because the key exists.
                if (what == "Rate")
                {
                    string url = "https://play.google.com/store/apps/details?id=com.Project.Z.Runner&hl=en";
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    PlayerPrefs.SetInt("rated", 1);
                    PlayerPrefs.Save();


                    Application.OpenURL(url);

                    PlayerPrefs.SetInt("rated", 1);
                    PlayerPrefs.Save();

                    GameObject.Find(what).SetActive(false);
                }
                if (what == "Share")
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    // Share goes straight to ShareApp when logged in; otherwise it calls Login and
                    // passes "share".
                    if (FB.IsLoggedIn)
                    {
                        ServerManager.activeObject.ShareApp();
                    }
                    else
                    {
                        ServerManager.activeObject.Login("share");
                    }
                }
                // refresh rebuilds the shown board from the current ServerManager data.
                if (what == "refresh")
                {
                    ChangeSelection();
                }
                // Same exit as Escape, plus the click sound.
                if (what == "quit")
                {
                    if (!disableClick)
                    {
                        disableClick = true;
                        GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = 1;
                        GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 0;
                        GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("TransitionCloseSound").audio.Play();
                        }
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("ClickSound").audio.Play();
                        }
                        Invoke("QuitGame", 0.6f);
                        StartCoroutine("FadeOutMusic");
                    }
                }
                // Tutorial starts the game like Play, but first deletes the Tutorial key and
                // clears CameraFollow.firstAnim. The start is allowed when logged out with no
                // login running, or when logged in with the Highscore collider enabled. Logged in
                // with the collider disabled shows Still Retrieving Info, and logged out while a
                // login is running does nothing.
                if (what == "Tutorial")
                {
                    if ((!FB.IsLoggedIn && !ServerManager.activeObject.loginInProgres) || (FB.IsLoggedIn && GameObject.Find("Highscore").collider.enabled))
                    {
                        if (!disableClick)
                        {
                            CameraFollow.firstAnim = false;
                            PlayerPrefs.DeleteKey("Tutorial");
                            PlayerPrefs.Save();
                            disableClick = true;
                            if (SoundManager.soundOn)
                            {
                                GameObject.Find("ClickSound").audio.Play();
                            }
                            if (SoundManager.soundOn)
                            {
                                GameObject.Find("TransitionCloseSound").audio.Play();
                            }
                            GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = 1;
                            GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 0;
                            GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
                            Invoke("StartGame", 1);
                            StartCoroutine("FadeOutMusic");
                        }
                    }
                    else if (FB.IsLoggedIn && !GameObject.Find("Highscore").collider.enabled)
                    {
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("ClickSound").audio.Play();
                        }
                        SystemMessaging.Show.RegularMessage("Still Retrieving Info");
                    }
                }
                // Same gate as Tutorial. StartGame runs one second later, once the transition and
                // the fade are under way.
                if (what == "Play")
                {
                    if ((!FB.IsLoggedIn && !ServerManager.activeObject.loginInProgres) || (FB.IsLoggedIn && GameObject.Find("Highscore").collider.enabled))
                    {
                        if (!disableClick)
                        {
                            disableClick = true;
                            if (SoundManager.soundOn)
                            {
                                GameObject.Find("ClickSound").audio.Play();
                            }
                            if (SoundManager.soundOn)
                            {
                                GameObject.Find("TransitionCloseSound").audio.Play();
                            }
                            GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = 1;
                            GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 0;
                            GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
                            Invoke("StartGame", 1);
                            StartCoroutine("FadeOutMusic");
                        }
                    }
                    else if (FB.IsLoggedIn && !GameObject.Find("Highscore").collider.enabled)
                    {
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("ClickSound").audio.Play();
                        }
                        SystemMessaging.Show.RegularMessage("Still Retrieving Info");
                    }
                }
                if (what == "FBLogin")
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    // Login is requested with an empty string, unlike the "share" request from the
                    // Share button.
                    ServerManager.activeObject.Login(string.Empty);
                }
                // Logout removes autoLogin, swaps the buttons back, and disables and greys out the
                // Highscore button before telling ServerManager. The disabled collider is the
                // state that Play and Tutorial check.
                if (what == "FBLogOut")
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    PlayerPrefs.DeleteKey("autoLogin");
                    PlayerPrefs.Save();
                    loginButton.SetActive(true);
                    logoutButton.SetActive(false);
                    GameObject.Find("Highscore").collider.enabled = false;
                    
                    GameObject.Find("Highscore").SpriteRenderer().color = new Color(0.552941176470588f, 0.552941176470588f, 0.603921568627451f, 0.760784313725490f);
                    
                    GameObject.Find("Highscore").transform.GetChild(1).TextMesh().color = new Color(0.192156862745098f, 0.192156862745098f, 0.192156862745098f, 0.466666666666667f);
                    
                    GameObject.Find("Highscore").transform.GetChild(0).TextMesh().color = new Color(1, 1, 1, 0.352941176470588f);
                    

                    ServerManager.activeObject.LogOut();

                }
                if (what == "musicToggle")
                {
                    // The result of ToggleMusic is taken as the new state: true shows the on
                    // sprite and plays MenuMusic, and false shows the off sprite and stops it.
                    if (SoundManager.ToggleMusic())
                    {
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("ClickSound").audio.Play();
                        }
                        GameObject.Find(what).SpriteRenderer().sprite = ActiveMusic;
                        GameObject.Find("MenuMusic").audio.Play();
                    }
                    else
                    {
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("ClickSound").audio.Play();
                        }
                        GameObject.Find(what).SpriteRenderer().sprite = InactiveMusic;
                        GameObject.Find("MenuMusic").audio.Stop();
                    }
                }

                if (what == "soundToggle")
                {
                    if (SoundManager.ToggleSound())
                    {
                        GameObject.Find(what).SpriteRenderer().sprite = ActiveSound;
                        GameObject.Find("flickerPowerSound").audio.Play();


                    }
                    else
                    {

                        GameObject.Find(what).SpriteRenderer().sprite = InactiveSound;
                        GameObject.Find("flickerPowerSound").audio.Stop();
                    }
                    // soundOn is checked after the toggle, so the click follows the new setting
                    // and sounds only when sound has just been switched on.
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                }
                // Interfejs_44 and Interfejs_22 choose which fields the board uses: Interfejs_44
                // uses score, scoreWeek and scoreMonth, and Interfejs_22 uses the total fields.
                // Clicking the type already chosen does nothing.
                if ((what == "Interfejs_44") && (currentTypeSelection != what))
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    currentTypeSelection = what;
                    GameObject.Find("Gornje kategorije").Animator().Play("Menja kategoriju", 0, 0);
                    ChangeSelection();
                }
                if ((what == "Interfejs_22") && (currentTypeSelection != what))
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    currentTypeSelection = what;
                    GameObject.Find("Gornje kategorije").Animator().Play("Menja kategoriju back", 0, 0);
                    ChangeSelection();
                }
                // The sort buttons are named exactly AllTime, Monthly and Weekly, the same strings
                // stored in currentSort, so GameObject.Find(currentSort) reaches the selected
                // button. The old button jumps to the end of its off state (time 1), and the new
                // one plays its on state from the start.
                if ((what == "AllTime") && (currentSort != what))
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    GameObject.Find(currentSort).Animator().Play("Pod kategorija gasi", 0, 1);
                    currentSort = what;
                    GameObject.Find(currentSort).Animator().Play("Pod kategorija izabrana", 0, 0);
                    ChangeSelection();
                }
                if ((what == "Monthly") && (currentSort != what))
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    GameObject.Find(currentSort).Animator().Play("Pod kategorija gasi", 0, 1);
                    currentSort = what;
                    GameObject.Find(currentSort).Animator().Play("Pod kategorija izabrana", 0, 0);
                    ChangeSelection();

                }
                if ((what == "Weekly") && (currentSort != what))
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    GameObject.Find(currentSort).Animator().Play("Pod kategorija gasi", 0, 1);
                    currentSort = what;
                    GameObject.Find(currentSort).Animator().Play("Pod kategorija izabrana", 0, 0);
                    ChangeSelection();

                }
                // The friends board is offered only once ServerManager holds a friend list;
                // otherwise a message is shown and nothing changes.
                if ((what == "friendScore") && !FriendsBoard)
                {
                    if (ServerManager.activeObject.fbFriendListAT != null)
                    {
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("ClickSound").audio.Play();
                        }
                        FriendsBoard = true;
                        GameObject.Find("friendScore").Animator().Play("Pod kategorija izabrana", 0, 0);

                        GameObject.Find("worldScore").Animator().Play("Pod kategorija gasi", 0, 1);
                        ChangeSelection();
                    }
                    else
                    {
                        SystemMessaging.Show.RegularMessage("No Friends Found");
                    }
                }
                // Switches back to the world board, but only when the friends board is the current
                // one.
                if ((what == "worldScore") && (FriendsBoard))
                {
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    FriendsBoard = false;
                    GameObject.Find("worldScore").Animator().Play("Pod kategorija izabrana", 0, 0);
                    GameObject.Find("friendScore").Animator().Play("Pod kategorija gasi", 0, 1);
                    ChangeSelection();
                }
                // Closing the table destroys all row objects and nulls the pool, so the next
                // ChangeSelection builds fresh rows.
                if (what == "closeHighscore")
                {
                    highScoreTabela.Animator().Play("High score bezi");

                    highscoreOut = false;
                    OpenButtons();
                    if (scrolableUsers != null)
                    {
                        for (int j = 0; j < scrolableUsers.Length; j++)
                        {
                            Destroy(scrolableUsers[j]);
                        }
                    }
                    scrolableUsers = null;

                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("ClickSound").audio.Play();
                    }
                    if (SoundManager.soundOn)
                    {
                        GameObject.Find("CloseHighScoreSound").audio.Play();
                    }

                }
                // Highscore toggles the table. Closing by this button keeps the row objects,
                // unlike closeHighscore. Opening builds the board first, moves the buttons away,
                // plays the table in, marks the selected sort and board buttons, and asks the
                // Android activity for ShowAdHighScore.
                if (what == "Highscore")
                {
                    if (highscoreOut)
                    {
                        OpenButtons();

                        highScoreTabela.Animator().Play("High score bezi");

                        highscoreOut = false;
                    }
                    else
                    {
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("ClickSound").audio.Play();
                        }
                        if (SoundManager.soundOn)
                        {
                            GameObject.Find("OpenHighScoreSound").audio.Play();
                        }
                        ChangeSelection();
                        CloseButtons();

                        highScoreTabela.Animator().Play("High score izlazi");

                        GameObject.Find(currentSort).Animator().Play("Pod kategorija izabrana");
                        if (FriendsBoard)
                        {
                            GameObject.Find("friendScore").Animator().Play("Pod kategorija izabrana");
                        }
                        else
                        {
                            GameObject.Find("worldScore").Animator().Play("Pod kategorija izabrana");
                        }

                        highscoreOut = true;

                        
                        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        {
                            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                            {
                                jo.Call("ShowAdHighScore");

                            }
                        }
                        
                    }
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // Drag step d = (StartY - EndY) / aspectRatio / 5 turns a pointer move in pixels into
            // animation time. Example: at 108 pixels per unit, a 54-pixel move up gives d = -54 /
            // 108 / 5 = -0.1, which adds 0.1 to every row's time.
            if (highscoreOut && holdingScroll)
            {
                EndY = Input.mousePosition.y;

                // Velocity sums the drag steps and is clamped to ±0.1. Inertia moves forceY / 5
                // per frame, so after release it never exceeds 0.02 per frame.
                forceY += (StartY - EndY) / aspectRatio / 5;
                if (forceY > 0.1f) forceY = 0.1f;
                if (forceY < -0.1f) forceY = -0.1f;
                // The move goes ahead only if no row would wrap to a rank outside the board.
                if (ShouldScroll((StartY - EndY) / aspectRatio / 5))
                {
                    int minUser = 30;
                    int maxUser = 0;
                    bool carryOn = true;
                    for (int i = 0; i < scrolableUsers.Length; i++)
                    {
                        carryOn = true;
                        // A row whose time would drop below 0 wraps to the far end and takes the
                        // entry whose position is 6 smaller. A row whose time would reach 1 wraps
                        // back past 0 and takes the entry whose position is 6 larger. Example:
                        // time 0.05 with d = 0.1 becomes 1 + 0.05 - 0.1 = 0.95.
                        if (scrolableUsers[i].animation["User Scroll"].normalizedTime - (StartY - EndY) / aspectRatio / 5 < 0)
                        {
                            scrolableUsers[i].animation["User Scroll"].normalizedTime = 1 + scrolableUsers[i].animation["User Scroll"].normalizedTime - (StartY - EndY) / aspectRatio / 5;
                            ChangeUsers(i, -1);
                        }
                        else if (scrolableUsers[i].animation["User Scroll"].normalizedTime - (StartY - EndY) / aspectRatio / 5 >= 1)
                        {
                            ChangeUsers(i, 1);
                            scrolableUsers[i].animation["User Scroll"].normalizedTime = scrolableUsers[i].animation["User Scroll"].normalizedTime - (StartY - EndY) / aspectRatio / 5 - 1;
                        }
                        else
                        {
                            scrolableUsers[i].animation["User Scroll"].normalizedTime += -(StartY - EndY) / aspectRatio / 5;
                        }
                        // Speed 0 plus Play holds each row at the set time, so the animation
                        // serves as a position track rather than being played.
                        scrolableUsers[i].animation["User Scroll"].speed = 0;
                        scrolableUsers[i].animation.Play("User Scroll");

                        // Finds the smallest and largest position shown, which decide the arrows
                        // below.
                        if (maxUser < int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text))
                        {
                            maxUser = int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text);
                        }
                        if (minUser > int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text))
                        {
                            minUser = int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text);
                        }
                    }
                    // StrelaDole is hidden once the board's last rank is in view, and StrelaGore
                    // once rank 1 is.
                    if (maxUser >= currentLeaderBoard.Length)
                    {
                        GameObject.Find("StrelaDole").renderer.enabled = false;
                    }
                    else
                    {
                        GameObject.Find("StrelaDole").renderer.enabled = true;
                    }
                    if (minUser <= 1)
                    {
                        GameObject.Find("StrelaGore").renderer.enabled = false;
                    }
                    else
                    {
                        GameObject.Find("StrelaGore").renderer.enabled = true;
                    }
                    // The next step is measured from here, so each frame applies only the movement
                    // that is new.
                    StartY = EndY;
                }
                else
                {
                    // At an end the drag stops, and the velocity flips to 5% of itself in the
                    // opposite direction, a small bounce.
                    holdingScroll = false;
                    forceY = -forceY * 0.05f;
                }
            }
        }

        // Inertia after release uses the same wrap and arrow logic as the drag, moving forceY / 5
        // per frame. Example: a forceY of 0.1 moves 0.02 on the first frame and about 0.0184 on
        // the next, after the 0.92 decay.
        if (highscoreOut && !holdingScroll && forceY != 0)
        {
            if (ShouldScroll(forceY / 5))
            {
                int minUser = 30;
                int maxUser = 0;
                for (int i = 0; i < scrolableUsers.Length; i++)
                {
                    if (scrolableUsers[i].animation["User Scroll"].normalizedTime - forceY / 5 < 0)
                    {
                        scrolableUsers[i].animation["User Scroll"].normalizedTime = 1 + scrolableUsers[i].animation["User Scroll"].normalizedTime - forceY / 5;
                        ChangeUsers(i, -1);
                    }
                    else if (scrolableUsers[i].animation["User Scroll"].normalizedTime - forceY / 5 >= 1)
                    {
                        ChangeUsers(i, 1);
                        scrolableUsers[i].animation["User Scroll"].normalizedTime = scrolableUsers[i].animation["User Scroll"].normalizedTime - forceY / 5 - 1;
                    }
                    else
                    {
                        scrolableUsers[i].animation["User Scroll"].normalizedTime += -forceY / 5;
                    }
                    scrolableUsers[i].animation["User Scroll"].speed = 0;
                    scrolableUsers[i].animation.Play("User Scroll");

                    if (maxUser < int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text))
                    {
                        maxUser = int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text);
                    }
                    if (minUser > int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text))
                    {
                        minUser = int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text);
                    }
                }
                if (maxUser >= currentLeaderBoard.Length)
                {
                    GameObject.Find("StrelaDole").renderer.enabled = false;
                }
                else
                {
                    GameObject.Find("StrelaDole").renderer.enabled = true;
                }
                if (minUser <= 1)
                {
                    GameObject.Find("StrelaGore").renderer.enabled = false;
                }
                else
                {
                    GameObject.Find("StrelaGore").renderer.enabled = true;
                }
            }
            else
            {
                forceY = -forceY * 0.05f;
            }


        }
        // Decay applies every frame, during a drag too; at 0.92, the velocity falls to about 43%
        // in 10 frames.
        forceY = forceY * 0.92f;
        // A tiny leftover velocity is zeroed so the inertia block stops running.
        if (!holdingScroll && Mathf.Abs(forceY) < 0.00001f)
        {
            forceY = 0;
        }
    }
    /// <summary>
    /// Returns false when moving every row by mov would make any row wrap to a rank that does not
    /// exist. A backward wrap needs position - 6 to be at least 1, and a forward wrap needs
    /// position + 6 to be at most the board length. Example: on a 20-entry board, a row at position
    /// 15 wrapping forward would need rank 21, so the move is refused.
    /// </summary>
    private bool ShouldScroll(float mov)
    {
        bool canScroll = true;
        // No rows while the board is loading (scrolableUsers is null then).
        if (scrolableUsers == null || scrolableUsers.Length < 6)
        {
            // The pool holds min(length, 6) rows, so fewer than six means the whole board is
            // already shown and there is nothing to scroll.
            return false;
        }
        for (int i = 0; i < scrolableUsers.Length; i++)
        {
            if (scrolableUsers[i].animation["User Scroll"].normalizedTime - mov < 0)
            {
                if (int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text) - 6 < 1)
                {
                    canScroll = false;
                    break;
                }
            }
            else if (scrolableUsers[i].animation["User Scroll"].normalizedTime - mov >= 1)
            {
                if (int.Parse(scrolableUsers[i].transform.FindChild("position").TextMesh().text) + 6 > currentLeaderBoard.Length)
                {
                    canScroll = false;
                    break;
                }
            }
            
        }
        return canScroll;
    }
    /// <summary>
    /// Text and frame color for the row whose fbID equals ServerManager's userID. Every other row
    /// gets colorRegular text and a white frame.
    /// </summary>
    private Color colorUser = new Color(0.48235294117647f, 0.80784313725490f, 0.42352941176471f);
    private Color colorRegular = new Color(0.81176470588235f, 0.87058823529412f, 0.90980392156863f);
    /// <summary>
    /// Recycles one of the 6 row objects when it wraps around the scroll animation. direction &lt; 0
    /// moves it 6 positions up the board and direction &gt; 0 moves it 6 down. Its "position" text is
    /// both the displayed rank and the 1-based index into currentLeaderBoard, so it must stay a valid
    /// integer.
    /// </summary>
    private void ChangeUsers(int row, float direction)
    {
        {
            // The row's own position text says which entry it holds, so int.Parse throws if that
            // text is not a number.
            int position = int.Parse(scrolableUsers[row].transform.FindChild("position").TextMesh().text);
            if (direction < 0)
            {

                // Example: position 8 moving up becomes 2 and shows currentLeaderBoard[1], because
                // ranks are 1-based. At position 6 or less nothing changes, and ShouldScroll
                // refuses such a move beforehand.
                if (position - 6 >= 1)
                {
                    scrolableUsers[row].transform.FindChild("position").TextMesh().text = (position - 6).ToString();
                    scrolableUsers[row].transform.FindChild("user name").TextMesh().text = currentLeaderBoard[position - 6 - 1].name;

                    if (currentLeaderBoard[position - 6 - 1].fbID == ServerManager.activeObject.userID)
                    {
                        scrolableUsers[row].transform.FindChild("position").TextMesh().color = colorUser;
                        scrolableUsers[row].transform.FindChild("Score").TextMesh().color = colorUser;
                        scrolableUsers[row].transform.FindChild("user name").TextMesh().color = colorUser;
                        scrolableUsers[row].transform.FindChild("okvir").SpriteRenderer().color = colorUser;
                    }
                    else
                    {
                        scrolableUsers[row].transform.FindChild("position").TextMesh().color = colorRegular;
                        scrolableUsers[row].transform.FindChild("Score").TextMesh().color = colorRegular;
                        scrolableUsers[row].transform.FindChild("user name").TextMesh().color = colorRegular;
                        scrolableUsers[row].transform.FindChild("okvir").SpriteRenderer().color = Color.white;
                    }




                    // The picture is reset before NewPic is sent, so a recycled row does not keep
                    // the previous entry's picture. The message argument joins pictureURL and fbID
                    // with a "|", and the row's object needs a receiver named NewPic.
                    scrolableUsers[row].transform.FindChild("userPic").renderer.material.mainTexture = defNoUserPic;
                    scrolableUsers[row].SendMessage("NewPic", currentLeaderBoard[position - 6 - 1].pictureURL + "|" + currentLeaderBoard[position - 6 - 1].fbID);






                    // Score column rule, shared with ChangeSelection: Interfejs_44 shows a score
                    // field and Interfejs_22 a total field, each picked by currentSort. Any other
                    // type leaves the old text in place.
                    if (currentTypeSelection == "Interfejs_44")
                    {
                        if (currentSort == "Weekly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position - 6 - 1].scoreWeek.ToString();
                        }
                        else if (currentSort == "Monthly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position - 6 - 1].scoreMonth.ToString();
                        }
                        else
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position - 6 - 1].score.ToString();
                        }
                    }
                    else if (currentTypeSelection == "Interfejs_22")
                    {
                        if (currentSort == "Weekly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position - 6 - 1].totalWeek.ToString();
                        }
                        else if (currentSort == "Monthly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position - 6 - 1].totalMonth.ToString();
                        }
                        else
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position - 6 - 1].total.ToString();
                        }
                    }
                }

            }
            if (direction > 0)
            {
                // Example: on a 20-entry board, position 14 moving down becomes 20 and shows
                // currentLeaderBoard[19]; position 15 would need rank 21 and is left as it is.
                if (position + 6 <= currentLeaderBoard.Length)
                {
                    // Colors are set before the text in this branch and after it in the upward
                    // one; both branches end in the same state.
                    if (currentLeaderBoard[position + 6 - 1].fbID == ServerManager.activeObject.userID)
                    {
                        scrolableUsers[row].transform.FindChild("position").TextMesh().color = colorUser;
                        scrolableUsers[row].transform.FindChild("Score").TextMesh().color = colorUser;
                        scrolableUsers[row].transform.FindChild("user name").TextMesh().color = colorUser;
                        scrolableUsers[row].transform.FindChild("okvir").SpriteRenderer().color = colorUser;
                    }
                    else
                    {
                        scrolableUsers[row].transform.FindChild("position").TextMesh().color = colorRegular;
                        scrolableUsers[row].transform.FindChild("Score").TextMesh().color = colorRegular;
                        scrolableUsers[row].transform.FindChild("user name").TextMesh().color = colorRegular;
                        scrolableUsers[row].transform.FindChild("okvir").SpriteRenderer().color = Color.white;
                    }
                    scrolableUsers[row].transform.FindChild("position").TextMesh().text = (position + 6).ToString();
                    scrolableUsers[row].transform.FindChild("user name").TextMesh().text = currentLeaderBoard[position + 6 - 1].name;
                    scrolableUsers[row].transform.FindChild("userPic").renderer.material.mainTexture = defNoUserPic;
                    scrolableUsers[row].SendMessage("NewPic", currentLeaderBoard[position + 6 - 1].pictureURL + "|" + currentLeaderBoard[position + 6 - 1].fbID);

                    if (currentTypeSelection == "Interfejs_44")
                    {
                        if (currentSort == "Weekly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position + 6 - 1].scoreWeek.ToString();
                        }
                        else if (currentSort == "Monthly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position + 6 - 1].scoreMonth.ToString();
                        }
                        else
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position + 6 - 1].score.ToString();
                        }
                    }
                    else if (currentTypeSelection == "Interfejs_22")
                    {
                        if (currentSort == "Weekly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position + 6 - 1].totalWeek.ToString();
                        }
                        else if (currentSort == "Monthly")
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position + 6 - 1].totalMonth.ToString();
                        }
                        else
                        {
                            scrolableUsers[row].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[position + 6 - 1].total.ToString();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the friends board from every friend plus the local player, ordered by the field that
    /// currentSort and currentTypeSelection select, and cut to the top 25. userPoz is set to the
    /// player's 0-based place in the full order, even when that place is past 25.
    /// </summary>
    private GameUser[] SortFriendsByScore()
    {
        // One extra slot at the end holds the local player.
        ScoreHelp[] scores = new ScoreHelp[ServerManager.activeObject.fbFriendListAT.Count+1];

        int cnt = 0;
        foreach (var user in ServerManager.activeObject.fbFriendListAT)
        {
            scores[cnt].id = user.Value.fbID;
            // Interfejs_44 uses the score fields and every other type uses the total fields; an
            // unknown currentSort leaves the score at 0.
            if (currentSort == "AllTime")
            {
                if (currentTypeSelection == "Interfejs_44")
                {
                    scores[cnt].score = user.Value.score;
                }
                else
                {
                    scores[cnt].score = user.Value.total;
                }
            }
            if (currentSort == "Weekly")
            {
                if (currentTypeSelection == "Interfejs_44")
                {
                    scores[cnt].score = user.Value.scoreWeek;
                }
                else
                {
                    scores[cnt].score = user.Value.totalWeek;
                }
            }
            if (currentSort == "Monthly")
            {
                if (currentTypeSelection == "Interfejs_44")
                {
                    scores[cnt].score = user.Value.scoreMonth;
                }
                else
                {
                    scores[cnt].score = user.Value.totalMonth;
                }
            }
            cnt++;
        }
        // The player is stored here under userID, but past place 25 it is matched by
        // playerUser.fbID, so both must hold the same id.
        scores[scores.Length-1].id = ServerManager.activeObject.userID;
        if (currentSort == "AllTime")
        {
            if (currentTypeSelection == "Interfejs_44")
            {
                scores[scores.Length - 1].score = ServerManager.activeObject.playerUser.score;
            }
            else
            {
                scores[scores.Length - 1].score = ServerManager.activeObject.playerUser.total;
            }
        }
        if (currentSort == "Weekly")
        {
            if (currentTypeSelection == "Interfejs_44")
            {
                scores[scores.Length - 1].score = ServerManager.activeObject.playerUser.scoreWeek;
            }
            else
            {
                scores[scores.Length - 1].score = ServerManager.activeObject.playerUser.totalWeek;
            }
        }
        if (currentSort == "Monthly")
        {
            if (currentTypeSelection == "Interfejs_44")
            {
                scores[scores.Length - 1].score = ServerManager.activeObject.playerUser.scoreMonth;
            }
            else
            {
                scores[scores.Length - 1].score = ServerManager.activeObject.playerUser.totalMonth;
            }
        }
        // Highest first, as in SortByScore; equal scores have no fixed order.
        Array.Sort(scores, delegate(ScoreHelp user1, ScoreHelp user2)
        {
            return user2.score.CompareTo(user1.score);
        });
        userPoz = 0;
        // Example: 30 friends give 31 entries and a 25-entry result, while 10 friends give a
        // result holding all 11.
        GameUser[] users = new GameUser[scores.Length>25?25:scores.Length];
        for (int i = 0; i < scores.Length; i++)
        {
            if(i<25)
            {
                // Within the top 25, any id that is not a friend is taken to be the player.
                if (ServerManager.activeObject.fbFriendListAT.ContainsKey(scores[i].id))
                {
                    users[i] = ServerManager.activeObject.fbFriendListAT[scores[i].id];
                }
                else
                {
                    userPoz = i;
                    users[i] = ServerManager.activeObject.playerUser;
                }
            }else
            {
                // Past place 25, only the player's place is recorded and no one else is kept.
                if(scores[i].id == ServerManager.activeObject.playerUser.fbID)
                {
                    userPoz = i;
                }
            }
        }
        return users;
    }
    /// <summary>
    /// Entries the table shows, with rank i at index i - 1. ChangeUsers, ShouldScroll and the arrow
    /// checks treat its Length as the last rank, and null means the data has not arrived yet.
    /// </summary>
    private GameUser[] currentLeaderBoard;
    /// <summary>
    /// Player's 0-based place in the friends board built last.
    /// </summary>
    private int userPoz = 0;
    /// <summary>
    /// Picks currentLeaderBoard from FriendsBoard, currentTypeSelection and currentSort, sizes the
    /// row pool to min(length, 6), and fills it from rank 1. Every change of board, type or sort,
    /// every refresh and every opening of the table goes through here.
    /// </summary>
    private void ChangeSelection()
    {

        // Without a friend list, the world board is used and FriendsBoard is switched off.
        if (ServerManager.activeObject.fbFriendListAT == null)
        {
            FriendsBoard = false;
        }

        if (FriendsBoard)
        {
            currentLeaderBoard = SortFriendsByScore();
        }
        else
        {
            // World boards come straight from ServerManager: Interfejs_44 selects the
            // highScoreUser arrays and anything else the totalUser arrays.
            if (currentTypeSelection == "Interfejs_44")
            {
                if (currentSort == "Weekly")
                {
                    currentLeaderBoard = ServerManager.activeObject.highScoreUserWeek;
                }
                else if (currentSort == "Monthly")
                {
                    currentLeaderBoard = ServerManager.activeObject.highScoreUserMonth;
                }
                else
                {
                    currentLeaderBoard = ServerManager.activeObject.highScoreUserAllTime;
                }
            }
            else
            {
                if (currentSort == "Weekly")
                {
                    currentLeaderBoard = ServerManager.activeObject.totalUserWeek;
                }
                else if (currentSort == "Monthly")
                {
                    currentLeaderBoard = ServerManager.activeObject.totalUserMonth;
                }
                else
                {
                    currentLeaderBoard = ServerManager.activeObject.totalUserAllTime;
                }
            }
        }
        // Stops inertia so it does not scroll the freshly filled rows.
        forceY = 0;

        // An empty array lets the size checks below treat no pool and an empty pool alike.
        if (scrolableUsers == null)
        {
            scrolableUsers = new GameObject[0];
        }

        // Data is not here yet: LoadingStuff is shown and all rows are dropped. The null pool
        // keeps scrolling off until a later call finds data.
        if (currentLeaderBoard == null)
        {
            LoadingStuff.SetActive(true);
            for (int i = 0; i < scrolableUsers.Length; i++)
            {
                Destroy(scrolableUsers[i]);
            }
            scrolableUsers = null;
            return;
        }
        LoadingStuff.SetActive(false);
        // Growing: old rows are kept, and new rows are made from the USER prefab under
        // ScoreBoardUsersHolder until there are min(length, 6). Example: no rows and a 20-entry
        // board give 6 rows, and a 4-entry board gives 4.
        if (scrolableUsers.Length < currentLeaderBoard.Length)
        {
            GameObject[] clone = scrolableUsers;
            scrolableUsers = new GameObject[Mathf.Clamp(currentLeaderBoard.Length, 0, 6)];
            int i = 0;
            for (; i < clone.Length; i++)
            {
                scrolableUsers[i] = clone[i];
                scrolableUsers[i].transform.localPosition = Vector3.zero;
                // Row i starts at time (100 - 20i) / 120, which is 0.833, 0.667, 0.5, 0.333, 0.167
                // and 0 for i = 0 to 5. That spaces the rows one sixth apart, so each wrap moves a
                // row exactly six places.
                scrolableUsers[i].animation["User Scroll"].normalizedTime = (100f - i * 20) / 120f;
                scrolableUsers[i].animation["User Scroll"].speed = 0;
                scrolableUsers[i].animation.Play("User Scroll");
                scrolableUsers[i].transform.FindChild("position").TextMesh().text = (i+1).ToString();
            }
            for (; i < scrolableUsers.Length; i++)
            {
                scrolableUsers[i] = Instantiate(Resources.Load("USER")) as GameObject;
                scrolableUsers[i].transform.parent = ScoreBoardUsersHolder.transform;
                scrolableUsers[i].transform.localPosition = Vector3.zero;
                scrolableUsers[i].animation["User Scroll"].normalizedTime = (100f - i * 20) / 120f;
                scrolableUsers[i].animation["User Scroll"].speed = 0;
                scrolableUsers[i].animation.Play("User Scroll");
                scrolableUsers[i].transform.FindChild("position").TextMesh().text = (i + 1).ToString();
            }
        }
        else if (scrolableUsers.Length > currentLeaderBoard.Length)
        {
            Debug.Log("AAAAAA");
            // Shrinking: the first Length rows are kept and the rest are destroyed, so the pool
            // never holds more rows than the board has entries.
            GameObject[] clone = scrolableUsers;
            scrolableUsers = new GameObject[currentLeaderBoard.Length];
            int i = 0;
            for (; i < scrolableUsers.Length; i++)
            {
                scrolableUsers[i] = clone[i];
            }
            for (; i < clone.Length; i++)
            {
                Destroy(clone[i]);
            }
        }


        // With more than six entries only StrelaDole shows at first, because rank 1 is in view;
        // otherwise everything fits and both arrows are hidden.
        if (currentLeaderBoard.Length > 6)
        {
            GameObject.Find("StrelaDole").renderer.enabled = true;
            GameObject.Find("StrelaGore").renderer.enabled = false;
        }
        else
        {
            GameObject.Find("StrelaDole").renderer.enabled = false;
            GameObject.Find("StrelaGore").renderer.enabled = false;
        }


        // After the resize the pool is never longer than the board, so currentLeaderBoard[i]
        // exists for every row.
        for (int i = 0; i < scrolableUsers.Length; i++)
        {
            if (currentLeaderBoard[i].fbID == ServerManager.activeObject.userID)
            {
                scrolableUsers[i].transform.FindChild("position").TextMesh().color = colorUser;
                scrolableUsers[i].transform.FindChild("Score").TextMesh().color = colorUser;
                scrolableUsers[i].transform.FindChild("user name").TextMesh().color = colorUser;
                scrolableUsers[i].transform.FindChild("okvir").SpriteRenderer().color = colorUser;
            }
            else
            {
                scrolableUsers[i].transform.FindChild("position").TextMesh().color = colorRegular;
                scrolableUsers[i].transform.FindChild("Score").TextMesh().color = colorRegular;
                scrolableUsers[i].transform.FindChild("user name").TextMesh().color = colorRegular;
                scrolableUsers[i].transform.FindChild("okvir").SpriteRenderer().color = Color.white;
            }

            scrolableUsers[i].transform.FindChild("user name").TextMesh().text = currentLeaderBoard[i].name;
            scrolableUsers[i].transform.FindChild("userPic").renderer.material.mainTexture = defNoUserPic;
            scrolableUsers[i].SendMessage("NewPic", currentLeaderBoard[i].pictureURL + "|" + currentLeaderBoard[i].fbID);

            if (currentTypeSelection == "Interfejs_44")
            {
                if (currentSort == "Weekly")
                {
                    scrolableUsers[i].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[i].scoreWeek.ToString();
                }
                else if (currentSort == "Monthly")
                {
                    scrolableUsers[i].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[i].scoreMonth.ToString();
                }
                else
                {
                    scrolableUsers[i].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[i].score.ToString();
                }
            }
            else if (currentTypeSelection == "Interfejs_22")
            {
                if (currentSort == "Weekly")
                {
                    scrolableUsers[i].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[i].totalWeek.ToString();
                }
                else if (currentSort == "Monthly")
                {
                    scrolableUsers[i].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[i].totalMonth.ToString();
                }
                else
                {
                    scrolableUsers[i].transform.FindChild("Score").TextMesh().text = currentLeaderBoard[i].total.ToString();
                }
            }



            // Position, time and rank text are reset for each row, which returns a scrolled pool
            // to ranks 1 to N.
            scrolableUsers[i].transform.localPosition = Vector3.zero;
            scrolableUsers[i].animation["User Scroll"].normalizedTime = (100f - i * 20) / 120f;
            scrolableUsers[i].animation["User Scroll"].speed = 0;
            scrolableUsers[i].animation.Play("User Scroll");
            scrolableUsers[i].transform.FindChild("position").TextMesh().text = (i+1).ToString();
        }
    }

    /// <summary>
    /// Period of the board; the same string is also the name of the selected sort button. It starts
    /// on AllTime.
    /// </summary>
    private string currentSort= "AllTime";
    /// <summary>
    /// True shows friends; ChangeSelection switches it off while there is no friend list.
    /// </summary>
    private bool FriendsBoard = true;
    /// <summary>
    /// Either Interfejs_44 or Interfejs_22, which are also the names of the two type buttons. It
    /// starts on Interfejs_22, which uses the total fields.
    /// </summary>
    private string currentTypeSelection = "Interfejs_22";

    /// <summary>
    /// Fades the music down by 0.02 per frame. It runs during exit and scene change.
    /// </summary>
    private IEnumerator FadeOutMusic()
    {
        AudioSource muzika = GameObject.Find("MenuMusic").audio;
        // Example: starting from 0.6, the loop ends after 30 frames.
        while (muzika.volume > 0)
        {
            muzika.volume -= 0.02f;
            yield return null;
        }

    }

    /// <summary>
    /// Target volume for FadeInMusic, read from MenuMusic in Awake before the music is silenced.
    /// </summary>
    private float muzVol=0;

    /// <summary>
    /// Raises MenuMusic by 0.005 once every three frames until it reaches muzVol. Example: a target
    /// of 0.6 takes 120 steps, 360 frames, about 6 seconds at 60 frames per second.
    /// </summary>
    private IEnumerator FadeInMusic()
    {
        AudioSource muzika = GameObject.Find("MenuMusic").audio;
        while (muzika.volume < muzVol)
        {
            // The three yields in each step set the pace of one volume step per three frames.
            yield return null;
            muzika.volume += 0.005f;
            yield return null;
            yield return null;
        }

    }
}
