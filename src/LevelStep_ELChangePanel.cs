/// <summary>
/// This class defines a control of a specific panel.
/// </summary>
public class LevelStep_ELChangePanel : LevelStep
{
    private bool lockPanelAfterChange;
    private int PanelTarget;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_ELChangePanel"/> class.
    /// </summary>
    /// <param name="me">A key for the <see cref="_message"/>.</param>
    /// <param name="_PanelIndexTarget">The panel index, starts by index 0(Head-up display Panel).</param>
    /// <param name="_lockPanelAfterChange">
    /// Defines if the step locks the Graphical Interface to stop the player 
    /// from navigating to a difference panel.
    /// </param>

    public LevelStep_ELChangePanel(TextMessageEntity me, int _PanelIndexTarget, bool _lockPanelAfterChange = false)
		:base(me) 
	{
        PanelTarget = _PanelIndexTarget;
        lockPanelAfterChange = _lockPanelAfterChange;
        // Indices 3 and up use the left switch, with the verb counted from 3; e.g. panel 4 gives
        // "SwitchL"/"Tut1" and panel 1 gives "SwitchR"/"Tut1".
        tutorialControlName = PanelTarget >= 3 ? "SwitchL" : "SwitchR";
        tutorialVerb = "Tut" + (PanelTarget >= 3 ? PanelTarget - 3 : PanelTarget).ToString();

        var chara = RW_Main.Activity.isExam ? TextMessageEntity.Character.BlackBox : TextMessageEntity.Character.CoPilot;

        // The solicit keys carry the panel index, so every target panel needs its own _a and _b
        // strings. Exams voice them as BlackBox.
        solicitMessagesPool = new TextMessagePool(20, new TextMessageEntity[]{ TextMessageEntity.CreateLocalized(string.Format("msg_panel_sol_a{0}", PanelTarget), chara),
                                                             TextMessageEntity.CreateLocalized(string.Format("msg_panel_sol_b{0}", PanelTarget), chara)});
	}

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
	{
		bool stepAccomplished = Level.ActiveLevel.CurrentPanelIndex == PanelTarget;

		// Runs on every check while the target panel is shown, which keeps the selector hidden.
		if (stepAccomplished && lockPanelAfterChange) {
			Manager.instance.showPanelSelector (false, false);
		}
        return stepAccomplished;
	}

}
