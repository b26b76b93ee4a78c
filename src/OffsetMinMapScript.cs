/*
 * Scrolls this renderer's texture along x by the camera's per-frame x movement divided by
 * movmentRatio, while the game has not ended.
 */
using UnityEngine;

public class OffsetMinMapScript : MonoBehaviour {
	
	public float movmentRatio;
	
	CameraFollow cameraPos;
	
	private float x,y,z;
	
	// Use this for initialization
	void Start () {
		cameraPos = Camera.main.transform.CameraFollow();
	}
	
	void LateUpdate(){
		if(!CameraFollow.endGame){
		x += ( cameraPos.deltaPosition.x/movmentRatio);
		x=x%1;
		renderer.material.SetTextureOffset("_Texture", new Vector2(x,0));
		}
		
		
	}
}
