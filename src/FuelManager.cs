/*
 * Tracks fuel in a left and a right tank and turns the amounts into aircraft mass and a sideways
 * centre-of-mass shift. Callers drive the changes through four methods: FuelMove moves fuel
 * between the tanks, Defuel dumps it, NotifyRefuelZone runs timed ground refuelling, and Consume
 * handles engine burn, leaks and the simulated tank pressures. Each of these scales by
 * Time.deltaTime, so it must be called on every frame where it applies. Defuel and
 * NotifyRefuelZone leave flags that Consume reads to set the pressures. UpdateEvery writes the
 * current quantities to the rigidbody.
 */
using UnityEngine;

public class FuelManager : UpdateEveryBase {

	public enum RefuelStateEnum {
		NonInZone,
		InZoneButEngineOn,
		InZoneStarting,
		InZoneRefueling,
		InZoneRefuelComplete
	}

	public enum TankPosition {
		Left,
		Right
	}

	/// <summary>
	/// Base mass read once in Awake; UpdateEvery rebuilds the mass from it instead of adding to the
	/// current mass.
	/// </summary>
	private float originalMass;

	/// <summary>
	/// Holds both tanks together; transfer and refuel cap each tank at half of this.
	/// </summary>
	public float FuelCapacity = 147800f;
	/// <summary>
	/// Mass added when the total equals FuelCapacity; it scales linearly, so half the fuel adds
	/// 25000.
	/// </summary>
	public float FuelMaxWeight = 50000f;
	public float extraMass;
	public float leftQuantity;
	public float rightQuantity;
	public float consumeFactor = 2.73f;
	/// <summary>
	/// Centre-of-mass X shift when one tank holds half the capacity and the other is empty.
	/// </summary>
	public float maxXAxisSbalance = 2;
	public const float normalPSI = 0.765f;
	[HideInInspector]
	public float leftPSI = normalPSI;
	[HideInInspector]
	public float rightPSI = normalPSI;
	/// <summary>
	/// Awake replaces this with FuelCapacity / 60, so at full input a half-capacity tank moves
	/// across in 30 seconds.
	/// </summary>
	public float fuelMoveVelocity = 750;
	/// <summary>
	/// Awake replaces this with FuelCapacity / 55; it is also the refuel rate, and half of it is
	/// the leak rate.
	/// </summary>
	public float defuelVelocity = 800;
	public Transform centerOfMass;
	public Rigidbody aircraftRigidBody;
	private Aircraft aircraft;
	public AudioSource fuelMoveAudio;
	/// <summary>
	/// Last flags passed to Defuel; Consume reads them to lower the matching pressure.
	/// </summary>
	private bool leftDefuelValue, rightDefuelValue;
	public DefuelEffect leftDefuel, rightDefuel;
	/// <summary>
	/// Seconds spent in the zone with every engine off before fuel starts to flow.
	/// </summary>
	private const int REFUEL_TIME_FOR_ACTIVATION = 6;
	/// <summary>
	/// True only on frames where NotifyRefuelZone adds fuel; Consume then raises both pressure
	/// targets.
	/// </summary>
	private bool isRefueling = false;
	private float refuelTimeLeftForStart = 0;
	private RefuelStateEnum refuelState;

	// Use this for initialization
	void Awake () {
		fuelMoveVelocity = FuelCapacity / 60;
		defuelVelocity = FuelCapacity / 55;        
		rightQuantity = leftQuantity = FuelCapacity / 2;
		originalMass = aircraftRigidBody.mass;
		aircraft = aircraftRigidBody.GetComponent<Aircraft>();
    }

    /// <summary>
    /// Arguments are fractions of half the capacity, so 0.5 gives 36950 with the default capacity.
    /// </summary>
    public void SetInitialQuantity(float left, float right) {
        leftQuantity = left * FuelCapacity / 2f;
        rightQuantity = right * FuelCapacity / 2f;
    }

	/// <summary>
	/// The sign of move picks the direction, with positive moving left to right; the magnitude
	/// scales the rate, volume and pitch, and zero fades the pump sound out.
	/// </summary>
	public void FuelMove(float move) {
		float consumption = fuelMoveVelocity * Mathf.Abs(move) * Time.deltaTime;
		if(consumption > 0) {
			fuelMoveAudio.volume = Mathf.Lerp(fuelMoveAudio.volume, Mathf.Abs(move), Time.deltaTime);
			fuelMoveAudio.pitch = Mathf.Lerp(fuelMoveAudio.pitch, 0.6f + Mathf.Abs(move) * 0.4f, Time.deltaTime);
			fuelMoveAudio.panStereo = move * 0.2f;
			if(fuelMoveAudio.isPlaying == false)
				fuelMoveAudio.Play();

			if(move > 0) {
				// The amount is limited first by the source tank and then by the room left below
				// half capacity in the target; for example, left 100 with consumption 300 moves
				// only 100.
				if(consumption > leftQuantity) {
					consumption = leftQuantity;
				}
				if(consumption + rightQuantity > FuelCapacity / 2) {
					consumption = FuelCapacity / 2 - rightQuantity;
				}
				leftQuantity -= consumption;
				rightQuantity += consumption;
			}
			else if(move < 0) {
				if(consumption > rightQuantity) {
					consumption = rightQuantity;
				}
				if(consumption + leftQuantity > FuelCapacity / 2) {
					consumption = FuelCapacity / 2 - leftQuantity;
				}
				rightQuantity -= consumption;
				leftQuantity += consumption;
			}
		}
		else {
			if(fuelMoveAudio.isPlaying) {
				fuelMoveAudio.volume = Mathf.Lerp(fuelMoveAudio.volume, 0, Time.deltaTime);
				fuelMoveAudio.pitch = Mathf.Lerp(fuelMoveAudio.pitch, 0.6f, Time.deltaTime);
				fuelMoveAudio.panStereo = 0;
				// The sound stops only once its volume has faded near zero, so it tails off over
				// several frames.
				if(fuelMoveAudio.volume < 0.01f)
					fuelMoveAudio.Stop();
			}
		}
	}

	/// <summary>
	/// The flags are stored even when a tank is empty, so the pressure drop still shows.
	/// </summary>
	public void Defuel(bool left, bool right){
		leftDefuelValue = left;
		rightDefuelValue = right;
		if(left && leftQuantity > 0) {
			// The effect's return value scales this frame's dump rate.
			float factor = leftDefuel.Defuel();
			leftQuantity = Mathf.Clamp(leftQuantity - defuelVelocity * Time.deltaTime * factor, 0, FuelCapacity);
		}
		if(right && rightQuantity > 0) {
			float factor = rightDefuel.Defuel();
			rightQuantity = Mathf.Clamp(rightQuantity - defuelVelocity * Time.deltaTime * factor, 0, FuelCapacity);
		}
	}

	public RefuelStateEnum RefuelState {
		get {
			return refuelState;
		}
	}

	public int RefuelTimeLeftToStart {
		get {
			// The value is truncated, so 5.9 seconds left reads as 5.
			return (int) refuelTimeLeftForStart;
		}
	}

	public int RefuelPercentage {
		get {
			return (int)((leftQuantity + rightQuantity) / FuelCapacity * 100 );
		}
	}

	/// <summary>
	/// Call this every frame; the countdown and the filling advance only on calls with true.
	/// Leaving the zone, being over 98 percent full, or having any engine started, fired or
	/// switched on resets the countdown to 6 seconds.
	/// </summary>
	public void NotifyRefuelZone(bool refuelZone) {
		if(refuelZone == false) {
			isRefueling = false;
			refuelTimeLeftForStart = REFUEL_TIME_FOR_ACTIVATION;
			refuelState = RefuelStateEnum.NonInZone;
		} else {
			// Over 98 percent of capacity counts as full; with the default capacity that is above
			// 144844.
			if(rightQuantity+leftQuantity > FuelCapacity * 0.98f) {
				isRefueling = false;
				refuelTimeLeftForStart = REFUEL_TIME_FOR_ACTIVATION;
				refuelState = RefuelStateEnum.InZoneRefuelComplete;
			} else {
				//ENGINE CHECK 
				bool allSwitchOff = true;
				foreach (var engine in Level.ActiveLevel.ActiveAircraft.goEngineManager.engines) {
					if (engine.state == Engine.EngineState.Started || engine.state == Engine.EngineState.Fired || engine.EngineSwitch) {
						allSwitchOff = false;
						break;
					}
				}

				if(allSwitchOff == false) {
					isRefueling = false;
					refuelTimeLeftForStart = REFUEL_TIME_FOR_ACTIVATION;
					refuelState = RefuelStateEnum.InZoneButEngineOn;
				} else {
					if(refuelTimeLeftForStart > 0) {
						isRefueling = false;
						refuelTimeLeftForStart = Mathf.Clamp(refuelTimeLeftForStart - Time.deltaTime, 0, REFUEL_TIME_FOR_ACTIVATION);
						refuelState = RefuelStateEnum.InZoneStarting;

					} else {
						isRefueling = false;
						// Each tank fills at defuelVelocity up to half capacity; once neither tank
						// is below that, the state is complete.
						if(leftQuantity < FuelCapacity / 2) {
							isRefueling = true;
							leftQuantity = Mathf.Clamp(leftQuantity + defuelVelocity * Time.deltaTime, 0, FuelCapacity / 2.0f);
						}
						if(rightQuantity < FuelCapacity / 2) {
							isRefueling = true;
							rightQuantity = Mathf.Clamp(rightQuantity + defuelVelocity * Time.deltaTime, 0, FuelCapacity / 2);
						}
						if(isRefueling){
							refuelState = RefuelStateEnum.InZoneRefueling;
						} else {
							refuelState = RefuelStateEnum.InZoneRefuelComplete;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Also eases each pressure toward normalPSI plus offsets for transfer, leaks, dumping and
	/// refuelling.
	/// </summary>
	public void Consume(EnginesManager.EnginePowerResult powerResult) {
		// Each tank burns half of consumeFactor per second times its side's power; for example,
		// power 1 burns 1.365 per second from each tank.
		leftQuantity = Mathf.Clamp(leftQuantity - consumeFactor * Time.deltaTime / 2 * powerResult.powerLeft, 0, FuelCapacity);
		rightQuantity = Mathf.Clamp(rightQuantity - consumeFactor * Time.deltaTime / 2 * powerResult.powerRight, 0, FuelCapacity);
		float rightMatchValue = normalPSI;
		float leftMatchValue = normalPSI;

		if(aircraft.FuelMoveValue != 0) {
			// The sign of the transfer value raises one side by 0.124 and lowers the other side by
			// the same amount.
			rightMatchValue += 0.124f * Mathf.Sign(aircraft.FuelMoveValue);
			leftMatchValue -= 0.124f * Mathf.Sign(aircraft.FuelMoveValue);
		}

		// A damaged tank leaks at half of defuelVelocity, and its target drops by 0.397.
		if(aircraft.damageManager.leftTank.isCurrentyDamaged) {
			leftQuantity = Mathf.Clamp(leftQuantity - defuelVelocity * Time.deltaTime*0.5f, 0, FuelCapacity);
			leftMatchValue -= 0.397f;
		}

		if(aircraft.damageManager.rightTank.isCurrentyDamaged) {
			rightQuantity = Mathf.Clamp(rightQuantity - defuelVelocity * Time.deltaTime*0.5f, 0, FuelCapacity);
			rightMatchValue -= 0.397f;
		}

		if(leftDefuelValue){
			leftMatchValue -= 0.213f;
		}
		if(rightDefuelValue){
			rightMatchValue -= 0.213f;
		}

		if (isRefueling) {
			leftMatchValue += 0.113f;
			rightMatchValue += 0.113f;
		}
		// Lerping by deltaTime eases the gauges instead of jumping; for example, a damaged left
		// tank alone targets 0.765 - 0.397 = 0.368.
		rightPSI = Mathf.Lerp(rightPSI, rightMatchValue, Time.deltaTime);
		leftPSI = Mathf.Lerp(leftPSI, leftMatchValue, Time.deltaTime);
	}

	protected override void UpdateEvery () {
		aircraftRigidBody.mass = originalMass + FuelMaxWeight * ((leftQuantity + rightQuantity) / FuelCapacity) + extraMass;
		// The balance runs from -1 to +1; for example, left 73900 and right 0 give -1, which moves
		// the centre of mass 2 units toward -X.
		float sBalance = (-leftQuantity + rightQuantity) / (FuelCapacity/2);
		aircraftRigidBody.centerOfMass = centerOfMass.localPosition + Vector3.right * (sBalance * maxXAxisSbalance);
	}

	/// <summary>
	/// The ratio is taken against half the capacity, so 1 means that tank is full.
	/// </summary>
	public float getTankRatio(TankPosition pos) {
		if(pos == TankPosition.Left) {
			return leftQuantity / FuelCapacity * 2;
		} else {
			return rightQuantity / FuelCapacity * 2;
		}
	}

	public float getTankRatio() {
		return (leftQuantity + rightQuantity) / FuelCapacity;
	}

	public bool isAsyState {
		get {
			// The tanks count as asymmetric when their ratios differ by more than 0.05, for
			// example 0.50 and 0.56.
			return Mathf.Abs(getTankRatio(TankPosition.Left) - getTankRatio(TankPosition.Right)) > 0.05f;
		}
	}
}
