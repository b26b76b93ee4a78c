/*
 * Counts the run's distance as the score and races it against a leaderboard of friends plus the
 * player. Start builds that board sorted by ascending score, takes its lowest entry as
 * nearestFriend and fills three dots; Update then shows the gap to nearestFriend, moves the dots
 * by their gaps, and advances to the next entry once it is passed, restarting the picture
 * download. Local high scores are checked each frame, and the CameraFollow end-of-game event
 * reports the score to ServerManager. Counting waits for EnableScore.
 */
using Facebook.MiniJSON;
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using System;

public class ScoreManager : MonoBehaviour {

	private TextMesh highScoreText, currentScoreText, friendScoreText;
	[HideInInspector]
	public int highScore, currentScore;
	
	private int highScoreWeekly, highScoreMonthly;
	
	private Camera uiCamera;
	
	private bool brokenHighWeekly=false, brokenHighMonthly = false, brokenHigh=false;
	
	private Renderer slikaPrijatelja;
	
	private GameObject friendDot1,friendDot2,friendDot3;
	
	[HideInInspector]
	public static ScoreManager activeObject;
	
	private DeadPlayerScript deadPlayerTag;
	
	public Texture friendTexture; 
	
	private GameUser nearestFriend;
	[HideInInspector]
	public GameUser[] sviPrijatelji;
	[HideInInspector]
	public int currentFriend = 0;
	public Sprite friends;
	public Sprite user;
	
	private bool noMoreFriends=false;
	
	// Use this for initialization
	void Start () {
		friendDot1=GameObject.Find("friendDot1");
		friendDot2=GameObject.Find("friendDot2");
		friendDot3=GameObject.Find("friendDot3");
		
		activeObject = this;
		
		uiCamera = GameObject.FindGameObjectWithTag("UI").camera;
		// Corner anchors sit at the UI camera's edges: size 5 at aspect 1.6 puts them at x ±8, y
		// 5.
		GameObject.Find("TopLeft").transform.localPosition = new Vector3(-uiCamera.orthographicSize*uiCamera.aspect, uiCamera.orthographicSize, 2);
		GameObject.Find("TopRight").transform.localPosition = new Vector3(uiCamera.orthographicSize*uiCamera.aspect, uiCamera.orthographicSize, 2);
		GameObject.Find("SkipText").transform.localPosition = new Vector3(0.8f*uiCamera.orthographicSize*uiCamera.aspect, -uiCamera.orthographicSize, 2);
		currentScoreText = GameObject.Find("currentScoreText").TextMesh();
		
		if(FB.IsLoggedIn){
			if(ServerManager.activeObject.fbFriendListAT!=null){
				if(ServerManager.activeObject.fbFriendListAT.Count>0){
				int i = 0;
				// One slot more than the friends, for the player's own entry.
				sviPrijatelji = new GameUser[1+ServerManager.activeObject.fbFriendListAT.Count];
				
				foreach(KeyValuePair<string, GameUser> kvp in ServerManager.activeObject.fbFriendListAT){
					sviPrijatelji[i++] = kvp.Value;
				}
				
				sviPrijatelji[i++] = ServerManager.activeObject.playerUser;
				
				// Ascending order puts the lowest score first, so passing one entry leads to the
				// next higher; Array.Sort does not keep the order of equal scores.
				Array.Sort(sviPrijatelji, delegate(GameUser user1, GameUser user2) {return user1.score.CompareTo(user2.score);});
				
				}else{
					// Without friends, a single entry holding the locally stored high score is the
					// target, and dots 2 and 3 are hidden.
					sviPrijatelji = new GameUser[1];
					sviPrijatelji[0] = new GameUser(PlayerPrefs.GetInt("highScore"),"11111","Kenny",string.Empty);
					friendDot2.SetActive(false);
					friendDot3.SetActive(false);
				}
			}else{
					sviPrijatelji = new GameUser[1];
					sviPrijatelji[0] = new GameUser(PlayerPrefs.GetInt("highScore"),"11111","Kenny",string.Empty);
					friendDot2.SetActive(false);
					friendDot3.SetActive(false);
			}
			
			
		}else{
			sviPrijatelji = new GameUser[1];
			sviPrijatelji[0] = new GameUser(PlayerPrefs.GetInt("highScore"),"11111","Kenny",string.Empty);
			friendDot2.SetActive(false);
			friendDot3.SetActive(false);
		}
		
		if(sviPrijatelji==null){
			noMoreFriends=true;
			DeactivateFriendScore();
		}else if(sviPrijatelji.Length==0){
			noMoreFriends=true;
			DeactivateFriendScore();
		}
		if(noMoreFriends==false){
		
		// Takes entry 0 and leaves currentFriend at 1.
		nearestFriend = sviPrijatelji[currentFriend++];
		
		// The player's own entry gets the user sprite, any other entry the friends sprite.
		if(nearestFriend.fbID==ServerManager.activeObject.userID){
			friendDot1.SpriteRenderer().sprite = user;
		}else{
			friendDot1.SpriteRenderer().sprite = friends;
		}
		
		if(sviPrijatelji.Length>1){
			
		if(sviPrijatelji[currentFriend].fbID==ServerManager.activeObject.userID){
			friendDot2.SpriteRenderer().sprite = user;
		}else{
			friendDot2.SpriteRenderer().sprite = friends;
		}
		
			
			if(sviPrijatelji.Length>2){
				if(sviPrijatelji[currentFriend+1].fbID==ServerManager.activeObject.userID){
					friendDot3.SpriteRenderer().sprite = user;
				}else{
					friendDot3.SpriteRenderer().sprite = friends;
				}
			}
		}
		}
		
		activeObject = this;
		// PlayerPrefs.GetInt returns 0 for a missing key.
		highScore = PlayerPrefs.GetInt("highScore");
		highScoreWeekly = PlayerPrefs.GetInt("highScoreWeekly");
		highScoreMonthly = PlayerPrefs.GetInt("highScoreMonthly");
		highScoreText = GameObject.Find("highScoreText").TextMesh();
		currentScoreText = GameObject.Find("currentScoreText").TextMesh();
		friendScoreText = GameObject.Find("toFriendText").TextMesh();
		slikaPrijatelja = GameObject.Find("friendPic").renderer;
		// Started by name so that StopCoroutine("GetTexture") in Update can cancel it.
		StartCoroutine("GetTexture");
		
		
		deadPlayerTag=GameObject.Find("deadPlayer").GetComponent<DeadPlayerScript>();
		deadPlayerTag.ResetPlayer(nearestFriend);
		highScoreText.text=highScore.ToString() + "M";
		
		CameraFollow.EndOfGame+= new System.EventHandler(EndOfGame);
		
		// A zero stored score counts as already broken, so no log fires for it; a missing
		// longer-period score also marks the shorter ones.
		if(highScore==0)
			brokenHigh = brokenHighMonthly = brokenHighWeekly = true;
		else if(highScoreMonthly==0)
			brokenHighMonthly = brokenHighWeekly = true;
		else if(highScoreWeekly==0)
			brokenHighWeekly = true;
		
		// When firstAnim is already set, counting starts at once; otherwise it waits for an
		// EnableScore call.
		if(CameraFollow.firstAnim){
			EnableScore();
		}
	
	
	}
	
	IEnumerator GetTexture() {
        // Downloads nearestFriend's picture; on error the picture keeps its previous texture.
        WWW www = new WWW(nearestFriend.pictureURL);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            slikaPrijatelja.material.mainTexture = www.texture;
        }
    }
	
	void EndOfGame(object sender, System.EventArgs d){

		// Reports the final score through ServerManager when CameraFollow raises EndOfGame.
		ServerManager.activeObject.UpdateProgress(currentScore);
	}
	
	void DeactivateFriendScore(){
		GameObject.Find("Interfejs_2").SetActive(false);
		friendDot1.SetActive(false);
		friendDot2.SetActive(false);
		friendDot3.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
		// Nothing updates before EnableScore records the start position.
		if(!startCounting) return;
		if(CameraFollow.endGame==false){
			// Each position is truncated before subtracting: x 105.7 with a start of 3.2 scores
			// 105 - 3 = 102.
			currentScore = (int)transform.position.x - (int)startCountPoz;
			currentScoreText.text=currentScore.ToString() + "M";
		if(!noMoreFriends){
			friendScoreText.text=(nearestFriend.score-currentScore).ToString()+"M";
			
		// A gap above 500 parks the dot at 8; otherwise it moves at 3 units per second toward the
		// gap times 0.016, so a gap of 250 targets 4.
		if(nearestFriend.score-currentScore>500)
			friendDot1.transform.localPosition = Vector3.right*8;
		else
		friendDot1.transform.localPosition = Vector3.MoveTowards(friendDot1.transform.localPosition, Vector3.right*(nearestFriend.score-currentScore)*0.016f, 3*Time.deltaTime);
		
		if(friendDot2.activeSelf){
			// Each dot is shown only while the board has an entry for it, and it is deactivated
			// once the board runs out.
			if(sviPrijatelji.Length>currentFriend){
				if(sviPrijatelji[currentFriend].score-currentScore>500)
					friendDot2.transform.localPosition = Vector3.right*8;
				else
				friendDot2.transform.localPosition = Vector3.MoveTowards(friendDot2.transform.localPosition, Vector3.right*(sviPrijatelji[currentFriend].score-currentScore)*0.016f, 3*Time.deltaTime);
				if(friendDot3.activeSelf){
					if(sviPrijatelji.Length>currentFriend+1){
						if(sviPrijatelji[currentFriend+1].score-currentScore>500)
							friendDot3.transform.localPosition = Vector3.right*8;
						else
						friendDot3.transform.localPosition = Vector3.MoveTowards(friendDot3.transform.localPosition, Vector3.right*(sviPrijatelji[currentFriend+1].score-currentScore)*0.016f, 3*Time.deltaTime);
					}else{
						friendDot3.SetActive(false);
					}
				}
			}else{
				friendDot2.SetActive(false);
			}
		}
				
		// Only a strictly higher score passes a friend; the dots then jump straight to their new
		// gaps instead of easing.
		if(nearestFriend.score<currentScore){
			if(sviPrijatelji.Length>currentFriend){
			nearestFriend = sviPrijatelji[currentFriend++];
			// A download still running for the friend just passed is stopped, so it cannot land last.
			StopCoroutine("GetTexture");
			StartCoroutine("GetTexture");
			friendDot1.transform.localPosition  = Vector3.right*(nearestFriend.score-currentScore)*0.016f;
			if(nearestFriend.fbID==ServerManager.activeObject.userID){
			friendDot1.SpriteRenderer().sprite = user;
			}else{
			friendDot1.SpriteRenderer().sprite = friends;
			}	
			
			if(sviPrijatelji.Length>currentFriend){
				
				if(sviPrijatelji[currentFriend].fbID==ServerManager.activeObject.userID){
					friendDot2.SpriteRenderer().sprite = user;
			}else{
				friendDot2.SpriteRenderer().sprite = friends;
			}
				
				friendDot2.transform.localPosition  = Vector3.right*(sviPrijatelji[currentFriend].score-currentScore)*0.016f;
				
			
				if(sviPrijatelji.Length>currentFriend+1){
					
					if(sviPrijatelji[currentFriend+1].fbID==ServerManager.activeObject.userID){
					friendDot3.SpriteRenderer().sprite = user;
			}else{
				friendDot3.SpriteRenderer().sprite = friends;
			}
					
					friendDot3.transform.localPosition  = Vector3.right*(sviPrijatelji[currentFriend+1].score-currentScore)*0.016f;
			}else{
				friendDot3.SetActive(false);
			}
			
			}else{
				friendDot2.SetActive(false);
			}
		
			}else{
				// Past the last entry, the whole friend panel is switched off.
				noMoreFriends=true;
				DeactivateFriendScore();
			}
		}
		}
		
		
		// The shown high score follows the live score but is not saved to PlayerPrefs here.
		if(currentScore>=highScore){
			highScore = currentScore;
			highScoreText.text=highScore.ToString() + "M";
		}
		
		// Each flag lets its log fire once per run; breaking a longer period also marks the
		// shorter ones.
		if(brokenHigh==false){
			if(currentScore>=highScore){
				Debug.Log("Broken ALL TIME HIGH!");
				brokenHigh = brokenHighMonthly = brokenHighWeekly = true;
			}
		}
		if(brokenHighMonthly==false){
			if(currentScore>=highScoreMonthly){
				Debug.Log("Broken Monthly HIGH!");
				brokenHighMonthly = brokenHighWeekly = true;
			}
		}
		if(brokenHighWeekly==false){
			if(currentScore>=highScoreWeekly){
				Debug.Log("Broken Weekly HIGH!");
				brokenHighWeekly = true;
			}
		}
		
		
		
		}
		
	}
	
	private float startCountPoz;
	
	private bool startCounting=false;
	
	public void EnableScore(){
		// The score counts from this x, so distance travelled before the call is not scored.
		startCountPoz = transform.position.x;
		startCounting=true;
		friendDot1.renderer.enabled = true;
		friendDot2.renderer.enabled = true;
		friendDot3.renderer.enabled = true;
		
		GameObject.Find("Interfejs_0").animation.Play();
		GameObject.Find("Interfejs_1").animation.Play();
		GameObject.Find("Interfejs_2").animation.Play();
	}
	
	void ResetPL(){
		// Hands the current target to the dead-player marker, but only while that component is
		// enabled.
		if(deadPlayerTag.enabled){
		deadPlayerTag.ResetPlayer(nearestFriend);
		}
	}
}

/// <summary>
/// Plain record of one leaderboard user, filled by whichever constructor matches the data at hand.
/// </summary>
public class GameUser {
	
	public int score;
	public int scoreWeek;
	public int scoreMonth;
	public int total;
	public int totalWeek;
	public int totalMonth;
	public string fbID;
	public string name;
	public string pictureURL;
	
	public GameUser(){
	}
	
	public GameUser(int scr,string id, string nm){
		score=scr;
		fbID = id;
		name = nm;
	}
	public GameUser(int scr, int scrm, string id, string nm){
		scoreMonth = scrm;
		score=scr;
		fbID = id;
		name = nm;
	}
	public GameUser(int scr, int scrm, int scrw, string id, string nm){
		scoreMonth = scrm;
		scoreWeek = scrw;
		score=scr;
		fbID = id;
		name = nm;
	}
	public GameUser(string id, string nm){
		fbID = id;
		name = nm;
	}
	public GameUser(int scr, string id, string nm, string pict){
		
		fbID = id;
		name = nm;
		score=scr;
		pictureURL = pict;
	}
	/// <summary>
	/// Copies identity, score, picture and totals; scoreWeek and scoreMonth stay zero.
	/// </summary>
	public GameUser(GameUser friend){
		fbID = friend.fbID;
        name = friend.name;
        score = friend.score;
		pictureURL = friend.pictureURL;
		total = friend.total;
		totalMonth = friend.totalMonth;
		totalWeek = friend.totalWeek;
	}
	

	public override string ToString()
	{
		// Tab-separated dump of all fields, for logs.
		return "Name: "+name+"\tId: "+fbID+"\tScore: "+score+"\tScoreMonth: "+scoreMonth+"\tScoreWeek: "+scoreWeek+"\tTotal: "+total+"\tTotalMonth: "+totalMonth+"\tTotalWeek: "+totalWeek+"\t";
	}
}
