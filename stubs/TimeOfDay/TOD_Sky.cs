// Stand-in for the Time of Day asset's TOD_Sky (sky and weather renderer): rendering is not done,
// the component only keeps the values the game sets and reads. The active sky is TOD_Sky.Instance.
// Stand-in, not the vendor's code. Its enums are the asset's own files kept in src (TOD_*Type.cs).
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
	private static TOD_Sky s_instance;

	private TOD_Components m_components;

	/// <summary>The last sky enabled, or null when none is enabled.</summary>
	public static TOD_Sky Instance
	{
		get { return s_instance; }
	}

	public TOD_CloudQualityType CloudQuality;
	public TOD_MeshQualityType MeshQuality;

	/// <summary>Kept as given; no sun is computed.</summary>
	public bool IsNight { get; set; }

	/// <summary>The sky's components on the same object, added when missing.</summary>
	public TOD_Components Components
	{
		get
		{
			if (m_components == null)
			{
				m_components = GetComponent<TOD_Components>();
				if (m_components == null)
				{
					m_components = gameObject.AddComponent<TOD_Components>();
				}
			}
			return m_components;
		}
	}

	private void OnEnable()
	{
		s_instance = this;
	}

	private void OnDisable()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
}
