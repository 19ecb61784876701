// Stand-in for Unity's UnityEngine.UIVertex (UI module of the engine): a stand-in for one vertex
// of a UI mesh, as mesh effects read and write it. Declared here with the rest of the UI.
namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;
	}
}
