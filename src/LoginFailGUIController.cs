/*
 * Shows a centred connection-error dialog with a retry button that calls StormApi's PerformLogin
 * and a start button that loads the Garage scene.
 */
using UnityEngine;

public class LoginFailGUIController : MonoBehaviour {
	public GUIStyle titleStyle;
	public GUIStyle bodyStyle;
	public GUIStyle buttonStyle;

	public float dialogWidth = 600f;
	public float dialogHeight = 300f;

	void OnGUI() {
		// Get screen width
		var screenWidth = Screen.width;
		var screenHeight = Screen.height;
		
		// Main menu GUI area
		GUILayout.BeginArea (new Rect((screenWidth - dialogWidth) / 2f, 
		                              (screenHeight - dialogHeight) / 2f, 
		                              dialogWidth, 
		                              dialogHeight));
		// No GUI.matrix is set, so dialogWidth and dialogHeight are raw pixels and the dialog
		// keeps the same pixel size on any screen.
		GUILayout.BeginVertical ();
		
		// Title
		GUILayout.Label("Connection Error", titleStyle);
		GUILayout.Label("Login failed. Please check your internet connection and try again.", bodyStyle);
				
		// Play button
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("RETRY", buttonStyle)) {
			StormApi.Instance.PerformLogin();
		}
		GUILayout.FlexibleSpace ();
		// Loads the Garage scene whether or not the login succeeded.
		if (GUILayout.Button ("START", buttonStyle)) {
			Application.LoadLevel ("Garage");
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();

		GUILayout.EndVertical ();
		GUILayout.EndArea ();
		
	}
}
