/*
 * Holds an airport and an RW_MapAlertType, both given to the constructor.
 */
using UnityEngine.UI;

public class RW_MapAlert
{
	public RW_Airport Airport;
	public RW_MapAlertType MapAlertType;
	public RW_MapAlert(RW_Airport airport, RW_MapAlertType mapAlertType)
	{
		Airport = airport;
		MapAlertType = mapAlertType;
	}
}
