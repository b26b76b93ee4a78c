/*
 * Moves this layer each frame by the camera's last movement, scaled per axis by movmentRatio,
 * always forward on x because x is made positive.
 */
using UnityEngine;

public class PomerajPlanaScript : MonoBehaviour {
	
	public Vector3 movmentRatio;
	
	private CameraFollow cameraPos;
	private bool wait=false;
	
	private float x,y,z;
	
	// Use this for initialization
	void Start () {
		cameraPos = Camera.main.transform.CameraFollow();
		if(CameraFollow.firstAnim==false){
			wait = true;
		}
	}
	
	void StopWait(){
		wait=false;
	}
	void LateUpdate(){
		if(Camera.main!=null && movmentRatio!=Vector3.zero){

			x = (cameraPos.deltaPosition.x*movmentRatio.x);
			// While waiting, y keeps its last value; waiting ends when the camera drops below y
			// 2.25 or when StopWait is received.
			if(wait){
				if(Camera.main.transform.position.y<2.25f){
					wait=false;
				}
			}else{
			y = (cameraPos.deltaPosition.y*movmentRatio.y);
			}
			z = (cameraPos.deltaPosition.z*movmentRatio.z);
			transform.Translate(Mathf.Abs(x),y,z);
		}
	}
}
