// Stand-in of the plug-in's share sheet (AndroidSocialGate) for running the game here: it prints what the phone's share sheet would be handed.
using UnityEngine;

public static class AndroidSocialGate {
	public static void StartShareIntent(string a_caption, string a_message, Texture2D a_texture, string a_filter){
		Debug.Log("share: " + a_caption + " | " + a_message + " | " + a_texture.width + "x" + a_texture.height + " image");
	}
}
