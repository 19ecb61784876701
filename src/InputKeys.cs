/*
 * Keeps named key bindings in PlayerPrefs, each stored as the integer value of a KeyCode. The
 * static constructor runs Load once before the class is first used, so every name has a value
 * before getKeyCodeOf reads it. Load(true) resets every name to its default instead. Callers that
 * rebind a key write the pref themselves and then call Load, which leaves their value in place.
 */
using UnityEngine;

public class InputKeys
{
    /// <summary>
    /// Runs once, on the first use of the type; creating an instance with new is enough to trigger
    /// it.
    /// </summary>
    static InputKeys()
    {
        Load();
    }

    /// <summary>
    /// The two-argument form never forces, so any value already stored is kept.
    /// </summary>
    private static void prepareDefault(string KeyCodeName, KeyCode keyCode)
    {
        prepareDefault(KeyCodeName, keyCode, false);
    }

    /// <summary>
    /// Without forceDefault, the stored value is written back and the default only fills a missing
    /// name. With nothing under KeyGear, GetInt returns the code for G and that is stored; if B was
    /// stored, B is written back unchanged. With forceDefault, the default replaces whatever was
    /// there.
    /// </summary>
    private static void prepareDefault(string KeyCodeName, KeyCode keyCode, bool forceDefault)
    {
        if (forceDefault)
            PlayerPrefs.SetInt(KeyCodeName, (int)keyCode);
        else
            PlayerPrefs.SetInt(KeyCodeName, PlayerPrefs.GetInt(KeyCodeName, (int)keyCode));
    }

    /// <summary>
    /// Non-forced form, used by the static constructor and after a rebind, so choices already saved
    /// survive.
    /// </summary>
    public static void Load()
    {
        Load(false);
    }

    /// <summary>
    /// Defaults are not unique across names: E, for example, seeds KeyThrottleUp3, KeyFuelMoveL and
    /// KeyGearFront. Nothing here checks whether two names map to the same key.
    /// </summary>
    public static void Load(bool forceDefault)
    {
        prepareDefault("KeyThrottleUp", KeyCode.Q, forceDefault);
        prepareDefault("KeyThrottleDown", KeyCode.A, forceDefault);

        prepareDefault("KeyThrottleUp2", KeyCode.W, forceDefault);
        prepareDefault("KeyThrottleDown2", KeyCode.S, forceDefault);

        prepareDefault("KeyThrottleUp3", KeyCode.E, forceDefault);
        prepareDefault("KeyThrottleDown3", KeyCode.D, forceDefault);

        prepareDefault("KeyThrottleUp4", KeyCode.R, forceDefault);
        prepareDefault("KeyThrottleDown4", KeyCode.F, forceDefault);

        prepareDefault("KeyFlapsUp", KeyCode.Plus, forceDefault);
        prepareDefault("KeyFlapsDown", KeyCode.Minus, forceDefault);

        prepareDefault("KeyGear", KeyCode.G, forceDefault);
        prepareDefault("KeyBrake", KeyCode.B, forceDefault);
        prepareDefault("KeyRudderLeft", KeyCode.V, forceDefault);
        prepareDefault("KeyRudderRight", KeyCode.N, forceDefault);

        prepareDefault("KeyEngineSwitch1", KeyCode.Y, forceDefault);
        prepareDefault("KeyEngineSwitch2", KeyCode.U, forceDefault);
        prepareDefault("KeyEngineSwitch3", KeyCode.I, forceDefault);
        prepareDefault("KeyEngineSwitch4", KeyCode.O, forceDefault);

        prepareDefault("KeyEngineStart1", KeyCode.H, forceDefault);
        prepareDefault("KeyEngineStart2", KeyCode.J, forceDefault);
        prepareDefault("KeyEngineStart3", KeyCode.K, forceDefault);
        prepareDefault("KeyEngineStart4", KeyCode.L, forceDefault);

        prepareDefault("KeyEngineFire1", KeyCode.Alpha7, forceDefault);
        prepareDefault("KeyEngineFire2", KeyCode.Alpha8, forceDefault);
        prepareDefault("KeyEngineFire3", KeyCode.Alpha9, forceDefault);
        prepareDefault("KeyEngineFire4", KeyCode.Alpha0, forceDefault);

        prepareDefault("KeyFuelMoveL", KeyCode.E, forceDefault);
        prepareDefault("KeyFuelMoveR", KeyCode.R, forceDefault);
        prepareDefault("KeyFuelJetL", KeyCode.W, forceDefault);
        prepareDefault("KeyFuelJetR", KeyCode.T, forceDefault);

        prepareDefault("KeyAPU", KeyCode.I, forceDefault);
        prepareDefault("KeyASM", KeyCode.O, forceDefault);
        prepareDefault("KeyOptionA", KeyCode.K, forceDefault);
        prepareDefault("KeyOptionB", KeyCode.L, forceDefault);

        prepareDefault("KeyGearFront", KeyCode.E, forceDefault);
        prepareDefault("KeyGearBack", KeyCode.D, forceDefault);
        prepareDefault("KeyGearLeft", KeyCode.S, forceDefault);
        prepareDefault("KeyGearRight", KeyCode.F, forceDefault);

        prepareDefault("KeyILSRunway", KeyCode.I, forceDefault);

        prepareDefault("KeyHelp", KeyCode.Space, forceDefault);

        prepareDefault("KeyPanel0", KeyCode.Alpha1, forceDefault);
        prepareDefault("KeyPanel1", KeyCode.Alpha2, forceDefault);
        prepareDefault("KeyPanel2", KeyCode.Alpha3, forceDefault);
        prepareDefault("KeyPanel3", KeyCode.Alpha4, forceDefault);
        prepareDefault("KeyPanel4", KeyCode.Alpha5, forceDefault);
        prepareDefault("KeyPanel5", KeyCode.Alpha6, forceDefault);

        prepareDefault("KeyAutoSPDUp", KeyCode.Y, forceDefault);
        prepareDefault("KeyAutoHDGUp", KeyCode.U, forceDefault);
        prepareDefault("KeyAutoALTUp", KeyCode.I, forceDefault);
        prepareDefault("KeyAutoVSUp", KeyCode.O, forceDefault);

        prepareDefault("KeyAutoSPDDown", KeyCode.H, forceDefault);
        prepareDefault("KeyAutoHDGDown", KeyCode.J, forceDefault);
        prepareDefault("KeyAutoALTDown", KeyCode.K, forceDefault);
        prepareDefault("KeyAutoVSDown", KeyCode.L, forceDefault);

        prepareDefault("KeyAutoSPDOn", KeyCode.Alpha7, forceDefault);
        prepareDefault("KeyAutoHDGOn", KeyCode.Alpha8, forceDefault);
        prepareDefault("KeyAutoALTOn", KeyCode.Alpha9, forceDefault);
        prepareDefault("KeyAutoVSOn", KeyCode.Alpha0, forceDefault);

        prepareDefault("KeyAutoSelector", KeyCode.S, forceDefault);
        prepareDefault("KeyAutoTime", KeyCode.T, forceDefault);

        prepareDefault("KeyEngineSelect", KeyCode.H, forceDefault);
        prepareDefault("KeyEngineStart", KeyCode.J, forceDefault);
    }

    /// <summary>
    /// Casts the stored integer back to a KeyCode; a name that was never seeded returns 0, which
    /// Unity defines as KeyCode.None.
    /// </summary>
    public static KeyCode getKeyCodeOf(string key)
    {
        return (KeyCode)(PlayerPrefs.GetInt(key, (int)0));
    }
}
