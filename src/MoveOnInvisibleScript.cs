/*
 * Shifts this object, or its parent, by translateByX along x once the main orthographic camera's
 * left edge passes its x plus half of duzinaTerena.
 */
using UnityEngine;

public class MoveOnInvisibleScript : MonoBehaviour {
	
	public float duzinaTerena;
	public float translateByX;
	public bool moveParent = false;
    
	// Use this for initialization
	void Awake () {
		if(duzinaTerena==0){
			// A zero length defaults to half the shift: translateByX 40 gives 20, so moving starts
			// once the edge passes x + 10.
			duzinaTerena=translateByX/2;
		}
	}

    void MoveHim(){
        if(moveParent==true){
            transform.parent.Translate(translateByX,0,0);
        }else{
            transform.Translate(translateByX,0,0);
        }
    } 
	// Update is called once per frame
	void Update () {
		if(Camera.main){
			float camBounds = Camera.main.transform.position.x - Camera.main.orthographicSize*Camera.main.aspect;
			
			if(name=="Pozadina Prvi plan11")
				Debug.Log(camBounds + "@@" + (transform.position.x + duzinaTerena/2));
			
			if(camBounds > ((transform.position.x + duzinaTerena/2))){
				MoveHim();
			}
		}
	}
}
