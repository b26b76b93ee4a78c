/*
 * A barricade that slows the player once. Either of the player's collider types gets the same
 * SlowDown built from slowDownStrength and slowDownDuration. KillThis then plays the break sound,
 * emits 50 particles from the first child and swaps in spriteToReplace.
 */
using UnityEngine;

public class LowBaricadeScript : ObsticleScript
{
    ParticleSystem killParticle;
    public Sprite spriteToReplace;
    [Range(0, 1)]
    public float slowDownStrength = 0.5f;
    public float slowDownDuration = 3f;

    /// <summary>
    /// Cleared on the first hit, so later trigger entries, including the player's other collider,
    /// do nothing.
    /// </summary>
    public bool activeEffect = true;

    void Awake()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (activeEffect)
        {
            if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D")
            {
                SlowEffects se;
                se.slowDuration = slowDownDuration;
                se.slowDownStrength = slowDownStrength;
                se.obsticle = gameObject;
                other.gameObject.SendMessage("SlowDown", se);
                activeEffect = false;
                KillThis();
            }
            if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.CircleCollider2D")
            {
                SlowEffects se;
                se.slowDuration = slowDownDuration;
                se.slowDownStrength = slowDownStrength;
                se.obsticle = gameObject;
                other.gameObject.SendMessage("SlowDown", se);
                activeEffect = false;
                KillThis();
            }
        }
    }

    void KillThis()
    {
        if(SoundManager.soundOn)
        {
            GameObject.Find("breakBarricadeSound").audio.Play();
        }
        // Needs a first child with a particle system. The barricade stays in the scene, shown with
        // the replacement sprite.
        transform.GetChild(0).particleSystem.Emit(50);
        transform.SpriteRenderer().sprite = spriteToReplace;
    }
}
