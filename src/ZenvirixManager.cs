/*
 * Receives string messages through its public methods and relays each one to a scene object looked
 * up by name, or raises a static event for subscribers.
 */
using UnityEngine;

public class ZenvirixManager : MonoBehaviour {

	public static event System.Action<string> nasaFunkcijaEvent;

	void Awake () {
		// Renames the object to its type name so native callbacks addressed to "ZenvirixManager"
		// find it.
		gameObject.name = this.GetType().ToString();
	}
	public void AnimInApp(string location){
		// Outside GameScene the message goes to Main Camera; inside GameScene it goes to the
		// _Root_ object.
		if (Application.loadedLevelName != "GameScene") {
						GameObject.Find ("Main Camera").SendMessage ("AnimInApp", location);
				} else {
						GameObject.Find ("_Root_").SendMessage ("AnimInApp", location);
				}
	}
	public void LogedIn(string location){
		GameObject.Find ("Main Camera").SendMessage ("LogedIn", location);
	}
	public void ShowAd(string location){
		GameObject.Find ("Main Camera").SendMessage ("ShowAd", location);
	}
	public void FacebookPosted(string location){
		GameObject.Find ("Main Camera").SendMessage ("FacebookPosted", location);
	}
	public void CoinsPrices(string location){
		GameObject.Find ("Main Camera").SendMessage ("CoinsPrices", location);
	}
	public void nasaFunkcija(string location){
		// The null check skips raising the event when no handler has subscribed.
		if (nasaFunkcijaEvent != null) {
			nasaFunkcijaEvent(location);
		}
	}
}
