using UnityEngine;


/// <summary>
/// This class defines a step in which a specific action is peformed.Date can be passed to the action.
/// </summary>
/// <example>
/// LevelStep_DO s = new LevelStep_DO(() => { Debug.LogWarning("I DO"); });
/// or
/// LevelStep_Do s = new LevelStep_DO(delegate() { Debug.LogWarning("I DO"); });
/// or
/// LevelStep_DO s = new LevelStep_DO(TestMethod);
/// void TestMethod() { Debug.LogWarning("I DO"); }
/// </example>
public class LevelStep_Do : LevelStep
{
    /// <summary>
    /// Definition of a step action.Can be anonimous or have a block of code.
    /// </summary>
    public delegate void StepAction();

    private StepAction action;
    

    public LevelStep_Do(StepAction _action)
        : base(null)
    {
        action = _action;
    }

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        // The step's work is this one call at start. A null action throws here, because the
        // delegate is invoked directly.
        action();
    }
}
