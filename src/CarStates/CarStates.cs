/*
 * Holds the car's per-state behaviour: Car calls EnterState and ExitState around each switch and
 * forwards Update and FixedUpdate to the current state. The idle and lane-switch states set
 * sideways and forward velocity every fixed step and accelerate only while grounded. The crash and
 * explosion states stop setting velocity and let physics move the car. A crash ends by steering
 * back to the nearest lane, and an explosion ends by destroying the car's GameObject.
 */
using System;
using UnityEngine;

namespace CarStates {
	public abstract class CarState {
		protected Car car;

		public CarState(Car car_) {
			car = car_;
		}

		internal virtual void EnterState () {}
		internal virtual void Update() {}
		internal virtual void FixedUpdate() {}
		internal virtual void ExitState() {}
	}

	public class CrashedState : CarState {
		private float timer;

		public CrashedState(Car car) : base(car) {
		}

		internal override void EnterState () {
			timer = GameConstants.carCrashedDuration;
			// Clearing grounded turns Car's gravity back on, so the added velocity throws the car
			// into the air.
			this.car.grounded = false;
			this.car.rigidbody.velocity += GameConstants.carCrashAddVelocity;
		}

		internal override void Update() {
			timer -= Time.deltaTime;
			if (timer < 0f) {
				this.car.MoveToClosestLane();
			}
		}

		internal override void ExitState() {
			// The forward speed left after the crash becomes the driving speed, so the car resumes
			// from it.
			this.car.currSpeed = this.car.rigidbody.velocity.z;
		}
	}

	public class ExplodedState : CarState {
		private float timer;
		
		public ExplodedState(Car car) : base(car) {
		}
		
		internal override void EnterState () {
			timer = GameConstants.carExplodedDuration;
			SoundFXManager.Instance.Play("CarExplosion");
			this.car.grounded = false;
			// With the ground check off, the car keeps falling through y = 0 until it is
			// destroyed.
			this.car.checkGround = false;
			this.car.animateRotation = false;
			this.car.rigidbody.constraints = RigidbodyConstraints.None;
			this.car.collider.isTrigger = true;
			this.car.rigidbody.velocity += GameConstants.carExplodeVelocity;
			this.car.rigidbody.angularVelocity = UnityEngine.Random.onUnitSphere * GameConstants.carExplodeAVelocity;

			GameVariables.carsDestroyed += 1;
		}
		
		internal override void Update() {
			timer -= Time.deltaTime;
			if (timer < 0f) {
				GameObject.Destroy(car.gameObject);
			}
		}
	}

	public class IdleState : CarState {
		public IdleState (Car car) : base(car) {}

		internal override void EnterState () {
			// Snaps x onto the lane centre, removing any overshoot left by a lane switch.
			car.rigidbody.position = new Vector3(car.currLane, car.rigidbody.position.y, car.rigidbody.position.z);
		}

		internal override void Update() {
			if (car.grounded) {
				car.Accelerate();
			}
		}

		internal override void FixedUpdate () {
			car.rigidbody.velocity = 
                new Vector3(0f, 
                            car.rigidbody.velocity.y, 
                            car.currSpeed);
		}
	}

	public class SwitchLanesState : CarState {
		private SwitchLaneDirection laneDirection;
		private float direction;
		private PlayerCarController player;

		public SwitchLanesState (Car car, bool right) : base(car) {
			laneDirection = right ? SwitchLaneDirection.Right : SwitchLaneDirection.Left;
			direction = right ? 1f : -1f;
			// Null on cars without a PlayerCarController, so those stop after one lane.
			player = car.gameObject.GetComponent<PlayerCarController>();
		}

		internal override void EnterState () {
			ChangeCurrLane((int)direction);
		}

		internal override void Update () {
			if (car.grounded) {
				car.Accelerate();
			}
		}

		internal override void FixedUpdate () {
			float dx = car.currLane - car.rigidbody.position.x;
			// True once x has reached or passed the target lane: moving right to lane 2 from x =
			// 2.05 gives dx = -0.05, and 1 * -0.05 <= 0.
			if (direction * dx <= 0f) {
				if (player == null 
				    || player.switchLaneInput != laneDirection 
				    || (int)direction * car.currLane >= GameConstants.LaneMax) {

					// Stop
					car.rigidbody.velocity = 
                        new Vector3(0f, 
                                    car.rigidbody.velocity.y, 
                                    car.currSpeed);
					car.SwitchToState(car.idleState);
					return;
				}
				else {
					// Switch in direction again
					ChangeCurrLane((int)direction);
				}
			}

			car.rigidbody.velocity = 
                new Vector3(direction * car.switchSpeed, 
                            car.rigidbody.velocity.y, 
                            car.currSpeed);
		}

		internal override void ExitState () {
		}

		private void ChangeCurrLane(int change) {
			car.currLane += change;
			// Keeps the target within GameConstants.LaneMin to LaneMax; at an edge the step leaves
			// currLane unchanged.
			car.currLane = Mathf.Min(car.currLane, GameConstants.LaneMax);
			car.currLane = Mathf.Max(car.currLane, GameConstants.LaneMin);
		}

		override public string ToString() {
			return "Switch" + laneDirection.ToString();
		}
	}
}
