/// <summary>
/// State values from INVOLO at zero through NULL, last at nine.
/// </summary>
public enum eAereoState
{
	INVOLO,
	ATTERRAGGIO,
	DECOLLO,
	ATERRA,
	ATTERRATO,
	ATTERRATOFERMO,
	ATTERRATOGATE,
	PARCHEGGIATO,
	ESPLOSO,
	NULL
}
