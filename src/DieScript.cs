/*
 * Requests friends' progress from ServerManager when FB.IsLoggedIn. Each frame, releasing Escape
 * loads scene 0 and releasing the left mouse button loads scene 1.
 */
using UnityEngine;

public class DieScript : MonoBehaviour {

    void Awake()
    {
        if (FB.IsLoggedIn)
        {
            ServerManager.activeObject.FriendsProgress();
        }
    }
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel(0);
        }
        if (Input.GetMouseButtonUp(0)) Application.LoadLevel(1);
	}
}
