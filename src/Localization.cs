/*
 * Keeps one lazily created instance that fetches the current language's text file from a fixed web
 * address in a coroutine, then parses it on a ThreadRunner into a string dictionary used for
 * lookups. Initialize, ChangeToLanguage and OnInitializationEnd move a three-step state (not
 * initialized, initializing, initialized) and raise InitializationSuccess or InitializationFailed
 * when a load ends. Lookups lower-case the id and fall back to the id itself when no entry
 * matches.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CJM;
using UnityEngine;

public class Localization
{
    public event System.Action InitializationSuccess;
    public event System.Action InitializationFailed;


    public string currentLocalizationAssetName { get { return m_currentLocalizationAssetName; } private set  { m_currentLocalizationAssetName = value; } }
    public string defaultFallbackSystemLocalizationAssetName { get { return StaticConf.DefaultFallbackLanguageString.ToLower(); } }


    private string m_currentLocalizationAssetName;
    
    private static Localization m_instance;
                
    /// <summary>
    /// Static and shared by all callers; it is replaced by an empty dictionary when a load starts
    /// and again by the parsed result.
    /// </summary>
    private static Dictionary<string, string> m_labelLanguagEntry;
    private InitState m_initState = InitState.NOT_INITIALIZED;

    private ByteReader reader;
    
    // Objecte únic
    public static Localization instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new Localization();
            }

            return m_instance;
        }
    }

    public bool IsInitialized
    {
        get { return m_initState == InitState.INITIALIZED; }
    }

    private enum InitState
    {
        NOT_INITIALIZED,
        INITIALIZING,
        INITIALIZED
    }

    // Constructor
    private Localization()
    {
        m_currentLocalizationAssetName = StaticConf.CurrSelectedLanguage.ToLower();
    }

    /************************************************************************/
    /* PUBLIC METHODS														*/
    /************************************************************************/
    public void Initialize(string textAssetsPath)
    {
        // A call made while a load is running does nothing, so no second download starts and the
        // outcome arrives only through the events.
        if (m_initState == InitState.NOT_INITIALIZED)
        {
            m_initState = InitState.INITIALIZING;

            LoadTextAssets(textAssetsPath);
        }
        else if (m_initState == InitState.INITIALIZED)
        {
            // Subscribers that arrive after loading still get the success event, raised at once.
            InitializationSuccess.InvokeSafe();
        }
    }

    public void ChangeToLanguage(string languageAssetName)
    {
        currentLocalizationAssetName = languageAssetName;
        // Resetting the state makes the next Initialize download again instead of only re-raising
        // success.
        m_initState = InitState.NOT_INITIALIZED;
        Initialize("Localization/");
    }

    public void ChangeToNextSupportedLanguage()
    {
        // If IndexOf returns -1 for a missing language, the increment turns it into 0.
        int currLangIndex = StaticConf.SupportedLanguages.IndexOf(StaticConf.CurrSelectedLanguage);
        StaticConf.CurrSelectedLanguage = StaticConf.SupportedLanguages.GetNextCycling(++currLangIndex);
        currentLocalizationAssetName = StaticConf.CurrSelectedLanguage;
        // Nothing is downloaded here; the new language loads on the next Initialize call.
        m_initState = InitState.NOT_INITIALIZED;
    }

    public Dictionary<string, string>.KeyCollection GetKeys()
    {
        // Throws if no load has ever started, because the dictionary is still null.
        return m_labelLanguagEntry.Keys;
    }

    public bool IsValid()
    {
        // Count is never negative, so this only checks that a dictionary exists, which is already
        // true while the download runs.
        return m_labelLanguagEntry != null && (m_labelLanguagEntry.Count >= 0);
    }

    public int Count
    {
        get { return m_labelLanguagEntry.Count; }
    }

    /// <summary>
    /// A null id gives an empty string. For "Menu_Title" the lookup uses "menu_title"; if that key
    /// is absent, "Menu_Title" is returned unchanged.
    /// </summary>
    public string GetText(string iId)
    {
        string value = string.Empty;
        if (iId != null)
        {
            string loweredId = iId.ToLower();
            if (m_labelLanguagEntry != null && m_labelLanguagEntry.ContainsKey(loweredId))
            {
                value = m_labelLanguagEntry[loweredId];
            }
            else
            {
                value = iId;
            }
        }
        return value;
    }
    
    public string this [string iId]
    {
        get { return GetText(iId); }
    }

    /************************************************************************/
    /* PRIVATE METHODS														*/
    /************************************************************************/

    private void LoadTextAssets(string textAssetPath)
    {
		// Until parsing ends, lookups find no entries and return their ids.
		m_labelLanguagEntry = new Dictionary<string, string>();
        CoroutineJobManager.Instance.GetDefaultPersistentRunner().StartCoroutine(LoadWebTextCorutine());
    }

    private IEnumerator LoadWebTextCorutine()
    {
        string language = currentLocalizationAssetName.ToLower();

        // Upper-cases only the first letter, so "english" becomes "English"; an empty name makes
        // First() throw.
        language = language.ToCharArray().First().ToString().ToUpper() + language.Substring(1);
        
        string path = "https://cdn.example/file/Realflight/localizations/" + language + ".txt";
        
        RConsole.Log("LoadWebTextCorutine " + path, DebugTags.DEBUG_PLAYFAB);
        WWW www = new WWW(path);
        // Polls once per frame until the request completes.
        while (!www.isDone)
        {
            yield return null;
        }
        // An error is only logged; the code goes on and parses whatever text arrived.
        if (!string.IsNullOrEmpty(www.error))
            RConsole.Log("LoadWebTextCorutine " + path + " failed: " + www.error, DebugTags.DEBUG_PLAYFAB);
			
        byte[] dataToWrite = www.text != null ? Encoding.UTF8.GetBytes(www.text) : null;

        // When no text came back and the status shows a 302, the LOCATION header is requested once
        // and its body is used instead.
        if (www.text == null && www.responseHeaders["STATUS"].Contains("302"))
        {
            string url = www.responseHeaders["LOCATION"];
            WWW wwwRedirect = new WWW(url);
            while (!wwwRedirect.isDone)
            {
                yield return null;
            }

            dataToWrite = Encoding.UTF8.GetBytes(wwwRedirect.text);
        }
        
        LoadByteArrayToDictionary(dataToWrite);
    }
    
    private void LoadByteArrayToDictionary(byte[] textByte)
    {
        // The reader is stored in a field so the work method passed to ThreadRunner can reach it.
        reader = new ByteReader(textByte);
        ThreadRunner thread = new ThreadRunner(LoadTextAssetToDictionaryAsync, OnInitializationEnd);
        thread.Start();
    }
    private void OnInitializationEnd()
    {
        // An empty result counts as a failure, just as a missing one does.
        if (m_labelLanguagEntry != null && m_labelLanguagEntry.Count > 0)
        {
            m_initState = InitState.INITIALIZED;
            InitializationSuccess.InvokeSafe();
        }
        else
        {
            // The same three popup keys are added in Italian when the system language is Italian
            // and in English otherwise, so the failure popup still has text; resetting the state
            // lets Initialize retry.
            AddLocalizationInitErrorString();
            m_initState = InitState.NOT_INITIALIZED;
            InitializationFailed.InvokeSafe();
        }
    }

    private void LoadTextAssetToDictionaryAsync()
    {
        m_labelLanguagEntry = reader.ReadDictionary();
    }

    private void AddLocalizationInitErrorString()
    {
        if (StaticConf.SystemLanguageString == SystemLanguage.Italian.ToString())
        {
            m_labelLanguagEntry.Add("popup_init_failed_title", "Errore");
			m_labelLanguagEntry.Add("popup_init_failed_localization", "Non riesco a scaricare i files di localizzazione, per favore riprova.");
			m_labelLanguagEntry.Add("popup_init_failed_retry", "Riprova");
        }
        else
        {
            m_labelLanguagEntry.Add("popup_init_failed_localization", "I can not download localization files, please try again.");
			m_labelLanguagEntry.Add("popup_init_failed_title", "Error");
			m_labelLanguagEntry.Add("popup_init_failed_retry", "Try again");
        }
    }

    // Static methods
    //---------------
    public static string Get(string key)
    {
        // Creates the instance on first use if needed.
        return instance.GetText(key);
    }

    public static string language
    {
        // Returns the name as stored, which keeps the caller's casing after ChangeToLanguage or
        // ChangeToNextSupportedLanguage.
        get { return Localization.instance.currentLocalizationAssetName; }
    }
}
