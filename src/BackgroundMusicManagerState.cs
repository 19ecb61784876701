/// <summary>
/// The fade states differ by what follows the fade: muting, a new clip, or stopping.
/// </summary>
public enum BackgroundMusicManagerState
{
	FadeIn, //!< Background Music is fading in
	FadeToMute , //!< Background Music is fading to stop to be muted,
	Muted,//!< Background Music is muted, and will be played with new clip when asked to
	FadeToOtherClip, //!< Background Music is fading to stop for playing a new clip
	Playing, //!< Background Music is playing.
	FadeToStop, //!< Background Music is fading to stop, after reception of the mute event
	Stopped, //!< Background Music is stoped.
}
