/*
 * Map pin type with no behaviour beyond PinBase.
 */
using UnityEngine;

public class PinCity : PinBase
{
}
