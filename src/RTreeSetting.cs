using System;
using UnityEngine;

/// <summary>
/// Settings of one tree type in RTreesU.treesettings (filled in the inspector).
/// </summary>
[Serializable]
public class RTreeSetting
{
}
