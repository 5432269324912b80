/*
 * Scrollable terms-of-service screen built from three text assets, tos_part1 to tos_part3, with a
 * close button that returns to objectToRestoreActive.
 */
using UnityEngine;

public class TermsGUIController : MonoBehaviour {
	public float paddingV = 15;
	public float paddingH = 15;
	public GameObject objectToRestoreActive;
	public GUIStyle textStyle;
	public GUIStyle closeButtonStyle;

	private int tosPartNum = 3;
	private string[] tosString;
	private Vector2 scrollPos = Vector2.zero;
	private float sw, sh;
	private Matrix4x4 guiMatrix;

	// Use this for initialization
	void Start () {
		tosString = new string[tosPartNum];

		for(int i=0; i<tosPartNum; i++) {
			// Parts are numbered from 1, so index 0 loads tos_part1; a missing asset makes the
			// as-cast null and the .text read throw.
			tosString[i] = (Resources.Load("tos_part" + (i+1)) as TextAsset).text;
		}

		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}
	
	void OnGUI () {
		GUI.matrix = guiMatrix;
		
		// Padding on all four sides: the width is sw minus paddingH on each side.
		GUILayout.BeginArea(new Rect(paddingH, paddingV, sw-2*paddingH, sh-2*paddingV));
		// scrollPos is kept between frames so the scroll position persists.
		scrollPos = GUILayout.BeginScrollView(scrollPos);
		for(int i=0; i<tosPartNum; i++) {
			GUILayout.Label(tosString[i], textStyle);
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		if(GUI.Button(new Rect(sw-closeButtonStyle.fixedWidth, 0, closeButtonStyle.fixedWidth, closeButtonStyle.fixedHeight), 
			string.Empty, closeButtonStyle)) {
			gameObject.SetActive(false);
			objectToRestoreActive.SetActive(true);
		}
	}
}
