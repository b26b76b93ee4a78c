/*
 * An obstacle that acts once, guarded by activeEffect. A pointy one sends FullHit to any entering
 * collider. Otherwise the player's box collider gets FullHit, while its circle collider can at
 * most trip it with a SlowDown. KillThis plays the hit sound and, when an Animator exists, fires
 * the Die trigger with a five-particle burst.
 */
using UnityEngine;

public class KillerObsticleScript : ObsticleScript
{
    public bool pointy;
    [Range(0, 1)]
    public float tripStrength = 0.7f;
    public float tripDuration = 0.6f;
    public bool activeEffect = true;
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (activeEffect)
        {
            if (pointy)
            {
                other.gameObject.SendMessage("FullHit", gameObject);
                activeEffect = false;
                Invoke("KillThis", 0.2f);
            }
            else
            {
                // The collider's runtime type name separates the player's box from its circle, so
                // each branch handles one collider kind.
                if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D")
                {
                    other.gameObject.SendMessage("FullHit", gameObject);
                    activeEffect = false;
                    Invoke("KillThis", 0.2f);
                }
                if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.CircleCollider2D")
                {
                    // Trips the player only if the point halfway between the circle's center and
                    // its top lies below the top of this obstacle's box. For example, 1.0 against
                    // a box top of 1.2 gives a slow-down. The obstacle is spent either way.
                    if (other.transform.position.y + ((CircleCollider2D)other).center.y +
                    ((CircleCollider2D)other).radius / 2f < transform.position.y +
                    transform.GetComponent<BoxCollider2D>().center.y + transform.GetComponent<BoxCollider2D>().size.y / 2f)
                    {
                        SlowEffects se;
                        se.slowDuration = tripDuration;
                        se.slowDownStrength = tripStrength;
                        se.obsticle = gameObject;
                        other.gameObject.SendMessage("SlowDown", se);
                        activeEffect = false;
                    }
                    activeEffect = false;
                    KillThis();
                }
            }
        }
    }

    void KillThis()
    {
        if (SoundManager.soundOn)
        {
            GameObject.Find("playerHitWallSound").audio.Play();
        }
        if (gameObject.Animator())
        {
            gameObject.Animator().SetTrigger("Die");
            transform.GetChild(0).particleSystem.Emit(5);
        }
    }
}
