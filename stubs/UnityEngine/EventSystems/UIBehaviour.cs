// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (uGUI): a stand-in base of the UI
// components. Its life-cycle messages are protected virtual so that UI types and the game's
// subclasses can extend them; the engine stand-in's frame loop calls them by name.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour() { }

		protected virtual void Awake() { }

		protected virtual void OnEnable() { }

		protected virtual void Start() { }

		protected virtual void OnDisable() { }

		protected virtual void OnDestroy() { }

		/// <summary>True while the component is enabled and its GameObject is active in the hierarchy.</summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
