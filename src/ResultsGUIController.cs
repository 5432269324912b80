/*
 * Results screen for a finished run that counts distance, coins and cars destroyed up from zero
 * over tallyDuration seconds, then offers the Garage or a replay. GameController fills the three
 * player fields right after creating it; Update rebuilds the display strings each frame and OnGUI
 * draws them.
 */
using UnityEngine;

public class ResultsGUIController : MonoBehaviour {
	public float dialogWidth = 600;
	public float dialogHeight = 400;
	/// <summary>
	/// Placeholder defaults, overwritten by GameController before the first Update.
	/// </summary>
	public float playerDistance = 99999;
	public int playerCoins = 9999;
	public int playerCarsDestroyed = 999;
	public Texture coinTexture;
	public Texture carIconTexture;
	public Texture garageTexture;
	public Texture replayTexture;
	public GUIStyle rowStyle;
	public GUIStyle rightLabelStyle;
	public GUIStyle leftLableStyle;
	public GUIStyle lastRightLabelStyle;
	public GUIStyle lastLeftLabelStyle;
	public GUIStyle buttonStyle;
	public GUIStyle titleStyle;
	
	public float tallyDuration = 1.0f;
	private float tallyTimer;
	
	private string distanceText;
	private string coinsText;
	private string carsDestroyedText;
	private float sw, sh;
	private Matrix4x4 guiMatrix;
	
	// Use this for initialization
	void Start () {
		SoundFXManager.Instance.Play("ResultsTally");
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
	}
	
	// Update is called once per frame
	void Update () {
		if(tallyTimer < tallyDuration) {
			// Each total shows the same fraction, e.g. after 0.5 s of 1.0 s a distance of 1234.7
			// shows as 617 m.
			float tallyNormalized = tallyTimer / tallyDuration;
			// The pattern inserts group separators, e.g. 1234 becomes 1,234 under an English
			// culture, and prints 0 rather than an empty string.
			distanceText = ((int)(tallyNormalized*playerDistance)).ToString("#,###,##0") + " m";
			coinsText = ((int)(tallyNormalized*playerCoins)).ToString("#,##0");
			carsDestroyedText = ((int)(tallyNormalized*playerCarsDestroyed)).ToString("#,##0");
			// The timer advances after formatting, so the first frame shows zeros.
			tallyTimer += Time.deltaTime;
		}
		else {
			// Final values once the timer reaches tallyDuration; the distance is truncated, not
			// rounded.
			distanceText = ((int)playerDistance).ToString("#,###,##0") + " m";
			coinsText = playerCoins.ToString("#,##0");
			carsDestroyedText = playerCarsDestroyed.ToString("#,##0");
		}
	}

	void OnGUI() {
		GUI.matrix = guiMatrix;
		GUI.Label(new Rect(0, 0, titleStyle.fixedWidth, titleStyle.fixedHeight), "RESULTS", titleStyle);

		GUILayout.BeginArea(new Rect((sw-dialogWidth)/2, (sh-dialogHeight)/2, dialogWidth, dialogHeight));

		GUILayout.BeginHorizontal(rowStyle);
		GUILayout.Label("CARS DESTROYED", rightLabelStyle);
		GUILayout.Label(carsDestroyedText, leftLableStyle);
		GUILayout.Label(carIconTexture, GUILayout.Width(54), GUILayout.Height(54));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal(rowStyle);
		GUILayout.Label("COINS", rightLabelStyle);
		GUILayout.Label(coinsText, leftLableStyle);
		GUILayout.Label(coinTexture, GUILayout.Width(54), GUILayout.Height(54));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal(rowStyle);
		GUILayout.Label("DISTANCE", lastRightLabelStyle);
		GUILayout.Label(distanceText, lastLeftLabelStyle);
		GUILayout.EndHorizontal();

		GUILayout.EndArea();
		
		if(GUI.Button(new Rect(0, sh-buttonStyle.fixedHeight, buttonStyle.fixedWidth, buttonStyle.fixedHeight), 
						garageTexture, buttonStyle)) {
			Application.LoadLevel("Garage");
		}
		if(GUI.Button(new Rect(sw-buttonStyle.fixedWidth, sh-buttonStyle.fixedHeight, buttonStyle.fixedWidth, buttonStyle.fixedHeight), 
						replayTexture, buttonStyle)) {
			// Reloading the current level starts a new run.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
