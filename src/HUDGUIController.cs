/*
 * Runs the in-race HUD and turns touch and keyboard input into player commands. Start finds the
 * game controller, player car and weapon by tag and lays out the buttons in the 640-high virtual
 * space from GUIUtils. It then scales copies of those rects into screen pixels for hit testing.
 * Update reads input and formats the distance, coins, speed and best-distance text. OnGUI draws
 * that text with the lives, buttons, a weapon fill gauge and a sliding banner.
 */
using UnityEngine;

public class HUDGUIController : MonoBehaviour {
	public bool enableInput = true;
	public float speedTextHeight = 100f;
	public Texture lifeIconTexture;
	public Texture lifeDimIconTexture;
	public GUIStyle rightButtonStyle;
	public GUIStyle leftButtonStyle;
	public GUIStyle upButtonStyle;
	public GUIStyle shootButtonStyle;
	public GUIStyle lifeIconStyle;
	public GUIStyle lifeBGIconStyle;
	public GUIStyle livesBoxStyle;
	public GUIStyle pauseButtonStyle;
	public GUIStyle checkpointMsgStyle;
	public float checkpointMsgDuration = 2f;
	public float checkpointMsgX;
	public GUIStyle statsBGStyle;
	public GUIStyle distTextStyle;
	public GUIStyle coinsTextStyle;
	public GUIStyle coinIconStyle;
	public GUIStyle speedStyle;
	public GUIStyle mphStyle;
	public GUIStyle hiscoreLabelStyle;
	public GUIStyle hiscoreStyle;

	GameController gc;
	PlayerCarController player;
	Weapon weapon;

	Rect leftButtonRect;
	Rect rightButtonRect;
	Rect shootButtonRect;
	Rect jumpButtonRect;
	Rect leftInputRect;
	Rect rightInputRect;
	Rect shootInputRect;
	Rect jumpInputRect;
	string distString;
	string coinsString;
	string speedString;
	string hiscoreString;
	string bannerMsg;
	Holoville.HOTween.Sequence bannerSeq;

	float sw;
	float sh;
	Matrix4x4 guiMatrix;

	void Start() {
		gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		player = GameObject.FindWithTag("Player").GetComponent<PlayerCarController>();
		weapon = GameObject.FindWithTag ("Player").GetComponent<Weapon> ();

		// Calculate guiMatrix
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);

		// Calculate rects
		leftButtonRect = new Rect(
			0f, 
			sh-leftButtonStyle.fixedHeight,
			leftButtonStyle.fixedWidth, 
			leftButtonStyle.fixedHeight);
		rightButtonRect = new Rect(
			sw-rightButtonStyle.fixedWidth, 
			sh-rightButtonStyle.fixedHeight, 
			rightButtonStyle.fixedWidth, 
			rightButtonStyle.fixedHeight);
		// Shoot sits above the left button and jump above the right one, both stacked up from the
		// bottom edge.
		shootButtonRect = new Rect(
			0f,
			sh-leftButtonStyle.fixedHeight-shootButtonStyle.fixedHeight,
			shootButtonStyle.fixedWidth,
			shootButtonStyle.fixedHeight);
		jumpButtonRect = new Rect(
			sw-upButtonStyle.fixedWidth, 
			sh-rightButtonStyle.fixedHeight-upButtonStyle.fixedHeight, 
			upButtonStyle.fixedWidth, 
			upButtonStyle.fixedHeight);

		// Calculate input rects
		float scale = GUIUtils.GetAutoResizeScale();
		// Mouse positions are in real pixels, so the hit rects are scaled by the same
		// Screen.height / 640 factor as guiMatrix; on a 1080-high screen a 150-unit button becomes
		// about 253 pixels.
		leftInputRect = new Rect(leftButtonRect.x*scale, leftButtonRect.y*scale, leftButtonRect.width*scale,leftButtonRect.height*scale);
		rightInputRect = new Rect(rightButtonRect.x*scale, rightButtonRect.y*scale, rightButtonRect.width*scale, rightButtonRect.height*scale);
		shootInputRect = new Rect(shootButtonRect.x*scale, shootButtonRect.y*scale, shootButtonRect.width*scale, shootButtonRect.height*scale);
		jumpInputRect = new Rect(jumpButtonRect.x*scale, jumpButtonRect.y*scale, jumpButtonRect.width*scale, jumpButtonRect.height*scale);

		// Init vars
		checkpointMsgX = -sw;
	}
	
	void Update() {
		if (enableInput) {
			GetInput();
		}
		distString = player.DistanceTraveled.ToString("#,###,##0")+" m";
		coinsString = player.CoinsCollected.ToString("#,##0");
		// Displayed speed is ten times the car's speed, labelled MPH in OnGUI.
		speedString = (player.car.CurrentSpeed*10f).ToString("0");
		// Shows the current distance once it beats the stored best.
		hiscoreString = player.DistanceTraveled > PlayerProfile.Instance.BestDistance ? player.DistanceTraveled.ToString("#,###,##0") : PlayerProfile.Instance.BestDistance.ToString("#,###,##0");
	}

	void OnGUI() {
		GUI.matrix = guiMatrix;

		// Stats
		GUILayout.BeginArea(new Rect(0f, 0f, statsBGStyle.fixedWidth, statsBGStyle.fixedHeight), statsBGStyle);
		GUILayout.BeginVertical();
		GUILayout.Label(distString, distTextStyle);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(coinsString, coinsTextStyle);
		GUILayout.Label(string.Empty, coinIconStyle);
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();

		// High score text
		GUILayout.BeginArea(new Rect(sw/2f, 0f, sw/2f, hiscoreStyle.fixedHeight));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("BEST", hiscoreLabelStyle);
		GUILayout.Label(hiscoreString, hiscoreStyle);
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// Lives background GUI
		GUILayout.BeginArea(new Rect(0f, statsBGStyle.fixedHeight, sw/2f, sh/2f));
		GUILayout.BeginHorizontal(livesBoxStyle);
		// Empty slots for every possible life are drawn first, then the same area is drawn again
		// with one filled icon per remaining life on top.
		for (int i = 0; i < player.maxLives; i++) {
			GUILayout.Label(string.Empty, lifeBGIconStyle);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// Lives GUI
		GUILayout.BeginArea(new Rect(0f, statsBGStyle.fixedHeight, sw/2f, sh/2f));
		GUILayout.BeginHorizontal(livesBoxStyle);
		for (int i = 0; i < player.Lives; i++) {
			GUILayout.Label(string.Empty, lifeIconStyle);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// Buttons
        GUI.Button(leftButtonRect, string.Empty, leftButtonStyle);
        GUI.Button(rightButtonRect, string.Empty, rightButtonStyle);
		GUI.Button(shootButtonRect, string.Empty, shootButtonStyle);
        GUI.Button(jumpButtonRect, string.Empty, upButtonStyle);

		// Pause
        if (GUI.Button(new Rect(sw-pauseButtonStyle.fixedWidth, 0f, pauseButtonStyle.fixedWidth, pauseButtonStyle.fixedHeight), string.Empty, pauseButtonStyle) && enableInput) {
			gc.Pause();
        }

		// Shoot button shader
		if (Event.current.type.Equals(EventType.Repaint)) {
			var ratio = (weapon.IsActive ? weapon.ActiveTimer/weapon.activeDuration : 1f-weapon.CooldownTimer/weapon.cooldownDuration);
			var drawRect = shootButtonRect;
			// Fills from the bottom: with ratio 0.25 and a 100-high button, the drawn rect moves
			// down 75 and is 25 high, and the texture coordinates take the bottom quarter of the
			// focused background.
			drawRect.y += drawRect.height*(1f - ratio);
			drawRect.height *= ratio;
			Rect srcRect = new Rect(0f, 0f, 1f, ratio);
	        GUI.DrawTextureWithTexCoords(drawRect, shootButtonStyle.focused.background, srcRect);
		}

		// Speed
		GUILayout.BeginArea(new Rect(sw/4f, sh-speedTextHeight, sw/2f, speedTextHeight));
		GUILayout.BeginHorizontal();
		GUILayout.Label(speedString, speedStyle);
		GUILayout.Label("MPH", mphStyle);
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// Checkpoint message
		GUI.Label(new Rect(checkpointMsgX-checkpointMsgStyle.fixedWidth/2f, sh/2f-checkpointMsgStyle.fixedHeight/2f, checkpointMsgStyle.fixedWidth, checkpointMsgStyle.fixedHeight), bannerMsg, checkpointMsgStyle);
	}
	
	void GetInput() {
		player.InputClear();

		// Touch input
        if (Input.GetMouseButton(0)) {
            var screenInput = Input.mousePosition;
            // Input.mousePosition counts y from the bottom while GUI rects count from the top, so
            // y is flipped.
            screenInput.y = Screen.height-screenInput.y;
        	// A touch sends at most one command, checked in the order jump, shoot, right, left.
        	if (jumpInputRect.Contains(screenInput)) {
				player.InputJump();
			}
			else if (shootInputRect.Contains(screenInput)) {
				player.InputFire();
			}
			else if (rightInputRect.Contains(screenInput)) {
				player.InputRight();
			}
			else if (leftInputRect.Contains(screenInput)) {
				player.InputLeft();
			}
        }
		
		// Keyboard input
		if (Input.GetAxis("Horizontal") > 0f) {
			player.InputRight();
		}
		else if (Input.GetAxis("Horizontal") < 0f) {
			player.InputLeft();
		}
		if (Input.GetAxis("Jump") > 0f) {
			player.InputJump();
		}
		if (Input.GetAxis("Fire3") > 0f && weapon.IsReady) {
			player.InputFire();
		}

		if (Input.GetKeyUp(KeyCode.Escape)) {
			gc.Pause();
		}
	}

	public void ShowBannerMessage(string msg) {
		bannerMsg = msg;
		checkpointMsgX = -sw;
		if (bannerSeq != null) {
			bannerSeq.Kill();
		}
		bannerSeq = new Holoville.HOTween.Sequence();
		// Slides in from off-screen left to the centre, then out past the right edge. A new call
		// stops the last message's slide and starts again from the left.
		bannerSeq.Append(Holoville.HOTween.HOTween.To(this, checkpointMsgDuration/2f, new Holoville.HOTween.TweenParms().Prop("checkpointMsgX", sw/2f, false).Ease(Holoville.HOTween.EaseType.EaseOutQuint)));
		bannerSeq.Append(Holoville.HOTween.HOTween.To(this, checkpointMsgDuration/2f, new Holoville.HOTween.TweenParms().Prop("checkpointMsgX", sw*2f, false).Ease(Holoville.HOTween.EaseType.EaseInQuint)));
		bannerSeq.Play();
	}
}
