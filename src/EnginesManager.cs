using UnityEngine;

/// <summary>
/// The aircraft's engines. Each frame it tells every engine whether its tank still holds fuel
/// (the first half of the engines draws from the left tank, the second half from the right, a
/// single engine from both) and has FuelManager burn what the running engines use.
/// </summary>
public class EnginesManager : MonoBehaviour
{
	/// <summary>
	/// Fuel drawn from each tank, as the average flow (0 to 1) of the engines it feeds.
	/// </summary>
	public class EnginePowerResult
	{
		public float powerLeft;
		public float powerRight;
	}

	public Engine[] engines;

	private AircraftBase m_aircraft;
	private EnginePowerResult m_fuelFlow = new EnginePowerResult();

	public Engine this[int index]
	{
		get { return engines[index]; }
	}

	/// <summary>
	/// Share of full thrust all engines give together, 0 to 1.
	/// </summary>
	public float TotalPower
	{
		get
		{
			if (engines == null || engines.Length == 0)
				return 0f;
			float sum = 0f;
			for (int i = 0; i < engines.Length; i++)
				sum += engines[i].currentPower;
			return sum / engines.Length;
		}
	}

	/// <summary>
	/// True while at least one engine is running.
	/// </summary>
	public bool hasPower()
	{
		for (int i = 0; engines != null && i < engines.Length; i++)
		{
			if (engines[i].CurrentEngineState == Engine.EngineState.Started)
				return true;
		}
		return false;
	}

	public void SetEfficencyForAllEngines(float efficency)
	{
		for (int i = 0; i < engines.Length; i++)
			engines[i].Efficency = efficency;
	}

	public void SetExplosionForce(float force)
	{
		for (int i = 0; i < engines.Length; i++)
			engines[i].explosionForce = force;
	}

	private FuelManager FindFuelManager()
	{
		if (m_aircraft == null)
		{
			m_aircraft = GetComponentInParent<AircraftBase>();
			if (m_aircraft == null && Level.ActiveLevel != null)
				m_aircraft = Level.ActiveLevel.ActiveAircraft;
		}
		return m_aircraft != null ? m_aircraft.fuelManager : null;
	}

	private bool isLeft(int index)
	{
		return engines.Length == 1 || index < engines.Length / 2;
	}

	private bool isRight(int index)
	{
		return engines.Length == 1 || index >= engines.Length / 2;
	}

	void Update()
	{
		if (Master.Replay || engines == null || engines.Length == 0)
			return;

		FuelManager fuel = FindFuelManager();
		int leftCount = 0, rightCount = 0;
		float leftFlow = 0f, rightFlow = 0f;
		for (int i = 0; i < engines.Length; i++)
		{
			Engine engine = engines[i];
			if (fuel != null)
			{
				bool leftFuel = fuel.leftQuantity > 0f;
				bool rightFuel = fuel.rightQuantity > 0f;
				engine.hasFuel = engines.Length == 1 ? (leftFuel || rightFuel) : (isLeft(i) ? leftFuel : rightFuel);
			}
			if (isLeft(i))
			{
				leftCount++;
				leftFlow += engine.fuelFlow;
			}
			if (isRight(i))
			{
				rightCount++;
				rightFlow += engine.fuelFlow;
			}
		}

		m_fuelFlow.powerLeft = leftCount > 0 ? leftFlow / leftCount : 0f;
		m_fuelFlow.powerRight = rightCount > 0 ? rightFlow / rightCount : 0f;
		if (fuel != null)
			fuel.Consume(m_fuelFlow);
	}
}
