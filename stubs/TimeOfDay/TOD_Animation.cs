// Stand-in for the Time of Day asset's TOD_Animation (sky and weather renderer): the cloud
// animation; it keeps the offset the game gives it (the world position its clouds follow).
// Stand-in, not the vendor's code.
using UnityEngine;

public class TOD_Animation : MonoBehaviour
{
	/// <summary>The last position passed to SetOffset2.</summary>
	public Vector3 Offset2 { get; private set; }

	public void SetOffset2(Vector3 offset)
	{
		Offset2 = offset;
	}
}
