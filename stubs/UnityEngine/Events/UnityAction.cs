// Stand-in for Unity's UnityEngine.Events.UnityAction delegates (engine module): a stand-in
// that declares the zero- to three-argument callback delegates the game passes to UI events.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}
