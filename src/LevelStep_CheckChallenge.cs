/// <summary>
/// This class is a step able to decide whether display a win or lose screen for a challenge.
/// </summary>
public class LevelStep_CheckChallenge : LevelStep
{
    private LevelStep_Challenge challenegeToCheck;

    public LevelStep_CheckChallenge(LevelStep_Challenge _challenegeToCheck)
    {
        challenegeToCheck = _challenegeToCheck;
    }

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        base.Init();
        // A win needs both a completed challenge and a settled result. An unfinished challenge, or
        // one still at INVALID_RESULT, ends the mission as a failure.
        if (challenegeToCheck.IsCompleted && challenegeToCheck.Result != LevelStep_Challenge.INVALID_RESULT)
        {
            Level.ActiveLevel.Win();
        }
        else
        {
            Level.ActiveLevel.GameOver(Localization.Get("mission_fail_challenge")); // Lose Message
        }
    }
}
