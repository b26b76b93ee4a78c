/*
 * A trigger that reacts when the player's BoxCollider2D enters it: it sets the player's sprite
 * colour to newColor and hides the svetlo2 light under KARAKTER for white, showing it otherwise.
 * It then disables its own collider so it fires only once.
 */
using UnityEngine;

public class ChangePlayerColorScript : MonoBehaviour {

    public Color newColor;

    void OnTriggerEnter2D(Collider2D other)
    {
        // Matching the collider's runtime type name limits this to the box collider, so the
        // player's other colliders do not trigger it.
        if (other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D")
        {
            if (newColor == Color.white)
            {
                GameObject.Find("KARAKTER").transform.FindChild("svetlo2").SpriteRenderer().enabled = false;
            }
            else
            {
                GameObject.Find("KARAKTER").transform.FindChild("svetlo2").SpriteRenderer().enabled = true;
            }
            collider2D.enabled = false;
            other.gameObject.SpriteRenderer().color = newColor;
        }
    }
}
