/*
 * Paints a three-part airline icon by setting the colors of three serialized Image components, and
 * each SetData overload only decides which source supplies those three colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirlineIcon : MonoBehaviour
{
	#region PRIVATE_FIELDS

	#pragma warning disable 0649
	[SerializeField]
	private Image m_colorBackground;
	
	[SerializeField]
	private Image m_colorLine1;

	[SerializeField]
	private Image m_colorLine2;
	#pragma warning restore 0649

	#endregion

	#region MONO_BEHAVIOUR

	private void Awake()
	{
	
	}

	#endregion

	#region PUBLIC_METHODS

	public void SetData(Color background, Color line1, Color line2)
	{
		m_colorBackground.color = background;
		m_colorLine1.color = line1;
		m_colorLine2.color = line2;	
	}
	
	/// <summary>
	/// Uses the fourth to sixth colors of an AirlineData, while the UserAirlineData overload uses
	/// the first three, so the two sources map differently onto background and lines.
	/// </summary>
	public void SetData(AirlineData airlineData)
	{
		m_colorBackground.color = airlineData.Color4;
		m_colorLine1.color = airlineData.Color5;
		m_colorLine2.color = airlineData.Color6;
	}
	
	public void SetData(UserAirlineData airlineData)
	{
		m_colorBackground.color = airlineData.Color1;
		m_colorLine1.color = airlineData.Color2;
		m_colorLine2.color = airlineData.Color3;
	}
	#endregion
}
