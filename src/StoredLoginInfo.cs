using UnityEngine;

/// <summary>
/// Remembers which login the player used last (Facebook or the platform social service), kept in
/// PlayerPrefs so that the next start forces the same service.
/// </summary>
public class StoredLoginInfo
{
    public enum eStoredLogin
    {
        eUnknown = 0,
        eFacebookLogged = 1,
        eSocialLogged = 2
    }

    private const string PREFS_KEY = "StoredLoginInfo";

    private static StoredLoginInfo m_instance;

    public static StoredLoginInfo Instance()
    {
        if (m_instance == null)
        {
            m_instance = new StoredLoginInfo();
        }
        return m_instance;
    }

    private StoredLoginInfo()
    {
    }

    /// <summary>
    /// An unknown stored value reads as eUnknown.
    /// </summary>
    public eStoredLogin GetLastLoginInfo()
    {
        int stored = PlayerPrefs.GetInt(PREFS_KEY, (int)eStoredLogin.eUnknown);
        switch ((eStoredLogin)stored)
        {
            case eStoredLogin.eFacebookLogged:
                return eStoredLogin.eFacebookLogged;
            case eStoredLogin.eSocialLogged:
                return eStoredLogin.eSocialLogged;
            default:
                return eStoredLogin.eUnknown;
        }
    }

    public void SetLastLoginInfo(eStoredLogin loginInfo)
    {
        PlayerPrefs.SetInt(PREFS_KEY, (int)loginInfo);
        PlayerPrefs.Save();
    }
}
