/*
 * Drives a rolling ball through a level. Trigger and collision callbacks only record requests:
 * boxes to break, a pending jump or acceleration, causes of death and grounding. FixedUpdate then
 * applies them in a fixed order before the steering, conveyor and wind forces and the forward
 * speed model. Forward progress is tracked apart from the rigidbody: speedForce is the target,
 * currentSpeed eases toward it, and speed exposes currentSpeed to MoveForward and the animation
 * event. Setup must run before any box is hit or Ignite is called, because only Recalculate fills
 * topSpeed, the steering values and the stoppingPower array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BallController : MonoBehaviour {

	/// <summary>
	/// Raised from FixedUpdate with the current forward speed, and only while that speed is above
	/// zero.
	/// </summary>
	public event UpdateAnimation onUpdateAnimation;

	public delegate void UpdateAnimation(float speed);

	/// <summary>
	/// Used as bit flags: MoveLeft and MoveRight OR their bits in, so input on both sides in one
	/// frame gives Both (3). MakeVectorFromControlDirection turns Both into no steering, and the
	/// tilt switch treats it like None.
	/// </summary>
	enum ControlDirection {
		None  = 0,
		Left  = 1,
		Right = 2,
		Both  = 3,
	}

	enum TypeJump {
		None = 0,
		
		Jump = 1,
		Leap = 2,
	}

	enum SlainBy {
		Roadkill,
		Drowned,
		Heavy,
		King,
		Stabbing,
		Slowly,
	}

	/// <summary>
	/// Lane width. With the ball scale it sets rangeOfMovement, the x limit held after the goal.
	/// </summary>
	public const float fieldWidth			  = 11.0f;
	public const float leapHeight             = 12.0f;
	/// <summary>
	/// Step by which currentSpeed moves toward speedForce in each fixed step; a running ball whose
	/// speedForce falls to this or below retires.
	/// </summary>
	public const float speedCutback           = 0.01f;
	public const float highestSpeedForce      = 1;
	/// <summary>
	/// Factor applied to speedForce in each fixed step once it is below lowSpeedForce.
	/// </summary>
	public const float reduceSpeed            = 0.97f;
	/// <summary>
	/// Used as the accelerator bonus, the per-step change of the tilt value moveForce, and the
	/// margin above lowSpeedForce that shows the low-speed effect.
	/// </summary>
	public const float accelerationSpeedForce = 0.1f;
	public const float jumpForce              = 8.0f;
	public const float leapForce              = 15.0f;
	public const float bumpForce              = 14.0f;
	public const float accelerationPerformance= 0.01f;

	public TypeCharacter typeCharacter;

	public BallArm     arm;
	public Transform   figure;
	
	public float ballSizeScale { get; private set; }
	public float speed { get { return currentSpeed; } }
	public bool isGrounded { get; private set; }
	public bool isRunning { get; private set; }
	public bool isDead { get; private set; }
	public bool isReachGoal { get; private set; }
	public bool isBlowing { get; private set; }
	public bool isTopSpeed { get { return speedForce >= topSpeed; } }
	/// <summary>
	/// While boost time remains, broken boxes take no speed away.
	/// </summary>
	private bool isProtectionFromBox { get { return boost > 0.0f; } }

	/// <summary>
	/// Filled by OnHitBox during trigger callbacks and emptied by DestroyBoxes at the start of the
	/// next FixedUpdate, so all boxes hit in one physics step are handled together.
	/// </summary>
	List<LevelBrickBox>    destroyBoxList = new List<LevelBrickBox>();
	/// <summary>
	/// Distinct materials in the current batch, so each breaking sound plays once per step however
	/// many boxes of that material broke.
	/// </summary>
	List<TypeBoxMaterial> destroyBoxMaterialList = new List<TypeBoxMaterial>();
	ControlDirection controlDirection;
	/// <summary>
	/// Direction saved by MoveReset. MoveUpdate compares it with controlDirection to restart the
	/// steering ramp when the input changes.
	/// </summary>
	ControlDirection previousControlDirection;
	LevelFieldConveyor.Direction conveyorDirection;
	bool   transportByConveyor;
	float  rangeOfMovement;
	/// <summary>
	/// Target forward speed. Boxes lower it, accelerators raise it up to topSpeed, and below
	/// lowSpeedForce it decays on its own.
	/// </summary>
	float  speedForce;
	/// <summary>
	/// Actual forward speed, moved toward speedForce by speedCutback in each fixed step and
	/// reported through speed.
	/// </summary>
	float  currentSpeed;
	float  topSpeed;
	float  controlInsensitivity;
	float  controlForce;
	/// <summary>
	/// Speed lost per broken box, indexed by the box's speed-effect level; allocated and filled by
	/// Recalculate.
	/// </summary>
	float[] stoppingPower;
	bool   goalFlag;
	TypeJump triggerJump;
	float jumpAltitude;
	bool triggerDeath;
	bool triggerAccel;
	
	/// <summary>
	/// Distinct causes of death waiting for MoveUpdate, which hands them to Dead on the next fixed
	/// step.
	/// </summary>
	Queue<SlainBy> causeOfDeath;
	
	float controlElapsed;
	float moveForce;
	Vector3 temporaryVector;
	TypeDirection blowingDirection;
	float blowingElapsed;
	bool  dontSlipOnIce;
	bool  dontFlowInTheWind;
	bool  captureTheBigCat;
	bool  dieHard;

	ScoreTable scoreTable;
	/// <summary>
	/// Seconds of boost left, counted down in Update.
	/// </summary>
	float boost;
	float lowSpeedForce;
	
	void Awake() {
		Time.timeScale = 1.0f;
		ballSizeScale  = TypeBallSizeExtension.ToScale(typeCharacter.BallSize());
		// Half of the width left after the ball's own size: for example, a scale of 1 gives (11 -
		// 1) * 0.5 = 5.
		rangeOfMovement = (fieldWidth - ballSizeScale) * 0.5f;
		causeOfDeath = new Queue<SlainBy>();
		
		temporaryVector = new Vector3();
	}
	
	void Start() {
		BowlingManager.Instance.levelCamera.Shake(false);
		BowlingManager.Instance.levelCamera.traceHorizontal = true;
		// Release removes this handler again.
		BowlingManager.Instance.onPause += OnPause;
		controlElapsed = 0.0f;
		scoreTable = new ScoreTable();
	}

	void Update() {
		if (isDead) {
			return;
		}
		// Boost ends when the timer reaches zero; Recalculate with no bonus restores the base
		// stats, but speedForce is left as it is.
		if (boost > 0.0f) {
			float previous = boost;
			boost -= Time.deltaTime;
			if (boost <= 0.0f) {
				BowlingManager.Instance.effect.StopBoost();
				Recalculate (0, 0, 0);
			}
			else if (previous > 3.0f && boost <= 3.0f) {
				BowlingManager.Instance.effect.PerformBoost (true);
			}
		}
		// Set by trigger callbacks and handled here, so several pickups in one physics step give
		// at most one voice roll.
		if (cryFlag) {
			cryFlag = false;
			Cry ();
		}
	}

	void OnDestroy() {
		Destroy (gameObject);
	}
	
	void FixedUpdate() {
		if (BowlingManager.Instance.isPaused) {
			return;
		}

		// Boxes are handled first so their speed loss is already in speedForce when MoveUpdate
		// checks lowSpeedForce and SpeedUpdate eases toward it.
		DestroyBoxes();

		MoveUpdate ();
		SpeedUpdate ();
		if (speed > 0.0f && onUpdateAnimation != null) {
			onUpdateAnimation (speed);
		}
		ControlSE ();

		// Grounding and conveyor flags last one step only. Collision callbacks run after the
		// physics step and set them again while contact lasts, so MoveLeft and MoveRight fail as
		// soon as contact ends.
		isGrounded = false;
		transportByConveyor = false;

		rigidbody.WakeUp ();
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.tag.StartsWith("Ground")) {
			BowlingManager.Instance.levelCamera.traceVertical = false;
			BowlingManager.Instance.levelCamera.traceFlag = false;
			isGrounded = true;
			if (collision.gameObject.tag == "Ground Conveyor") {
				transportByConveyor = true;
				// The conveyor's direction is read only on first contact; OnCollisionStay
				// refreshes the flag, not the direction.
				conveyorDirection = collision.transform.parent.GetComponent<LevelFieldConveyor>().GetDirection ();
			}
		}
	}

	void OnCollisionStay(Collision collision) {
		if (collision.gameObject.tag.StartsWith("Ground")) {
			isGrounded = true;
			if (collision.gameObject.tag == "Ground Conveyor") {
				transportByConveyor = true;
			}
		}
	}

	void OnTriggerEnter(Collider collider) {
		switch (collider.tag) {
			// Deaths are only queued here; the effects run in Dead during the next FixedUpdate.
			case "Dead":
				KillBall (SlainBy.Roadkill);
				break;
			case "Fall":
				KillBall (SlainBy.Drowned);
				break;
			case "Stab":
				KillBall (SlainBy.Stabbing);
				break;

			case "Item":
				cryFlag = true;
				OnHitItem (collider.GetComponent<LevelBrickItem>());
				break;
			case "Pin":
				cryFlag = true;
				OnHitPin (collider.GetComponent<LevelBrickPin>());
				break;
			case "Jump":
				OnHitJump (collider.GetComponent<LevelBrickJump>());
				break;
			case "Accelerator":
				cryFlag = true;
				OnHitAccelerator (collider.GetComponent<LevelBrickAccelerator>());
				break;
			case "System":
				OnHitSystem (collider.GetComponent<LevelBrickSystem>());
				break;
			case "Box":
				cryFlag = true;
				OnHitBox (collider.GetComponent<LevelBrickBox>());
				break;
			case "Bumper":
				cryFlag = true;
				OnHitBumper (collider.GetComponent<LevelBrickBumper>());
				break;
			case "Sensor":
				collider.GetComponent<LevelBrickSensor>().Perform();
				break;
			case "Shutter":
				cryFlag = true;
				OnHitShutter (collider.GetComponent<LevelBrickSensoredShutter> ());
				break;
			case "Card":
				cryFlag = true;
				OnHitCard (collider.GetComponent<LevelBrickCard>());
				break;
			case "Bus":
				cryFlag = true;
				BowlingScorer.Instance.CountOnTheBus();
				// Disabling the collider makes this count once per object.
				collider.enabled = false;
				break;
			case "JumpOver":
				BowlingScorer.Instance.CountJumpOver();
				collider.enabled = false;
				break;
			case "Territory":
				BowlingScorer.Instance.CountTerritory();
				collider.transform.parent.GetComponent<LevelBrickTerritory>().Contact();
				break;
		}
	}

	void OnTriggerStay(Collider collider) {
		switch (collider.tag) {
			case "Wind":
				// Stored every physics step while inside the wind; MoveUpdate consumes and clears
				// it, so the wind stops when this stops being called.
				blowingDirection = collider.GetComponent<LevelBrick>().direction;
				break;
		}
	}
	
	public void MoveLeft() {
		// Steering is accepted only on the ground and while alive.
		if (!isGrounded || isDead) {
			return;
		}
		controlDirection |= ControlDirection.Left;
	}

	public void MoveRight() {
		if (!isGrounded || isDead) {
			return;
		}
		controlDirection |= ControlDirection.Right;
	}

	/// <summary>
	/// Expected once per input cycle: the saved value lets MoveUpdate see a change of direction,
	/// and clearing lets the next MoveLeft or MoveRight set fresh bits.
	/// </summary>
	public void MoveReset() {
		previousControlDirection = controlDirection;
		controlDirection = ControlDirection.None;
	}

	public void MoveForward() {
		// Moves along +z by currentSpeed on each call.
		rigidbody.MovePosition(rigidbody.position + Vector3.forward * speed);
	}

	public void Ignite() {
		controlDirection = ControlDirection.None;
		// Starts at full speed, so topSpeed must already be set by Setup.
		speedForce       = topSpeed;
		moveForce        = 0.0f;
		figure.localEulerAngles = Vector3.zero;

		BowlingAudio.Instance.PlayRolling();
		TinyAudio.PlaySE(BowlingAudio.Instance.clip.start);
		TinyAudio.PlaySE(BowlingAudio.Instance.clip.ignition);
		isRunning        = true;
	}

	public void Release() {
		BowlingManager.Instance.onPause -= OnPause;
	}
	
	/// <summary>
	/// Rebuilds the derived stats from the base attributes plus bonus levels. Boost passes 10 to
	/// each level, which the clamps below reduce to the last table entry.
	/// </summary>
	void Recalculate(int speedLevel, int controlLevel, int enduranceLevel) {
		BowlingConfig config = BowlingManager.Instance.config;

		int speedInfo = currentAttributes.speed + speedLevel;
		int maneuverInfo = currentAttributes.maneuver + controlLevel;
		int endurance = currentAttributes.endurance + enduranceLevel;

		// Only the upper end is clamped; the sum is used as an index as it is.
		if (speedInfo >= config.speed.Length) {
			speedInfo = config.speed.Length - 1;
		}
		if (maneuverInfo >= config.maneuver.Length) {
			maneuverInfo = config.maneuver.Length - 1;
		}
		if (endurance >= config.endurance.Length) {
			endurance = config.endurance.Length - 1;
		}
		
		lowSpeedForce        = config.lowSpeed;
		topSpeed             = config.speed[speedInfo];
		controlInsensitivity = config.maneuver[maneuverInfo].insensitivity;

		// In the ice area steering ramps up more slowly, unless the DontSlipOnIce perk is present.
		if (BowlingManager.Instance.typeArea == TypeArea.IceCave && dontSlipOnIce == false) {
			controlInsensitivity += config.freezedControlInsensitivity;
		}

		controlForce  = config.maneuver[maneuverInfo].force;

		// Allocated once, sized to the config table, and refilled on each later call.
		if (stoppingPower == null) {
			stoppingPower = new float[config.stoppingPower.Length];
		}

		if (dieHard) {
			for (int i = 0; i < config.stoppingPower.Length; i++) {
				stoppingPower[i] = 0;
			}
		}
		else {
			for (int i = 0; i < config.stoppingPower.Length; i++) {
				// Endurance lowers the loss, with a floor. For example, base 0.3, delta 0.05 and
				// endurance value 2 give 0.2; a cutback of 0.25 would raise it to 0.25.
				stoppingPower[i] = config.stoppingPower[i] - config.stoppingPowerDelta * config.endurance[endurance];
				if (stoppingPower[i] < config.stoppingPowerCutback) {
					stoppingPower[i] = config.stoppingPowerCutback;
				}
			}
		}

		armMagic = config.armMagic;
	}

	bool CheckPerk(TypePerk[] perks, TypePerk target) {
		foreach (var perk in perks) {
			if (perk == target) {
				return true;
			}
		}
		return false;
	}

	CharacterAttributes currentAttributes;
	/// <summary>
	/// Stores the attributes, reads the perk flags that later logic depends on, and computes the
	/// base stats.
	/// </summary>
	public void Setup(MasterCharacter.Detail detail) {
		currentAttributes = detail.attributes;
		dontSlipOnIce     = CheckPerk(detail.perks, TypePerk.DontSlipOnIce);
		dontFlowInTheWind = CheckPerk(detail.perks, TypePerk.DontFlowInTheWind);
		captureTheBigCat  = CheckPerk(detail.perks, TypePerk.CaptureTheBigCat);
		dieHard           = CheckPerk(detail.perks, TypePerk.DieHard);

		bool appearAnytime = CheckPerk(detail.perks, TypePerk.CardAppearAnytime);
		if (appearAnytime) {
			BowlingManager.Instance.OverrideCard(true);
		}

		Recalculate (0, 0, 0);
	}

	void DestroyBoxes() {
		if (destroyBoxList.Count > 0) {
			foreach (var box in destroyBoxList) {
				box.Contact();
				var speedEffectLevel =  box.type.SpeedEffectLevel();
				BowlingScorer.Instance.CountBox(box.type);

				if (destroyBoxMaterialList.Contains(box.type) == false) {
					destroyBoxMaterialList.Add(box.type);
				}
				if (!isProtectionFromBox) {
					// The box type's speed-effect level picks the stoppingPower entry, so heavier
					// types can cost more speed.
					speedForce -= stoppingPower[speedEffectLevel];
				}
			}

			if (speedForce < 0.0f) {
				speedForce = 0.0f;
			}

			foreach (var materialType in destroyBoxMaterialList) {
				switch (materialType) {
				// 段ボール
				case TypeBoxMaterial.Cardboard:
					TinyAudio.PlaySE(BowlingAudio.Instance.clip.destroyCardboardBox);
					break;
				// 木
				case TypeBoxMaterial.Wood:
					TinyAudio.PlaySE(BowlingAudio.Instance.clip.destroyBox);
					break;
				// 鉄
				case TypeBoxMaterial.Iron:
					TinyAudio.PlaySE(BowlingAudio.Instance.clip.destroyIronBox);
					break;
				// 氷
				case TypeBoxMaterial.Ice:
					TinyAudio.PlaySE(BowlingAudio.Instance.clip.destroySnowman);
					break;
				default:
					break;
				}
			}
			destroyBoxList.Clear();
			destroyBoxMaterialList.Clear();
		}
	}

	void MoveUpdate() {

		// Conveyor pushes apply only while the conveyors are globally active, and retiring turns
		// that off.
		bool isTransportByConveyor = transportByConveyor && LevelFieldConveyor.isActive;
		
		// Queued causes are applied before any other movement, so a death in the last physics step
		// cancels this step's jump, acceleration and steering.
		if (causeOfDeath.Count > 0) {
			Dead ();
		}
		if (isDead == false) {
			if (triggerJump != TypeJump.None) {
				// The trigger is cleared after Jump because Jump reads it to choose between a leap
				// and a jump.
				Jump();
				triggerJump = TypeJump.None;
			}

			if (triggerAccel) {
				AddSpeed ();
				triggerAccel = false;
				BowlingScorer.Instance.CountAccelerator ();
			}
			
			if (controlDirection != ControlDirection.None) {
				if (previousControlDirection != controlDirection) {
					controlElapsed = 0.0f;
				}
				controlElapsed += Time.fixedDeltaTime;

				// Steering ramps up linearly after a change of direction. For example,
				// insensitivity 0.2 with 0.02 s steps gives rates 0.1, 0.2, and so on, reaching
				// full force after 10 steps. An insensitivity of zero gives full force at once.
				float rate = controlElapsed < controlInsensitivity ? controlElapsed / controlInsensitivity : 1.0f;
				Vector3 force = MakeVectorFromControlDirection (controlDirection) * controlForce * rate;
				// Below lowSpeedForce the ball cannot be steered, although the conveyor push below
				// still applies.
				if (speedForce < lowSpeedForce) {
					force = Vector3.zero;
				}

				if (isTransportByConveyor) {
					if (conveyorDirection == LevelFieldConveyor.Direction.LeftToRight) {
						force += Vector3.right * 2.5f;
					}
					else {
						force += Vector3.left  * 2.5f;
					}
					// The conveyor push is already in the steering force, so the velocity-change
					// push below is skipped for this step.
					isTransportByConveyor = false;
				}
			
				rigidbody.AddForce(force);
			}
			
		}

		// Without steering, the conveyor adds velocity directly each step until the ball's x speed
		// reaches 2.5 in the belt's direction.
		if (isTransportByConveyor) {
			if (conveyorDirection == LevelFieldConveyor.Direction.LeftToRight) {
				if (rigidbody.velocity.x < 2.5f) {
					rigidbody.AddForce(Vector3.right * 2.5f * Time.fixedDeltaTime, ForceMode.VelocityChange);
				}
			}
			else {
				if (rigidbody.velocity.x > -2.5f) {
					rigidbody.AddForce(Vector3.left * 2.5f * Time.fixedDeltaTime, ForceMode.VelocityChange);
				}
			}
		}
		
		if (isReachGoal) {
			LimitMoveAfterGoal ();
		}
		
		if (isDead == false) {
			// モーションの制御
			switch (controlDirection) {
			// Covers None and Both: moveForce moves back toward zero by 0.1 per step.
			default:
				if (moveForce > 0.0f) {
					moveForce -= accelerationSpeedForce;
				}
				else if (moveForce < 0.0f) {
					moveForce += accelerationSpeedForce;
				}
				BowlingManager.Instance.effect.sideslip.SetDirection (SideslipEffect.Direction.None);
				break;

			case ControlDirection.Left:
				moveForce += accelerationSpeedForce;
				if (moveForce > 1.0f) {
					moveForce = 1.0f;
				}
				// The sideslip effect shows when the ball is steered against its current sideways
				// motion.
				if (rigidbody.velocity.x > 0.0f) {
					BowlingManager.Instance.effect.sideslip.SetDirection (SideslipEffect.Direction.Right);
				}
				else {
					BowlingManager.Instance.effect.sideslip.SetDirection (SideslipEffect.Direction.None);
				}
				break;

			case ControlDirection.Right:
				moveForce -= accelerationSpeedForce;
				if (moveForce < -1.0f) {
					moveForce = -1.0f;
				}
				if (rigidbody.velocity.x < 0.0f) {
					BowlingManager.Instance.effect.sideslip.SetDirection (SideslipEffect.Direction.Left);
				}
				else {
					BowlingManager.Instance.effect.sideslip.SetDirection (SideslipEffect.Direction.None);
				}
				break;
			}
			
			if (blowingDirection != TypeDirection.None) {
				blowingElapsed += Time.fixedDeltaTime;
				float blowingPower;
				// No push during the first second in the wind, then a ramp to full strength at
				// three seconds. For example, at 2 s power is 0.5, and the force is 3 * 0.5 * 0.5
				// = 0.75.
				blowingPower  = (blowingElapsed - 1.0f) / 2.0f;
				blowingPower = Mathf.Clamp (blowingPower, 0.0f, 1.0f);

				if (blowingDirection == TypeDirection.East) {
					// The perk removes the push but keeps the wind effect.
					if (dontFlowInTheWind == false) {
						rigidbody.AddForce(Vector3.left  * 3.0f * blowingPower * blowingPower);
					}
					BowlingManager.Instance.effect.PerformWind(true, false);
				}
				else if (blowingDirection == TypeDirection.West) {
					if (dontFlowInTheWind == false) {
						rigidbody.AddForce(Vector3.right  * 3.0f * blowingPower * blowingPower);
					}
					BowlingManager.Instance.effect.PerformWind(true, true);
				}
				isBlowing = true;
				blowingDirection = TypeDirection.None;
			}
			else if (isBlowing) {
				// Leaving the wind resets the ramp, so the next gust again starts with one calm
				// second.
				blowingElapsed = 0.0f;
				BowlingManager.Instance.effect.PerformWind(false, false);
				isBlowing = false;
			}
			
			// Tilts the figure around z by up to 15 degrees either way, following moveForce.
			figure.localEulerAngles = Vector3.forward * BallController.leapForce * Mathf.Clamp(moveForce, -1.0f, 1.0f);
		}
	}

	/// <summary>
	/// Pulls the ball back to within rangeOfMovement on either side when it has drifted past it.
	/// </summary>
	void LimitMoveAfterGoal() {
		// ゴールから脱線できないように、脱線を回避する
		if (rigidbody.position.x > rangeOfMovement) {
			temporaryVector.Set(rangeOfMovement, rigidbody.position.y, rigidbody.position.z);
			rigidbody.MovePosition(temporaryVector);
		}
		if (rigidbody.position.x < -rangeOfMovement) {
			temporaryVector.Set(-rangeOfMovement, rigidbody.position.y, rigidbody.position.z);
			rigidbody.MovePosition(temporaryVector);
		}
	}
	
	/// <summary>
	/// Both and None give a zero vector, so conflicting input produces no force.
	/// </summary>
	Vector3 MakeVectorFromControlDirection(ControlDirection direction) {
		switch (direction) {
		case ControlDirection.Left:
			return Vector3.left;
		case ControlDirection.Right:
			return Vector3.right;
		default:
			return Vector3.zero;
		}
	}

	void SpeedUpdate() {
		// Below the low-speed threshold the target decays geometrically. For example, 0.5 becomes
		// 0.485 and then about 0.470, until it reaches speedCutback and the ball retires.
		if (speedForce < lowSpeedForce) {
			speedForce *= reduceSpeed;
		}

		// The increase is not clamped, so currentSpeed can pass speedForce by less than one step;
		// the next step's decrease then clamps it to speedForce.
		if (currentSpeed < speedForce) {
			currentSpeed += speedCutback;
		}
		else {
			currentSpeed -= speedCutback;
			if (currentSpeed < speedForce) {
				currentSpeed = speedForce;
			}
		}
		
		if (isRunning) {
			// Speed has run out. The death is queued only if the ball is still alive, moving level
			// parts are stopped, and the retire sequence starts. Since isRunning turns false, this
			// runs once.
			if (speedForce <= speedCutback) {
				if (isDead == false) {
					KillBall(SlainBy.Slowly);
				}
				LevelFieldConveyor.isActive = false;
				LevelMoveObject.isActive    = false;
				isRunning = false;
				BowlingManager.Instance.NextSequence(BowlingSequence.Retire);
			}
			else {
				// The low-speed and top-speed effects each switch only when their flag changes,
				// not on every step.
				if (speedForce < lowSpeedForce + accelerationSpeedForce) {
					if (lowSpeedFlag == false) {
						lowSpeedFlag = true;
						BowlingManager.Instance.effect.PerformLowSpeed(lowSpeedFlag);
					}
				}
				else if (lowSpeedFlag) {
					lowSpeedFlag = false;
					BowlingManager.Instance.effect.PerformLowSpeed(lowSpeedFlag);
				}

				if (speedForce >= topSpeed) {
					if (topSpeedFlag == false) {
						BowlingManager.Instance.effect.PerformTopSpeed(true);
						topSpeedFlag = true;
					}
				}
				else if (topSpeedFlag) {
					BowlingManager.Instance.effect.PerformTopSpeed (false);
					topSpeedFlag = false;
				}
			}
		}
	}
	
	void ControlSE() {
		// Rolling sound is muted in the air and stopped when speed is below speedCutback;
		// otherwise the speed is passed to it.
		BowlingAudio.Instance.MuteRolling (!isGrounded);
		var speedAbs = Mathf.Abs(speed);
		if (speedAbs < speedCutback) {
			BowlingAudio.Instance.StopRolling ();
		}
		else {
			BowlingAudio.Instance.ChangeRolling (speedAbs, 1.0f);
		}
	}

	void OnPause(bool flag) {
		BowlingAudio.Instance.PauseRolling (flag);
	}
	
	/// <summary>
	/// Adds one accelerator step, clamped to topSpeed; nothing happens once the ball is dead.
	/// </summary>
	void AddSpeed() {
		if (isDead == false) {
			BowlingManager.Instance.effect.acceleration.Play(1.0f);
			TinyAudio.PlaySE(BowlingAudio.Instance.clip.accel);
			speedForce += accelerationSpeedForce;
			if (speedForce > topSpeed) {
				speedForce = topSpeed;
			}
		}
	}

	void OnHitBox(LevelBrickBox box) {
		// The box is only queued here; DestroyBoxes applies the speed loss and the sound.
		if (box.acquired) {
			return;
		}
		destroyBoxList.Add (box);
	}
	
	/// <summary>
	/// flag marks a pin knocked down by contact, which gets the hit effect and may count as a
	/// strike. Heavy and King pins need the CaptureTheBigCat perk; without it they kill the ball
	/// and are only touched. With the perk they score as normal pins.
	/// </summary>
	void OnHitPin(LevelBrickPin pin) {
		if (pin.acquired) {
			return;
		}

		bool flag = false;
		switch (pin.pinType) {
			case PinType.Normal:
				pin.Acquire();
				flag = true;
				BowlingScorer.Instance.AddPoints(scoreTable.rawNormalPin, BowlingScore.Type.NormalPin);
				BowlingScorer.Instance.CountPin(pin.pinType);
				break;
			case PinType.Heavy:
				if (captureTheBigCat) {
					pin.Acquire();
					flag = true;
					BowlingScorer.Instance.AddPoints(scoreTable.rawNormalPin, BowlingScore.Type.NormalPin);
					BowlingScorer.Instance.CountPin(pin.pinType);
				}
				else {
					KillBall(SlainBy.Heavy);
					pin.Contact();
				}
				break;
			case PinType.King:
				if (captureTheBigCat) {
					pin.Acquire();
					flag = true;
					BowlingScorer.Instance.AddPoints(scoreTable.rawNormalPin, BowlingScore.Type.NormalPin);
					BowlingScorer.Instance.CountPin(pin.pinType);
				}
				else {
					KillBall(SlainBy.King);
					pin.Contact();
				}
				break;
			case PinType.Bonus:
				// Bonus pins are acquired with their own score and notice but leave flag false, so
				// they never show the hit effect or count as a strike.
				TinyAudio.PlaySE(BowlingAudio.Instance.clip.bonus);
				pin.Acquire();
				BowlingScorer.Instance.AddPoints(scoreTable.rawBonusPin, BowlingScore.Type.BonusPin);
				BowlingScorer.Instance.CountPin(pin.pinType);
				BowlingManager.Instance.effect.PerformHitBonus (pin.transform.position);
				BowlingUINotification.Instance.Perform(BowlingUINotification.Type.BonusPin, scoreTable.bonusPin);
				break;
		}
		if (flag) {
			BowlingManager.Instance.effect.PerformHit(pin.transform.position);
			// A large pin knocked down after the goal extends the arm in proportion to current
			// speed and records the strike.
			if (isReachGoal && pin.isLarge) {
				// ゴール後に大きいピン
				arm.Expand(speed * armMagic);
				BowlingScorer.Instance.CountStrike();
				if (BowlingScorer.Instance.isStrike) {
					BowlingScorer.Instance.AddPoints(scoreTable.rawStrike, BowlingScore.Type.Strike);
				}
			}
		}

	}
	
	void OnHitItem(LevelBrickItem item) {
		if (item.acquired) {
			return;
		}
		BowlingScorer.Instance.CountItem();
		switch (item.type) {
			case LevelBrickItem.TypeItem.Boost:
				TinyAudio.PlaySE(BowlingAudio.Instance.clip.item);
				BowlingManager.Instance.effect.PerformBoost(false);
				// Bonus levels of 10 push every stat to the last table entry; speed jumps straight
				// to that top speed for ten seconds.
				Recalculate(10, 10, 10);
				speedForce = topSpeed;
				boost = 10.0f;
				break;
		}
		item.Acquire ();
	}
	
	void OnHitJump(LevelBrickJump jump) {
		if (jump.acquired) {
			return;
		}
		jump.Contact();
		if (jump.type == LevelBrickJump.Type.Jump) {
			// A normal jump never replaces a pending one, while a leap always overrides it.
			if (triggerJump == TypeJump.None) {
				triggerJump = TypeJump.Jump;
			}
		}
		else if (jump.type == LevelBrickJump.Type.Leap) {
			triggerJump = TypeJump.Leap;
		}
		// The jump object's height is where Jump places the ball before the impulse.
		jumpAltitude = jump.transform.position.y;
	}
	
	void OnHitSystem(LevelBrickSystem sys) {
		if (sys.acquired) {
			return;
		}
		switch (sys.type) {
			// Guarded by isRunning so the finish sequence starts only once.
			case LevelBrickSystem.Type.EndOfField:
				if (isRunning) {
					isRunning = false;
					BowlingManager.Instance.effect.Stop ();
					StopBall ();
					rigidbody.velocity = Vector3.zero;
					arm.gameObject.SetActive (false);
					BowlingManager.Instance.NextSequence(BowlingSequence.Finish);
				}
				break;
			case LevelBrickSystem.Type.Goal:
				// Setting isReachGoal enables LimitMoveAfterGoal on every later fixed step.
				if (isReachGoal == false) {
					BowlingManager.Instance.levelCamera.traceHorizontal = false;
					isReachGoal = true;
					BowlingManager.Instance.NextSequence(BowlingSequence.Goal);
					arm.gameObject.SetActive (true);
				}
				break;
			case LevelBrickSystem.Type.GoalFlag:
				if (goalFlag == false) {
					goalFlag = true;
					BowlingSubtitle.Instance.PerformGoal(BowlingScorer.Instance.isStrike);
					BowlingScorer.Instance.MakeStrikeResult ();
				}
				break;
		}
		sys.Perform();
	}

	void OnHitBumper(LevelBrickBumper bumper) {
		// The sign of the x distance picks the side; a distance of zero counts as the right side.
		// Velocity toward the bumper is removed, the ball is placed just outside the bumper radius
		// plus half its size, and it is pushed away with bumpForce.
		float distance = base.rigidbody.transform.position.x - bumper.transform.position.x;

		if (distance < 0.0f) {
			if (base.rigidbody.velocity.x > 0.0f) {
				base.rigidbody.velocity = Vector3.up * base.rigidbody.velocity.y + 
					Vector3.forward * base.rigidbody.velocity.z;
			}
			temporaryVector.Set(
			                    bumper.transform.position.x - (bumper.radius + ballSizeScale * 0.5f),
			                    base.rigidbody.position.y,
			                    base.rigidbody.position.z);
			base.rigidbody.MovePosition(temporaryVector);
			base.rigidbody.AddForce (Vector3.left  * BallController.bumpForce, ForceMode.Impulse);
		}
		else {
			if (base.rigidbody.velocity.x < 0.0f) {
				base.rigidbody.velocity = Vector3.up * base.rigidbody.velocity.y +
					Vector3.forward * base.rigidbody.velocity.z;
			}
			temporaryVector.Set(
			                    bumper.transform.position.x + (bumper.radius + ballSizeScale * 0.5f),
			                    base.rigidbody.position.y,
			                    base.rigidbody.position.z);
			base.rigidbody.MovePosition(temporaryVector);
			base.rigidbody.AddForce (Vector3.right * BallController.bumpForce, ForceMode.Impulse);
		}
		TinyAudio.PlaySE (BowlingAudio.Instance.clip.bumper);
		bumper.Contact();
	}
	
	void OnHitShutter(LevelBrickSensoredShutter shutter) {
		if (shutter.PassThrough()) {
		}
		else {
			KillBall(SlainBy.Roadkill);
		}
	}
	
	void OnHitAccelerator (LevelBrickAccelerator accelerator) {
		if (accelerator.acquired) {
			return;
		}
		accelerator.Contact();
		triggerAccel = true;
	}

	void OnHitCard(LevelBrickCard card) {
		if (card.acquired) {
			return;
		}
		TinyAudio.PlaySE (BowlingAudio.Instance.clip.card);
		BowlingManager.Instance.effect.PerformHitCard ();
		BowlingScorer.Instance.CountCard();
		BowlingUINotification.Instance.Perform(BowlingUINotification.Type.Card, 0);
		card.Acquire ();
	}

	public void Stop() {
		// Full stop, including vertical velocity; StopBall below keeps y velocity so the ball
		// still falls.
		currentSpeed = 0.0f;
		speedForce = 0.0f;
		rigidbody.velocity = Vector3.zero;
	}

	void StopBall() {
		speedForce = 0.0f;
		rigidbody.velocity = Vector3.up * rigidbody.velocity.y;
	}

	void Jump() {
		// Places the ball at the jump's height plus half its scale, then zeroes vertical velocity
		// so the impulse always gives the same rise.
		temporaryVector.Set(rigidbody.position.x, jumpAltitude + ballSizeScale * 0.5f, rigidbody.position.z);
		rigidbody.MovePosition(temporaryVector);
		rigidbody.velocity = Vector3.right * rigidbody.velocity.x + Vector3.forward * rigidbody.velocity.z;
		if (triggerJump == TypeJump.Leap) {
			rigidbody.AddForce(Vector3.up * BallController.leapForce, ForceMode.Impulse);
			BowlingManager.Instance.levelCamera.traceVertical = true;
			TinyAudio.PlaySE(BowlingAudio.Instance.clip.leap);
			TinyAudio.PlaySE(BowlingAudio.Instance.clip.voice03);
		}
		else {
			BowlingManager.Instance.levelCamera.traceFlag = true;
			rigidbody.AddForce(Vector3.up * BallController.jumpForce, ForceMode.Impulse);
			TinyAudio.PlaySE(BowlingAudio.Instance.clip.jump);
		}
	}
	
	void Roadkill () {
		BowlingManager.Instance.effect.PerformDeathHit (transform.position);
		TinyAudio.PlaySE (BowlingAudio.Instance.clip.deathHit);
		StopBall();
		BowlingManager.Instance.levelCamera.traceHorizontal = false;
		BowlingManager.Instance.levelCamera.Shake (true);
		// The ball is knocked upward only when it was moving faster than 0.3 (30 speedCutback
		// steps).
		if (currentSpeed > BallController.speedCutback * 30) {
			rigidbody.AddForce (Vector3.up * 4.0f, ForceMode.Impulse);
		}
		currentSpeed = 0.0f;
	}

	void FatalStabbing () {
		currentSpeed = 0.0f;
		StopBall();
		rigidbody.AddForce (Vector3.up * 7.0f, ForceMode.Impulse);
		BowlingManager.Instance.levelCamera.traceVertical = true;
	}

	void Drown() {
		BowlingManager.Instance.effect.PerformSplash (transform.position);
		TinyAudio.PlaySE (BowlingAudio.Instance.clip.fallWater);
		currentSpeed = 0.0f;
		StopBall();
	}

	void Blown() {
		BowlingManager.Instance.effect.PerformDeathHit (transform.position);
		TinyAudio.PlaySE (BowlingAudio.Instance.clip.heavy);
		currentSpeed = 0.0f;
		StopBall();
		rigidbody.AddForce (Vector3.up  * 10.0f, ForceMode.Impulse);
	}
	
	void Eaten() {
		TinyAudio.PlaySE (BowlingAudio.Instance.clip.voice05);
		currentSpeed = 0.0f;
		StopBall();
		BowlingCharacterCutIn.Instance.PerformKing ();
	}

	void KillBall(SlainBy cause ) {
		// A cause already queued is not queued twice, so several hits of one kind in a step give
		// one death effect.
		if (causeOfDeath.Contains(cause) == false) {
			causeOfDeath.Enqueue(cause);
		}
	}
	
	/// <summary>
	/// Runs the death effect of every queued cause in order, then clears pending jumps and
	/// accelerations. Once isDead is set, later calls return early without draining the queue.
	/// </summary>
	void Dead () {
		BowlingManager.Instance.effect.Stop ();

		if (isDead) {
			return;
		}
		while (causeOfDeath.Count > 0) {
			var cause = causeOfDeath.Dequeue();
			switch (cause) {
			case SlainBy.Roadkill:
				Roadkill();
				break;
			case SlainBy.Drowned:
				Drown();
				break;
			case SlainBy.Heavy:
				Blown();
				break;
			case SlainBy.King:
				Eaten();
				break;
			case SlainBy.Stabbing:
				FatalStabbing();
				break;
			case SlainBy.Slowly:
				currentSpeed = 0.0f;
				StopBall();
				break;
			}
		}

		triggerJump  = TypeJump.None;
		triggerAccel = false;
		isDead = true;
	}

	bool lowSpeedFlag = false;
	bool topSpeedFlag = false;

	void Cry() {
		// A 30 percent chance per call, then one of three voice clips with equal odds.
		if(UnityEngine.Random.Range(0, 100) < 30){
			int rand = UnityEngine.Random.Range(0, 3);
			switch (rand) {
			case 0:
				TinyAudio.PlaySE (BowlingAudio.Instance.clip.voice01);
				break;
			case 1:
				TinyAudio.PlaySE (BowlingAudio.Instance.clip.voice02);
				break;
			case 2:
				TinyAudio.PlaySE (BowlingAudio.Instance.clip.voice04);
				break;
			}
		}
	}


	float armMagic;
	bool cryFlag = false;

	/// <summary>
	/// Point values read from MasterData, multiplied by 100 when the table is built in Start. For
	/// example, a normalPin of 5 gives 500, and later changes to MasterData do not affect these raw
	/// values.
	/// </summary>
	class ScoreTable {

		public int rawNormalPin;
		public int rawBonusPin;
		public int rawStrike;

		public ScoreTable () {
			rawNormalPin = this.normalPin * 100;
			rawBonusPin = this.bonusPin * 100;
			rawStrike = this.strike * 100;
		}

		public int normalPin { get { return MasterData.score.normalPin; } }
		public int bonusPin { get { return MasterData.score.bonusPin; } }
		public int strike { get { return MasterData.score.strike; } }
	}
}
