/*
 * ScriptableObject asset that stores a list of RW_City entries, loaded as map static data.
 */
using System.Collections.Generic;
using UnityEngine;

public class RW_MapStaticData : ScriptableObject
{
    public List<RW_City> Cities;
}
