/*
 * Draws the main menu, with Play and Settings buttons in a column ending at the screen centre and
 * the stored best distance in a column starting there. Settings swaps this object for the settings
 * GUI object. Play loads the Garage scene once the tutorial is complete, and the Main scene before
 * that.
 */
using UnityEngine;

public class MainMenuGUIController : MonoBehaviour {
	public GameObject settingsGUI;
	public GUIStyle playButtonStyle;
	public GUIStyle settingsButtonStyle;
	public GUIStyle scoreBGStyle;
	public GUIStyle scoreLabelStyle;
	public GUIStyle scoreStyle;
	public float menuHWidth = 400f;
	public float menuHeight = 250f;
	public float menuRightColTopMargin = 10f;

	string hiscoreString;

	float sw;
	float sh;
	Matrix4x4 guiMatrix;

	void Start () {
		// Read once at start, so a best distance changed while the menu is active is not shown.
		hiscoreString = PlayerProfile.Instance.BestDistance.ToString("#,###,##0");

		// Calculate guiMatrix
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}

	void OnGUI () {
		GUI.matrix = guiMatrix;

		// Main menu GUI area
		GUILayout.BeginArea (new Rect(sw/2f-menuHWidth, sh-menuHeight, menuHWidth, menuHeight));
		GUILayout.BeginVertical ();

		// Play button
		if (GUILayout.Button ("PLAY", playButtonStyle)) {
			PressedPlay();
		}

		// Settings button
		if (GUILayout.Button ("SETTINGS", settingsButtonStyle)) {
			gameObject.SetActive(false);
			settingsGUI.SetActive(true);
		}

		GUILayout.EndVertical ();
		GUILayout.EndArea ();

		// Hi-Score
		GUILayout.BeginArea(new Rect(sw/2f, sh-menuHeight+menuRightColTopMargin, menuHWidth, menuHeight));
		GUILayout.BeginVertical(scoreBGStyle);
		GUILayout.Label("HIGH SCORE", scoreLabelStyle);
		GUILayout.Label(hiscoreString, scoreStyle);
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	void PressedPlay() {
		if (PlayerProfile.Instance.TutorialComplete) {
			Application.LoadLevel ("Garage");
		}
		else {
			Application.LoadLevel("Main");
		}
	}
}
