/*
 * Animates a "LOADING" label by cycling a dot suffix through four states on a repeating timer,
 * which Update writes to the text mesh.
 */
using UnityEngine;

public class loadAnimScript : MonoBehaviour
{
	private string txt = string.Empty;

	void  Start (){
		// The first step comes after 0.3 seconds, then one every 0.61 seconds.
		InvokeRepeating ("StepDots", 0.3f , 0.61f);
	}

	void StepDots(){
		if(txt == string.Empty){
			txt = ".";
		}
		else if(txt == "."){
			txt = ". .";
		}
		else if(txt == ". ."){
			txt = ". . .";
		}
		else if(txt == ". . ."){
			txt = string.Empty;
		}
	}
	
	void  Update (){
		transform.TextMesh().text = "LOADING "+txt;
	}
}
