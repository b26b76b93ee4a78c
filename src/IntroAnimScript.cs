/*
 * Emits fixed-size particle bursts. PlayParticle3 also plays an animation on an object found by
 * name, running it backwards from its end.
 */
using UnityEngine;

public class IntroAnimScript : MonoBehaviour {

    public ParticleSystem particle1;
    public ParticleSystem particle11;
    public ParticleSystem particle2;
    public ParticleSystem particle3;
    public ParticleSystem particle33;
    public ParticleSystem particle4;

    void PlayParticle1()
    {
        particle1.Emit(7);
        particle11.Emit(50);
    }

    void PlayParticle2()
    {
        particle2.Emit(50);
    }

    void PlayParticle3()
    {
        particle3.Emit(200);
        particle33.Emit(400);
        // A speed of -1 with normalizedTime 1 starts the clip at its last frame and runs it in
        // reverse.
        GameObject.Find("Ekran se pali").animation["Ekran se pali do pola drugi deo"].speed = -1;
        GameObject.Find("Ekran se pali").animation["Ekran se pali do pola drugi deo"].normalizedTime = 1f;
        GameObject.Find("Ekran se pali").animation.Play("Ekran se pali do pola drugi deo");
    }

    void PlayParticle4()
    {
        particle4.Emit(2);
    }
}
