/*
 * A wall that sends FullHit once, to the first Player-tagged collider that enters it. The
 * SlowEffects constructor fills the strength, duration and obstacle fields from its arguments.
 */
using UnityEngine;

public class KillerWallScript : ObsticleScript
{
    public bool activeEffect = true;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (activeEffect && other.tag == "Player")
        {
            other.gameObject.SendMessage("FullHit", gameObject);
            activeEffect = false;
        }
    }
}

public partial struct SlowEffects
{
    public SlowEffects(float _strength, float _duration, GameObject _obsticle)
    {
        slowDownStrength = _strength;
        slowDuration = _duration;
        obsticle = _obsticle;
    }
}
