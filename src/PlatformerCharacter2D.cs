/*
 * Runner-character controller. FixedUpdate detects ground, slide room and slope tilt, and Move
 * turns input into running, sliding, jumping, double jumping and a timed dash called a kick. Move
 * depends on the grounded flag that FixedUpdate writes and on kickTemp. A dash zeroes gravity and
 * sets kickTemp, and ReduceKick counts it down and then restores gravity to grvScale * lvlSpeed.
 * SpeedUp runs for the character's whole life, raising lvlSpeed and rescaling every force from the
 * rigidbody's current gravity. Hits arrive as messages whose outcome depends on whether a dash is
 * active, and some start slow-motion coroutines that share activePPZ.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlatformerCharacter2D : MonoBehaviour
{
    public static int zombieSoundStreak = 0;

    [SerializeField] private LayerMask whatIsGround;                  // A mask determining what is ground to the character

    private Transform groundCheck;    // A position marking where to check if the player is grounded.
    [HideInInspector]
    public bool grounded;          // Whether or not the player is grounded.

    private Transform ceilingCheck;   // A position marking where to check for ceilings

    private Animator anim;            // Reference to the player's animator component.
    private bool doubleJump;


    /// <summary>
    /// Time of the last ground or double jump. FixedUpdate skips ground checks for 0.01 s after it,
    /// and a double jump needs 0.1 s to have passed.
    /// </summary>
    DateTime previousJump = new DateTime();
    /// <summary>
    /// Seconds left in the current dash. A value above 0 means a dash is running, which forces
    /// grounded to false and changes how each hit message is handled.
    /// </summary>
    float kickTemp;
    float gravityScale;
    /// <summary>
    /// Allows one air dash per airtime. It is cleared when FixedUpdate sees the character grounded
    /// after the intro.
    /// </summary>
    bool airKick;
    /// <summary>
    /// Slope tilt in degrees, kept between -14 and 14. The last value is kept while no Floor is hit
    /// below.
    /// </summary>
    float angleDifference;

    public static int lastZombieSound = 1;

    private ParticleSystem landParticle, jumpParticle, jump2Particle,
        runParticle, jumpParticleParts, kickParticle, kickParticleLong, slideParticle,
        jumpLongParticle;

    private ParticleSystem ceDumreParticle;

    public ZombieFollow[] zombieCharacters;
    [HideInInspector]
    public static PlatformerCharacter2D activeObject;

    /// <summary>
    /// Runs once, guarded by dead. It tells the main camera to end the game, starts the death slow
    /// motion, and disables both colliders. It then frees rotation and flings the body with
    /// dieForce and dieTorque after clearing its velocity.
    /// </summary>
    private void AnimateDie()
    {
        if (!dead)
        {
            if (SoundManager.soundOn)
            {
                GameObject.Find("playerDieSound").audio.Play();
            }
            if (SoundManager.soundOn)
            {
                runs.mute = true;
            }
            CoolDeath();
            dead = true;
            Camera.main.SendMessage("EndGame");
            ceDumreParticle.Play();
            anim.SetBool("Dead", true);
            anim.SetTrigger("DeadTrigger");
            GetComponent<Rigidbody2D>().fixedAngle = false;
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Rigidbody2D>().AddForce(dieForce);
            GetComponent<Rigidbody2D>().AddTorque(dieTorque);
            Invoke("umri", 1f);
        }
    }

    void umri()
    {
    }

    public FloorScript currentFloor;
    /// <summary>
    /// Records the current floor from a FloorZona trigger whose name contains Correct. FloorScript
    /// is looked for on the parent first, then on the grandparent, and currentFloor stays unchanged
    /// if neither has one.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "FloorZona" && other.transform.name.Contains("Correct"))
        {
            if (other.transform.parent.GetComponent<FloorScript>())
            {
                currentFloor = other.transform.parent.GetComponent<FloorScript>();
            }
            else if (other.transform.parent.parent.GetComponent<FloorScript>())
            {
                currentFloor = other.transform.parent.parent.GetComponent<FloorScript>();
            }
        }
    }

    public Vector2 dieForce;
    public float dieTorque;
    bool facingRight = true;                    // For determining which way the player is currently facing.
    [SerializeField]
    float maxSpeed = 10f;               // The fastest the player can travel in the x axis.
    [HideInInspector]
    public float lvlSpeed = 1;
    /// <summary>
    /// SpeedUp adds lvlStep every lvlWait seconds of scaled time. With 0.0002 every 0.06 s,
    /// lvlSpeed needs 2500 steps, about 150 s, to climb from 1 to its 1.5 cap.
    /// </summary>
    float lvlStep = 0.0002f;
    float lvlWait = 0.06f;
    [SerializeField]
    Vector2 jumpForce = new Vector2(400f, 0f);         // Amount of force added when the player jumps.	
    [SerializeField]
    Vector2 doubleJumpForce = new Vector2(400f, 0f);         // Amount of force added when the player double jumps.	
    [SerializeField]
    Vector2 slideForce = new Vector2(400f, 0f);         // Amount of force added when the player slides.	
    /// <summary>
    /// Multiplier on move input, also sent to the Animator as Speed.
    /// </summary>
    float speedUpFactor = 1;
    /// <summary>
    /// Baseline gravity scale that SpeedUp captures at its start. Dash-end code restores gravity as
    /// this times lvlSpeed.
    /// </summary>
    float grvScale = 4;

    AudioSource jump1;
    AudioSource jump2;
    AudioSource jump3;
    AudioSource fall1;
    AudioSource fall2;
    AudioSource fall3;
    AudioSource runs;

    /// <summary>
    /// Waits until the intro camera animation has finished and the tutorial is off, then loops
    /// until death. Each tick recomputes the factor 1 + (gravity / grvScale - 1) / 2.5. For
    /// example, grvScale 4 and gravity 6 (lvlSpeed 1.5) give 1.2, so every force is 20% stronger.
    /// While a dash holds gravity at 0, the factor falls to 0.6.
    /// </summary>
    IEnumerator SpeedUp()
    {
        grvScale = GetComponent<Rigidbody2D>().gravityScale;
        while (!CameraFollow.firstAnim)
        {
            yield return null;
        }
        while (CameraFollow.tutorijalBool)
        {
            yield return null;
        }
        // The base forces are copied once, so every tick scales from the originals instead of
        // compounding.
        Vector2 jmpForce = jumpForce;
        Vector2 djmpForce = doubleJumpForce;
        Vector2 sldForce = slideForce;
        Vector2 strkForce = strikeForce;
        while (!dead)
        {
            lvlSpeed += lvlStep;
            lvlSpeed = Mathf.Clamp(lvlSpeed, 0, 1.5f);
            if (lvlWait == 0)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(lvlWait);
            }

            speedUpFactor = 1f * (1 + (GetComponent<Rigidbody2D>().gravityScale / grvScale - 1) / 2.5f);
            jumpForce = jmpForce * (1 + (GetComponent<Rigidbody2D>().gravityScale / grvScale - 1) / 2.5f);
            doubleJumpForce = djmpForce * (1 + (GetComponent<Rigidbody2D>().gravityScale / grvScale - 1) / 2.5f);
            slideForce = sldForce * (1 + (GetComponent<Rigidbody2D>().gravityScale / grvScale - 1) / 2.5f);
            strikeForce = strkForce * (1 + (GetComponent<Rigidbody2D>().gravityScale / grvScale - 1) / 2.5f);
        }
        yield return null;
    }


    /// <summary>
    /// Ends the intro lock that blocks Move, starts a dash, and schedules JumpAnim 1.4 s later in
    /// scaled time.
    /// </summary>
    void AnimationStartDash()
    {
        transform.FindChild("svetlo2").SendMessage("Follow");
        animatingStuff = false;
        Move(1, false, false, true);
        Invoke("JumpAnim", 1.4f);
    }

    /// <summary>
    /// Drops timeScale at 12.6 per scaled second until it reaches 0.3, holds for 1200 * deltaTime
    /// frames, then ramps back at 1.8 per scaled second and snaps to 1. At 60 fps and timeScale
    /// 0.3, deltaTime is about 0.005, so the hold lasts about 6 frames.
    /// </summary>
    IEnumerator PingPongGlass()
    {
        activePPZ = true;
        while (Time.timeScale > 0.3f)
        {
            Time.timeScale -= 12.6f * Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < (1200f) * Time.deltaTime; i++)
        {
            yield return null;
        }
        while (Time.timeScale < 1)
        {
            Time.timeScale += 1.8f * Time.deltaTime;
            yield return null;
        }
        Time.timeScale = 1;
        activePPZ = false;
    }

    /// <summary>
    /// Dashes again and pushes forward by 300. It starts the slow motion and tells the
    /// chasing-zombie controller to Go 0.2 s later.
    /// </summary>
    void JumpAnim()
    {
        Move(1, false, false, true);
        Invoke("JumpAnimAgain", 0.2f);
        GetComponent<Rigidbody2D>().AddForce(new Vector2(300, 0));

        StartCoroutine("PingPongGlass");
    }

    void JumpAnimAgain()
    {
        zombieChasersControler.SendMessage("Go");
    }

    /// <summary>
    /// Caches the sound sources and named child objects that the other methods use without null
    /// checks. It sets activeObject, starts SpeedUp and caps the frame rate at 60.
    /// </summary>
    void Awake()
    {
        jump1 = GameObject.Find("playerJumpSound1").audio;
        jump2 = GameObject.Find("playerJumpSound2").audio;
        jump3 = GameObject.Find("playerJumpSound3").audio;
        fall1 = GameObject.Find("playerFallSound1").audio;
        fall2 = GameObject.Find("playerFallSound2").audio;
        fall3 = GameObject.Find("playerFallSound3").audio;
        runs = GameObject.Find("playerRunSound").audio;
        activeObject = this;
        StartCoroutine("SpeedUp");
        Application.targetFrameRate = 60;

        zombieChasersControler = GameObject.Find("ZombieChasersControler").GetComponent<ChasingZombieControllerScipt>();
        ceDumreParticle = transform.Find("poginuo partikli").particleSystem;
        jumpLongParticle = transform.Find("jump partikl duzi").particleSystem;
        slideParticle = transform.Find("slide partikl").particleSystem;
        landParticle = transform.Find("landParticle").particleSystem;
        kickParticle = transform.Find("Kick partikl").particleSystem;
        kickParticleLong = transform.Find("kick partikl duzi").particleSystem;
        jumpParticle = transform.Find("jumpParticle").particleSystem;
        jump2Particle = transform.Find("jumpParticle2").particleSystem;
        runParticle = transform.Find("runParticle").particleSystem;
        groundCheck = transform.Find("GroundCheck");
        ceilingCheck = transform.Find("CeilingCheck");
        anim = GetComponent<Animator>();
        gravityScale = GetComponent<Rigidbody2D>().gravityScale;

        // If the intro camera animation has not run yet, Move stays blocked until
        // AnimationStartDash clears animatingStuff.
        if (!CameraFollow.firstAnim)
        {
            animatingStuff = true;
        }
    }

    void IntroAnimDel()
    {
        anim.Play("Intro animacija");
    }
    [Range(0f, 1f)]
    [SerializeField]
    float crouchSpeed = .36f;					// Scaling of maxSpeed when crouching.
    /// <summary>
    /// Ground test radius. The slide test uses this plus 0.1, so the slide test can pass while
    /// grounded is still false.
    /// </summary>
    float groundedRadius = .16f; // Radius of the overlap circle to determine if grounded
    public Vector2 strikeForce = new Vector2(4000, 0);

    /// <summary>
    /// Outside a dash, a hit slows movement by slowDownStrength for slowDuration, staggers the
    /// character and releases the zombies. During a dash, the obstacle is told to KillThis instead.
    /// Random.Range(0, 100) yields 0 to 99, so values above 94 give a 5% chance of slow motion
    /// while the score is below 501.
    /// </summary>
    void SlowDown(SlowEffects effects)
    {
        if (kickTemp <= 0)
        {
            Camera.main.SendMessage("AnimateHit");
            float delayTime = effects.slowDuration;
            movementEffect *= effects.slowDownStrength;
            StartCoroutine(ResetEffect(effects.slowDownStrength, delayTime));
            anim.SetBool("Staggering", true);
            if (SoundManager.soundOn)
            {
                GameObject.Find("playerStaggerSound").audio.Play();
            }
            zombieChasersControler.ReleaseTheZombies();
        }
        else
        {
            effects.obsticle.SendMessage("KillThis");
            if (UnityEngine.Random.Range(0, 100) > 94 && ScoreManager.activeObject.currentScore < 501)
            {
                CoolBreak();
            }
        }
    }

    /// <summary>
    /// Any slow motion already running is stopped first so that only one coroutine changes
    /// timeScale.
    /// </summary>
    private void CoolDeath()
    {
        if (activePPZ)
        {
            StopCoroutine("PingPongDeath");
            StopCoroutine("PingPongBreak");
            StopCoroutine("PingPongGlass");
        }
        StartCoroutine("PingPongDeath");
    }

    /// <summary>
    /// Slows down more gently than the other effects (1.8 per scaled second) and holds for 2400 *
    /// deltaTime frames. The first yield delays the effect by one frame.
    /// </summary>
    IEnumerator PingPongDeath()
    {
        activePPZ = true;
        yield return null;
        while (Time.timeScale > 0.3f)
        {
            Time.timeScale -= 1.8f * Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < (2400f) * Time.deltaTime; i++)
        {
            yield return null;
        }
        while (Time.timeScale < 1)
        {
            Time.timeScale += 1.8f * Time.deltaTime;
            yield return null;
        }
        Time.timeScale = 1;
        activePPZ = false;
    }

    private void CoolBreak()
    {
        if (activePPZ)
        {
            StopCoroutine("PingPongBreak");
            StopCoroutine("PingPongDeath");
            StopCoroutine("PingPongGlass");
        }
        StartCoroutine("PingPongBreak");
    }
    /// <summary>
    /// Ramps back up by a fixed 0.01 per frame instead of by time, which takes about 70 frames to
    /// go from 0.3 to 1.
    /// </summary>
    IEnumerator PingPongBreak()
    {
        activePPZ = true;
        yield return null;
        while (Time.timeScale > 0.3f)
        {
            Time.timeScale -= 6f * Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < (2400f) * Time.deltaTime; i++)
        {
            yield return null;
        }
        while (Time.timeScale < 1)
        {
            Time.timeScale += .01f;
            yield return null;
        }
        Time.timeScale = 1;
        activePPZ = false;
    }

    /// <summary>
    /// This is the reverse of SlowDown. During a dash, the hit only staggers, with a 2% chance (98
    /// or 99) of slow motion. Outside a dash, it kills.
    /// </summary>
    void StrongHit(SlowEffects effects)
    {
        if (kickTemp > 0)
        {
            Camera.main.SendMessage("AnimateHit");
            float delayTime = effects.slowDuration;
            movementEffect *= effects.slowDownStrength;
            StartCoroutine(ResetEffect(effects.slowDownStrength, delayTime));
            anim.SetBool("Staggering", true);
            if (SoundManager.soundOn)
            {
                GameObject.Find("playerStaggerSound").audio.Play();
            }
            zombieChasersControler.ReleaseTheZombies();
            if (UnityEngine.Random.Range(0, 100) > 97)
            {
                CoolBreak();
            }
        }
        else
        {
            Camera.main.SendMessage("AnimateHit");
            AnimateDie();
        }
    }
    /// <summary>
    /// Kills whether or not a dash is active.
    /// </summary>
    void FullHit(GameObject g)
    {
        Camera.main.SendMessage("AnimateHit");
        AnimateDie();
    }

    void ChangeColor(Color color)
    {
        transform.SpriteRenderer().color = color;
    }

    public void KickEnd()
    {
        anim.SetBool("KickStart", false);
    }

    /// <summary>
    /// Kills only when no dash is active. During a dash it has no effect.
    /// </summary>
    void ZombieRunner(SlowEffects effects)
    {
        if (kickTemp <= 0)
        {
            Camera.main.SendMessage("AnimateHit");
            AnimateDie();
        }
    }
    /// <summary>
    /// Undoes one hit's slow after dur seconds of scaled time. For example, two overlapping hits of
    /// strength 0.5 leave movementEffect at 0.25, and their resets bring it back to 0.5 and then to
    /// 1.
    /// </summary>
    IEnumerator ResetEffect(float val, float dur)
    {
        yield return new WaitForSeconds(dur);
        // Divides this hit's strength back out; the clamp keeps the result within 0..1 when a
        // dash or jump has already reset movementEffect to 1.
        movementEffect /= val;
        movementEffect = Mathf.Clamp01(movementEffect);
        anim.SetBool("Staggering", false);
    }

    void FixedUpdate()
    {
        if (dead)
            return;

        // Ground checks pause for 0.01 s after a jump so the launch step is not read as a landing.
        if (previousJump.AddSeconds(.01f) < DateTime.Now)
        {
            bool canSlide = false;
            Collider2D slideGround = Physics2D.OverlapCircle(groundCheck.position, groundedRadius + .1f,
            whatIsGround);
            if (slideGround != null)
            {
                // A trigger collider under the feet never counts as ground, for sliding or
                // standing.
                if (slideGround.isTrigger)
                    canSlide = false;
                else
                    canSlide = slideGround != null ? true : false;
            }
            anim.SetBool("CanSlide", canSlide);
            // During a dash, grounded is forced false. This keeps the grounded branch of Move from
            // overriding the dash velocity.
            if (kickTemp <= 0)
            {
                Collider2D ground = Physics2D.OverlapCircle(groundCheck.position, groundedRadius,
                whatIsGround);
                if (ground != null)
                {
                    if (ground.isTrigger)
                        grounded = false;
                    else
                        grounded = ground != null ? true : false;
                }
                else
                {
                    grounded = ground != null ? true : false;
                }
                if (ground != null && !ground.isTrigger)
                {
                    RaycastHit2D hit = Physics2D.Raycast(groundCheck.position, Vector3.down, 10, whatIsGround);
                    if (hit.transform != null && hit.transform.tag == "Floor")
                    {
                        // The tilt comes from the floor normal. For example, a normal of (0.2,
                        // 0.98) gives atan2 of about 11.5°, which is negated to -11.5° and stays
                        // inside the ±14 clamp.
                        angleDifference = -(Mathf.Atan2(hit.normal.x, hit.normal.y) * Mathf.Rad2Deg);
                        angleDifference = Mathf.Clamp(angleDifference, -14, 14);
                    }
                }
                anim.SetBool("Ground", grounded);
            }
            else
            {
                grounded = false;
                anim.SetBool("Ground", grounded);
            }
            // Rotation moves halfway toward the target tilt each physics step, which smooths slope
            // changes.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, angleDifference)), 0.5f);
            // Landing after the intro gives back the double jump and the air dash.
            if (CameraFollow.firstAnim && grounded)
            {
                anim.SetTrigger("NotInJump");
                doubleJump = false;
                airKick = false;
                if (runParticle.isStopped)
                {
                    runParticle.Play();
                }
            }
        }
        anim.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);

    }

    /// <summary>
    /// Keeps the dash level by zeroing vertical velocity each frame while kickTemp counts down in
    /// scaled time. When it ends, gravity returns to grvScale * lvlSpeed and movementEffect to 1,
    /// which also clears any stagger slow still pending.
    /// </summary>
    private IEnumerator ReduceKick()
    {
        anim.SetFloat("KickLength", kickTemp);
        while (kickTemp > 0)
        {
            yield return null;
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0);
            kickTemp -= Time.deltaTime;
            if (kickTemp <= 0)
            {
                GetComponent<Rigidbody2D>().gravityScale = grvScale * lvlSpeed;
                anim.SetTrigger("KickReadyTrigger");
                kickTemp = 0;
                break;
            }
            anim.SetFloat("KickLength", kickTemp);
        }
        anim.SetFloat("KickLength", kickTemp);
        GetComponent<Rigidbody2D>().gravityScale = grvScale * lvlSpeed;
        movementEffect = 1;
    }
    /// <summary>
    /// Lets the first landing before the intro finishes pass silently.
    /// </summary>
    bool skipOne;

    public void PlayLandParticle()
    {
        if (CameraFollow.firstAnim)
        {
            landParticle.Emit(1);
            if (SoundManager.soundOn)
            {
                // 0 to 29 plays fall1, 30 to 59 plays fall2, and 60 to 99 plays fall3, so the odds
                // are 30/30/40 with a random pitch from 0.9 to 1.1.
                int play = UnityEngine.Random.Range(0, 100);
                if (play < 30)
                {
                    fall1.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                    fall1.Play();
                }
                else if (play < 60)
                {
                    fall2.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                    fall2.Play();
                }
                else
                {
                    fall3.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                    fall3.Play();
                }
            }
            if (SoundManager.soundOn)
            {
                runs.mute = false;
            }
        }
        else
        {
            if (skipOne)
            {
                landParticle.Emit(1);
                if (SoundManager.soundOn)
                {
                    int play = UnityEngine.Random.Range(0, 100);
                    if (play < 30)
                    {
                        fall1.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                        fall1.Play();
                    }
                    else if (play < 60)
                    {
                        fall2.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                        fall2.Play();
                    }
                    else
                    {
                        fall3.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                        fall3.Play();
                    }
                }
                if (SoundManager.soundOn)
                {
                    runs.mute = false;
                }
            }
            skipOne = true;
        }
    }

    /// <summary>
    /// Forwards the animation name to each assigned zombie.
    /// </summary>
    public void SendAnimationStartToZombie(string name)
    {
        foreach (var item in zombieCharacters)
        {
            item.AnimationController(name);
        }
    }

    public void Move(float move, bool slide, bool jump, bool kick)
    {
        if (animatingStuff)
        {
            return;
        }

        // Input is scaled by the level speed factor and then by any hit slowdown, so a hit of 0.5
        // at factor 1.2 gives 0.6 of full input.
        move *= speedUpFactor;
        if (dead)
            return;

        move *= movementEffect;
        anim.SetFloat("Speed", speedUpFactor);

        // A slide is kept going while something overlaps the ceiling check, so the character
        // cannot stand up under an obstacle.
        if (!slide && anim.GetBool("Slide"))
            if (Physics2D.OverlapCircle(ceilingCheck.position, ceilingRadius, whatIsGround))
                slide = true;

        anim.SetBool("Slide", slide);
        if (slide)
        {
        }
        else
        {
            // Horizontal velocity is set only on the ground outside a jump and an active dash. In
            // the air or mid-dash, momentum from forces is left alone.
            if (grounded && !jump && kickTemp < .1f)
            {
                anim.SetTrigger("SlideReady");
                move = (slide) ? move * crouchSpeed : move;
                GetComponent<Rigidbody2D>().velocity = new Vector2(move * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);

                if (move > 0 && !facingRight)
                    Flip();
                else if (move < 0 && facingRight)
                    Flip();
            }
            else
            {
                anim.SetTrigger("SlideReady");
            }
        }

        // A ground jump cancels an active dash first, restoring gravity and movement. Velocity is
        // zeroed before the force so jump height does not depend on the current speed.
        if (grounded && jump)
        {
            if (kickTemp > 0)
            {
                Debug.Log("stp KICK jmo");
                StopCoroutine("ReduceKick");
                kickTemp = 0;
                anim.SetFloat("KickLength", kickTemp);
                GetComponent<Rigidbody2D>().gravityScale = grvScale * lvlSpeed;
                movementEffect = 1;
            }
            if (SoundManager.soundOn)
            {
                int play = UnityEngine.Random.Range(0, 100);
                if (play < 30)
                {
                    jump1.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                    jump1.Play();
                }
                else if (play < 60)
                {
                    jump2.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                    jump2.Play();
                }
                else
                {
                    jump3.pitch = UnityEngine.Random.Range(.9f, 1.1f);
                    jump3.Play();
                }
            }
            if (SoundManager.soundOn)
            {
                runs.mute = true;
            }
            jumpParticle.Emit(1);
            runParticle.Stop();
            previousJump = DateTime.Now;
            anim.SetBool("Ground", false);
            grounded = false;
            jumpLongParticle.Play();
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Rigidbody2D>().AddForce(new Vector2(jumpForce.x, jumpForce.y));
        }
        else if (!doubleJump && jump && previousJump.AddSeconds(.1f) < DateTime.Now)
        {
            anim.SetTrigger("NotInJump");
            if (kickTemp > 0)
            {
                StartCoroutine("Jump2", kickTemp + 2 * Time.deltaTime + .01f);
                doubleJump = true;
            }
            else
            {
                jump2Particle.Emit(1);
                if (SoundManager.soundOn)
                {
                    GameObject.Find("playerDoubleJumpSound").audio.Play();
                }
                previousJump = DateTime.Now;
                doubleJump = true;
                jumpLongParticle.Play();
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                // The double jump sets velocity directly rather than adding force. For example, a
                // doubleJumpForce of (0, 600) gives a velocity of (0, 12).
                GetComponent<Rigidbody2D>().velocity = new Vector2(doubleJumpForce.x / 50, doubleJumpForce.y / 50);
            }
        }
        // A ground dash lasts kickTime and an air dash lasts kickTimeAir. Both zero gravity and
        // velocity before applying strikeForce, and ReduceKick ends them.
        if (grounded && kick)
        {
            if (kickTemp <= 0)
            {
                if (SoundManager.soundOn)
                {
                    GameObject.Find("playerDashSound").audio.Play();
                }
                if (SoundManager.soundOn)
                {
                    runs.mute = true;
                }
                grounded = false;
                kickTemp = kickTime;
                anim.SetFloat("KickLength", kickTemp);
                anim.SetBool("KickStart", kick);
                kickParticleLong.Play();
                kickParticle.Emit(1);
                GetComponent<Rigidbody2D>().gravityScale = 0;
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<Rigidbody2D>().AddForce(new Vector2(strikeForce.x, strikeForce.y));
                StartCoroutine("ReduceKick");
                runParticle.Stop();
            }
        }
        else if (!airKick && kick)
        {
            if (kickTemp <= 0)
            {
                if (SoundManager.soundOn)
                {
                    GameObject.Find("playerDashSound").audio.Play();
                }
                if (SoundManager.soundOn)
                {
                    runs.mute = true;
                }
                grounded = false;
                kickTemp = kickTimeAir;
                anim.SetBool("KickStart", kick);
                kickParticleLong.Play();
                kickParticle.Emit(1);
                airKick = true;
                GetComponent<Rigidbody2D>().gravityScale = 0;
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<Rigidbody2D>().AddForce(new Vector2(strikeForce.x, strikeForce.y));
                anim.SetTrigger("NotInJump");
                anim.SetFloat("KickLength", kickTemp);
                StartCoroutine("ReduceKick");
            }
        }
        else if (kick)
        {
            kick = false;
        }
        else if (kickTemp <= 0)
        {
            GetComponent<Rigidbody2D>().gravityScale = grvScale * lvlSpeed;

        }
    }
    bool stopKickCsJump;
    bool doJumpAfterKick;

    /// <summary>
    /// True while a slow-motion coroutine runs. CoolDeath and CoolBreak read it to stop the other
    /// coroutines before starting their own.
    /// </summary>
    private bool activePPZ;
    void EndedSlide()
    {
        if (SoundManager.soundOn)
        {
            runs.mute = false;
        }
    }

    /// <summary>
    /// Runs a deferred double jump. Its wait is in scaled time and adds 0.1 s to the delay it is
    /// given.
    /// </summary>
    private IEnumerator Jump2(float delay)
    {
        yield return new WaitForSeconds(delay + .1f);
        yield return null;
        jump2Particle.Emit(1);
        doubleJump = true;
        jumpLongParticle.Play();
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().velocity = new Vector2(doubleJumpForce.x / 50, doubleJumpForce.y / 50);
        yield return null;
        stopKickCsJump = false;
    }
    public float slideTime = .6f;

    /// <summary>
    /// Sends SlideStart to this GameObject and pushes the character by the current slideForce.
    /// </summary>
    void AddSlideForce()
    {
        if (SoundManager.soundOn)
        {
            GameObject.Find("playerSlideSound").audio.Play();
        }
        if (SoundManager.soundOn)
        {
            runs.mute = true;
        }
        gameObject.SendMessage("SlideStart");
        slideParticle.Play();
        GetComponent<Rigidbody2D>().AddForce(new Vector2(slideForce.x, slideForce.y));
    }
    /// <summary>
    /// Dash durations in seconds, counted down in scaled time by ReduceKick.
    /// </summary>
    public float kickTime = 1;
    public float kickTimeAir = 1;

    float ceilingRadius = .01f; // Radius of the overlap circle to determine if the player can stand up
    /// <summary>
    /// Multiplier on move input. Hits lower it, ResetEffect restores it, and it is set back to 1
    /// when a dash ends or a jump cancels one.
    /// </summary>
    float movementEffect = 1;
    void Flip()
    {
        // Switch the way the player is labelled as facing.
        facingRight = !facingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    ChasingZombieControllerScipt zombieChasersControler;

    /// <summary>
    /// Set once by AnimateDie. It stops FixedUpdate, Move and SpeedUp's loop.
    /// </summary>
    bool dead;
    /// <summary>
    /// While true, Move returns immediately. AnimationStartDash clears it.
    /// </summary>
    bool animatingStuff;
}
