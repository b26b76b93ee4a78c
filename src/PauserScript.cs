using UnityEngine;

[ExecuteInEditMode]
public class PauserScript : MonoBehaviour {
	
	/// <summary>
	/// Key field only; Update does nothing with it.
	/// </summary>
	public KeyCode what;
	
	// Update is called once per frame
	void Update () {
	}
}
