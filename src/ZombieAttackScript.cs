/*
 * Zombie that starts running when a camera first sees it and destroys itself once it leaves view
 * after that; while running, each frame calls Move on its PlatformerZombie2D with -0.7 and the
 * pending jump flag.
 */
using UnityEngine;

public class ZombieAttackScript : ObsticleScript
{
    bool run = false;
    bool jump = false;

    void OnBecameVisible()
    {
        run = true;
    }

    void OnBecameInvisible()
    {
        if (run)
        {
            run = false;
            Destroy(gameObject);
        }
    }

    void Jump()
    {
        jump = true;
    }

    void Update()
    {
        if (run)
        {
            GetComponent<PlatformerZombie2D>().Move(-0.7f, false, jump, false);
            // Cleared after one Move, so each Jump call yields a single jump input.
            jump = false;
        }
    }
}
