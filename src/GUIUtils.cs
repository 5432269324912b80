/*
 * Scales OnGUI drawing from a virtual screen 640 units high, whose width follows the screen's
 * aspect ratio.
 */
using UnityEngine;

public static class GUIUtils {
	public static int BaseScreenHeight {
		get { 
			return 640;
		}
	}

	public static float AspectRatio {
		get {
			return (float)Screen.width / Screen.height;
		}
	}

	public static float GetAutoResizeScale() {
		return (float)Screen.height / BaseScreenHeight;
	}

	/// <summary>
	/// Calculates variables for auto-resizing GUI
	/// </summary>
	/// <param name="baseWidth">Base width.</param>
	/// <param name="baseHeight">Base height.</param>
	/// <param name="guiMatrix">GUI matrix.</param>
	public static void GetAutoResizeVariables(ref float baseWidth, ref float baseHeight, ref Matrix4x4 guiMatrix) {
		float actualWidth = Screen.width;
		float actualHeight = Screen.height;
		
		baseHeight = BaseScreenHeight;
		// On a 1920x1080 screen the base size is about 1137.8 by 640, and the matrix scales by
		// 1080 / 640 = 1.6875.
		baseWidth = (actualWidth / actualHeight) * baseHeight;

		float guiScale = actualHeight / baseHeight;
		guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(guiScale, guiScale, 1));
	}
}
