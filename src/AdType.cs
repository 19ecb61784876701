using System;

/// <summary>
/// A set of ad types (interstitial, rewarded). A single Types value converts to a set on its own.
/// </summary>
public struct AdType
{
    [Flags]
    public enum Types
    {
        NONE = 0,
        INTERSTITIAL = 1 << 0,
        REWARDED = 1 << 1
    }

    private readonly Types m_type;

    public AdType(Types type)
    {
        m_type = type;
    }

    public Types Type { get { return m_type; } }

    /// <summary>
    /// True when every type of the argument is in the set; NONE is in no set.
    /// </summary>
    public bool Contains(Types type)
    {
        return type != Types.NONE && (m_type & type) == type;
    }

    public static implicit operator AdType(Types type)
    {
        return new AdType(type);
    }

    public static bool operator ==(AdType a, AdType b)
    {
        return a.m_type == b.m_type;
    }

    public static bool operator !=(AdType a, AdType b)
    {
        return a.m_type != b.m_type;
    }

    public override bool Equals(object obj)
    {
        return obj is AdType && ((AdType)obj).m_type == m_type;
    }

    public override int GetHashCode()
    {
        return (int)m_type;
    }

    public override string ToString()
    {
        return m_type.ToString();
    }
}
