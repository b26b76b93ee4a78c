/*
 * A trigger volume. A Player-tagged collider is sent AnimateDie and the main camera gets
 * AnimateHit. A Floor-tagged piece has Reset sent to the FloorScript on its parent or grandparent,
 * and then this object's parent is sent ResetedFloor.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Player")
		{
			other.SendMessage("AnimateDie");
			Camera.main.SendMessage("AnimateHit");
		}
        else if (other.tag == "Floor")
        {
            if (other.transform.parent.GetComponent<FloorScript>())
            {
                other.transform.parent.SendMessage("Reset");
            }
            else if (other.transform.parent.parent.GetComponent<FloorScript>())
            {
                other.transform.parent.parent.SendMessage("Reset");
            }
            transform.parent.SendMessage("ResetedFloor");
        }
	}
}
