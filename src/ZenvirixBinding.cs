/*
 * Passes an app signature string to a native function linked into the iOS player.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class ZenvirixBinding : MonoBehaviour {

	[DllImport ("__Internal")]
	private static extern void _sendMessage(string appSignature);

	public static void sendMessage(string appSignature){
		// On any other platform the call is skipped silently.
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			_sendMessage(appSignature);
		}
	}
}
