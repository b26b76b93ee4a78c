/*
 * Follows the same trigger rules as KillerObsticleScript, but as a plain MonoBehaviour. Pointy
 * walls send FullHit to any collider. Otherwise the player's box collider takes FullHit, and its
 * circle collider gets a SlowDown built from tripStrength and tripDuration when low enough.
 * activeEffect makes each wall act once. KillThis plays no sound, only firing Die and emitting
 * five particles from the first child when an Animator exists.
 */
using UnityEngine;

public class KillerWallScriptOld : MonoBehaviour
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
                if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D")
                {
                    other.gameObject.SendMessage("FullHit", gameObject);
                    activeEffect = false;
                    Invoke("KillThis", 0.2f);
                }
                if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.CircleCollider2D")
                {
                    // Compares the circle's center plus half its radius with the top of this
                    // wall's box. The wall is spent even when the test fails.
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
        if (gameObject.Animator())
        {
            gameObject.Animator().SetTrigger("Die");
            transform.GetChild(0).particleSystem.Emit(5);
        }
    }
}
