/*
 * Drives one lane-based car through a state machine: five state objects are built in Start, and
 * the current one receives each Update and FixedUpdate. The car applies its own gravity and tilts
 * its body based on recent motion. Start must run before the per-frame code, since it sets
 * currState and seeds the position history. States read and write the internal fields such as
 * currLane, currSpeed and grounded. Any collision switches to the crashed state. Non-player cars
 * explode when they touch a weapon trigger or a player in star mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class Car : MonoBehaviour {
	public float initSpeed;
	public float acceleration = 1f;
	public float topSpeed = 10f;
	public float jumpHeight = 1f;
	public float switchSpeed = 2f;
	public float turnRadius = 1f;
	public float jumpRadius = 2f;
	public int turnLagFrames = 5;

    internal float currSpeed;
	internal int currLane;
	internal bool grounded;
	internal bool checkGround = true;
	internal bool animateRotation = true;

	/// <summary>
	/// Launch speed that peaks at jumpHeight under Physics.gravity, from v = sqrt(2gh); with
	/// gravity y of -9.81 and jumpHeight 1 it is about 4.43.
	/// </summary>
	private float jumpSpeed;
	internal CarStates.CarState idleState;
	internal CarStates.CarState switchRightState;
	internal CarStates.CarState switchLeftState;
	internal CarStates.CarState crashedState;
	internal CarStates.CarState explodedState;
	internal CarStates.CarState currState;
	internal bool isPlayer;
	/// <summary>
	/// Positions from recent fixed steps, oldest first; AnimateRotation keeps at most turnLagFrames
	/// of them and compares against the oldest.
	/// </summary>
	private LinkedList<Vector3> prevPositions;

    public float CurrentSpeed {
        get { return currSpeed; }
    }
    public CarStates.CarState State {
        get { return currState; }
    }

	void Start() {
		// Init states
		idleState = new CarStates.IdleState(this);
		switchRightState = new CarStates.SwitchLanesState(this, true);
		switchLeftState = new CarStates.SwitchLanesState(this, false);
		crashedState = new CarStates.CrashedState(this);
		explodedState = new CarStates.ExplodedState(this);
		currState = idleState;

		// Init speed
		currSpeed = initSpeed;

		// Init rigidbody
		rigidbody.useGravity = false;
		// The engine's gravity is off because HandleGravity adds its own, and rotation is frozen
		// so only AnimateRotation sets the heading.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

		// Init jump speed
		jumpSpeed = Mathf.Sqrt (2f * jumpHeight * -Physics.gravity.y);

		// Init previous positions
		prevPositions = new LinkedList<Vector3>();
		prevPositions.AddLast(rigidbody.position);

		// Check if this is the player
		isPlayer = gameObject.CompareTag("Player");

		// Switch to the nearest lane
		MoveToClosestLane();
	}
	
	void Update() {
		currState.Update();
	}

    void FixedUpdate() {
		currState.FixedUpdate();
		HandleGravity();
		if (animateRotation) {
			AnimateRotation();
		}
    }

	void OnCollisionEnter(Collision collision) {
		SwitchToState(crashedState);
	}

	void OnTriggerEnter(Collider other) {
		if (!isPlayer && other.CompareTag("Weapon")) {
			SwitchToState(explodedState);
			return;
		}
		if (!isPlayer && other.CompareTag("Player") && other.GetComponent<PlayerCarController>().HasStarMode) {
			SwitchToState(explodedState);
			return;
		}
	}
	
	public void SwitchToState(CarStates.CarState state) {
		// Re-entering the current state is skipped, so repeated collisions while crashed do not
		// restart its timer.
		if (currState == state) return;

		currState.ExitState();
		currState = state;
		currState.EnterState();
	}

    void HandleGravity() {
		if (checkGround) {
			// Landing means dropping below y = 0; the car is put just above ground with its
			// vertical speed cleared.
			if (!grounded && rigidbody.position.y < 0f) {
	            grounded = true;
	            rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0f, rigidbody.velocity.z);
	            rigidbody.position = new Vector3(rigidbody.position.x, float.Epsilon, rigidbody.position.z);
			}
		}

        if (!grounded) {
	        rigidbody.AddForce(Physics.gravity);
		}
    }

	void AnimateRotation() {
		Vector3 prevPos = prevPositions.First.Value;
        // Yaw comes from sideways drift over the lag: moving 1 unit right with turnRadius 1 gives
        // -atan2(-1, 1) = 45 degrees.
        float rZ = -Mathf.Rad2Deg * Mathf.Atan2(prevPos.x - rigidbody.position.x, turnRadius);
        float rX = Mathf.Rad2Deg * Mathf.Atan2(prevPos.y - rigidbody.position.y, jumpRadius);
        rigidbody.rotation = Quaternion.AngleAxis(rZ, Vector3.up) * Quaternion.AngleAxis(rX, Vector3.right);

        prevPositions.AddLast(rigidbody.position);
        if (prevPositions.Count > turnLagFrames) {
            prevPositions.RemoveFirst();
        }
	}

	public void Jump() {
		rigidbody.velocity = new Vector3 (rigidbody.velocity.x, jumpSpeed, rigidbody.velocity.z);
		grounded = false;
	}

    public void Accelerate() {
        if (topSpeed > 0f) {
            float g = acceleration / topSpeed;
            // Speed rises toward topSpeed and gains less the nearer it gets: with acceleration 1
            // and topSpeed 10, speed 0 gains 1 per second, speed 5 gains 0.5, speed 10 none.
            currSpeed += (acceleration - g * currSpeed) * Time.deltaTime;
        }
    }

    public void MoveToClosestLane() {
		// The lane is shifted one step back before the switch state steps it forward again, so the
		// car drives toward the rounded lane. A car already on a lane centre goes left and stays
		// on its lane.
		currLane = Mathf.RoundToInt(Mathf.Clamp(rigidbody.position.x, GameConstants.LaneMin, GameConstants.LaneMax));
		// Example: x = 1.3 rounds to 1, which is not above 1.3, so currLane becomes 2 and the left
		// switch steps it back to 1, driving 0.3 left.
		if (currLane > rigidbody.position.x) {
			currLane--;
			SwitchToState(switchRightState);
		}
		else {
			currLane++;
			SwitchToState(switchLeftState);
		}
    }
}
