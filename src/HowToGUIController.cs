/*
 * Shows a how-to image fitted inside the screen with padding, plus a close button that hides this
 * object and reactivates another.
 */
using UnityEngine;

public class HowToGUIController : MonoBehaviour {
	public GUITexture howToTexture;
	public GameObject objectToRestoreActive;
	public GUIStyle closeButtonStyle;
	public float paddingTop = 15f;
	public float paddingSide = 15f;
	public float textureAspect = 3f/2f; //3:2

	float sw;
	float sh;
	Matrix4x4 guiMatrix;

	void Start() {
		// sw and sh hold real pixels for the pixelInset maths and are later overwritten with
		// virtual sizes for the close button.
		sw = Screen.width;
		sh = Screen.height;
		var scale = GUIUtils.GetAutoResizeScale();
		paddingTop *= scale;
		paddingSide *= scale;
		var screenAspect = GUIUtils.AspectRatio;
		// Fits the image to the height on screens at least as wide as its aspect, otherwise to the
		// width; at 1920x1080, padding 15 becomes 25.3 and the image is about 1544 by 1029,
		// centred.
		if (screenAspect >= textureAspect) {
			var height = sh-paddingTop*2f;
			var width = height*textureAspect;
			howToTexture.pixelInset = new Rect((sw-width)/2f, (sh-height)/2f, width, height);
		}
		else if (screenAspect < textureAspect) {
			var width = sw-paddingSide*2f;
			var height = width/textureAspect;
			howToTexture.pixelInset = new Rect((sw-width)/2f, (sh-height)/2f, width, height);
		}

		// Calculate guiMatrix
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}

	void OnGUI() {
		GUI.matrix = guiMatrix;

		if (GUI.Button(new Rect(sw-closeButtonStyle.fixedWidth, 0f, closeButtonStyle.fixedWidth, closeButtonStyle.fixedHeight), string.Empty, closeButtonStyle)) {
			gameObject.SetActive(false);
			objectToRestoreActive.SetActive(true);
		}
	}
}
