/*
 * Describes one on-screen message: a localization key, the localized text, how long it stays,
 * which character portrait shows it and its urgency. Every CreateLocalized overload passes into
 * the six-argument version with defaults of the License character, Normal urgency, automatic
 * duration (-1) and hide-at-end true. That version localizes and formats the text, derives a
 * duration from its length and maps the character to a sprite name. Show and Hide pass through to
 * the manager's GUI message component.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TextMessageEntity {

	public enum MessageUrgency
	{
		Normal=0,
		Moderate=1,
		Priority=2
	}
	
	public enum Character
	{
		CoPilot=0,
		Tower=1,
		Crew=2,
		License=3,
		// Fire crew, heard about engine fires in exams.
		Fireman=4,
		// Names of the other script versions: the coach and the exam voice.
		Pilot=CoPilot, Instructor=CoPilot,
		/// <summary>
		/// Aliases share values, so each resolves to one of the five portraits; Examiner is 3 and
		/// gets char_license.
		/// </summary>
		Aux=License, BlackBox=License, Exam=License, Examiner=License, StandardsPilot=License, Suzy=License
	}
	
	public MessageUrgency urgency;
	public string key = string.Empty;
	public string text = string.Empty;
	/// <summary>
	/// Replaced by CreateLocalized; callers may still override it afterwards, as level scripts do.
	/// </summary>
	public float duration = 6f;
	public string character = string.Empty;
	public static string DefaultExpression = "char_license";
	public bool showed = false;
	public bool isVisible = false;
	public bool hideAtEnd = true;
	
	public static string getSpriteNameFromCharacter(Character characterEnum)
	{
		// Indexed by the enum's numeric value, so the order must follow Character, from 0 for
		// copilot to 4 for fireman.
		string[] characters = {"char_copilot","char_tower","char_crew","char_license","char_fireman"};
		return characters[(int)characterEnum];
	}

	public static TextMessageEntity CreateLocalized(string _text)
	{
		return CreateLocalized(_text,Character.License,MessageUrgency.Normal,-1f,true, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, params string[] localizationParams)
	{
		return CreateLocalized(_text, Character.License, MessageUrgency.Normal, -1f, true, localizationParams);
	}

	public static TextMessageEntity CreateLocalized(string _text, bool _hideAtEnd)
	{
		return CreateLocalized(_text,Character.License,MessageUrgency.Normal,-1f,_hideAtEnd, null);
	}
	
	public static TextMessageEntity CreateLocalized(string _text, float _duration)
	{
		return CreateLocalized(_text,Character.License,MessageUrgency.Normal,_duration,true, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, float _duration, params string[] localizationParams)
	{
		return CreateLocalized(_text, Character.License, MessageUrgency.Normal, _duration, true, localizationParams);
	}

	/// <summary>
	/// A call such as CreateLocalized(key, false, value) binds here rather than to the plain bool
	/// overload.
	/// </summary>
	public static TextMessageEntity CreateLocalized(string _text, bool _hideAtEnd, params string[] localizationParams)
	{
		return CreateLocalized(_text, Character.License, MessageUrgency.Normal, -1f, _hideAtEnd, localizationParams);
	}

	public static TextMessageEntity CreateLocalized(string _text, float _duration, bool _hideAtEnd)
	{
		return CreateLocalized(_text,Character.License,MessageUrgency.Normal,_duration,_hideAtEnd, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, float _duration, bool _hideAtEnd, params string[] localizationParams)
	{
		return CreateLocalized(_text, Character.License, MessageUrgency.Normal, _duration, _hideAtEnd, localizationParams);
	}

	public static TextMessageEntity CreateLocalized(string _text,Character _character)
	{
		return CreateLocalized(_text, _character, MessageUrgency.Normal, -1f, true, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, Character _character, float _duration)
	{
		return CreateLocalized(_text, _character, MessageUrgency.Normal, _duration, true, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, Character _character, MessageUrgency _urgency)
	{
		return CreateLocalized(_text, _character, _urgency, -1f, true, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, Character _character, MessageUrgency _urgency, bool _hideAtEnd)
	{
		return CreateLocalized(_text, _character, _urgency, -1f, _hideAtEnd, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, Character _character, MessageUrgency _urgency, params string[] localizationParams)
	{
		return CreateLocalized(_text, _character, _urgency, -1f, true, localizationParams);
	}

	public static TextMessageEntity CreateLocalized(string _text, Character _character, bool _hideAtEnd)
	{
		return CreateLocalized(_text, _character, MessageUrgency.Normal, -1f, _hideAtEnd, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, Character _character, float _duration, bool _hideAtEnd)
	{
		return CreateLocalized(_text, _character, MessageUrgency.Normal, _duration, _hideAtEnd, null);
	}

	public static TextMessageEntity CreateLocalized(string _text, Character _character, MessageUrgency _urgency, float _duration, bool _hideAtEnd, params string[] localizationParams)
	{
		TextMessageEntity tm = new TextMessageEntity();
		if (string.IsNullOrEmpty(_text))
		{
			// An empty or null key gives an empty message with the default 6 seconds.
			tm.key = string.Empty;
			tm.text = string.Empty;
			tm.duration = 6f;
		}
		else
		{
			tm.key = _text;
			tm.text = Localization.Get(_text);

			// Parameters are applied only when some are given, so text without placeholders passes
			// through untouched.
			if (localizationParams != null && localizationParams.Length > 0)
			{
				tm.text = tm.text.Format(localizationParams);
			}

			// Integer division: a 45-character text gives 3 + 3 = 6 seconds, scaled to 4.8; in
			// Chinese the same length gives 6 + 5 = 11, scaled to 8.8.
			tm.duration = 3 + tm.text.Length / 15;
			if (Localization.language.Equals("chinese", System.StringComparison.OrdinalIgnoreCase))
			{
				tm.duration = 6 + tm.text.Length / 9;
			}
			tm.duration *= .8f;
		}
		if (_hideAtEnd)
		{
			// Extra time for the hide animation is added only to messages that hide at the end.
			tm.duration += SingleControlManager_Hider.hideDuration;
		}
		// An explicit duration replaces everything computed above, hide time included; -1 keeps
		// the computed value.
		if (_duration != -1f)
		{
			tm.duration = _duration;
		}
		tm.urgency = _urgency;
		tm.character=getSpriteNameFromCharacter(_character);
		tm.hideAtEnd = _hideAtEnd;
		return tm;
	}

	public void Show()
	{
		Manager.instance.GUIMessage.DisplayMessage(this);
	}

	public static void Hide()
	{
		Manager.instance.GUIMessage.HideMessage();
	}
}
