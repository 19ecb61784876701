using UnityEngine;

/// <summary>
/// This class specifies a step in which flap slider must be close to <paramref name="_minimumFlapAperture"/>.
/// </summary>
public class LevelStep_FlapsSlider : LevelStep
{
    /// <summary>
    /// A target value that can be matched from either side, not a lower bound.
    /// </summary>
    private float minimumFlapAperture;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_FlapsSlider"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_minimumFlapAperture">See <see cref="minimumFlapAperture"/></param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    public LevelStep_FlapsSlider(TextMessageEntity _message, float _minimumFlapAperture, string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb)
	{
        
		minimumFlapAperture = _minimumFlapAperture;
	}

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // Reads the flap input rather than the aircraft's flaps, and accepts 1 unit either side;
        // e.g. target 15 completes for inputs strictly between 14 and 16.
        return Mathf.Abs(InputManager.ActiveInputManager.Flaps - minimumFlapAperture) < 1f;
    }
}
