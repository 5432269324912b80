/*
 * Draws the garage screen with immediate-mode GUI: a title, an upgrade panel with one bar per stat
 * and an upgrade button, left and right car switching, a start button and the coin total. Start
 * finds the GarageGameController, fills the stat tables, hooks the camera's flick gesture, creates
 * the upgrade effect and then calls UpdateCarInfo. UpdateCarInfo caches the current car's names,
 * its normalized current and next-level stats, and the max-level and affordability flags, and
 * OnGUI reads that cache every frame. UpdateCarInfo runs again after each selection move or
 * purchase, which keeps the cache in step with the chosen car and the profile.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageGUIController : MonoBehaviour {

	public GameObject upgradeFXPrefab;
	public Texture coinTexture;
	public Texture switchLeftTexture;
	public Texture switchRightTexture;
	
	public GUIStyle upgradePanelStyle;
	public GUIStyle upgradeButtonStyle;
	public GUIStyle upgradeDimButtonStyle;
	public GUIStyle upgradeBarStyle;
	public GUIStyle upgradeLabelStyle;
	public GUIStyle upgradeTitleStyle;
	public GUIStyle switchLabelStyle;
	public GUIStyle switchLeftButtonStyle;
	public GUIStyle switchRightButtonStyle;
	public GUIStyle startButtonStyle;
	public GUIStyle titleStyle;
	
	public GUIStyle coinStyle;
	public GUIStyle coinIconStyle;
	
	public float upgradePanelWidth = 400f;
	public float upgradePanelHeight = 400f;
	public float upgradePanelYPosPercent = 0.4f;
	
	public float switchPanelWidth = 400f;
	public float switchPanelHeight = 80f;
	public float switchPanelXPosPercent = 0.3f;
	public float switchPanelYPosPercent = 0.8f;
	
	GarageGameController gc;

	ParticleSystem[] upgradeFXs;
	
	bool currCarMaxUpgraded;
	bool canAffordCurrUpgrade;
	int currCarLevel;
	Dictionary<string,float> currCarValues;
	Dictionary<string,float> currCarNextValues;
	/// <summary>
	/// Divisors that turn raw upgrade values into bar fractions; an acceleration of 5 against its
	/// 10 gives 0.5, which is half a bar.
	/// </summary>
	Dictionary<string,float> normMaxValues;
	/// <summary>
	/// Stat keys mapped to row labels; OnGUI and UpdateCarInfo both iterate this table, so its keys
	/// decide which bars exist, and each key must also be in normMaxValues.
	/// </summary>
	Dictionary<string,string> upgradeInfoStrings; 
	
	string carPrefabName;
	string carName;

	/// <summary>
	/// Virtual screen size and scaling matrix filled in Start; OnGUI lays out every rectangle in sw
	/// by sh units.
	/// </summary>
	float sw;
	float sh;
	Matrix4x4 guiMatrix;
	
	// Use this for initialization
	void Start () {
		gc = GameObject.FindWithTag("GameController").GetComponent<GarageGameController> ();	
		
		currCarValues = new Dictionary<string, float> ();
		currCarNextValues = new Dictionary<string, float>();
		normMaxValues = new Dictionary<string, float> ();
		normMaxValues.Add ("acceleration", 10);
		normMaxValues.Add ("turnSpeed", 3);
		normMaxValues.Add ("lives", 5);
		normMaxValues.Add ("weaponDisplay", 10);
		
		upgradeInfoStrings = new Dictionary<string, string> ();
		upgradeInfoStrings.Add ("acceleration", "SPEED");
		upgradeInfoStrings.Add ("turnSpeed", "HANDLING");
		upgradeInfoStrings.Add ("lives", "LIVES");
		upgradeInfoStrings.Add ("weaponDisplay", "WEAPON");	
		
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);
		
		// A flick recognized on the main camera's FlickGesture changes the selected car through
		// HandleFlick.
		GameObject.FindWithTag ("MainCamera").GetComponent<TouchScript.Gestures.FlickGesture>().StateChanged += HandleFlick;
		
		// The effect is created once and parented here, and BuyUpgrade replays its particle
		// systems on each purchase.
		GameObject upgradeFX = Instantiate (upgradeFXPrefab) as GameObject;
		upgradeFX.transform.parent = transform;
		upgradeFXs = upgradeFX.GetComponentsInChildren<ParticleSystem> ();
		
		// Start has already set gc and built the dictionaries that UpdateCarInfo reads.
		UpdateCarInfo ();
	}

	void OnGUI(){
		
		// Set first so that every following rectangle is scaled from the sw by sh space to the
		// real screen.
		GUI.matrix = guiMatrix;
		
		GUI.Label (new Rect (0, 0, sw / 2, titleStyle.fixedHeight), "GARAGE", titleStyle);
		
		
		// The panel sits against the right edge, centred on upgradePanelYPosPercent of the height;
		// with sh 800, 0.4 and height 400 its top is 320 - 200 = 120.
		GUILayout.BeginArea (new Rect (sw - upgradePanelWidth, sh * upgradePanelYPosPercent - upgradePanelHeight / 2, upgradePanelWidth, upgradePanelHeight), upgradePanelStyle);
		GUILayout.BeginVertical ();
	
		// Shown one-based, so a stored level 0 displays as "LEVEL 1".
		GUILayout.Label ("LEVEL " + (PlayerProfile.Instance.GetPlayerUpgradeLevel(carPrefabName) + 1).ToString (), upgradeTitleStyle);
		
		
		foreach (KeyValuePair<string, string> item in upgradeInfoStrings) {
			
			GUILayout.BeginHorizontal ();
			GUILayout.Label (item.Value, upgradeLabelStyle);
			// The empty label only reserves layout space, and the bars are drawn over it during
			// Repaint because GetLastRect holds the laid-out rectangle only in that event.
			GUILayout.Label (string.Empty, upgradeBarStyle);
			
			if (Event.current.type.Equals (EventType.Repaint)) {
				// The next-level bar is drawn first and the current bar on top of it, so the gain
				// shows as the strip beyond the current value. Width and texture width share the
				// same fraction, so the texture is cropped instead of stretched: 0.6 with
				// fixedWidth 200 draws 120 units showing the left 60% of the texture.
				float sizePercent = currCarNextValues [item.Key];
				Rect barRect = GUILayoutUtility.GetLastRect ();
				barRect.width = sizePercent * upgradeBarStyle.fixedWidth;
				Rect sourceRect = new Rect (0, 0, sizePercent, 1);
				GUI.DrawTextureWithTexCoords (barRect, upgradeBarStyle.hover.background, sourceRect);
				
				sizePercent = currCarValues [item.Key];
				barRect.width = sizePercent * upgradeBarStyle.fixedWidth;
				sourceRect.width = sizePercent;
				GUI.DrawTextureWithTexCoords (barRect, upgradeBarStyle.active.background, sourceRect);
			}
			
			GUILayout.EndHorizontal ();
		}
		
		int cost = PlayerProfile.Instance.GetPlayerUpgradeCost(carPrefabName);
		
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		// There are three states: a maxed car shows "MAX LEVEL!", an affordable upgrade is a
		// button, and otherwise the same text is shown as a dim label that cannot be clicked.
		if(!currCarMaxUpgraded){
			if(canAffordCurrUpgrade){
				if(GUILayout.Button (new GUIContent(cost + " UPGRADE", coinTexture), upgradeButtonStyle)){					
					BuyUpgrade ();
				}
			}
			else{				
				GUILayout.Label (new GUIContent(cost + " UPGRADE", coinTexture), upgradeDimButtonStyle);
			}
		}
		else{
			GUILayout.Label (new GUIContent("MAX LEVEL!"), upgradeDimButtonStyle);
		}
		GUILayout.FlexibleSpace ();			
		GUILayout.EndHorizontal ();
		
		GUILayout.EndVertical ();
		GUILayout.EndArea ();
		
		// Centred on (switchPanelXPosPercent * sw, switchPanelYPosPercent * sh).
		GUILayout.BeginArea (new Rect (sw * switchPanelXPosPercent - switchPanelWidth / 2, sh * switchPanelYPosPercent - switchPanelHeight / 2, switchPanelWidth, switchPanelHeight));
		GUILayout.BeginHorizontal ();
		if(GUILayout.Button (string.Empty, switchLeftButtonStyle)){
			MoveSelection (-1);	
		}		
		GUILayout.Label (carName, switchLabelStyle);
		if(GUILayout.Button (string.Empty, switchRightButtonStyle)){
			MoveSelection (1);		
		}
		GUILayout.EndHorizontal ();
		GUILayout.EndArea ();
		
		// Pinned to the bottom-right corner, using the style's fixed size.
		if (GUI.Button (new Rect (sw - startButtonStyle.fixedWidth, sh - startButtonStyle.fixedHeight, 
		                          startButtonStyle.fixedWidth, startButtonStyle.fixedHeight), string.Empty, startButtonStyle)){		
			gc.ConfirmCar ();
		}
		
		GUILayout.BeginArea (new Rect (sw / 2, 0, sw / 2, sh / 4));
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();		
		// The format adds group separators, so 12345 shows as "12,345".
		GUILayout.Label (PlayerProfile.Instance.Coins.ToString ("#,##0"), coinStyle);
		GUILayout.Label (string.Empty, coinIconStyle);				
		GUILayout.EndHorizontal ();
		GUILayout.EndArea ();	
	}
	
	/// <summary>
	/// UpdateCarInfo runs even when gc rejects the move, and in that case it re-reads the same car.
	/// </summary>
	void MoveSelection(int direction){		
		gc.MoveSelection (direction);
		UpdateCarInfo ();
	}
	
	/// <summary>
	/// Only reachable while the car is not maxed and the upgrade is affordable; UpdateCarInfo
	/// afterwards refreshes the level, bars, cost and flags.
	/// </summary>
	void BuyUpgrade(){
		
		foreach (ParticleSystem fx in upgradeFXs) {
			fx.Play ();
		}
		SoundFXManager.Instance.Play ("GarageUpgrade");
		PlayerProfile.Instance.BuyCarUpgrade (carPrefabName);
		UpdateCarInfo ();
	}
	
	void UpdateCarInfo(){
	
		// Without a PlayerCarDetail the names become empty and the profile is queried with an
		// empty prefab name.
		PlayerCarDetail detail = gc.CurrentCar.GetComponent<PlayerCarDetail> ();
		if (detail != null) {
			carPrefabName = detail.carPrefabName;
			carName = detail.carName;
		} else {
			carPrefabName = string.Empty;
			carName = string.Empty;
		}
	
		
		foreach (KeyValuePair<string, string> item in upgradeInfoStrings) {
			currCarValues [item.Key] = PlayerProfile.Instance.GetPlayerUpgradeValue(carPrefabName, item.Key) /normMaxValues[item.Key];
			// Uses the stored level + 1, so the back bar shows what the next purchase would give.
			currCarNextValues [item.Key] = PlayerProfile.Instance.GetUpgradeValue(carPrefabName, PlayerProfile.Instance.GetPlayerUpgradeLevel(carPrefabName) + 1, item.Key) /normMaxValues[item.Key];
		}
		
		// A cost of 0 marks the max level; a maxed car also counts as affordable, but OnGUI tests
		// the max flag first.
		currCarMaxUpgraded = PlayerProfile.Instance.GetPlayerUpgradeCost(carPrefabName) == 0;
		canAffordCurrUpgrade = PlayerProfile.Instance.Coins >= PlayerProfile.Instance.GetPlayerUpgradeCost(carPrefabName);
	}
	
	void HandleFlick(object sender, TouchScript.Events.GestureStateChangeEventArgs e){
		if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
			var gesture = sender as TouchScript.Gestures.FlickGesture;
			// A leftward flick (negative x) steps to the next index and any other recognized flick
			// steps back.
			if (gesture.ScreenFlickVector.x < 0) {
				MoveSelection (1);
			} else {
				MoveSelection (-1);
			}	
		}		
	}
	
	void HandleTap(object sender, TouchScript.Events.GestureStateChangeEventArgs e){
		if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
			
		}
	}

}
