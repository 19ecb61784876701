/*
 * Wraps one shared System.Random behind static Unity-style calls. It is seeded from clock ticks
 * unless InitState reseeds it. The extension methods scale NextDouble into float ranges.
 */
using System;
using UnityEngine;

public static class Randomizer
{
    #region Fields

    private static volatile System.Random randomizer;
    #endregion

    static Randomizer()
    {
        // Casting the long tick count to int keeps its low 32 bits.
        randomizer = new System.Random((int)DateTime.Now.Ticks);
    }

    #region Properties

    public static float value
    {
        get
        {
            return randomizer.Value();
        }
    }

    #endregion
    #region Methods

    public static void InitState(int seed)
    {
        randomizer = new System.Random(seed);
    }

    public static int Range(int minInclusive, int maxExclusive)
    {
        // System.Random throws ArgumentOutOfRangeException when minInclusive is greater than
        // maxExclusive.
        return randomizer.Next(minInclusive, maxExclusive);
    }

    public static float Range(float min, float max)
    {
        return randomizer.Next(min, max);
    }

    #endregion
}

public static class RandomExtension
{
    #region Methods

    public static float Next(this System.Random random, float minInclusive, float maxExclusive)
    {
        // For example, a NextDouble of 0.25 over the range 2 to 6 gives 0.25 * 4 + 2 = 3.
        return (float)random.NextDouble() * (maxExclusive - minInclusive) + minInclusive;
    }

    public static float Value(this System.Random random)
    {
        return random.Next(0.0f, 1.0f);
    }

    #endregion
}
