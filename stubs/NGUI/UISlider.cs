// Stand-in for NGUI's UISlider (Tasharen NGUI 3.x, global namespace): a progress bar the user can drag.
// It is a stand-in written from the game's calls, not NGUI's code; its value and change callbacks are
// those of UIProgressBar. No touch drags it here.
public class UISlider : UIProgressBar
{
}
