// Stand-in for the Time of Day asset's TOD_Components (sky and weather renderer): the parts of the
// sky the game reaches, each made on first use. Stand-in, not the vendor's code.
using UnityEngine;

public class TOD_Components : MonoBehaviour
{
	private TOD_Animation m_animation;
	private Light m_light;

	/// <summary>The cloud animation on the same object, added when missing.</summary>
	public TOD_Animation Animation
	{
		get
		{
			if (m_animation == null)
			{
				m_animation = GetComponent<TOD_Animation>();
				if (m_animation == null)
				{
					m_animation = gameObject.AddComponent<TOD_Animation>();
				}
			}
			return m_animation;
		}
	}

	/// <summary>The sun or moon light, on a child object named "Light" made when missing.</summary>
	public Light Light
	{
		get
		{
			if (m_light == null)
			{
				GameObject lightObject = new GameObject("Light");
				lightObject.transform.SetParent(transform, false);
				m_light = lightObject.AddComponent<Light>();
			}
			return m_light;
		}
	}
}
