// Stand-in for NGUI's UIButtonColor (Tasharen NGUI 3.x, global namespace): tints a widget as a button is
// hovered or pressed. It is a stand-in written from the game's calls, not NGUI's code; nothing hovers or
// presses here, so it only carries its enabled state.
public class UIButtonColor : UIWidgetContainer
{
}
