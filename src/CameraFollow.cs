/*
 * Drives the main camera through a scene: Awake scales the end screen, overlays and the three
 * cameras' orthographic sizes to the screen aspect, plays the opening transition and places the
 * camera, player and scenery for either the intro or a direct start. Invoke timers later set
 * readySkipStuff and yReady, after which LateUpdate calls TrackPlayer each frame to lerp X and
 * smooth-damp Y toward the player plus an offset. EndGame writes the scores, raises EndOfGame,
 * slides the camera to the end screen and shows the interface. Update then handles clicks on its
 * "retry" and "menu" objects until a scene loads. The static flags firstAnim, tutorijalBool and
 * endGame are read and written by other scripts too.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraFollow : MonoBehaviour

{
    /// <summary>
    /// Raised once per game by EndGame, with a null sender and null args. Awake sets it to null
    /// because a static event outlives a scene load and would otherwise keep handlers from the
    /// previous load.
    /// </summary>
    public static event EventHandler EndOfGame;

    /// <summary>
    /// Holds the name of the object hit on mouse down. A release only acts when it hits the same
    /// name, so press and release must land on the same button.
    /// </summary>
    private string clickedOn=string.Empty ;
    /// <summary>
    /// Awake sets this to true when PlayerPrefs has no "Tutorial" key. It selects the tutorial
    /// intro path and disables Escape.
    /// </summary>
    public static bool tutorijalBool=false ;



    public float xMargin = 1f;
    public float yMargin = 1f;
    /// <summary>
    /// xSmooth is the per-second lerp rate for X in TrackPlayer, and SetXSmooth ramps it back up.
    /// ySmooth is the SmoothDamp speed cap when grounded; in the air it is divided by yMovement, so
    /// the defaults give 8 versus 0.8.
    /// </summary>
    public float xSmooth = 8f;
    public float ySmooth = 8f;
    public float yMovement = 10f;

    /// <summary>
    /// TrackPlayer clamps the camera to these bounds. Any component equal to -42 means no bound on
    /// that side.
    /// </summary>
    public Vector2 maxXAndY;
    public Vector2 minXAndY;

    public Transform player;
    Vector3 playerPosition;
    Vector3 cameraCorrectionPosition;
    /// <summary>
    /// x is a fraction of the view's half-width (orthographicSize * aspect). y is a world offset
    /// that Awake rescales.
    /// </summary>
    public Vector2 cameraCorrection;

    [HideInInspector]
    public Vector3 deltaPosition;



    /// <summary>
    /// Start positions for the intro. The StAnNTut values apply only when there is no tutorial; the
    /// Regular values apply once firstAnim is true.
    /// </summary>
    public Vector3 CameraStartAnimPosition = new Vector3(-68.75f, -0.311f, -10f);
    public Vector3 CameraStartAnimNoTutorijalPosition = new Vector3(-68.75f, -0.311f, -10f);
    public Vector3 playerStAnNTutPos = new Vector3(-15f, 4.742f, -4.184f);
    public Vector3 planoviStAnNTutPos = new Vector3(-163.4128f, 10.8596f, -6.9396f);
    public Vector3 TERENPOCETAKStAnNTutPos = new Vector3(-18f, 4f,-3.885f );
    public Vector3 playerRegular = new Vector3(-15f, 2f, -4.184f);
    public Vector3 planoviRegular = new Vector3(-163.4128f, 10.8596f, -6.9396f);

    /// <summary>
    /// Length in seconds of AnimateRetryCamera's scroll.
    /// </summary>
    float waitTime = 1.7f;
    /// <summary>
    /// Gates TrackPlayer in LateUpdate. It stays false during the intro until StartTracking or
    /// StartTutorialTracking sets it.
    /// </summary>
    bool readySkipStuff = true;

    /// <summary>
    /// While false, TrackPlayer pins the target Y at 3.64.
    /// </summary>
    bool yReady = true;

    PlatformerCharacter2D plControler;
    Camera uiCamera;

    float scaleFactor;

    GameObject endScreen;
    Vector3 scaleSave;

    /// <summary>
    /// Camera start position used when firstAnim is already true.
    /// </summary>
    public Vector3 CameraPosition;
    /// <summary>
    /// Static, so it keeps its value across scene loads. It is set true at the end of either intro,
    /// and later loads then skip the intro.
    /// </summary>
    public static bool firstAnim;
    float stTime;
    /// <summary>
    /// Set by the first of Escape, retry or menu, so only one transition and scene load can start.
    /// </summary>
    bool disableClick;

    GameObject okvirAnim;
   public static bool endGame;


    /// <summary>
    /// Onoff 1 saves the current scale and shrinks the button to 90%; any other value restores the
    /// saved scale. There is only one saved scale, so each release must pair with the press before
    /// it.
    /// </summary>
    void AnimateButton(GameObject btn, int Onoff)
    {
        if (Onoff == 1) 
        {
            scaleSave = btn.transform.localScale;
            btn.transform.localScale = btn.transform.localScale * 0.9f;
        
        }
        else
        { 
            btn.transform.localScale = scaleSave;
        }
    }


    /// <summary>
    /// Casts a physics ray from "Main Camera" through the screen point, up to 500 units. It returns
    /// the hit transform's name, or an empty string on a miss.
    /// </summary>
    string RaycastFunct(Vector3 v)
    {
        Ray ray = GameObject.Find("Main Camera").camera.ScreenPointToRay(v + Vector3.forward * 10);
          RaycastHit rcast;
          if (Physics.Raycast(ray, out rcast, 500f))
          {
             return  rcast.transform.name;
          }
 return string.Empty ;
    }




    void Awake()
    {
		// With no "Tutorial" key, all three moves start locked, and the tutorial steps in
		// Platformer2DUserControl unlock them one at a time.
		if (!PlayerPrefs.HasKey ("Tutorial")) {
			tutorijalBool = true;
			//ovo je zbog tutorijala
			Platformer2DUserControl.disableKick = true;
			Platformer2DUserControl.disableSlide = true;
			Platformer2DUserControl.disableJump = true;
		}
		// Any load before the intro has finished locks the moves; FinishIntro reopens them.
		if (!firstAnim) {
			Platformer2DUserControl.disableKick = true;
			Platformer2DUserControl.disableSlide = true;
			Platformer2DUserControl.disableJump = true;
		}

        endScreen = GameObject.Find("EndScreen");


        // Creates the object from Resources only if no object with that name exists. It also
        // renames the copy so the check finds it on later loads.
        if (!GameObject.Find("ParseInitializeBehaviour"))
        {
            GameObject parseHolder = Instantiate(Resources.Load("ParseInitializeBehaviour")) as GameObject;
            parseHolder.name = "ParseInitializeBehaviour";
        }

        // Equals 16/9 divided by the aspect. It is 1 on a 16:9 screen and about 1.333 on 4:3
        // (1.7778 / 1.3333), so the overlays grow to fill narrower screens.
        scaleFactor = 1.7777778f/camera.aspect ;
        endScreen.transform.localScale = endScreen.transform.localScale*scaleFactor ;

        // Shifts the holder by 1.4 * (1 - s²). On 4:3, s² is about 1.778, which gives roughly
        // -1.09.
        GameObject.Find("Tutorial ruka holder").transform.Translate (new Vector3(0,1.4f - 1.4f * scaleFactor * scaleFactor, 0));
        GameObject.Find("Ekran se pali").transform.localScale = GameObject.Find("Ekran se pali").transform.localScale*scaleFactor ;
        transform.FindChild("SPLAAAAT").localScale = Vector3.one * scaleFactor;
        GameObject.Find("OkvirHolder").transform.localScale = Vector3.one * scaleFactor;
        // The orthographic size grows with the same factor: 5.3 on 16:9 and about 7.07 on 4:3.
        float newSize = 5.3f * scaleFactor;

        float oldCorrectionY =cameraCorrection.y;

        // Y correction is multiplied by scaleFactor squared (newSize / 5.3 is scaleFactor again),
        // e.g. 1.333² ≈ 1.78 on a 4:3 screen.
        cameraCorrection = new Vector2(cameraCorrection.x, scaleFactor * newSize * cameraCorrection.y / 5.3f);
      
        transform.Translate (new Vector3(0, cameraCorrection.y-oldCorrectionY, 0));

        uiCamera = GameObject.Find("Camera intrefejs").camera;
        // The size is rounded to two decimals and kept in restSize as the base for hit pulses. The
        // intro and UI cameras get the same size so their views line up.
        camera.orthographicSize = (float)Math.Round(newSize, 2) ;
        restSize = camera.orthographicSize;
        GameObject.Find("Camera intro").camera.orthographicSize = camera.orthographicSize;
        uiCamera.orthographicSize = camera.orthographicSize;


        EndOfGame = null;
        endGame = false;

        // Both branches play a clip backwards from its end (speed -1, normalizedTime 1). The full
        // clip plays on a direct start, and the partial clip plays before the intro, which also
        // stops the run particles.
        if (firstAnim)
        {
            GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = -1;
            GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 1f;
            GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
            if (SoundManager.soundOn)
                GameObject.Find("TransitionOpenSound").audio.Play();
        }
        else
        {
            player.FindChild("runParticle").particleSystem.Stop();
            GameObject.Find("Ekran se pali").animation["Ekran se pali do pola prvi deo"].speed = -1;
            GameObject.Find("Ekran se pali").animation["Ekran se pali do pola prvi deo"].normalizedTime = 1f;
            GameObject.Find("Ekran se pali").animation.Play("Ekran se pali do pola prvi deo");
            if (SoundManager.soundOn)
                GameObject.Find("TransitionOpenSound").audio.Play();
        }



        plControler = player.GetComponent<PlatformerCharacter2D>();
        // The X offset is the half-width times cameraCorrection.x; for example, 5.3 * 1.778 * 0.5
        // gives about 4.71. It is computed once, so later size pulses do not change it.
        cameraCorrectionPosition = new Vector3(Camera.main.orthographicSize * Camera.main.aspect * cameraCorrection.x, cameraCorrection.y, 0);
        playerPosition = player.position + cameraCorrectionPosition;

        stTime = Time.time;

		// Before the intro, the player is greyed and tracking is off. Without a tutorial, the
		// tutorial object is removed and the scenery and player move to their no-tutorial spots.
		if (!firstAnim )
        {
            player.SpriteRenderer().color = new Color(0.6f, 0.6f, 0.6f, 1);
            readySkipStuff = false;
            yReady = false;

            if (tutorijalBool)
            {
                transform.position = CameraStartAnimPosition;
            }
            else
            {
                transform.position = CameraStartAnimNoTutorijalPosition;
                Destroy(GameObject.Find("aTutorial"));
                GameObject.Find("planovi").transform.position = planoviStAnNTutPos;
                GameObject.Find("TEREN POCETAK").transform.position = TERENPOCETAKStAnNTutPos;
                player.position = playerStAnNTutPos;
            }


        }
        else
        {
            // On a direct start the scene takes its regular layout, and PomeriZombi runs one
            // second later.
            GameObject.Find("planovi").transform.position = planoviRegular;
            player.position = playerRegular;

           

            Destroy(GameObject.Find("aTutorial"));
            transform.position = CameraPosition;

            Invoke("PomeriZombi", 1f);



         

        }
        okvirAnim = GameObject.Find("Okvir");

    }

    void PomeriZombi()
    {
        // Sends the "Go" message to the object named ZombieChasersControler.
        GameObject.Find("ZombieChasersControler").SendMessage("Go");
    }

   
    /// <summary>
    /// After 2.9 s, xSmooth starts ramping and tracking begins; at 5.8 s the intro ends. The
    /// tutorial variants leave the move locks and the score untouched.
    /// </summary>
    void ResetY()
    {

		StartCoroutine ("SetXSmooth", 2.9F);
		if (!tutorijalBool) {
			Invoke ("FinishIntro", 5.8F);
			Invoke ("StartTracking", 2.9F);
				} else {
			Invoke ("FinishTutorialIntro", 5.8F);
			Invoke ("StartTutorialTracking", 2.9F);

				}
      
    }


	void StartTutorialTracking()
	{
		readySkipStuff = true;
		
  
	}

	/// <summary>
	/// Unlike FinishIntro, this leaves the moves locked and does not enable the score, since the
	/// tutorial steps lift the locks.
	/// </summary>
	void FinishTutorialIntro()
	{
		
		firstAnim = true;
		yReady = true;

	}

    void StartTracking()
    {
        readySkipStuff = true;
		

        
    }

    void FinishIntro()
    {
        firstAnim = true;
        yReady = true;

		ScoreManager.activeObject.EnableScore ();

		Platformer2DUserControl.disableKick = false;
		Platformer2DUserControl.disableSlide = false;
		Platformer2DUserControl.disableJump = false;
        
	}

	
	



   bool CheckXMargin()
    {
        return Mathf.Abs(transform.position.x - playerPosition.x) > xMargin;
    }

 
    bool CheckYMargin()
    {
        return Mathf.Abs(transform.position.y - playerPosition.y/10.0f) > yMargin;
    }



    void LateUpdate()
    {

		// Escape works only after the intro and outside the tutorial. It plays the closing
		// transition and loads the menu after 1 s.
		if (Input.GetKeyUp (KeyCode.Escape) && !disableClick &&  firstAnim  && tutorijalBool != true ) {
			disableClick = true;
			if (SoundManager.soundOn)
				GameObject.Find ("TransitionCloseSound").audio.Play ();
			GameObject.Find ("Ekran se pali").animation ["Ekran se pali"].speed = 1f;
			GameObject.Find ("Ekran se pali").animation ["Ekran se pali"].normalizedTime = 0f;
			GameObject.Find ("Ekran se pali").animation.Play ("Ekran se pali");
			Invoke ("LoadMenu", 1f);

			}

		// Runs in LateUpdate, after every Update call. It stops once endGame is set, so
		// AnimateEndCamera alone moves the camera.
		if (!endGame && readySkipStuff )
			TrackPlayer();
	}

	/// <summary>
	/// After the delay, xSmooth drops to 1 and rises by 0.02 per frame. Going from 1 to 8 takes 350
	/// frames, and the last line snaps it to the exact target.
	/// </summary>
	IEnumerator SetXSmooth(float delay)
	{
		yield return new WaitForSeconds(delay);
		var targetSmooth = xSmooth;
		xSmooth = 1f ;
		while (xSmooth <targetSmooth) {
			xSmooth += 0.02f;
			yield return null;
		}
		xSmooth = targetSmooth;
		
		
	}

    void Update()
    {


      
        //input
        if (endGame)
        {
            if (Input.GetMouseButtonDown(0))
            {

              
                // A press records the hit name and shrinks that button.
                clickedOn = RaycastFunct(Input.mousePosition);

                if (clickedOn != string.Empty)
                {
                    AnimateButton(GameObject.Find(clickedOn), 1);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (clickedOn != string.Empty)
                {
                    AnimateButton(GameObject.Find(clickedOn), 2);
                }

                string targetClick = RaycastFunct(Input.mousePosition);

                // Acts only when the release lands on the object that was pressed.
                if ((targetClick == clickedOn) && targetClick != string.Empty)
                {

                    if (targetClick == "retry" && !disableClick)
                    {
                        if (SoundManager.soundOn)
							GameObject.Find("ClickSound").audio.Play();
                        disableClick = true;

                        // The end slide is stopped because it and the retry scroll would both
                        // write transform.position.
                        StopCoroutine("AnimateEndCamera");
                        StartCoroutine("AnimateRetryCamera");

                        // LoadGame1 plays the closing transition and schedules LoadGame 1.5 s
                        // later, so scene 1 loads about 2.6 s after the click.
                        Invoke("LoadGame1", 1.1f);
                    }
                    if (targetClick == "menu" && !disableClick)
                    {
                        if (SoundManager.soundOn)
							GameObject.Find("ClickSound").audio.Play();
                        disableClick = true;
						if (SoundManager.soundOn)
							GameObject.Find("TransitionCloseSound").audio.Play();
                        GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = 1f;
                        GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 0f;
                        GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
                        Invoke("LoadMenu", 1.5f);


                    }


                }

            }
        }

        
    }

    /// <summary>
    /// Parents the sky to the camera, with its PomerajPlanaScript disabled, so the sky moves along.
    /// Each frame the camera moves right by speed, and speed grows by 0.6 per second for waitTime
    /// seconds.
    /// </summary>
    IEnumerator AnimateRetryCamera()
    {
        yield return null;
        float speed = 0.03f;
        float targetX = 0f;
        float startTime = Time.time;
        GameObject sky = GameObject.Find("Pozadina NEBO");
        sky.GetComponent<PomerajPlanaScript>().enabled = false;
        sky.transform.parent = transform;
        while ((startTime + waitTime) > Time.time)
        {
            targetX = Mathf.MoveTowards(transform.position.x, transform.position.x + 10f, speed);
            Vector3 newPosition = new Vector3(targetX, transform.position.y, transform.position.z);
            deltaPosition = newPosition - transform.position;
            transform.position = newPosition;

            speed += 0.6f * Time.deltaTime;
            yield return null;
        }

    }

    void LoadGame1()
    {
		if (SoundManager.soundOn)
			GameObject.Find("TransitionCloseSound").audio.Play();
        GameObject.Find("Ekran se pali").animation["Ekran se pali"].speed = 1f;
        GameObject.Find("Ekran se pali").animation["Ekran se pali"].normalizedTime = 0f;
        GameObject.Find("Ekran se pali").animation.Play("Ekran se pali");
        Invoke ("LoadGame", 1.5f);
    }

    void LoadMenu()
    {
        // Requests high scores and friends' IDs before loading scene 0.
        ServerManager.activeObject.GetHighScores();
        ServerManager.activeObject.GetFriendsIDThatPlayTheGame();

        Application.LoadLevel(0);
    }

    void LoadGame()
    {
        Application.LoadLevel(1);
    }


    // The size set in Awake, which every hit pulse starts from and returns to.
    float restSize;

    /// <summary>
    /// Grows the size by 0.6% per frame up to 105% of rest, shrinks it by 0.4% per frame to 98%,
    /// then creeps back at 0.03% per frame (about 67 frames) and snaps to rest. It starts from
    /// restSize rather than the current size, so a restart mid-pulse does not ratchet the size up.
    /// </summary>
    IEnumerator CameraSizeAnimation()
    {
        float startSize = restSize;

        

        
        while (camera.orthographicSize <  startSize*1.05f )
        {

            camera.orthographicSize = camera.orthographicSize * 1.006f;
            yield return null;

        }

        while (camera.orthographicSize > startSize * 0.98f)
        {

            camera.orthographicSize = camera.orthographicSize * 0.996f;
            yield return null;

        }

        while (camera.orthographicSize <=startSize )
        {

            camera.orthographicSize = camera.orthographicSize * 1.0003f;
            yield return null;

        }




        camera.orthographicSize = startSize;
        yield return null;
    }

    void AnimateHit()
    {
      // Any running pulse is stopped first, so a new hit restarts the pulse instead of stacking
      // two.
      StopCoroutine("CameraSizeAnimation");
      StartCoroutine("CameraSizeAnimation");
      okvirAnim.animation.Play();
      transform.FindChild("SPLAAAAT").Animator().Play("SPLAAAT", 0, 0f);

    }

    void ShowEndInterface()
    {
        GameObject.Find("Gornji interfejs").animation["Pojava interfejsa"].speed = 1f;
        GameObject.Find("Gornji interfejs").animation["Pojava interfejsa"].normalizedTime = 0f;
        GameObject.Find("Gornji interfejs").animation.Play("Pojava interfejsa");
        Invoke("ShowLowerInterface", 0.5f);

        // Calls "ShowAdKill" on the current Android activity through the JNI wrappers; the using
        // blocks dispose both Java references.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowAdKill");
            }
        }


    }

    void ShowLowerInterface()
    {
        GameObject.Find("Donji interfejs").animation.Play();
    }
    void EndGame()
    {
        // Guarded by endGame so it runs once per scene; Awake clears the flag again.
        if (!endGame)
        {
            GameObject.Find("ScoreTxt").TextMesh().text = "SCORE: " + ScoreManager.activeObject.currentScore + "M";
            GameObject.Find("BestScoreTxt").TextMesh().text = "BEST: " + ScoreManager.activeObject.highScore + "M";
            // Places the end screen 20 units right of the camera and 3 units further in z;
            // AnimateEndCamera then slides to its x.
            endScreen.transform.position = this.transform.position + new Vector3(20f, 0, 3f);
            endGame = true;
            if (EndOfGame != null)
            {
                EndOfGame(null, null);
            }
            StartCoroutine("AnimateEndCamera");
            Invoke("ShowEndInterface", 1.5f);
        }
       

    }



    IEnumerator AnimateEndCamera()
    {
        
        yield return null;
        
        // Each frame covers speed * deltaTime of the remaining gap, about 1.2% at 60 fps (0.71 *
        // 0.0167).
        float speed = 0.71f;
        float targetX=0f;

        

        // Lerp only closes a fraction of the gap each frame and stalls just short of the target, so
        // the loop ends once the camera is within 0.01 of it.
        while (Mathf.Abs(endScreen.transform.position.x - transform.position.x) > 0.01f)
        {

            targetX = Mathf.Lerp(transform.position.x, endScreen.transform.position.x, speed * Time.deltaTime);
             

            Vector3 newPosition = new Vector3(targetX, transform.position.y, transform.position.z);
            deltaPosition = newPosition - transform.position;

            transform.position = newPosition;
            yield return null;
        }


    }

    /// <summary>
    /// SmoothDamp's velocity state, carried between frames.
    /// </summary>
    float yVelocity = 1;

    void TrackPlayer()
    {
        playerPosition = player.position + cameraCorrectionPosition;

        float targetX = transform.position.x;
        float targetY = transform.position.y;

        targetX = Mathf.Lerp(transform.position.x, playerPosition.x, xSmooth * Time.deltaTime);

        if (plControler.grounded)
        {
			// The Y target is the player's y plus a third of the current floor's height. With
			// smoothTime set to deltaTime, the step is limited mainly by the max speed: ySmooth
			// when grounded, ySmooth / yMovement in the air.
			targetY = Mathf.SmoothDamp(transform.position.y, (playerPosition.y+plControler.currentFloor.currentHeight/3.0f), ref yVelocity, Time.deltaTime,ySmooth  );


        }
        else
        {
			targetY = Mathf.SmoothDamp(transform.position.y, (playerPosition.y+plControler.currentFloor.currentHeight/3.0f), ref yVelocity, Time.deltaTime,ySmooth/yMovement );
        }






        
        targetX = Mathf.Clamp(targetX, minXAndY.x ==-42.0f? Mathf.NegativeInfinity: minXAndY.x, maxXAndY.x == -42.0f ? Mathf.Infinity : maxXAndY.x);
        targetY = Mathf.Clamp(targetY, minXAndY.y == -42.0f ? Mathf.NegativeInfinity : minXAndY.y, maxXAndY.y == -42.0f ? Mathf.Infinity : maxXAndY.y);

       
        // Y is held at 3.64 until the intro finishes.
        if (!yReady) targetY =3.64f ;
        // If SmoothDamp yields NaN, the camera keeps its current y.
        if (float.IsNaN(targetY)) targetY = transform.position.y;
        Vector3 newPosition = new Vector3(targetX, targetY, transform.position.z);



        deltaPosition = newPosition - transform.position;
        try { transform.position = newPosition; }
        catch (Exception) { }
      

       
    }
}
