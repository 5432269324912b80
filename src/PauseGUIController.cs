/*
 * In-game pause menu drawn with IMGUI while its GameObject is active; GameController shows and
 * hides it and sets settingsGUI. Its buttons resume through GameController, reload the level,
 * switch to the settings menu or go to the main menu.
 */
using UnityEngine;

public class PauseGUIController : MonoBehaviour {
	public float dialogWidth = 600;
	public float dialogHeight = 300;
	public GameObject settingsGUI;
	public GUIStyle buttonRowStyle;
	public GUIStyle titleStyle;
	public GUIStyle closeButtonStyle;
	
	private GameController gc;
	private float sw, sh;
	private Matrix4x4 guiMatrix;
	
	// Use this for initialization
	void Start () {
		// Needs an object tagged GameController; it is looked up on first activation, since the
		// menu starts inactive.
		gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}
	
	
	void OnGUI () {
		GUI.matrix = guiMatrix;
		
		GUI.Label(new Rect(0, 0, sw/2, titleStyle.fixedHeight), "PAUSED", titleStyle);
		
		GUILayout.BeginArea(new Rect((sw-dialogWidth)/2, (sh-dialogHeight)/2, dialogWidth, dialogHeight));
		
		if(GUILayout.Button("RESUME", buttonRowStyle)) {
			gc.Unpause();
		}
		if(GUILayout.Button("RESTART", buttonRowStyle)) {
			// Time.timeScale is global and survives scene loads, so the paused 0 is reset before
			// leaving.
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevel);
		}
		if(GUILayout.Button("SETTINGS", buttonRowStyle)) {
			settingsGUI.SetActive(true);
			// Only the menu is swapped; the game stays paused, and the settings close button
			// brings this menu back.
			gameObject.SetActive(false);
		}
		if(GUILayout.Button("LOBBY", buttonRowStyle)) {
			Time.timeScale = 1;
			Application.LoadLevel("MainMenu");
		}
		GUILayout.EndArea();

		// The top-right close button acts like RESUME.
		if(GUI.Button(new Rect(sw-closeButtonStyle.fixedWidth, 0, closeButtonStyle.fixedWidth, closeButtonStyle.fixedHeight), 
			string.Empty, closeButtonStyle)) {
			gc.Unpause();
		}
	}
}
