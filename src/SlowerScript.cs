/*
 * Obstacle that reacts to the player's first touch and then breaks apart; the Zombie type also
 * plays hit sounds and takes up a stance when the player comes near. A touch by the player's box
 * collider sends SlowDown with this obstacle's strength and duration, while a touch by the circle
 * collider only breaks the obstacle. activeEffect makes the touch count once; a zombie breaks 0.2
 * seconds after the hit, a low barricade at once.
 */
using UnityEngine;

public class SlowerScript : ObsticleScript {

    /// <summary>
    /// Zombie uses children 0, 1 and 2 for particles plus an animator; NiskaBarikada uses child 0
    /// and a sprite swap.
    /// </summary>
    public enum TipPrepreke { Zombie, NiskaBarikada }
    public TipPrepreke tipPrepreke;

    /// <summary>
    /// Sprite shown on a NiskaBarikada once it is hit.
    /// </summary>
    public Sprite spriteToReplace;

    [Range(0.0f, 1.0f)]
    public float slowDownStrength = 0.5f;

    public float slowDownDuration = 3f;

    /// <summary>
    /// Cleared on the first player touch, so later touches do nothing.
    /// </summary>
    public bool activeEffect = true;

    /// <summary>
    /// hasStance allows the one-time stance switch in Update; playOnce keeps KillThis from playing
    /// a sound twice for one zombie.
    /// </summary>
    public bool hasStance = true;
    bool inStance = false;
    bool playOnce = true;
    Transform player;
    ParticleSystem killParticle;

    /// <summary>
    /// Only zombies look up the stance particle and the object named KARAKTER, whose position
    /// Update compares against; barricades leave both unset and Update skips them.
    /// </summary>
    void Awake() {
        if (tipPrepreke == TipPrepreke.Zombie)
        {
            killParticle = transform.GetChild(1).particleSystem;
            player = GameObject.Find("KARAKTER").transform;
        }

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (activeEffect)
        {
            // The player's collider kind is told apart by its type name: the box collider gets the
            // slow, the circle collider only breaks the obstacle.
            if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D")
            {
                // SlowEffects is a struct, filled field by field and passed by value through
                // SendMessage to a SlowDown handler on the player's object.
                SlowEffects efekti;
                efekti.slowDuration = slowDownDuration;
                efekti.slowDownStrength = slowDownStrength;
                efekti.obsticle = gameObject;

                other.gameObject.SendMessage("SlowDown", efekti);
                activeEffect = false;

                if (tipPrepreke == TipPrepreke.Zombie)
                {
                    Invoke("KillThis", 0.2f);
                }
                else
                {
                    KillThis();
                }
            }
            if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.CircleCollider2D")
            {
                activeEffect = false;
                KillThis();
            }
        }
    }

    void KillThis()
    {
        if (tipPrepreke == TipPrepreke.Zombie)
        {

            // Picks hit sound 1 or 2 at even odds, but the static streak on PlatformerCharacter2D
            // bars a third play of the same sound in a row: with lastZombieSound 1 and streak 2,
            // another roll for sound 1 makes the streak 3, so sound 2 plays instead and the streak
            // restarts at 1.
            if (SoundManager.soundOn && playOnce)
            {
                playOnce = false;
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
                        // Each play gets a random pitch between 0.9 and 1.1.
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

            // Runs whether or not sound is on: Die trigger, then 5 particles from child 0 and 30
            // from child 2.
            gameObject.Animator().SetTrigger("Die");
            transform.GetChild(0).particleSystem.Emit(5);
            transform.GetChild(2).particleSystem.Emit(30);
        }
        else if (tipPrepreke == TipPrepreke.NiskaBarikada)
        {
            // The barricade shows 50 particles and switches to its broken sprite.
            transform.GetChild(0).particleSystem.Emit(50);
            transform.SpriteRenderer().sprite = spriteToReplace;
        }
    }

    void Update()
    {
        if (hasStance && tipPrepreke == TipPrepreke.Zombie)
        {
            if (!inStance)
            {
                // Enters the stance once player.x + 6 exceeds this x, e.g. a zombie at 20 reacts
                // when the player passes 14; it never leaves the stance.
                if (player.position.x + 6f > transform.position.x)
                {
                    killParticle.Emit(4);
                    gameObject.Animator().SetBool("Stance", true);
                    inStance = true;
                }
            }
        }
    }
}
