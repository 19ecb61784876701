/*
 * Describes one progress-bar objective: objectiveType tells which of the level, airport, airplanes
 * or rank fields holds its data.
 */
using System.Collections.Generic;

public class ObjectiveItemData
{
	public enum ObjectiveType
	{
		RANK,
		LEVEL,
		HUB,
		AIRPLANE
	}

	public ObjectiveType objectiveType { get; set; }

	public LevelData level { get; set; }

	public RW_Airport airport { get; set; }

	public List<AirplaneData> airplanes { get; set; }

	public RankData rank { get; set; }
}
