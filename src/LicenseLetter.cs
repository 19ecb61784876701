using UnityEngine;

/// <summary>
/// The badge of one licence of an airplane: its letter, coloured by the licence status.
/// </summary>
public class LicenseLetter : MonoBehaviour
{
	[SerializeField]
	private TextLocalized m_letterText;

	public void Init(string letter, LicenseData.LicenseStatus status)
	{
		m_letterText.SetText(letter);
		m_letterText.SetColor(StaticConf.ConstColor.GetLicenseStatusColor(status));
	}
}
