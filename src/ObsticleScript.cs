/*
 * Destroys this obstacle on reset, or its parent when parentHolder is set.
 */
using UnityEngine;

public class ObsticleScript : MonoBehaviour {
	
	public bool parentHolder;
	
	public void ResetObsticle(){
		if(parentHolder)
			Destroy(transform.parent.gameObject);
		else
			Destroy(gameObject);
	}
}
