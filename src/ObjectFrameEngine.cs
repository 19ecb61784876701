/// <summary>
/// Extends ObjectFrame with engine state, efficiency, effect name, noise, rotation and a
/// broken-gear flag.
/// </summary>
public class ObjectFrameEngine : ObjectFrame {

    public Engine.EngineState state;
    public float efficency;
    public string effectName;
    public Engine.EngineNoiseData noise;
    public float currentRotation;
    public bool GearBroken;

}
