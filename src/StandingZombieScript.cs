/*
 * Zombie that stands in place, takes up a stance once the player comes within 6 units on x, and on
 * the player's first touch dies with a sound and particle burst. A touch by the player's box
 * collider slows the player; a touch by the circle collider slows only if the player's box,
 * widened on z, overlaps the zombie's box saved in Awake, and otherwise the zombie just dies.
 * activeEffect limits this to one touch, with death following 0.2 seconds after a slow.
 */
using UnityEngine;

public class StandingZombieScript : ObsticleScript {

    [Range(0.0f, 1.0f)]
    public float slowDownStrength = 0.5f;

    public float slowDownDuration = 3f;

    public bool activeEffect = true;

    bool inStance = false;
    Transform player;
    ParticleSystem killParticle;
    /// <summary>
    /// World-space box of this zombie's BoxCollider2D, captured once in Awake; later movement does
    /// not update it.
    /// </summary>
    Bounds myBounds;

    void Awake()
    {
        killParticle = transform.GetChild(1).particleSystem;
        player = GameObject.Find("KARAKTER").transform;
        // Built from the collider's local center and size and shifted by the transform position
        // only, so scale and rotation are not applied.
        myBounds = new Bounds(transform.GetComponent<BoxCollider2D>().center, transform.GetComponent<BoxCollider2D>().size);
        myBounds.center += transform.position;
        // Adds 2 to the z extent, as is done for the player's box, so flat boxes at different z
        // depths can still pass Intersects.
        myBounds.extents += Vector3.forward * 2f;

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (activeEffect)
        {
            if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D")
            {
                UnityEngine.Debug.Log("Box");

                SlowEffects efekti;
                efekti.slowDuration = slowDownDuration;
                efekti.slowDownStrength = slowDownStrength;
                efekti.obsticle = gameObject;

                other.gameObject.SendMessage("SlowDown", efekti);
                activeEffect = false;

                Invoke("KillThis", 0.2f);
            }
            if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.CircleCollider2D")
            {
                // The player's BoxCollider2D is read from the same object as the circle, and its
                // bounds are built the same way.
                BoxCollider2D otherB = other.GetComponent<BoxCollider2D>();

                Bounds otherBounds = new Bounds(otherB.center, otherB.size);
                otherBounds.center += other.transform.position;
                otherBounds.extents += Vector3.forward * 2f;

                // An overlap counts as a box hit and applies the slow; without one the zombie dies
                // at once and the player is not slowed.
                if (otherBounds.Intersects(myBounds))
                {
                    SlowEffects efekti;
                    efekti.slowDuration = slowDownDuration;
                    efekti.slowDownStrength = slowDownStrength;
                    efekti.obsticle = gameObject;

                    other.gameObject.SendMessage("SlowDown", efekti);
                    activeEffect = false;

                    Invoke("KillThis", 0.2f);
                }
                else
                {
                    activeEffect = false;
                    KillThis();
                }
            }
        }
    }

    /// <summary>
    /// Chooses sound 1 or 2 at even odds, with the static streak on PlatformerCharacter2D swapping
    /// in the other sound instead of a third same sound in a row. It runs once per zombie because
    /// every caller first clears activeEffect.
    /// </summary>
    void KillThis()
    {
        if (SoundManager.soundOn)
        {
            int rand = Random.Range(0, 100);
            if (rand < 50)
            {
                if (PlatformerCharacter2D.lastZombieSound == 1)
                {
                    PlatformerCharacter2D.zombieSoundStreak++;
                    PlatformerCharacter2D.lastZombieSound = 1;
                }
                else
                {
                    PlatformerCharacter2D.zombieSoundStreak = 1;
                    PlatformerCharacter2D.lastZombieSound = 1;
                }

                if (PlatformerCharacter2D.zombieSoundStreak <= 2)
                {
                    GameObject.Find("playerHitZombieSound1").audio.pitch = Random.Range(0.9f, 1.1f);
                    GameObject.Find("playerHitZombieSound1").audio.Play();
                }
                else
                {
                    PlatformerCharacter2D.lastZombieSound = 2;
                    PlatformerCharacter2D.zombieSoundStreak = 1;
                    GameObject.Find("playerHitZombieSound2").audio.pitch = Random.Range(0.9f, 1.1f);
                    GameObject.Find("playerHitZombieSound2").audio.Play();
                }
            }
            else
            {
                if (PlatformerCharacter2D.lastZombieSound == 2)
                {
                    PlatformerCharacter2D.zombieSoundStreak++;
                    PlatformerCharacter2D.lastZombieSound = 2;
                }
                else
                {
                    PlatformerCharacter2D.zombieSoundStreak = 1;
                    PlatformerCharacter2D.lastZombieSound = 2;
                }

                // Example: lastZombieSound 2, streak 1 and a roll of 70 make streak 2 and play
                // sound 2; another roll of 70 on the next kill makes streak 3, so sound 1 plays
                // and the streak resets to 1.
                if (PlatformerCharacter2D.zombieSoundStreak <= 2)
                {
                    GameObject.Find("playerHitZombieSound2").audio.pitch = Random.Range(0.9f, 1.1f);
                    GameObject.Find("playerHitZombieSound2").audio.Play();
                }
                else
                {
                    PlatformerCharacter2D.lastZombieSound = 1;
                    PlatformerCharacter2D.zombieSoundStreak = 1;
                    GameObject.Find("playerHitZombieSound1").audio.pitch = Random.Range(0.9f, 1.1f);
                    GameObject.Find("playerHitZombieSound1").audio.Play();
                }
            }

        }

        // Runs whether or not sound is on: Die trigger, then 5 particles from child 0 and 30 from
        // child 2.
        gameObject.Animator().SetTrigger("Die");
        transform.GetChild(0).particleSystem.Emit(5);
        transform.GetChild(2).particleSystem.Emit(30);
    }

    void Update()
    {
        // One-time check: the stance starts when player.x + 6 exceeds this x, e.g. a zombie at 20
        // reacts once the player passes 14.
        if (!inStance)
        {
            if (player.position.x + 6f > transform.position.x)
            {
                killParticle.Emit(4);
                gameObject.Animator().SetBool("Stance", true);
                inStance = true;
            }
        }
    }
}
