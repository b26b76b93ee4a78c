/*
 * Drives a group of ZombieFollow chasers. A first ReleaseTheZombies call enables them, eases each
 * one's lateInterval down toward a base value stored by Go, and schedules StopAttack after
 * zombieAttackLength seconds. A second call inside that window sends AnimateDie to the KARAKTER
 * object instead. zombieIntervals, indexed like zombies, holds the base values the coroutines
 * steer toward, so Go must run before PrepareZombies or UnPrepareZombies.
 */
using UnityEngine;
using System.Collections;

public class ChasingZombieControllerScipt : MonoBehaviour {

	public ZombieFollow[] zombies;
	/// <summary>
	/// Time.time of the last release. A value of 0 means no release yet, and the window check in
	/// ReleaseTheZombies treats that as outside the window.
	/// </summary>
	float zombieTimer;
    float[] zombieIntervals;
	public float zombieAttackLength = 5.0f;

    void Go()
    {
        // Stores each zombie's current lateInterval as its base and then raises it by 0.15, which
        // leaves room for PrepareZombies to ease it back. For example, 0.3 is stored and the
        // zombie starts at 0.45.
        int index = 0;
        zombieIntervals = new float[zombies.Length];
        foreach (ZombieFollow zombie in zombies)
        {
            zombieIntervals[index] = zombie.lateInterval;
            zombie.lateInterval += 0.15f;
            zombie.enabled = true;
            index++;
        }
    }

    public void PlayerMustDie()
    {

    }

	public void ReleaseTheZombies()
	{
		// This is true only after a release and within zombieAttackLength seconds of it. For
		// example, with a release at 10 s and a length of 5, a call at 13 s kills the player and
		// cancels the pending StopAttack.
		if (zombieTimer + zombieAttackLength > Time.time && zombieTimer != 0)
		{
            if (SoundManager.soundOn)
            {
                GameObject.Find("chasingZombieSound").audio.Play();
            }
            CancelInvoke("StopAttack");
			GameObject.Find("KARAKTER").SendMessage("AnimateDie");
		}
		else
		{
            if (!CameraFollow.endGame)
            {
                foreach (ZombieFollow zombie in zombies)
                {
                    zombie.enabled = true;
                }
                StartCoroutine("PrepareZombies");
                zombieTimer = Time.time;
                Invoke("StopAttack", zombieAttackLength);
            }
		}
	}

    void StopAttack()
    {
        if (SoundManager.soundOn)
        {
            GameObject.Find("chasingZombieSound").audio.Stop();
        }
        // Raises every lateInterval by 0.15 in a single step, undoing the easing from
        // PrepareZombies.
        foreach (ZombieFollow zombie in zombies)
        {
            zombie.lateInterval += 0.15f;
        }
    }

    IEnumerator UnPrepareZombies()
    {
        StopCoroutine("PrepareZombies");
        int endCount = 0;
        while (endCount != zombies.Length)
        {
            endCount = 0;
            for (int i = 0; i < zombies.Length; i++)
            {
                if (zombies[i].lateInterval  < zombieIntervals[i] + 0.15f)
                {
                    zombies[i].lateInterval += 0.01f;
                }
                else
                {
                    endCount++;
                }
            }
            yield return null;
        }
        foreach (ZombieFollow zombie in zombies)
        {
            zombie.enabled = false;
        }
    }

    IEnumerator PrepareZombies()
    {
        StopCoroutine("UnPrepareZombies");
        int endCount = 0;
        while (endCount != zombies.Length)
        {
            endCount = 0;
            for (int i = 0; i < zombies.Length; i++)
            {
                // Stops a zombie once one more step would reach its base. Easing from 0.45 toward
                // 0.3, it settles near 0.31 after about 14 frames.
                if (zombies[i].lateInterval - 0.01f > zombieIntervals[i])
                {
                    zombies[i].lateInterval -= 0.01f;
                }
                else
                {
                    endCount++;
                }
            }
            yield return null;
        }
    }
}
