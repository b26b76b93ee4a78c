/*
 * Tall wall obstacle: the first player contact sends StrongHit with the trip strength and
 * duration, then breaks the wall with a sound, 80 particles and a sprite swap.
 */
using UnityEngine;

public class TallWallScript : ObsticleScript
{
    [Range(0.0f, 1.0f)]
    public float tripStrength = 0.7f;

    public float tripDuration = 0.6f;

    public bool activeEffect = true;

    public bool pointy;
    public Sprite spriteToReplace;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (activeEffect)
        {
            // No collider type check here, so the player's box or circle collider triggers it
            // alike.
            if (other.tag == "Player")
            {
                SlowEffects efekti;
                efekti.slowDuration = tripDuration;
                efekti.slowDownStrength = tripStrength;
                efekti.obsticle = gameObject;

                other.gameObject.SendMessage("StrongHit", efekti);
                activeEffect = false;

                KillThis();
            }
        }
    }

    void KillThis()
    {
        if (SoundManager.soundOn)
        {
            GameObject.Find("breakBarricadeSound").audio.Play();
        }
        // Both children are looked up by these exact names on each call.
        transform.FindChild("drvo partikl").particleSystem.Emit(80);
        transform.FindChild("Prepreka skok2").SpriteRenderer().sprite = spriteToReplace;
    }
}
