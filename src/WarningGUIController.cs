/*
 * Shows a mandatory notice stored as JSON in PlayerPrefs, with an optional button that goes to
 * MainMenu. Start leaves for MainMenu at once when no notice is stored; otherwise it takes the
 * body and the button flag from the JSON and keeps the Inspector title.
 */
using UnityEngine;
using SimpleJSON;

public class WarningGUIController : MonoBehaviour {
	public float dialogWidth = 500;
	public float dialogHeight = 300;
	public string msgTitle = "NOTICE";
	public string msgBody = "You have received a warning. This is the warning body text.";
	public string msgButtonText = "OK";
	public bool hasButton = true;
	public GUIStyle titleStyle;
	public GUIStyle bodyStyle;
	public GUIStyle buttonStyle;
	private float sw, sh;
	private Matrix4x4 guiMatrix;
	
	// Use this for initialization
	void Start () {
		if(!PlayerPrefs.HasKey("mandatoryNoticeJSON")) {
			Application.LoadLevel("MainMenu");
			// Returning skips parsing a notice that does not exist.
			return;
		}
		JSONNode mandatoryNoticeJSON = JSON.Parse(PlayerPrefs.GetString("mandatoryNoticeJSON"));

		msgBody = mandatoryNoticeJSON["text"];
		// When hasButton is false no button is drawn, so this screen gives no way on to MainMenu.
		hasButton = mandatoryNoticeJSON["hasButton"].AsBool;

		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}
	
	void OnGUI () {
		GUI.matrix = guiMatrix;
		GUILayout.BeginArea(new Rect((sw-dialogWidth)/2, (sh-dialogHeight)/2, dialogWidth, dialogHeight));
		GUILayout.BeginVertical();
		GUILayout.Label(msgTitle, titleStyle);
		GUILayout.Label(msgBody, bodyStyle);
		if(hasButton) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			// MinWidth keeps short labels such as OK at least 150 wide.
			if(GUILayout.Button(msgButtonText, buttonStyle, GUILayout.MinWidth(150))) {
				Application.LoadLevel("MainMenu");
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
