using UnityEngine;

/// <summary>
/// This class defines a step in which a specific engine is broken.
/// </summary>
public class LevelStep_DamageMotor : LevelStep
{
    private int engineIndex;
    private DamageType damageType;
    private float damage;

    /// <summary>
    /// This enumeration defines 4 different way to simulate a broken
    /// engine.
    /// </summary>
    public enum DamageType
    {
        Stop,
        /// <summary>
        /// Only the damage amount is applied; this type adds no effect of its own.
        /// </summary>
        Damage,
        Explode,
        /// <summary>
        /// Uses FakeFireEngine instead of FireEngine.
        /// </summary>
        ExplodeDontDie
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_DamageMotor"/> class.
    /// </summary>
    /// <param name="_engineIndex">The index of the engine.</param>
    /// <param name="_damageType">The type of the damage. See <see cref="DamageType"/> for the type.</param>
    public LevelStep_DamageMotor(int _engineIndex,DamageType _damageType)
        :base(null)
	{
        delayFromStart = 0f; // Delay between the start of the step and the step itself
        delayFromAudioClip = 1.5f; // Delay between the message and the start of the step
        engineIndex = _engineIndex;
        damageType = _damageType;
        // Zero skips BrokeEngine in Init, so this constructor applies only the effect of the
        // damage type.
        damage = 0f;
        audioClipName = "engineOff"; // Play when the step starts
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_DamageMotor"/> class.
    /// </summary>
    /// <param name="_engineIndex">The index of the engine.</param>
    /// <param name="_damageType">The type of the damage. See <see cref="DamageType"/> for the type.</param>
    /// <param name="_damage"> The amount of damage that will be applied.</param>
   
    public LevelStep_DamageMotor(int _engineIndex, DamageType _damageType, float _damage)
        :base(null)
	{
        delayFromStart = 0f; // Delay between the start of the step and the step itself
        delayFromAudioClip = 1.5f; // Delay between the message and the start of the step
        engineIndex = _engineIndex;
        damageType = _damageType;
        damage = _damage;
        audioClipName = "engineOff"; // Play when the step starts
	}

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init() 
	{
        base.Init();
        // Engine indices are zero-based, but the switch control name is one-based; e.g. index 0
        // gives "1_EngineSwitch1".
        Engine engine = Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex];
        if (damageType == DamageType.Stop)
        {
            // switch off engine
            SingleControlManager_Switch s = Manager.instance.getControl("1_EngineSwitch" + (engineIndex + 1).ToString()) as SingleControlManager_Switch;
            // The panel switch and the input state are both turned off so that the two stay in
            // agreement.
            s.Checked = false;
            InputManager.ActiveInputManager.setEngineSwitch(engineIndex, false);
            engine.SmokePuff();
        }
        // Applied for any damage type, so Stop or Explode also reduce power when a positive amount
        // is given.
        if (damage > 0f)
        {
            // reduce potenza
            engine.BrokeEngine(damage); 
        }
        if (damageType == DamageType.Explode)
        {
            // explode!
            engine.FireEngine();
        }
        else if (damageType == DamageType.ExplodeDontDie) 
		{
			engine.FakeFireEngine ();
		}
    }
}
