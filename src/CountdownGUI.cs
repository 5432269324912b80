/*
 * Draws one countdown image centred in the 640-high virtual screen, using the GUIStyle picked from
 * countdownStyles. Start shows the last one. AnimateCountdown picks a style and tweens its size
 * with HOTween.
 */
using UnityEngine;

public class CountdownGUI : MonoBehaviour {
	public GUIStyle[] countdownStyles;

	GUIStyle currStyle;
	
	float sw;
	float sh;

	Matrix4x4 guiMatrix;

	void Start () {
		currStyle = countdownStyles[countdownStyles.Length-1];
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}

	void OnGUI() {
		GUI.matrix = guiMatrix;

		GUI.Label(new Rect((sw-currStyle.fixedWidth)/2f, (sh-currStyle.fixedHeight)/2f, currStyle.fixedWidth, currStyle.fixedHeight), string.Empty, currStyle);
	}

	public void ShowCountdown(int value) {
		currStyle = countdownStyles[value];
	}

	public void AnimateCountdown(int value, float inDuration, float outDuration) {
		currStyle = countdownStyles[value];
		var origWidth = currStyle.fixedWidth;
		var origHeight = currStyle.fixedHeight;
		// The tween changes the shared style itself and ends at half size: width 100 goes to 500,
		// back to 100, then 50, and a repeat call on the same index runs 250, 50, 25.
		currStyle.fixedWidth *= 5f;
		currStyle.fixedHeight *= 5f;
		var seq = new Holoville.HOTween.Sequence();
		seq.Append(Holoville.HOTween.HOTween.To(currStyle, inDuration, new Holoville.HOTween.TweenParms().Prop("fixedWidth", origWidth, false).Prop("fixedHeight", origHeight, false).Ease(Holoville.HOTween.EaseType.EaseOutQuint)));
		seq.Append(Holoville.HOTween.HOTween.To(currStyle, outDuration, new Holoville.HOTween.TweenParms().Prop("fixedWidth", origWidth / 2f, false).Prop("fixedHeight", origHeight / 2f, false).Ease(Holoville.HOTween.EaseType.EaseInQuint)));
		seq.Play();
	}
}
