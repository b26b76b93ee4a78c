/*
 * Makes this object replay another transform's pose after lateInterval seconds, shifted by a
 * drifting offset. Each frame LateUpdate queues a delayed copy of the player's position, rotation
 * and sprite colour. MovementController and AnimationController queue poses or animation names
 * with the same delay. ChangeInterval runs for the object's lifetime and moves the shared offset
 * pomeraj between farPosition and closePosition.
 */
using UnityEngine;
using System.Collections;
public class ZombieFollow : MonoBehaviour
{
    public Vector3 farPosition;
    public Vector3 closePosition;
    public float lateInterval;
    public float lateIntervalSpeed;
    private Vector3 pomeraj;
    public Transform player;

    void Start () {
        StartCoroutine("ChangeInterval");
    }
    void LateUpdate(){
        // A new coroutine starts every frame and each one waits lateInterval, so the zombie trails
        // the player by that delay.
        StartCoroutine("SetPosition",new Pozicija(player.transform.position,player.transform.rotation,player.transform.SpriteRenderer().color));
    }
    public void  AnimationController (string what){
        StartCoroutine("SetAnim",  what);
    }
    IEnumerator  SetAnim (string suffix){
        yield return new WaitForSeconds (lateInterval);
        // The suffix is appended to "Zombie", so "Run" would play state "ZombieRun".
        transform.Animator().Play ("Zombie"+suffix);
    }
    IEnumerator  ChangeInterval (){
        // direction starts positive, so the offset first heads toward farPosition.
        float direction = 1.0f; yield return null;
        while (true) {yield return null;
            // The offset slides toward closePosition while direction is negative, else toward
            // farPosition, at lateIntervalSpeed units per second.
            pomeraj = Vector3.MoveTowards (pomeraj, direction<0.0f?closePosition:farPosition, Time.deltaTime * lateIntervalSpeed);
            // The integer Random.Range excludes 100, so only 96 to 99 flip the direction, a 4%
            // chance per frame.
            if (Random.Range (0, 100) > 95)      direction = -direction;
        }
    }
    public void  MovementController (Pozicija what){
        StartCoroutine("SetPosition",  what);
    }
	IEnumerator  SetPosition (Pozicija pose){
		yield return new WaitForSeconds (lateInterval);
		transform.position = pose.position + pomeraj;
		transform.rotation = pose.rotation;
		transform.SpriteRenderer().color = pose.boja;
	}
}
