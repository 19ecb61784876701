using System;

/// <summary>
/// The player's wallet: soft currency (SF), premium currency (PM) and pilot points (PP). Every
/// change raises the static event of that currency with the previous and the new amount.
/// </summary>
public class Currencies
{
    public static event Action<int, int> SoftCurrenciesUpdated;
    public static event Action<int, int> PremiumCurrenciesUpdated;
    public static event Action<int, int> FlightPointsUpdated;

    private int m_softCurrency;
    private int m_premiumCurrency;
    private int m_pilotPointCurrency;

    public Currencies()
    {
    }

    public int SoftCurrency { get { return m_softCurrency; } }
    public int PremiumCurrency { get { return m_premiumCurrency; } }
    public int PilotPointCurrency { get { return m_pilotPointCurrency; } }

    public void SetUserCurrencies(int softCurrency, int premiumCurrency, int pilotPointCurrency)
    {
        SetSoftCurrency(softCurrency);
        SetPremiumCurrency(premiumCurrency);
        SetPilotPointCurrency(pilotPointCurrency);
    }

    public void SetSoftCurrency(int value)
    {
        int previous = m_softCurrency;
        m_softCurrency = value;
        SoftCurrenciesUpdated.InvokeSafe(previous, m_softCurrency);
    }

    public void SetPremiumCurrency(int value)
    {
        int previous = m_premiumCurrency;
        m_premiumCurrency = value;
        PremiumCurrenciesUpdated.InvokeSafe(previous, m_premiumCurrency);
    }

    public void SetPilotPointCurrency(int value)
    {
        int previous = m_pilotPointCurrency;
        m_pilotPointCurrency = value;
        FlightPointsUpdated.InvokeSafe(previous, m_pilotPointCurrency);
    }

    /// <summary>
    /// A negative amount spends.
    /// </summary>
    public void AddSoftCurrency(int amount)
    {
        SetSoftCurrency(m_softCurrency + amount);
    }

    public void AddPremiumCurrency(int amount)
    {
        SetPremiumCurrency(m_premiumCurrency + amount);
    }

    public void AddPilotPointCurrency(int amount)
    {
        SetPilotPointCurrency(m_pilotPointCurrency + amount);
    }

    public override string ToString()
    {
        return "[Currencies: SF={0}, PM={1}, PP={2}]".Format(m_softCurrency, m_premiumCurrency, m_pilotPointCurrency);
    }
}
