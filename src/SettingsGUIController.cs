/*
 * Settings menu that opens the how-to and terms screens and toggles notifications, sounds and
 * music. Start creates both sub-screens inactive and points them back here; the close button hides
 * this menu and reactivates objectToRestoreActive, which GameController sets to the pause menu.
 */
using UnityEngine;

public class SettingsGUIController : MonoBehaviour {
	public float dialogWidth = 600;
	public float dialogHeight = 300;
	public float titleHeight = 128;
	public GameObject tosPrefab;
	public GameObject howtoPrefab;
	public GameObject objectToRestoreActive;
	public GUIStyle buttonRowStyle;
	public GUIStyle titleStyle;
	public GUIStyle closeButtonStyle;
	
	private GameObject tosGUI;
	private GameObject howtoGUI;
	private float sw, sh;
	private Matrix4x4 guiMatrix;
	
	// Use this for initialization
	void Start () {
		// Start runs once, on first activation, so the sub-screens are created only once however
		// often the menu is reopened.
		tosGUI = Instantiate(tosPrefab) as GameObject;
		tosGUI.GetComponent<TermsGUIController>().objectToRestoreActive = gameObject;
		tosGUI.SetActive(false);

		howtoGUI = Instantiate(howtoPrefab) as GameObject;
		howtoGUI.GetComponent<HowToGUIController>().objectToRestoreActive = gameObject;
		howtoGUI.SetActive(false);
		
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}
	
	
	void OnGUI () {
		GUI.matrix = guiMatrix;
		
		GUI.Label(new Rect(0, 0, sw, titleHeight), "SETTINGS", titleStyle);

		GUILayout.BeginArea(new Rect((sw-dialogWidth)/2, (sh-dialogHeight)/2, dialogWidth, dialogHeight));

		if(GUILayout.Button("HOW TO PLAY", buttonRowStyle)) {
			// This menu hides itself first; the sub-screen's close button reactivates it.
			gameObject.SetActive(false);
			howtoGUI.SetActive(true);
		}
		if(GUILayout.Button("TERMS OF SERVICE", buttonRowStyle)) {
			gameObject.SetActive(false);
			tosGUI.SetActive(true);
		}

		// Labels are rebuilt on every GUI event, so a toggle shows its new state on the next draw.
		if(GUILayout.Button("NOTIFICATIONS : " + (PushNotifier.Enabled?"ON":"OFF"), buttonRowStyle)) {
			if(PushNotifier.Enabled) {
				PushNotifier.Disable();
			}
			else {
				PushNotifier.Enable();
			}
		}
		if(GUILayout.Button("SOUNDS : " + (AppSoundManager.SoundsEnabled ? "ON" : "OFF"), buttonRowStyle)) {
			AppSoundManager.ToggleSounds();
		}
		if(GUILayout.Button("MUSIC : " + (AppSoundManager.MusicEnabled ? "ON" : "OFF"), buttonRowStyle)) {
			AppSoundManager.ToggleMusic();
		}
		GUILayout.EndArea();

		// objectToRestoreActive must be set before this is pressed, or the SetActive call on it
		// throws.
		if(GUI.Button(new Rect(sw-closeButtonStyle.fixedWidth, 0, closeButtonStyle.fixedWidth, closeButtonStyle.fixedHeight), 
			string.Empty, closeButtonStyle)) {
			gameObject.SetActive(false);
			objectToRestoreActive.SetActive(true);
		}
	}
}
