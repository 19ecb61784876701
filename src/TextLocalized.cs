/*
 * Wraps a UI Text so it shows either the text for a localization key or literal text, optionally
 * in upper case. SetKey looks the key up through GetLocalizedText and writes the result with
 * SetText, which clears the key, so the stored key lasts for that one lookup only. Awake applies
 * the text once in play mode and then disables the component, whose methods still work while it is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/TextLocalized", 10)]
public class TextLocalized : MonoBehaviour
{
	[SerializeField]
	private Text m_text;

	public Text textComponent
	{
		get
		{
			return this.m_text;
		}
	}


	public string text
	{
		get { return GetText(); }
		set { SetText(value); }
	}

	[SerializeField]
	protected bool m_upperCase;

	protected string m_dictionaryKey;

	bool isInitialized = false;

	private void Awake()
	{
		Initialize();
		this.enabled = false;
	}
	
	private void Initialize()
	{
		if(!isInitialized)
		{
			if(Application.isPlaying)
			{	
				string text = GetLocalizedText();
				SetText(text);
			}
			
			isInitialized = true;
		}
	}

	private void OnDestroy()
	{
		m_dictionaryKey = null;
	}

	public virtual void SetSize(int size)
	{
		this.m_text.fontSize = size;
	}

	public virtual void SetKey(string nKey)
	{
		m_dictionaryKey = nKey;
		UpdateText();
	}

	/// <summary>
	/// Cuts the text to max characters and appends the delimiter, so max 5 turns "Departures" into
	/// "Depar...". The delimiter goes past max.
	/// </summary>
	public virtual void SetText(string i_text, int max, string delimiter = "...")
	{
		if(i_text.Length > max)
			SetText(i_text.Substring(0, max) + delimiter);
		else
			SetText(i_text);
	}

	public virtual void SetText(string i_text)
	{
		m_dictionaryKey = string.Empty;
		this.m_text.text = this.m_upperCase ? i_text.ToUpper() : i_text;
	}

	public virtual string GetText()
	{
		return this.m_text.text;
	}

	public void SetUpperCase(bool toUpperCase)
	{
		m_upperCase = toUpperCase;
		UpdateText();
	}

	public void SetComponentFontStyle(FontStyle style)
	{
		m_text.fontStyle = style;
	}

	
	public void UpdateText()
	{
		SetText(GetLocalizedText());
	}

	protected virtual string GetLocalizedText()
	{
		string result = null;
		if(!string.IsNullOrEmpty(m_dictionaryKey))
			result = Localization.instance.GetText(m_dictionaryKey);
		else
			result = m_text.text;

		return result;
	}

	public virtual void SetColor(Color color)
	{
		m_text.color = color;
	}
}
