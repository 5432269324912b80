/*
 * Runs the in-game tutorial as one coroutine of timed steps. Awake makes the game slower and
 * easier and loads a scene of tutorial objects on top of it. At each step ShowGUI freezes time and
 * shows a message over an invisible button that covers one HUD control. A tap on that button goes
 * through GUIClick, which restarts time and runs the step's callback in place of the real input.
 * The last callback turns input and pause handling back on and destroys this object.
 */
using UnityEngine;


/// <summary>
/// This controller class displays the tutorial guide
/// </summary>
public class TutorialController : MonoBehaviour
{
	// Assets
	public GUIStyle msgStyle;
	public GUIStyle emptyButtonStyle;
    
    // GUI
    private string msgString;
	private bool showGUI = false;
    private Utils.CallBack guiCallback;
	private Rect tutorialClickRect;

	// Components
	private float sw, sh;
	private Matrix4x4 guiMatrix;
	private GameController gc;
	private ObstacleManager obstacleManager;
    private HUDGUIController hudGUI;

	#region Unity lifecycle functions

    /// <summary>
    /// Setup tutorial requirement
    /// </summary>
    void Awake()
    {
		gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();

        // Start spawning obstacles much later and easier in tutorial mode
		obstacleManager = gc.GetComponent<ObstacleManager>();
		obstacleManager.spawnStart = 280.0f;

        // Player progression in tutorial mode
		gc.gravity = -20.0f;
		// Physics.gravity is set from gc.gravity so the physics engine uses the same value stored
		// on the controller.
		Physics.gravity = new Vector3(0.0f, gc.gravity, 0.0f);
		gc.player.car.jumpHeight = 1.0f;
		gc.player.car.initSpeed = 5.0f;
		gc.player.car.topSpeed = 20.0f;
		gc.player.car.acceleration = 3.0f;
		gc.player.car.switchSpeed = 1.4f;
		gc.player.weapon.multiplier = 1.0f;
		// These values replace the player car and weapon settings for the tutorial run only: lower
		// speeds, a lower jump and a five second weapon cooldown.
		gc.player.weapon.cooldownDuration = 5.0f;

        // Spawn tutorial related objects
		Application.LoadLevelAdditive("TutorialSpawns");
	}

    /// <summary>
    /// Tutorial setup
    /// </summary>
    void Start()
    {
		GUIUtils.GetAutoResizeVariables(ref sw, ref sh, ref guiMatrix);

        StartCoroutine(TutorialCoroutine());
    }

    /// <summary>
    /// Draw tutorial guide and highlights
    /// </summary>
    void OnGUI()
    {
		// The matrix is set before the showGUI check so the label and the button both use the
		// sw-by-sh coordinates that every rect here is built from.
		GUI.matrix = guiMatrix;
        if (showGUI)
        {
			GUI.Label(new Rect((sw - msgStyle.fixedWidth) / 2.0f, (sh - msgStyle.fixedHeight) / 2.0f, msgStyle.fixedWidth, msgStyle.fixedHeight), msgString, msgStyle);
            // The empty style makes the button invisible, so only a tap inside tutorialClickRect
            // moves the tutorial on.
            if (GUI.Button(tutorialClickRect, string.Empty, emptyButtonStyle))
            {
                GUIClick();
            }
        }
    }

	#endregion

    #region Tutorial event handling

    // Event handling when display GUI is clicked
    private void GUIClick()
    {
        showGUI = false;
        // Time is restarted before the callback so the input it sends acts on a running game.
        Time.timeScale = 1.0f;
        if (guiCallback != null)
        {
            guiCallback();
        }
    }

    // Function to display tutorial guide and (when clicked) highlights
    private void ShowGUI(string msg, Rect rect, Utils.CallBack cb = null)
    {
        msgString = msg;
		tutorialClickRect = rect;
		guiCallback = cb;

        showGUI = true;
        // WaitForSeconds counts scaled time, so with timeScale at 0 the coroutine stays at its
        // next wait until the tap. Each delay between steps therefore starts only after the player
        // taps.
        Time.timeScale = 0.0f;
    }

    // Main logic of tutorial guide
    private System.Collections.IEnumerator TutorialCoroutine()
    {
        // Peek at main game for a few seconds before starting
		yield return new WaitForSeconds(1.0f);
        // After one second of normal play the HUD's input flag is turned off, so the player acts
        // only through the tutorial buttons until the last step.
        gc.hudGUI.enableInput = false;
		yield return new WaitForSeconds(4.5f);
        // Taking gc.Pause off the app's pause event stops an app pause from also pausing the game
        // during the tutorial. The final callback adds it back.
        AppEventManager.Instance.OnPause -= gc.Pause;

        // Welcome message
		ShowGUI("Welcome! We'll teach how to race!\n TAP to continue.", new Rect(0.0f, 0.0f, sw, sh));
		yield return new WaitForSeconds(2.0f);

		// Learn how to change lanes
		Texture2D tempTexture = gc.hudGUI.rightButtonStyle.normal.background;
		// The button is drawn with its pressed texture to highlight it. The normal texture is kept
		// in tempTexture and put back in the callback.
		gc.hudGUI.rightButtonStyle.normal.background = gc.hudGUI.rightButtonStyle.active.background;
		ShowGUI("Change lanes to avoid cars.\nPress RIGHT now!", new Rect(sw - gc.hudGUI.rightButtonStyle.fixedWidth,
																	      sh - gc.hudGUI.rightButtonStyle.fixedHeight,
																		  gc.hudGUI.rightButtonStyle.fixedWidth,
																		  gc.hudGUI.rightButtonStyle.fixedHeight), delegate() {
			gc.player.InputRight();
			// InputClear right after the press sets switchLaneInput back to None, so the direction
			// does not stay set after this single scripted press.
			gc.player.InputClear();

			gc.hudGUI.rightButtonStyle.normal.background = tempTexture;
		});
		yield return new WaitForSeconds(2.0f);

		// Learn how to jump
		tempTexture = gc.hudGUI.upButtonStyle.normal.background;
		gc.hudGUI.upButtonStyle.normal.background = gc.hudGUI.upButtonStyle.active.background;
		// The jump button sits above the right button, so its rect is raised by the right button's
		// height as well as its own.
		ShowGUI("You can also jump over cars.\nPress JUMP now!", new Rect(sw - gc.hudGUI.upButtonStyle.fixedWidth,
																	      sh - gc.hudGUI.rightButtonStyle.fixedHeight -
                                                                              gc.hudGUI.upButtonStyle.fixedHeight,
																		  gc.hudGUI.upButtonStyle.fixedWidth,
																		  gc.hudGUI.upButtonStyle.fixedHeight), delegate() {
			gc.player.InputJump();
			gc.player.InputClear();

			gc.hudGUI.upButtonStyle.normal.background = tempTexture;
		});
		yield return new WaitForSeconds(2.0f);

		// Learn how to shoot
		tempTexture = gc.hudGUI.shootButtonStyle.normal.background;
		gc.hudGUI.shootButtonStyle.normal.background = gc.hudGUI.shootButtonStyle.active.background;
		// The shoot rect is at the left edge, raised above the left button.
		ShowGUI("So many cars! Blast them away!\nPress SHOOT now!", new Rect(0.0f,
																		      sh - gc.hudGUI.leftButtonStyle.fixedHeight -
                                                                                  gc.hudGUI.shootButtonStyle.fixedHeight,
																			  gc.hudGUI.shootButtonStyle.fixedWidth,
																			  gc.hudGUI.shootButtonStyle.fixedHeight), delegate() {
			gc.player.InputFire();
			gc.player.InputClear();

			gc.hudGUI.shootButtonStyle.normal.background = tempTexture;
		});
		yield return new WaitForSeconds(3.0f);

		// Learn how to use power-ups
		tempTexture = gc.hudGUI.leftButtonStyle.normal.background;
		gc.hudGUI.leftButtonStyle.normal.background = gc.hudGUI.leftButtonStyle.active.background;
		ShowGUI("Power-ups boxes give you bonuses.\nPress LEFT now!", new Rect(0.0f,
																			  sh - gc.hudGUI.leftButtonStyle.fixedHeight,
																			  gc.hudGUI.leftButtonStyle.fixedWidth,
																			  gc.hudGUI.leftButtonStyle.fixedHeight), delegate() {
			gc.player.InputLeft();
			gc.player.InputClear();

			gc.hudGUI.leftButtonStyle.normal.background = tempTexture;
		});
		// This step waits longer, five seconds, before the next message.
		yield return new WaitForSeconds(5.0f);

		// Learn how to upgrade car in main menu
		ShowGUI("Collect coins to upgrade your car.\nUnlock Super Weapons at max level!", new Rect(0.0f,
																			  0.0f,
																			  sw,
																			  sh));
		yield return new WaitForSeconds(2.0f);

		// Tutorial ends here
		ShowGUI("That's it! You're ready to race!\nGood luck!", new Rect(0.0f, 0.0f, sw, sh), delegate() {
            gc.hudGUI.enableInput = true;
            AppEventManager.Instance.OnPause += gc.Pause;
			// Destroying the object also stops the coroutine and OnGUI, so no tutorial message or
			// button is left on screen.
			Destroy(gameObject);
		});
    }

    #endregion
}
