/*
 * Turns keyboard keys and mouse swipes into jump, slide and kick requests. FixedUpdate passes
 * these, with a horizontal input h, to PlatformerCharacter2D.Move. Static disable flags, set here
 * and by CameraFollow, decide which swipes count. In the tutorial, JUMP, SLIDE and KICK show the
 * hand hint and slow time to zero; the matching swipe re-locks that move and ResumeTimeScale
 * brings time back.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PlatformerCharacter2D))]
public class Platformer2DUserControl : MonoBehaviour
{
    private PlatformerCharacter2D character;
    private bool jump;
    public static bool disableJump=false ;
    public static bool disableSlide;
    public static bool disableKick;
    private bool slide;
    private bool swipe;
	bool resume = false;
    private Vector3 startSwipePosition;
    /// <summary>
    /// MinValue means no swipe is in progress. It is reset when a swipe is recognised, so one press
    /// yields at most one move.
    /// </summary>
    private DateTime startSwipeTime = DateTime.MinValue;

    bool inAir;
    bool kick = false;

    float slideTime;

    float stTime;

    float h;

    /// <summary>
    /// Waits until the callback given to Play sets wait, then starts the idle clip and unlocks one
    /// move: 1 is jump, 2 is slide, anything else is kick.
    /// </summary>
    IEnumerator AnimaterHandHolo(int animWhat)
        {

		bool wait = false;
        	
		StartCoroutine(GameObject.Find("Tutorial textura_0").animation.Play("Tutorial izlazi", false, (bool what) =>
			{
				wait = true;
			}));
		
	
		while (!wait)
			yield return null;
		
        StartCoroutine(GameObject.Find("Tutorial textura_0").animation.Play("Tutorial idle", false, (bool what)=> { wait = true; }));
        
        
        if (animWhat == 1) disableJump = false;
        else if (animWhat == 2) disableSlide = false;
        else disableKick = false;




        }

    void JUMP()
    {
         
		StartCoroutine("AnimaterHandHolo", 1);
		StartCoroutine("ReduceTimeScale");
       
    }

    void SLIDE()
    {
       
		
		StartCoroutine("AnimaterHandHolo", 2);
		StartCoroutine("ReduceTimeScale");
       
    }


    void KICK()
    {
        
       
		StartCoroutine("AnimaterHandHolo", 3);
		StartCoroutine("ReduceTimeScale");
    }


    IEnumerator ReduceTimeScale()
    {
		// Cleared so that TimeZero may still force time to zero.
		resume = false;
        yield return null;


        // Slows time at 1.2 per real frame's deltaTime until it reaches 0; from 1 this takes about
        // 0.83 s of real time.
        while (Time.timeScale > 0f)
        {
            Time.timeScale = Mathf.Clamp01(Time.timeScale - 1.1999999f * Time.unscaledDeltaTime);
            yield return null;

        }
        Time.timeScale = 0f;
    }

    void TimeZero()
    {
		// Ends the slowdown at once unless a swipe has already started ResumeTimeScale.
		if (!resume) {
			StopCoroutine ("ReduceTimeScale");
			
			Time.timeScale = 0f;
				}
    }

    IEnumerator ResumeTimeScale()
    {
		// Set first so TimeZero no longer freezes time. Time then climbs by 0.1 per frame and
		// reaches 1 in about 10 frames.
		resume = true;
		StopCoroutine("AnimaterHandHolo");
		StartCoroutine(GameObject.Find("Tutorial textura_0").animation.Play("Tutorial izlazi 1", false, (bool what) =>
			                                                                   {
			}));
		
		
        yield return null;

        
        while (Time.timeScale < 1f)
        {
                Time.timeScale += 0.1f;
                yield return null;
            
        }
        Time.timeScale = 1f;
    }



    private void Awake()
    {
		if (CameraFollow.tutorijalBool) {
			disableKick = true;
			disableSlide = true;
			disableJump = true;
				} 
		else {
			disableKick = false;
			disableSlide = false;
			disableJump = false;
				}

        
        character = GetComponent<PlatformerCharacter2D>();
        
        // h stays 0 until Postavi runs on a later frame, so Move gets no horizontal input before
        // then.
        this.Invoke("Postavi", 0);


       
        // Copied once; SlideStart uses this value to schedule StopSlide.
        slideTime = character.slideTime;


        stTime = Time.time;
    }



	void Update ()
	{

		if (Input.GetKeyUp (KeyCode.V))
			kick = true;
		if (Input.GetKeyUp (KeyCode.B))
			jump = true;

		inAir = !character.grounded;
		
		
		
		
		
		
        


          
        if(Input.GetButtonDown("Jump")) jump = true;
       

        //swipe 

        if (Input.GetMouseButtonDown(0))
        {
            
            // Both branches record the same swipe start: the press time and position.
            if (inAir)
            {
                {
                    swipe = false;
                    startSwipeTime = DateTime.Now;
                    startSwipePosition = Input.mousePosition;
                }

            }
            else
            {
                 
                     swipe = false;
                     startSwipeTime = DateTime.Now;
                 
					startSwipePosition = Input.mousePosition;


            }
        }
		else if (!Input.GetMouseButtonUp (0) || swipe || jump)
		{

				// A drag counts only while the button is held and within 0.3 s of the press.
				if (Input.GetMouseButton (0) && startSwipeTime != DateTime.MinValue &&
				    startSwipeTime.AddSeconds (0.3) > DateTime.Now) {


						// Thresholds use screen height; on a 1080 px screen they are 108 px down
						// for slide, 108 px right for kick and 54 px up for jump. Slide is tested
						// first, so it wins when several apply.
						if (startSwipePosition.y - Input.mousePosition.y > 0.1f * Screen.height) {
								if (!disableSlide) {
										startSwipeTime = DateTime.MinValue;
										swipe = true;
										slide = true;


										// In the tutorial, a recognised swipe re-locks its move
										// and starts restoring time.
										if (CameraFollow.tutorijalBool) {
												disableSlide = true;
												StopCoroutine ("ReduceTimeScale");
												StartCoroutine ("ResumeTimeScale");
										}

										}


								} else if (Input.mousePosition.x - startSwipePosition.x > 0.1f * Screen.height) {
								if (!disableKick) {
										startSwipeTime = DateTime.MinValue;
										kick = true;
										swipe = true;

										if (CameraFollow.tutorijalBool) {
												disableKick = true;
												StopCoroutine ("ReduceTimeScale");
												StartCoroutine ("ResumeTimeScale");
										}
								}




								} else if (Input.mousePosition.y - startSwipePosition.y > 0.05f * Screen.height) {
						if (!disableJump) {
								startSwipeTime = DateTime.MinValue;
								jump = true;
								swipe = true;

								if (CameraFollow.tutorijalBool) {
										disableJump = true;
										StopCoroutine ("ReduceTimeScale");
										StartCoroutine ("ResumeTimeScale");
								}
						}
								}


						}



	}


	}

    void Postavi()
    {
        h = 1F;
    }

    void Die()
    {
        Application.LoadLevel(0);
    }

    void SlideStart()
    {
        // Ends the slide after slideTime seconds unless a jump cancels it first.
        Invoke("StopSlide", slideTime);
    }

    void StopSlide()
    {
        slide = false;
    }
    private void FixedUpdate()
    {

        // A jump during a slide cancels the pending StopSlide and ends the slide.
        if (jump && slide) { CancelInvoke("StopSlide"); slide = false; }
        

        

        character.Move(h, slide, jump, kick);

        // Kick and jump are one-shot requests, cleared after each physics step; slide persists
        // until StopSlide.
        kick = false;
        jump = false;
        
    }
}
