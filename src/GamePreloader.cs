/*
 * Shows a random gameplay hint with a Loading label for a set time, then loads the Main scene.
 * Start picks the hint and the wait time and starts LoadLevelCoroutine, while OnGUI redraws the
 * dialog on every GUI event in a scaled coordinate space.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class GamePreloader : MonoBehaviour {
	public float dialogWidth = 600;
	public float dialogHeight = 300;
	public string msgTitle = "TIP";
	public string msgBody = "Lorem ipsum dolor sit amet, consectetur adipisicing elit.";
	public float waitDuration = 2;
	public GUIStyle titleStyle;
	public GUIStyle bodyStyle;
	
	private float sw, sh;
	private Matrix4x4 guiMatrix;

	// Use this for initialization
	void Start () {
		JSONNode hintMessages;
		// Hints come from AppConstants when present, otherwise from the bundled JSON/HintMessages
		// text asset.
		if(AppConstants.Get("hintMessages") != null) {
			hintMessages = AppConstants.Get("hintMessages");
		}
		else {
			hintMessages = JSON.Parse((Resources.Load("JSON/HintMessages") as TextAsset).text);
		}
		
		// Random.Range with ints excludes the upper bound, so with 4 hints the index is 0 to 3.
		hintMessages = hintMessages[Random.Range(0, hintMessages.Count)];
		msgTitle = hintMessages["title"];
		msgBody = hintMessages["body"];
		
		// Read before the coroutine starts, whose wait uses waitDuration.
		AppConstants.SetIfExists("preloaderDuration", ref waitDuration);
		
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);

		StartCoroutine(LoadLevelCoroutine());
	}
	
	void OnGUI () {
		GUI.matrix = guiMatrix;
		
		// Centres the box: with sw 1280 and dialogWidth 600 it starts at x = 340.
		GUILayout.BeginArea(new Rect((sw-dialogWidth)/2, (sh-dialogHeight)/2, dialogWidth, dialogHeight));
		GUILayout.BeginVertical();
		GUILayout.Label(msgTitle, titleStyle);
		GUILayout.Label(msgBody, bodyStyle);
		GUILayout.EndVertical();
		GUILayout.EndArea();

		// Bottom fifth of the screen; the flexible spaces centre the label.
		GUILayout.BeginArea(new Rect(0, sh*0.8f, sw, sh*0.2f));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Loading . . .", bodyStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	IEnumerator LoadLevelCoroutine () {
		yield return new WaitForSeconds(waitDuration);
		
		Application.LoadLevel("Main");
	}
}
