/*
 * Holds the tutorial trigger components. Each trigger fires only for a BoxCollider2D tagged
 * Player, then disables its own collider so it fires once. The jump, kick and slide triggers send
 * a message to the object named KARAKTER and show their upper-cased text on the tutorial text
 * mesh. The end trigger restores kick, slide and jump, enables scoring, clears the camera tutorial
 * flag and stores the Tutorial preference. lightPosition keeps its sprite at the parent box
 * collider's centre.
 */
using UnityEngine;

public class endTriggerScript : MonoBehaviour
{
	void  OnTriggerEnter2D (Collider2D other){
		// The type-name test ignores any other collider types on the player, so each trigger
		// reacts to its box collider alone.
		if(other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D"){
			Platformer2DUserControl.disableKick = false;
			Platformer2DUserControl.disableSlide = false;
			Platformer2DUserControl.disableJump = false;
			ScoreManager.activeObject.EnableScore();
			CameraFollow.tutorijalBool = false;
			collider2D.enabled = false;
			// Save writes the preference out now instead of waiting for the application to quit.
			PlayerPrefs.SetString("Tutorial","1");
			PlayerPrefs.Save();
		}
	}
}

public class jumpTriggerScript : MonoBehaviour
{
	public string textToWrite = string.Empty;
	public float textSize = 0.1F;
	
	void  OnTriggerEnter2D (Collider2D other){
		if(other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D"){
			
			collider2D.enabled = false;
			GameObject.Find("Tutorial textura_txt").TextMesh().text = textToWrite.ToUpper();
			GameObject.Find("Tutorial textura_txt").TextMesh().characterSize = textSize;
			GameObject.Find("KARAKTER").SendMessage("JUMP");
		}
	}
}

public class kickTriggerScript : MonoBehaviour
{
	public string textToWrite = string.Empty;
	public float textSize = 0.1F;
	void  OnTriggerEnter2D (Collider2D other){
		if(other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D"){
			collider2D.enabled = false;
			GameObject.Find("KARAKTER").SendMessage("KICK");
			GameObject.Find("Tutorial textura_txt").TextMesh().text = textToWrite.ToUpper();
			GameObject.Find("Tutorial textura_txt").TextMesh().characterSize = textSize;
		}
	}
}

public class slideTriggerScript : MonoBehaviour
{
	public string textToWrite = string.Empty;
	public float textSize = 0.1F;
	
	void  OnTriggerEnter2D (Collider2D other){
		if(other.tag == "Player" && other.GetType().ToString() == "UnityEngine.BoxCollider2D"){
			collider2D.enabled = false;
			GameObject.Find("KARAKTER").SendMessage("SLIDE");
			GameObject.Find("Tutorial textura_txt").TextMesh().text = textToWrite.ToUpper();
			GameObject.Find("Tutorial textura_txt").TextMesh().characterSize = textSize;
		}
	}
}

public class lightPosition : MonoBehaviour
{
	private BoxCollider2D boxCol2D;
	private bool startCheck;
	void  Start (){
		boxCol2D = transform.parent.GetComponent<BoxCollider2D>();
		// When firstAnim is set, tracking starts at once from the collider centre. Otherwise the
		// sprite is shown and tracking waits for Follow.
		if(CameraFollow.firstAnim){
			startCheck = true;
			transform.localPosition = new Vector3(boxCol2D.center.x,boxCol2D.center.y,0.3F);
		}
		else{
			transform.SpriteRenderer().enabled = true;
		}
	}

	void Follow (){
		startCheck = true;
	}
	void Update (){
		if(startCheck && transform.SpriteRenderer().enabled == true){
			// Only a change in y causes the light to snap back, so a change in x alone leaves it
			// where it is.
			if(transform.localPosition.y != boxCol2D.center.y){
				transform.localPosition = new Vector3(boxCol2D.center.x,boxCol2D.center.y,0.3F);
			}
		}
	}
}
