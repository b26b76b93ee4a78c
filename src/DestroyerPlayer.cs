/*
 * Sends AnimateDie to the KARAKTER object when a Player-tagged collider enters.
 */
using UnityEngine;

public class DestroyerPlayer : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Player")
		{
			GameObject.Find("KARAKTER").SendMessage("AnimateDie");
		}
	}
}
