/*
 * Links a Facebook login to Parse leaderboards. After login it loads the player's name and
 * picture, reconciles the player's all-time, monthly and weekly score rows with the values kept in
 * PlayerPrefs, and fills the leaderboard and friend arrays. Control runs as a chain of callbacks
 * and coroutines: LoginCallback requests the profile, then UserInfoAPICallback starts
 * CheckHighScore (ending in SaveScore), HighScoreAllTime (which starts TotalAllTime) and the
 * friend lookup (which leads to FriendsProgress and GetFriendsPictures). Picture lookups run one
 * at a time, each waiting on a shared flag and URL field that its callback sets. The three cached
 * Parse rows are the ones UpdateProgress later changes after each run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static SystemMessaging;
using UnityEngine;
using Parse;
using Facebook;

public class ServerManager : MonoBehaviour {

	/// <summary>
	/// Passed to Limit in every leaderboard query, so each leaderboard array holds at most 10
	/// entries.
	/// </summary>
	private int highScoreCount = 10;
	
	[HideInInspector]
	public string userID = string.Empty;
	[HideInInspector]
	public string firstName;
	[HideInInspector]
	public string lastName;

	/// <summary>
	/// Created in UserInfoAPICallback before CheckHighScore starts. CheckHighScore, SaveScore and
	/// UpdateProgress write scores into it, so those paths rely on it already existing.
	/// </summary>
	public GameUser playerUser;
	/// <summary>
	/// Keyed by the friend's Facebook uid, the same key FriendsProgress uses to find the entry a
	/// query result belongs to. It is set to null when the friend query returns no rows.
	/// </summary>
	public Dictionary<string, GameUser> fbFriendListAT;

	/// <summary>
	/// Best-score boards per period. Each stays null when its query returns no rows, which is why
	/// the picture loops fall back to an empty array.
	/// </summary>
	public GameUser[] highScoreUserAllTime;
	public GameUser[] highScoreUserMonth;
	public GameUser[] highScoreUserWeek;

	/// <summary>
	/// Same periods as the boards above, but ranked by the accumulated total fields instead of the
	/// best score.
	/// </summary>
	public GameUser[] totalUserAllTime;
	public GameUser[] totalUserMonth;
	public GameUser[] totalUserWeek;
	
	[HideInInspector]
	public bool friendsReady;
	[HideInInspector]
	public bool usersReady;

    /// <summary>
    /// Blocks a second fresh FB.Login while one is pending. LoginCallback clears it on every
    /// outcome.
    /// </summary>
    public bool loginInProgres;

	/// <summary>
	/// Requested only on a fresh login. A re-login with an existing session passes an empty
	/// permission string instead.
	/// </summary>
	private string permissions = "user_friends,user_about_me";
	
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static ServerManager activeObject;

	/// <summary>
	/// Set by Login when a share argument is given. LoginCallback clears it and calls ShareApp once
	/// the login succeeds.
	/// </summary>
	private bool shouldShare;
	private StringDelegate friendsIDCB;

	/// <summary>
	/// Works as a handshake with pictureUrl: GetFriendsPictures clears it before each request, and
	/// MyPictureCallback sets both fields when the reply arrives.
	/// </summary>
	private bool wait;
	private string pictureUrl;
	private string userPictureUrl;

	/// <summary>
	/// The same handshake for leaderboard pictures, paired with userPictureUrl and set by
	/// CallBackUserPic.
	/// </summary>
	private bool isDone;
    /// <summary>
    /// Counts how many of the player's three rows CheckHighScore has loaded or created. It is
    /// incremented with Interlocked because the query continuations may complete on another thread.
    /// </summary>
    private int finished;

    public delegate void StringDelegate(string result, bool uspeh);

    /// <summary>
    /// The player's own row in each board, cached by CheckHighScore. SaveScore and UpdateProgress
    /// modify and resave these same objects, so later saves update that row instead of adding
    /// another.
    /// </summary>
    private ParseObject highScoreObjectAllTime;
    private ParseObject highScoreObjectMonth;
    private ParseObject highScoreObjectWeek;

    /// <summary>
    /// Raised with null sender and null args each time FriendsProgress applies a friend's score
    /// row.
    /// </summary>
    public static EventHandler friendScoreUpdated;


    private void Awake()
    {
        activeObject = this;
        // FB.Init completes asynchronously. OnInitComplete runs afterwards and decides whether to
        // log in automatically.
        FB.Init(OnInitComplete, OnHideUnity, null);
    }

	/// <summary>
	/// Posts a fixed feed story with no callback, so the result is not observed. It runs on direct
	/// call, or from LoginCallback when shouldShare is set.
	/// </summary>
	public void ShareApp() {
		FB.Feed (
		         linkName: "Project Z Runner",
		     	 picture: "http://media.example/content/3DGeoQuiz/zRunnerFaceImage.png",
			   	 linkDescription: "Save the world from zombie invasion with this running adventure!",
			   	 link: "https://play.google.com/store/apps/details?id=com.Project.Z.Runner&hl=en",
			     mediaSource: string.Empty,
		 		 actionName: string.Empty,
		 		 linkCaption: "Try this thrilling 2D platformer game!",
		    	 callback: null,
		 		 actionLink: string.Empty,
		 		 reference: string.Empty 
	   );
	}

	/// <summary>
	/// Only acts when a session exists. Stopping all coroutines also ends any picture or
	/// leaderboard loop still polling for a callback.
	/// </summary>
	public void LogOut() {
		if (FB.IsLoggedIn) {
			FB.Logout();
            StopAllCoroutines();
		}
	}
	
	/// <summary>
	/// Any non-empty share argument requests a share after login. A fresh login needs the Menu
	/// scene and no pending login. With an existing session, FB.Login is called with no permissions
	/// just to rerun LoginCallback and reload data, and loginInProgres is not checked on that path.
	/// </summary>
	public void Login(string share = "") {
		if (share != string.Empty) {
			shouldShare = true;
		}
		if (!FB.IsLoggedIn && !loginInProgres && Application.loadedLevelName == "Menu") {
			loginInProgres = true;
			FB.Login(permissions, LoginCallback);
		}
        else if (FB.IsLoggedIn)
        {
            loginInProgres = true;
            FB.Login(string.Empty, LoginCallback);
        }
	}
	
	
	/// <summary>
	/// The autoLogin key is written by LoginCallback after a successful login. Without it, only an
	/// existing session is reused, and that path does not set loginInProgres.
	/// </summary>
	private void OnInitComplete() {
		if (PlayerPrefs.HasKey("autoLogin")) {
			if (!FB.IsLoggedIn && !loginInProgres && Application.loadedLevelName == "Menu") {
                loginInProgres = true;
				FB.Login(permissions, LoginCallback);
			}
            else if (FB.IsLoggedIn && !loginInProgres)
            {
                loginInProgres = true;
                FB.Login(string.Empty, LoginCallback);
            }
		}
		else {
			if (FB.IsLoggedIn) {
                FB.Login(string.Empty, LoginCallback);
			}
		}
    }
	
	/// <summary>
	/// Only logs the visibility change reported by the SDK. No state changes.
	/// </summary>
	private void OnHideUnity(bool isGameShown) {
		Debug.Log("Is game showing? " + isGameShown);
	}
	
	public void GetFriendsIDThatPlayTheGame() {
		// The FQL query returns uid and first_name for friends who also use the app.
		// FriendsIDCallback reads the rows from the JSON "data" array.
		FB.API (
        	"/fql?q=SELECT+uid,first_name+FROM+user+WHERE+(uid+IN+(SELECT+uid2+FROM+friend+WHERE+uid1=me())+AND+is_app_user=1)",
        	Facebook.HttpMethod.GET,
            FriendsIDCallback
        );
	}

	private void FriendsIDCallback(FBResult result) {
		if (result.Error == null) {
            // The reply is parsed as an object whose "data" list holds one dictionary per friend.
            var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			var newData = (List<object>)dict ["data"];
			if (newData.Count > 0) {
				fbFriendListAT = new Dictionary<string, GameUser>();
				foreach (var key in newData) {
					var check = key as Dictionary<string, object>;
					string helpID = check ["uid"].ToString();
					// The first name from the query is the only name a friend gets here. Scores
					// are filled in later by FriendsProgress.
					var newUserInfo = new GameUser(helpID, check["first_name"].ToString());
					fbFriendListAT.Add(helpID, newUserInfo);
				}
				// Scores and pictures are requested only after the whole dictionary is built.
				StartCoroutine("GetFriendsScore");
			}
			else {
				// With no friends, GetFriendsScore is never started, so friendsReady is not set on
				// this path.
				fbFriendListAT = null;
				Debug.Log("AAAA Slepac, Nemas Prijatelje");
			}
 		}
		else {
            Debug.Log("ERROR Friend ID");
		}
	}

	/// <summary>
	/// FriendsProgress only fires the Parse queries and returns. The one-frame yield then hands
	/// over to the picture loop while those queries finish in the background.
	/// </summary>
	private IEnumerator GetFriendsScore() {
		if (fbFriendListAT != null) {
            FriendsProgress();
            yield return null;
			StartCoroutine("GetFriendsPictures");
		}
	}

	private IEnumerator GetFriendsPictures() {
		foreach (var friends in fbFriendListAT) {
			wait = false;
			GetPicture(friends.Value.fbID);
			// Picture requests go one at a time because every reply lands in the single field
			// pictureUrl. On failure the callback stores null, so the friend's pictureURL becomes
			// null rather than blocking the loop.
			while (!wait) {
				yield return null;
			}
			friends.Value.pictureURL = pictureUrl;
		}
		// Set only after every friend has a picture URL, or null where the request failed.
		friendsReady = true;
		if (Application.loadedLevelName == "Menu") {
		}
		yield return null;
	}

	/// <summary>
	/// With redirect=false the Graph API answers with JSON holding the image URL rather than the
	/// image. UserPictureCallback stores that URL on playerUser.
	/// </summary>
	public void GetMyPicture() {
		FB.API (
			"/" + userID + "/picture?redirect=false&height=128&type=square&width=128",
			Facebook.HttpMethod.GET,
			UserPictureCallback
		);
    }

	/// <summary>
	/// The result arrives in MyPictureCallback, not in the method name's counterpart
	/// UserPictureCallback. That callback fills pictureUrl and wait for GetFriendsPictures.
	/// </summary>
	public void GetPicture(string who) {
		FB.API (
			"/" + who + "/picture?redirect=false&height=128&type=square&width=128",
			Facebook.HttpMethod.GET,
			MyPictureCallback
		);
	}

	/// <summary>
	/// Reads data.url from the reply. On error playerUser.pictureURL is left unchanged.
	/// </summary>
	private void UserPictureCallback(FBResult result) {
		if (result.Error == null) {
            var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
            playerUser.pictureURL = ((Dictionary<string, object>)dict["data"])["url"].ToString();
		}
		else {
		}
	}
	/// <summary>
	/// Sends the same request with a caller-supplied callback, so the caller parses the reply
	/// itself and the shared picture fields are not touched.
	/// </summary>
	public void GetPictureUrl(string usID, FacebookDelegate myCallback) {
		FB.API (
			"/" + usID + "/picture?redirect=false&height=128&type=square&width=128",
			Facebook.HttpMethod.GET,
			myCallback
		);
	}
	/// <summary>
	/// Both branches set wait, so GetFriendsPictures moves on whether or not the request succeeded.
	/// </summary>
	private void MyPictureCallback(FBResult result) {
		if (result.Error == null) {
            var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			pictureUrl = ((Dictionary<string, object>)dict["data"])["url"].ToString();
			wait = true;
		}
		else {
            pictureUrl = null;
            wait = true;
		}
	}
	
	/// <summary>
	/// Error or cancel only shows a message. On success, the Facebook user is compared with the
	/// stored FaceID, the session is marked for auto-login, userID is set, and the profile request
	/// starts the rest of the loading chain.
	/// </summary>
	private void LoginCallback(FBResult result) {
        Debug.Log("lgfnsd111: ");
		if (result.Error != null) {
			Debug.Log("lgfnsd: " + result.Error);
            Show.RegularMessage("Login Error!");
		}
		else if (!FB.IsLoggedIn) {
            Debug.Log("lgfnsd: canceled");
            Show.RegularMessage("Login Error!");
		}
		else if (FB.IsLoggedIn) {
			// smo logirani
            
			if (PlayerPrefs.HasKey("FaceID")) {
				if (FB.UserId != PlayerPrefs.GetString("FaceID")) {
                    // novi korisnik nakon logouta
                    CameraFollow.firstAnim = false;
					Debug.Log("Different User!!!");
                    // DeleteAll also removes autoLogin and the device highScore and total that
                    // CheckHighScore would otherwise merge into the new account's rows. FaceID is
                    // written again right after.
                    PlayerPrefs.DeleteAll();
					PlayerPrefs.SetString("FaceID", FB.UserId);
					PlayerPrefs.Save();
				}
			}
			else {
                PlayerPrefs.SetString("FaceID", FB.UserId);
                PlayerPrefs.Save();
				// prvi put se loginujemo!
            }
            

            // Shown before the profile request, whose callback starts loading the player's data.
            Show.RegularMessage("Loading User Info!");

			if (shouldShare) {
				shouldShare = false;
				ShareApp();
			}

			// DontRequireReceiver avoids an error when nothing on the main camera handles
			// JustLoggedIn.
			Camera.main.SendMessage("JustLoggedIn", SendMessageOptions.DontRequireReceiver);
			
			// Makes OnInitComplete log in automatically on the next start.
			PlayerPrefs.SetInt("autoLogin",1);
			PlayerPrefs.Save();

            userID = FB.UserId;

            FB.API("/me?fields=id,first_name,last_name", Facebook.HttpMethod.GET, UserInfoAPICallback);
		}
        // Cleared on every branch, including error and cancel, so a later Login call can start
        // again.
        loginInProgres = false;
	}

	/// <summary>
	/// Callback for the leaderboard picture loops. It stores the URL, or null on error, and always
	/// sets isDone so the waiting loop continues.
	/// </summary>
	void CallBackUserPic(FBResult result) {
		if (result.Error == null) {
			var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			userPictureUrl = ((Dictionary<string, object>)dict["data"])["url"].ToString();
			isDone = true;
		}
		else {
			userPictureUrl = null;
			isDone = true;
		}

	}

	/// <summary>
	/// playerUser is built here before CheckHighScore runs, because its continuations write into
	/// it. The four requests that follow run concurrently. On error nothing further happens, so no
	/// score data is loaded.
	/// </summary>
	private void UserInfoAPICallback(FBResult result) {
		if (result.Error == null) {
			var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			firstName = dict["first_name"].ToString();
			lastName = dict["last_name"].ToString();
            playerUser = new GameUser(userID, firstName);

			GetMyPicture();
			
			FacebookLoggedIn();
			GetHighScores();
			GetFriendsIDThatPlayTheGame();
		}
		else {
			
		}
	}


// GET FB SCORE ACTIONS
	private IEnumerator HighScoreAllTime() {
		// The all-time board returns at most highScoreCount rows in descending score order.
		var query = ParseObject.GetQuery("HighScoreAllTime")
            .OrderByDescending("score").Limit(highScoreCount);

		var queryTask1 = query.FindAsync();
		while (!queryTask1.IsCompleted) { yield return null; }
		yield return null;
		var results1 = queryTask1.Result.ToList();
		if (results1.Count > 0) {
			highScoreUserAllTime = new GameUser[results1.Count];
			for (int i =0; i<results1.Count; i++) {
				highScoreUserAllTime[i] = new GameUser(results1[i].Get<int>("score"),results1[i].Get<string>("userID"),results1[i].Get<string>("playerName"));
			}
		}

		// Each month has its own class, named by month number. For example, in March the query
		// targets "HighScoreMonth3".
		var query2 = ParseObject.GetQuery("HighScoreMonth" + DateTime.Now.Month)
            .OrderByDescending("scoreMonthly").Limit(highScoreCount);

		var queryTask2 = query2.FindAsync();
		while (!queryTask2.IsCompleted) { yield return null; }
		var results2 = queryTask2.Result.ToList();
		if (results2.Count > 0) {
			highScoreUserMonth = new GameUser[results2.Count];
			for (int i =0; i<results2.Count; i++) {
				highScoreUserMonth[i] = new GameUser(results2[i].Get<string>("userID"),results2[i].Get<string>("playerName"));
				highScoreUserMonth[i].scoreMonth = results2[i].Get<int>("scoreMonthly");
			}
		}

		DateTime today = DateTime.Today;
		// DayOfWeek counts Sunday as 0, so subtracting it gives the latest Sunday at midnight. On
		// a Wednesday (3), today minus 3 days is Sunday; on a Sunday the offset is 0.
		DateTime startOfWeek = today.AddDays ((int)DateTime.Today.DayOfWeek * -1);
		// The weekly board keeps older rows. Only those stamped after that Sunday are ranked for
		// the current week.
		var query3 = ParseObject.GetQuery("HighScoreWeek")
            .WhereGreaterThan("WeeklyDate",startOfWeek)
            .OrderByDescending("scoreWeekly").Limit(highScoreCount);

		var queryTask3 = query3.FindAsync();
		while (!queryTask3.IsCompleted) { yield return null; }
		var results3 = queryTask3.Result.ToList();
		if (results3.Count > 0) {
			highScoreUserWeek = new GameUser[results3.Count];
			for (int i = 0; i<results3.Count; i++) {
				highScoreUserWeek[i] = new GameUser(results3[i].Get<string>("userID"),results3[i].Get<string>("playerName"));
				highScoreUserWeek[i].scoreWeek = results3[i].Get<int>("scoreWeekly");
			}
		}

		// Set before any pictures load, so entries read right away may still have a null
		// pictureURL.
		usersReady = true;

		// Leaderboard pictures are also fetched one by one through the shared isDone and
		// userPictureUrl fields. Running two of these loops at once would mix their results.
		// That is why TotalAllTime starts only after all three loops here finish.
		foreach (var ele in highScoreUserAllTime ?? new GameUser[0]) {
			isDone = false;
			FB.API (
				"/" + ele.fbID + "/picture?redirect=false&height=128&type=square&width=128",
				Facebook.HttpMethod.GET,
		        CallBackUserPic
			);
			// The two yields mean isDone is checked only every other frame.
			while (!isDone) {
				yield return null;
				yield return null;
			}
			ele.pictureURL = userPictureUrl;
		}
		foreach (var ele in highScoreUserMonth ?? new GameUser[0]) {
			isDone = false;
			FB.API (
				"/" + ele.fbID + "/picture?redirect=false&height=128&type=square&width=128",
				Facebook.HttpMethod.GET,
		        CallBackUserPic
			);
			while (!isDone) {
				yield return null;
				yield return null;
			}
			ele.pictureURL = userPictureUrl;
		}
		foreach (var ele in highScoreUserWeek ?? new GameUser[0]) {
			isDone = false;
			FB.API (
				"/" + ele.fbID + "/picture?redirect=false&height=128&type=square&width=128",
				Facebook.HttpMethod.GET,
		        CallBackUserPic
			);
			while (!isDone) {
				yield return null;
				yield return null;
			}
			ele.pictureURL = userPictureUrl;
		}

		StartCoroutine("TotalAllTime");
	}

	/// <summary>
	/// Runs the same three period queries as HighScoreAllTime but ranks by the total fields and
	/// fills the totalUser arrays. queryTask and results are reused for all three queries.
	/// </summary>
	private IEnumerator TotalAllTime () {
		var query = ParseObject.GetQuery("HighScoreAllTime").OrderByDescending("total")
			.Limit(highScoreCount);

		var queryTask = query.FindAsync();
		while (!queryTask.IsCompleted) { yield return null; }
		var results = queryTask.Result.ToList();
		if (results.Count > 0) {
			totalUserAllTime = new GameUser[results.Count];
			for (int i =0; i<results.Count; i++) {
				totalUserAllTime[i] = new GameUser(results[i].Get<string>("userID"),results[i].Get<string>("playerName"));
				totalUserAllTime[i].total = results[i].Get<int>("total");
			}
		}
		
		// Uses the same month-numbered class as the score board, ordered by totalMonthly.
		var query2 = ParseObject.GetQuery("HighScoreMonth" + DateTime.Now.Month).OrderByDescending("totalMonthly")
			.Limit(highScoreCount);

		queryTask = query2.FindAsync();
		while (!queryTask.IsCompleted) { yield return null; }
		results = queryTask.Result.ToList();
		if (results.Count > 0) {
			totalUserMonth = new GameUser[results.Count];
			for (int i =0; i<results.Count; i++) {
				totalUserMonth[i] = new GameUser(results[i].Get<string>("userID"),results[i].Get<string>("playerName"));
				totalUserMonth[i].totalMonth = results[i].Get<int>("totalMonthly");
			}
		}
		
		DateTime today = DateTime.Today;
		DateTime startOfWeek = today.AddDays ((int)DateTime.Today.DayOfWeek * -1);
		var query3 = ParseObject.GetQuery("HighScoreWeek")
			.WhereGreaterThan("WeeklyDate",startOfWeek)
				.OrderByDescending("totalWeekly").Limit(highScoreCount);

		queryTask = query3.FindAsync();
		while (!queryTask.IsCompleted) { yield return null; }
		results = queryTask.Result.ToList();
		if (results.Count > 0) {
			totalUserWeek = new GameUser[results.Count];
			for (int i = 0; i<results.Count; i++) {
				totalUserWeek[i] = new GameUser(results[i].Get<string>("userID"),results[i].Get<string>("playerName"));
				totalUserWeek[i].totalWeek = results[i].Get<int>("totalWeekly");
			}
		}

		// Already true from HighScoreAllTime. Setting it again here does not change the flag.
		usersReady = true;

		// These picture loops use the same isDone and userPictureUrl handshake, which is why they
		// must not overlap with the loops in HighScoreAllTime.
		foreach (var ele in totalUserAllTime ?? new GameUser[0]) {
			isDone = false;
			FB.API (
				"/" + ele.fbID + "/picture?redirect=false&height=128&type=square&width=128",
				Facebook.HttpMethod.GET,
		        CallBackUserPic
			);
			while (!isDone) {
				yield return null;
				yield return null;
			}
			ele.pictureURL = userPictureUrl;
		}
		foreach (var ele in totalUserMonth ?? new GameUser[0]) {
			isDone = false;
			FB.API (
				"/" + ele.fbID + "/picture?redirect=false&height=128&type=square&width=128",
				Facebook.HttpMethod.GET,
		        CallBackUserPic
			);
			while (!isDone) {
				yield return null;
				yield return null;
			}
			ele.pictureURL = userPictureUrl;
		}
		foreach (var ele in totalUserWeek ?? new GameUser[0]) {
			isDone = false;
			FB.API (
				"/" + ele.fbID + "/picture?redirect=false&height=128&type=square&width=128",
				Facebook.HttpMethod.GET,
		        CallBackUserPic
			);
			while (!isDone) {
				yield return null;
				yield return null;
			}
			ele.pictureURL = userPictureUrl;
		}

	}

	/// <summary>
	/// Starts the leaderboard chain. TotalAllTime follows it automatically.
	/// </summary>
	public void GetHighScores() {
        StartCoroutine("HighScoreAllTime"); 
    }
	
	/// <summary>
	/// Starts the reconciliation of the player's rows. It needs userID, firstName, lastName and
	/// playerUser in place, which UserInfoAPICallback sets before calling it.
	/// </summary>
	public void FacebookLoggedIn() {
        StartCoroutine("CheckHighScore");
	}

	/// <summary>
	/// Fires three Parse queries per friend without waiting for them. Each continuation copies the
	/// first matching row into that friend's entry and raises friendScoreUpdated. Replies arrive in
	/// any order, so a listener may see a friend with only some periods filled.
	/// </summary>
	public void FriendsProgress() {
		foreach (var friend in fbFriendListAT) {

			// Copying the ID into a per-iteration local gives each continuation its own friend
			// key.
			string friendID = friend.Value.fbID;

            //highscore alltime
            var query = ParseObject.GetQuery("HighScoreAllTime")
                .WhereEqualTo("userID", friendID);
            
            query.FindAsync().ContinueWith(t =>
               {
                 // Failed or canceled queries are ignored, leaving the friend's values unchanged.
                 if (t.IsCompletedSuccessfully) {
							var result = t.Result.ToList();
							if (result.Count > 0 && result[0] != null) {
								ParseObject hshS = result[0];
								if (hshS != null) {
									fbFriendListAT[friendID].score = hshS.Get<int>("score");
									fbFriendListAT[friendID].total = hshS.Get<int>("total");
                                    friendScoreUpdated(null, null);
								}
							}
						}
                    
               });

            //highscore week
            query = ParseObject.GetQuery("HighScoreWeek")
                .WhereEqualTo("userID", friendID);

            query.FindAsync().ContinueWith(t =>
            {
                if (t.IsCompletedSuccessfully)
                {
                    var results = t.Result.ToList();
                    if (results.Count > 0 && results[0] != null)
                    {
                        ParseObject hsW = results[0];
                        if (hsW != null)
                        {

							DateTime weeklyDate = hsW.Get<DateTime>("WeeklyDate");
							DateTime today = DateTime.Today;
							DateTime startOfWeek = today.AddDays ((int)DateTime.Today.DayOfWeek * -1);
							
							// A weekly row counts only if it is stamped on or after this week's
							// Sunday. A row from the previous Friday leaves the friend's weekly
							// values unchanged, yet the event still fires.
							if (startOfWeek <= weeklyDate) {
								fbFriendListAT[friendID].scoreWeek = hsW.Get<int>("scoreWeekly");
								fbFriendListAT[friendID].totalWeek = hsW.Get<int>("totalWeekly");
							}
                            friendScoreUpdated(null, null);
                        }
                    }
                }

            });

            //highscore month
            query = ParseObject.GetQuery("HighScoreMonth" + DateTime.Now.Month)
                .WhereEqualTo("userID", friendID);

            query.FindAsync().ContinueWith(t =>
            {
                if (t.IsCompletedSuccessfully)
                {
                    var results = t.Result.ToList();
                    if (results.Count > 0 && results[0] != null)
                    {
                        ParseObject hsM = results[0];
                        if (hsM != null)
                        {
                            fbFriendListAT[friendID].scoreMonth = hsM.Get<int>("scoreMonthly");
							fbFriendListAT[friendID].totalMonth = hsM.Get<int>("totalMonthly");
                            friendScoreUpdated(null, null);
                        }
                    }
                }

            });

        }
	}
	
	/// <summary>
	/// Called only from CheckHighScore after all three rows are loaded or created. It re-enables
	/// the menu Highscore button, then brings the device prefs and the cached rows into line.
	/// </summary>
	private void SaveScore() {
		var highScore = PlayerPrefs.GetInt("highScore");
		
		if (Application.loadedLevelName == "Menu") {
            // Found by name, so the Menu scene must contain a "Highscore" object with at least two
            // children carrying a TextMesh.
            GameObject.Find("Highscore").transform.GetChild(0).TextMesh().color = Color.white;
            GameObject.Find("Highscore").transform.GetChild(1).TextMesh().color = Color.black;
            GameObject.Find("Highscore").collider.enabled = true;
            GameObject.Find("Highscore").SpriteRenderer().color = new Color(0.79607844f, 1f, 0.75686276f);
		}
		// An existing all-time row and the device keep the larger best and total of the two, so a
		// run recorded while logged out is not lost. A missing row is created from the device
		// values instead.
		if (highScoreObjectAllTime != null) {
			// Example: row score 120 and device 150 give a row score of 150. Row total 900 and
			// device total 700 keep 900, which is then written back to the device prefs below.
			highScoreObjectAllTime["score"] = Mathf.Max(highScoreObjectAllTime.Get<int>("score"), highScore);
			highScoreObjectAllTime["total"] = Mathf.Max(highScoreObjectAllTime.Get<int>("total"), PlayerPrefs.GetInt("total"));
			// SaveAsync is not awaited. The merged values are copied to playerUser and prefs
			// straight from the in-memory row.
			highScoreObjectAllTime.SaveAsync();
			playerUser.total = highScoreObjectAllTime.Get<int>("total");
			PlayerPrefs.SetInt("highScore",highScoreObjectAllTime.Get<int>("score"));
			PlayerPrefs.SetInt("total",highScoreObjectAllTime.Get<int>("total"));	
			PlayerPrefs.Save();
		}
		else {
			highScoreObjectAllTime = new ParseObject("HighScoreAllTime");
			highScoreObjectAllTime["score"] = highScore;
			highScoreObjectAllTime["total"] = PlayerPrefs.GetInt("total");
			highScoreObjectAllTime["playerName"] = firstName + " " + lastName;
			highScoreObjectAllTime["userID"] = userID;
			highScoreObjectAllTime.SaveAsync();
		}
		if (highScoreObjectMonth != null) {
			// For the monthly and weekly boards, the server values overwrite the device prefs
			// instead of taking the larger value.
			PlayerPrefs.SetInt("highScoreMonthly",highScoreObjectMonth.Get<int>("scoreMonthly"));
			PlayerPrefs.SetInt("totalMonthly",highScoreObjectMonth.Get<int>("totalMonthly"));
			PlayerPrefs.Save();
		}
		else {
			highScoreObjectMonth = new ParseObject("HighScoreMonth" + DateTime.Now.Month);
			highScoreObjectMonth["playerName"] = firstName + " " + lastName;
			highScoreObjectMonth["userID"] = userID;
			highScoreObjectMonth["scoreMonthly"] = 0;
			highScoreObjectMonth["totalMonthly"] = 0;
			highScoreObjectMonth.SaveAsync();
		}
		if (highScoreObjectWeek != null) {
			DateTime weeklyDate = highScoreObjectWeek.Get<DateTime>("WeeklyDate");
			DateTime today = DateTime.Today;
			DateTime startOfWeek = today.AddDays ((int)DateTime.Today.DayOfWeek * -1);
			
			// A row stamped before this week's Sunday means the device's weekly best is cleared.
			if (weeklyDate < startOfWeek) {
				PlayerPrefs.DeleteKey("highScoreWeekly");
			}
			else {
				PlayerPrefs.SetInt("highScoreWeekly",highScoreObjectWeek.Get<int>("scoreWeekly"));
				PlayerPrefs.SetInt("totalWeekly",highScoreObjectWeek.Get<int>("totalWeekly"));
				PlayerPrefs.Save();
			}
			PlayerPrefs.Save();
		}
		else {
			highScoreObjectWeek = new ParseObject("HighScoreWeek");
			highScoreObjectWeek["playerName"] = firstName + " " + lastName;
			highScoreObjectWeek["userID"] = userID;
			highScoreObjectWeek["scoreWeekly"] = 0;
			highScoreObjectWeek["totalWeekly"] = 0;
			highScoreObjectWeek["WeeklyDate"] = DateTime.Now;
			highScoreObjectWeek.SaveAsync();
		}
	}

    /// <summary>
    /// The device best and total are read once, before the queries start, so the continuations work
    /// with the values as of login. Each continuation caches an existing row or creates one, copies
    /// its values into playerUser, and bumps finished. The coroutine then waits for all three, up
    /// to a time limit.
    /// </summary>
    IEnumerator CheckHighScore()
    {
		finished = 0;
		var deviceHighScore = PlayerPrefs.GetInt("highScore");
		var deviceTotal = PlayerPrefs.GetInt("total");

        //highscore alltime
        var query = ParseObject.GetQuery("HighScoreAllTime")
            .WhereEqualTo("userID", userID);

        query.FindAsync().ContinueWith(t =>
        {
            if (t.IsCompletedSuccessfully)
            {
                var results = t.Result.ToList();
                if (results.Count > 0)
                {
                    if (results[0] != null)
					{
						highScoreObjectAllTime = results[0];
						System.Threading.Interlocked.Increment(ref finished);
						playerUser.score = highScoreObjectAllTime.Get<int>("score");
						// Example: server best 80 and device best 120 give playerUser.score 120.
						// The row itself stays at 80 until SaveScore merges it.
						if (playerUser.score < deviceHighScore) {
							playerUser.score = deviceHighScore;
						}
						playerUser.total = highScoreObjectAllTime.Get<int>("total");
					}
                }
                else
                {
                    // No row for this user yet, so a new one is seeded from the device values and
                    // scores earned before the first login carry over.
                    highScoreObjectAllTime = new ParseObject("HighScoreAllTime");
                    highScoreObjectAllTime["score"] = deviceHighScore;
					highScoreObjectAllTime["total"] = deviceTotal;
                    highScoreObjectAllTime["playerName"] = firstName+" "+lastName;
                    highScoreObjectAllTime["userID"] = userID;
                    highScoreObjectAllTime.SaveAsync();
					System.Threading.Interlocked.Increment(ref finished);
					playerUser.score = highScoreObjectAllTime.Get<int>("score");
					playerUser.total = highScoreObjectAllTime.Get<int>("total");
                }
            }
            else if (t.IsFaulted || t.IsCanceled)
            {
                // A failed query leaves finished short of 3, so the wait below runs until its time
                // limit and ends in the error branch.
                Debug.Log("NEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEE");
            }

        });

        //highscore month
        query = ParseObject.GetQuery("HighScoreMonth" + (DateTime.Now.Month.ToString()))
            .WhereEqualTo("userID", userID);

        query.FindAsync().ContinueWith(t =>
        {
            if (t.IsCompletedSuccessfully)
            {
                var results = t.Result.ToList();
                if (results.Count > 0)
                {
                    if (results[0] != null)
					{
						highScoreObjectMonth = results[0];
						System.Threading.Interlocked.Increment(ref finished);
						playerUser.scoreMonth = highScoreObjectMonth.Get<int>("scoreMonthly");
						playerUser.totalMonth = highScoreObjectMonth.Get<int>("totalMonthly");
					}
                }
                else
                {
                    highScoreObjectMonth = new ParseObject("HighScoreMonth" + (DateTime.Now.Month.ToString()));
                    highScoreObjectMonth["playerName"] = firstName + " " + lastName;
                    highScoreObjectMonth["userID"] = userID;
                    highScoreObjectMonth["scoreMonthly"] = 0;
					highScoreObjectMonth["totalMonthly"] = 0;
                    highScoreObjectMonth.SaveAsync();
					System.Threading.Interlocked.Increment(ref finished);
					playerUser.scoreMonth = 0;
					playerUser.totalMonth = 0;
                }
            }
            else if (t.IsFaulted || t.IsCanceled)
            {
                Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAA");
            }

        });


        //highscore week
        query = ParseObject.GetQuery("HighScoreWeek")
            .WhereEqualTo("userID", userID);
            
        query.FindAsync().ContinueWith(t =>
        {
            if (t.IsCompletedSuccessfully)
            {
                var results = t.Result.ToList();
                if (results.Count > 0)
                {
                    if (results[0] != null)
					{
						highScoreObjectWeek = results[0];

						DateTime weeklyDate = highScoreObjectWeek.Get<DateTime>("WeeklyDate");
						DateTime today = DateTime.Today;
						DateTime startOfWeek = today.AddDays ((int)DateTime.Today.DayOfWeek * -1);

						// Rows older than this week's Sunday are zeroed and restamped with now.
						// For example, a row stamped last Thursday and read on Tuesday resets the
						// player's weekly best and total to 0.
						if (weeklyDate < startOfWeek) {
							highScoreObjectWeek["WeeklyDate"] = DateTime.Now;
							highScoreObjectWeek["scoreWeekly"] = 0;
							highScoreObjectWeek["totalWeekly"] = 0;
							highScoreObjectWeek.SaveAsync();
						}
						playerUser.scoreWeek = highScoreObjectWeek.Get<int>("scoreWeekly");
						playerUser.totalWeek = highScoreObjectWeek.Get<int>("totalWeekly");
						System.Threading.Interlocked.Increment(ref finished);
					}
                }
                else
                {
                    highScoreObjectWeek = new ParseObject("HighScoreWeek");
                    highScoreObjectWeek["playerName"] = firstName + " " + lastName;
                    highScoreObjectWeek["userID"] = userID;
                    highScoreObjectWeek["scoreWeekly"] = 0;
                    highScoreObjectWeek["totalWeekly"] = 0;
                    highScoreObjectWeek["WeeklyDate"] = DateTime.Now;
                    highScoreObjectWeek.SaveAsync();
					playerUser.scoreWeek = 0;
					playerUser.totalWeek = 0;
					System.Threading.Interlocked.Increment(ref finished);
                }
            }
            else if (t.IsFaulted || t.IsCanceled)
            {
				Debug.Log("OOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO");
            }
        });


		var startTime = Time.time;
		// Time.time is scaled game time. The loop ends as soon as all three continuations have
		// counted in, or after 7 seconds.
		while (finished < 3 && startTime+7.0f > Time.time) {
			yield return null;
		}
		if (finished == 3) {
			SaveScore();
		}
        else
        {
            Debug.Log("error");
            Show.RegularMessage("Error Logging In!");
            // Unlike JustLoggedIn, this call uses the default SendMessage options, which expect a
            // receiver on the main camera.
            Camera.main.SendMessage("JustLoggedOut");
            LogOut();
        }

    }

	/// <summary>
	/// Takes a finished run's score. When logged in, each period's best is raised only when beaten
	/// while its total always grows by the run, and both the cached row and the prefs are updated.
	/// Example: a row with best 300 and total 1000 plus a run of 250 keeps best 300 and gets total
	/// 1250.
	/// </summary>
	public void UpdateProgress(int highScore) {
        
		if (FB.IsLoggedIn) {
			
			if (highScoreObjectAllTime != null) {

				if (highScoreObjectAllTime.Get<int>("score") < highScore) {
					highScoreObjectAllTime["score"] = highScore;
					playerUser.score = highScore;
					PlayerPrefs.SetInt("highScore",highScore);
				}
				
				// The total grows on every run, whether or not the best changed.
				highScoreObjectAllTime["total"] = highScoreObjectAllTime.Get<int>("total") + highScore;
				PlayerPrefs.SetInt("total",highScoreObjectAllTime.Get<int>("total"));
				highScoreObjectAllTime.SaveAsync();
				playerUser.total = PlayerPrefs.GetInt("total");
				PlayerPrefs.Save();
            }
            else {
                // Without a cached row, a new one is created whose total is the device total plus
                // this run.
                highScoreObjectAllTime = new ParseObject("HighScoreAllTime");
                highScoreObjectAllTime["score"] = highScore;
				highScoreObjectAllTime["total"] = PlayerPrefs.GetInt("total") + highScore;
				highScoreObjectAllTime["playerName"] = firstName + " " + lastName;
				highScoreObjectAllTime["userID"] = userID;
				highScoreObjectAllTime.SaveAsync();
				PlayerPrefs.SetInt("total",PlayerPrefs.GetInt("total") + highScore);
				PlayerPrefs.SetInt("highScore",highScore);
				PlayerPrefs.Save();
			}

			if (highScoreObjectMonth != null) {

				if (highScoreObjectMonth.Get<int>("scoreMonthly") < highScore) {
					highScoreObjectMonth["scoreMonthly"] = highScore;
					playerUser.scoreMonth = highScore;
					PlayerPrefs.SetInt("highScoreMonthly",highScore);
				}
				
				// The new monthly total is the row value plus the run. It goes to prefs first,
				// then back into the row through playerUser.totalMonth.
				PlayerPrefs.SetInt("totalMonthly",highScoreObjectMonth.Get<int>("totalMonthly") + highScore);
				PlayerPrefs.Save();
				playerUser.totalMonth = PlayerPrefs.GetInt("totalMonthly");
				highScoreObjectMonth["totalMonthly"] = playerUser.totalMonth;
				highScoreObjectMonth.SaveAsync();
			}
			else {
				highScoreObjectMonth = new ParseObject("HighScoreMonth" + (DateTime.Now.Month.ToString()));
				highScoreObjectMonth["playerName"] = firstName + " " + lastName;
				highScoreObjectMonth["userID"] = userID;
				highScoreObjectMonth["scoreMonthly"] = highScore;
				PlayerPrefs.SetInt("highScoreMonthly",highScore);
				PlayerPrefs.SetInt("totalMonthly",highScore);
				PlayerPrefs.Save();
				highScoreObjectMonth["totalMonthly"] = PlayerPrefs.GetInt("totalMonthly");
				highScoreObjectMonth.SaveAsync();
			}

			if (highScoreObjectWeek != null) {

				if (highScoreObjectWeek.Get<int>("scoreWeekly") < highScore) {
					highScoreObjectWeek["scoreWeekly"] = highScore;
					// WeeklyDate is restamped only when the weekly best is beaten. A run that only
					// adds to the total keeps the old date.
					highScoreObjectWeek["WeeklyDate"] = DateTime.Now;
					PlayerPrefs.SetInt("highScoreWeekly",highScore);
					playerUser.scoreWeek = highScore;
					PlayerPrefs.Save();
				}
				
				// As with the monthly board, the weekly total is computed from the row, stored in
				// prefs, and then copied back into the row.
				PlayerPrefs.SetInt("totalWeekly",highScoreObjectWeek.Get<int>("totalWeekly") + highScore);
				PlayerPrefs.Save();
				highScoreObjectWeek["totalWeekly"] = PlayerPrefs.GetInt("totalWeekly");
				playerUser.totalWeek = PlayerPrefs.GetInt("totalWeekly");
				highScoreObjectWeek.SaveAsync();
			}
			else {
				highScoreObjectWeek = new ParseObject("HighScoreWeek");
				highScoreObjectWeek["playerName"] = firstName + " " + lastName;
				highScoreObjectWeek["userID"] = userID;
				highScoreObjectWeek["scoreWeekly"] = highScore;
				highScoreObjectWeek["WeeklyDate"] = DateTime.Now;
				PlayerPrefs.SetInt("highScoreWeekly",highScore);
				PlayerPrefs.SetInt("totalWeekly",highScore);
				PlayerPrefs.Save();
				highScoreObjectWeek["totalWeekly"] = PlayerPrefs.GetInt("totalWeekly");
				highScoreObjectWeek.SaveAsync();
			}
		}
		else {
			// When not logged in, only the device prefs change: the total adds every run, the best
			// only changes when beaten.
			PlayerPrefs.SetInt("total",PlayerPrefs.GetInt("total") + highScore);
			if (PlayerPrefs.GetInt("highScore") < highScore) {
				PlayerPrefs.SetInt("highScore",highScore);
			}
			PlayerPrefs.Save();
		}
	}
}
