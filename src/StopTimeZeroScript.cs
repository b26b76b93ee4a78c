/*
 * Trigger that, when the player's box collider enters, disables its own collider so it fires once,
 * mutes the running sound if sound is on, and sends TimeZero to the object named KARAKTER.
 */
using UnityEngine;

public class StopTimeZeroScript : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D")
        {
            collider2D.enabled = false;
            if (SoundManager.soundOn)
            {
                GameObject.Find("playerRunSound").audio.mute = true;
            }

            GameObject.Find("KARAKTER").SendMessage("TimeZero");
        }
    }
}
